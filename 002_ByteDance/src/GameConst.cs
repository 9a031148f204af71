/*
 * Serves game tuning values from one shared instance. Most of them come from two JSON trees on
 * ConfigManager.Instance, BaseConfig and GunConfig: a getter looks up a named entry, takes its
 * "value" child and casts it to int, float, double, JObject or JArray. Most getters first check
 * that the tree and the entry exist and otherwise return a hard-coded default. A few read the
 * entry with no check and so need it to be present. Nothing read from the trees is cached, so
 * every access looks them up again and sees their current contents. Only two members hold state of
 * their own: the token stored by setGameConfig and the push table built by InitPushCtrl, which
 * must run before PushCtrl is read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Apart from _gameConf, _pushCtrl and sdkManager, every member is a pass-through to ConfigManager
/// with an optional fallback, so changing a default here only matters when the config lacks that
/// entry.
/// </summary>
public class GameConst
{
    /// <summary>
    /// Backing field for Instance; stays null until the first read of Instance and then holds the
    /// one object used everywhere.
    /// </summary>
    private static GameConst _instance;
    /// <summary>
    /// Raw token passed to setGameConfig; GetBaseConfigUrl reads it, so it must be set before that
    /// property is used.
    /// </summary>
    JToken _gameConf;
    public static GameConst Instance
    {
        get
        {
            // Builds the instance on the first access; every later access returns the same object,
            // and with it the same sdkManager and push table.
            if (_instance == null)
            {
                _instance = new GameConst();
            }
            return _instance;
        }
    }

    /// /////////经济系统
    //金币成长系数
    public float GetGoldRepat
    {
        // Shows the shape most getters follow. If BaseConfig holds "gold_repeat": {"value": 1.1},
        // this returns 1.1f. If BaseConfig is null or has no "gold_repeat" entry, it returns
        // 1.07f.
        get
        {
            // The guard tests only the outer entry, so an entry that exists is assumed to carry a
            // "value" child of a type the cast accepts.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["gold_repeat"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["gold_repeat"]["value"];
            }
            return 1.07f;
        }
    }
    //钻石成长系数
    public float GetDiamondRepat
    {
        get
        {
            // Uses its own key but the same 1.07f fallback as the gold factor, so the two stay
            // equal until the config gives them different values.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["diamond_repeat"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["diamond_repeat"]["value"];
            }
            return 1.07f;
        }
    }
    //初始金币
    public double GetDefaultGold
    {
        get
        {
            // Returns double, not int, so a configured starting gold above the int range still
            // fits; the fallback is 20000.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["default_coin"] != null)
            {
                return (double)ConfigManager.Instance.BaseConfig["default_coin"]["value"];
            }
            return 20000;
        }
    }
    //初始钻石
    public int GetDefaultDiamond
    {
        get
        {
            // Fallback starting diamonds are 50.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["default_diamond"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["default_diamond"]["value"];
            }
            return 50;
        }
    }
    //离线收益最大时间
    public int GetOfflineMaxTime
    {
        get
        {
            // The offline ceiling falls back to 7200 and the offline floor below falls back to 60.
            // The two are read on their own, and nothing here checks that a configured floor stays
            // under the ceiling.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["offline_max_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["offline_max_time"]["value"];
            }
            return 7200;
        }
    }
    //离线收益最小时间
    public int GetOfflineMinTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["offline_min_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["offline_min_time"]["value"];
            }
            return 60;
        }
    }
    //离线收益系数(放大N倍数)
    public int GetOfflineBaseRate
    {
        get
        {
            // The offline earnings multiplier falls back to 1, which leaves the base figure
            // unchanged if a caller multiplies by it.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["offline_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["offline_base"]["value"];
            }
            return 1;
        }
    }
    //视频奖励倍数
    public int GetVideoRewardRate
    {
        get
        {
            // Falls back to 1, like the offline multiplier above, so rewards are unscaled until
            // the config sets a larger value.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["reward_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["reward_base"]["value"];
            }
            return 1;
        }
    }

    ///前期系统
    //补充体力
    public JObject GetPhysicalStrength
    {
        get
        {
            // When configured, this returns the config's own token: the cast does not copy it, so
            // a caller that edits the result changes the shared config.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["physical_strength"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["physical_strength"]["value"];
            }
            // The fallback is a new object on every call, holding recovery 300 and max 5, so edits
            // to it are lost on the next read.
            JObject strength = new JObject();
            strength.Add("recovery", 300);
            strength.Add("max", 5);
            return strength;
        }
    }
    //每次游戏时间
    public JObject GetGameTime
    {
        get
        {
            // Reads GunConfig rather than BaseConfig; the fallback gives train_time 60 and
            // customs_time 30.
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["games_time_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["games_time_ctrl"]["value"];
            }
            JObject times = new JObject();
            times.Add("train_time", 60);
            times.Add("customs_time", 30);
            return times;
        }
    }
    //初始通最低等级
    public int GetRushLevel
    {
        get
        {
            // Falls back to 7 when BaseConfig has no "rush_level" entry.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["rush_level"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["rush_level"]["value"];
            }
            return 7;
        }
    }
    //加速每次需要钻石数量
    public int GetSpeedCost
    {
        get
        {
            // The speed-up getters (cost, step, max time, rate) are separate BaseConfig entries
            // with fallbacks 60, 60, 300 and 0.2f.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["speed_cost"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["speed_cost"]["value"];
            }
            return 60;
        }
    }
    //加速每次的N秒
    public int GetSpeedNTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["speed_n_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["speed_n_time"]["value"];
            }
            return 60;
        }
    }
    //加速最大时长
    public int GetSpeedMaxTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["speed_max_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["speed_max_time"]["value"];
            }
            return 300;
        }
    }
    //加速最大比率
    public float GetSpeedRate
    {
        get
        {
            // Cast to float; the fallback 0.2f is used only when the entry is absent.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["speed_rate"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["speed_rate"]["value"];
            }
            return 0.2f;
        }
    }
    //补给空投掉落时间
    public int GetAirboxTime
    {
        get
        {
            // Air-box timing and level fall back to 60 and 5.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["airbox_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["airbox_time"]["value"];
            }
            return 60;
        }
    }
    //补给空投掉落等级
    public int GetAirboxLevel
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["airbox_level"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["airbox_level"]["value"];
            }
            return 5;
        }
    }
    //首次空投掉落时间
    public int FirstAirDropCtrl
    {
        get
        {
            // Reads GunConfig, unlike the two air-box getters just above, and falls back to 1.
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["airbox_first_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["airbox_first_ctrl"]["value"];
            }
            return 1;
        }
    }
    //每次在试炼场命中的金币倍数
    public float GetTrainHitreward
    {
        get
        {
            // Both hit-reward multipliers fall back to 1 and are cast to float, so fractional
            // values in the config pass through as they are.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["train_hitreward"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["train_hitreward"]["value"];
            }
            return 1;
        }
    }
    //每次在间谍场命中的金币倍数
    public float GetCustomsHitreward
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["customs_hitreward"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["customs_hitreward"]["value"];
            }
            return 1;
        }
    }
    //金币缺乏的弹窗设置
    public JObject GetCoinShortage
    {
        get
        {
            // The fallback holds four float parameters, a 2, b 2, c 0.09 and d 0.38. The shown
            // code only returns them; how they combine is decided by the caller.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["coin_shortage"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["coin_shortage"]["value"];
            }
            JObject shortage = new JObject();
            shortage.Add("param_a", 2f);
            shortage.Add("param_b", 2f);
            shortage.Add("param_c", 0.09f);
            shortage.Add("param_d", 0.38f);
            return shortage;
        }
    }
    //额外奖励的需求时间
    public JObject GetTimeCtrl
    {
        get
        {
            // The fallback maps buy 30, level 90 and train 80.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["time_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["time_ctrl"]["value"];
            }
            JObject timeCtrl = new JObject();
            timeCtrl.Add("buy", 30);
            timeCtrl.Add("level", 90);
            timeCtrl.Add("train", 80);
            return timeCtrl;
        }
    }
    //获取远程配置文件路径
    public JObject GetConfigURL
    {
        get
        {
            // Makes no config lookup and builds a new object on every call. It maps seven config
            // names to relative paths under "Config/". The "Gun18Config" entry points at a file
            // whose name differs from its key, unlike the other six.
            JObject jobj = new JObject();
            jobj.Add("GunLevelConfig", "Config/GunLevelConfig.json");
            jobj.Add("LevelDataConfig", "Config/LevelDataConfig.json");
            jobj.Add("MonsterLevelConfig", "Config/MonsterLevelConfig.json");
            jobj.Add("ShopConfig", "Config/ShopConfig.json");
            jobj.Add("GunSkinConfig", "Config/GunSkinConfig.json");
            jobj.Add("TopicDataConfig", "Config/TopicDataConfig.json");
            jobj.Add("Gun18Config", "Config/G18conf.json");
            return jobj;
        }
    }
    //任务难度
    public JObject GetTaskOption
    {
        get
        {
            // Has no guard and no fallback: BaseConfig, its "task_options" entry and a JObject
            // "value" must all be present before this is read.
            return (JObject)ConfigManager.Instance.BaseConfig["task_options"]["value"];
        }
    }
    //主题任务难度
    public JObject GetThemeTaskOption
    {
        get
        {
            // Has no guard and no fallback: GunConfig must hold "challenge_mission" with a JObject
            // "value".
            return (JObject)ConfigManager.Instance.GunConfig["challenge_mission"]["value"];
        }
    }

    //新手枪奖励
    public JObject GetNovicesRewardOption
    {
        get
        {
            // Has no guard and no fallback: GunConfig must hold "gun_kinger" with a JObject
            // "value".
            return (JObject)ConfigManager.Instance.GunConfig["gun_kinger"]["value"];
        }
    }
    //间谍场钻石奖励
    public int GetCustomsDiamondCtrl
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["customs_diamond_ctrl"] != null)
            {
                // Falls back to 3.
                return (int)ConfigManager.Instance.BaseConfig["customs_diamond_ctrl"]["value"];
            }
            return 3;
        }
    }
    //解锁任务钻石奖励
    public int GetGunlevelDiamondCtrl
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["gunlevel_diamond_ctrl"] != null)
            {
                // Falls back to 6.
                return (int)ConfigManager.Instance.BaseConfig["gunlevel_diamond_ctrl"]["value"];
            }
            return 6;
        }
    }
    ///运营系统
    //日常钻石区间奖励
    public int[] GetDailyDaimmondOptiond
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["daily"] != null)
            {
                // Copies the JArray into a new int array of the same length. For example, [50, 75,
                // 100] gives {50, 75, 100}, and an empty array gives a zero-length array. Each
                // element goes through ToString and then int.Parse, so an entry such as 1.5 would
                // not parse.
                JArray ja = (JArray)ConfigManager.Instance.BaseConfig["daily"]["value"];
                int[] ary = new int[ja.Count];
                for (int i = 0; i < ja.Count; i++)
                {
                    ary[i] = int.Parse(ja[i].ToString());
                }
                return ary;
            }
            // The fallback is a fresh three-element array, so callers may change it without
            // affecting later reads.
            return new int[] { 50, 75, 100 };
        }
    }
    //签到
    public int[] GetSignInOptiond
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["sign_reward"] != null)
            {
                // Same JArray-to-int[] conversion as the daily list above; the fallback has seven
                // entries, ending in 800.
                JArray ja = (JArray)ConfigManager.Instance.BaseConfig["sign_reward"]["value"];
                int[] ary = new int[ja.Count];
                for (int i = 0; i < ja.Count; i++)
                {
                    ary[i] = int.Parse(ja[i].ToString());
                }
                return ary;
            }
            return new int[] { 100, 200, 400, 600, 600, 600, 800 };
        }
    }
    //免费开启权限等级
    public int GetFreeLevel
    {
        get
        {
            // This getter and the two below share the "free_time_ctrl" entry. Each reads a
            // different field of its value object. The guard tests only the outer entry, so those
            // inner fields are assumed to be present.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["free_time_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["free_time_ctrl"]["value"]["free_level"]; ;
            }
            return 5;
        }
    }
    //免费开启控制等级
    public int FreeCtrlLevel
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["free_time_ctrl"] != null)
            {
                // Reads "free_ctrllevel" from the same object as GetFreeLevel and falls back to 6.
                return (int)ConfigManager.Instance.BaseConfig["free_time_ctrl"]["value"]["free_ctrllevel"]; ;
            }
            return 6;
        }
    }
    //免费次数
    public int FreeTimes
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["free_time_ctrl"] != null)
            {
                // Reads "free_times" from the shared object and falls back to 60.
                return (int)ConfigManager.Instance.BaseConfig["free_time_ctrl"]["value"]["free_times"];
            }
            return 60;
        }
    }
    //主题开启tips
    public int ThemeTipsTime
    {
        get
        {
            // Reads GunConfig and falls back to 150.
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["challenge_time_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["challenge_time_ctrl"]["value"];
            }
            return 150;
        }
    }
    //金币不足弹窗次数
    public int LimitGoldDialogCout
    {
        get
        {
            // Falls back to 60.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["coin_shortage_times"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["coin_shortage_times"]["value"];
            }
            return 60;
        }
    }
    //开启试用枪次数
    public int TryOutGunCount
    {
        get
        {
            // The next five getters all read GunConfig with a null guard. Their fallbacks are 10,
            // 10, 3, 1 and 1.
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["tryout_gun"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["tryout_gun"]["value"];
            }
            return 10;
        }
    }
    //重生局次数
    public int RebronCount
    {
        get
        {
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["reborn_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["reborn_ctrl"]["value"];
            }
            return 10;
        }
    }
    //解锁枪可免费次数
    public int GetAgainLevel
    {
        get
        {
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["gunlevel_again_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["gunlevel_again_ctrl"]["value"];
            }
            return 3;
        }
    }
    //任务完成控制次数
    public int TaskCompleteDialogCtrl
    {
        get
        {
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["mission_done_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["mission_done_ctrl"]["value"];
            }
            return 1;
        }
    }
    //引导完成控制次数
    public int TutorialDialogCtrl
    {
        get
        {
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["train_done_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["train_done_ctrl"]["value"];
            }
            return 1;
        }
    }
    //体力加速控制次数
    public int PowerAddCout
    {
        get
        {
            if (ConfigManager.Instance.GunConfig != null && ConfigManager.Instance.GunConfig["physical_strength_ctrl"] != null)
            {
                // Falls back to 3.
                return (int)ConfigManager.Instance.GunConfig["physical_strength_ctrl"]["value"];
            }
            return 3;
        }
    }
    //自动更新配置
    public JObject GetUpdateConfig
    {
        get
        {
            // Has no guard and no fallback: BaseConfig must hold "update_config" with a JObject
            // "value".
            return (JObject)ConfigManager.Instance.BaseConfig["update_config"]["value"];
        }
    }
    //空投掉落数N:掉落权重
    public JObject GetAirDropConfig
    {
        get
        {
            // Tests the entry but not GunConfig itself, so GunConfig must already be loaded when
            // this is read. This pattern holds for most GunConfig getters from here on.
            if (ConfigManager.Instance.GunConfig["new_airdrop_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["new_airdrop_ctrl"]["value"];
            }
            // Each fallback group is a string of comma-separated "N:weight" pairs. For example,
            // group_2 gives N=9 a weight of 0. The shown code returns these as strings and does no
            // parsing.
            JObject groups = new JObject();
            groups.Add("group_1", "11:10,10:3,9:2,8:1");
            groups.Add("group_2", "11:10,10:3,9:0,8:2");
            groups.Add("group_3", "11:6,10:5,9:2,8:1");
            groups.Add("group_4", "11:4,10:6,9:2,8:1");
            groups.Add("group_5", "11:4,10:4,9:3,8:1");
            groups.Add("group_6", "11:2,10:5,9:3,8:1");
            return groups;
        }
    }
    //组空投掉落数N:掉落权重
    public JObject GetAirDropMinConfig
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["new_min_airdrop_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["new_min_airdrop_ctrl"]["value"];
            }
            // The small-drop fallback has three groups over N = 7, 6 and 5, in the same "N:weight"
            // string form.
            JObject groups = new JObject();
            groups.Add("group_1", "7:5,6:2,5:1");
            groups.Add("group_2", "7:6,6:2,5:1");
            groups.Add("group_3", "7:6,6:3,5:1");
            return groups;
        }
    }
    /// <summary>
    /// Falls back to daily_fruits and daily_drink unlock values. These are stored as strings "30"
    /// and "50", not numbers, so readers of the fallback must convert them.
    /// </summary>
    public JObject GetThemeUnlockLevel
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["challenge_unlock"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["challenge_unlock"]["value"];
            }
            JObject unlockLevels = new JObject();
            unlockLevels.Add("daily_fruits", "30");
            unlockLevels.Add("daily_drink", "50");
            return unlockLevels;
        }
    }

    /// <summary>
    /// Falls back to 3 when GunConfig has no "new_customs_base" entry.
    /// </summary>
    public int WorkshopEarnMutil
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["new_customs_base"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["new_customs_base"]["value"];
            }
            return 3;
        }
    }
    /// <summary>
    /// Falls back to 30.
    /// </summary>
    public int WorkshopFingerCtr
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["new_customs_finger"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["new_customs_finger"]["value"];
            }
            return 30;
        }
    }
    /// <summary>
    /// The fallback scores are strings, single_shot "100" and continuous_shot "50", while a
    /// configured value keeps whatever JSON types the config uses.
    /// </summary>
    public JObject TarinAttackScore
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["new_guntype_mark"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["new_guntype_mark"]["value"];
            }
            JObject scores = new JObject();
            scores.Add("single_shot", "100");
            scores.Add("continuous_shot", "50");
            return scores;
        }
    }
    /// <summary>
    /// Falls back to 1000.
    /// </summary>
    public int TarinScoreCount
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["new_gun_testmark"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["new_gun_testmark"]["value"];
            }
            return 1000;
        }
    }
    /// <summary>
    /// Falls back to 8.
    /// </summary>
    public int TarinTipsLevel
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["new_gun_testlevel"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["new_gun_testlevel"]["value"];
            }
            return 8;
        }
    }
    /// <summary>
    /// The four purchase-upgrade getters read count, open level and time from GunConfig (fallbacks
    /// 5, 7 and 30) and the group table from BaseConfig.
    /// </summary>
    public int FastBuyUpdateCoutCtr
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["purchase_upgrade_number"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["purchase_upgrade_number"]["value"];
            }
            return 5;
        }
    }
    /// <summary>
    /// Falls back to 7.
    /// </summary>
    public int FastBuyUpdateOpenLevel
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["purchase_upgrade_open"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["purchase_upgrade_open"]["value"];
            }
            return 7;
        }
    }
    /// <summary>
    /// The fallback holds float values total 4.35, produce 25 and time 5.75, built new on each
    /// call.
    /// </summary>
    public JObject EarnConfig
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["coin_online_revenue"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["coin_online_revenue"]["value"];
            }
            JObject earn = new JObject();
            earn.Add("total", 4.35f);
            earn.Add("produce", 25f);
            earn.Add("time", 5.75f);
            return earn;
        }
    }
    /// <summary>
    /// Falls back to 30.
    /// </summary>
    public int FastBuyUpdateTimeCtr
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["purchase_upgrade_time"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["purchase_upgrade_time"]["value"];
            }
            return 30;
        }
    }
    /// <summary>
    /// Reads BaseConfig, unlike its GunConfig neighbours, and without a null test on BaseConfig.
    /// The fallback groups use the same "N:weight" string form, e.g. "6:3".
    /// </summary>
    public JObject FastBuyUpadateConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["purchase_upgrade"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["purchase_upgrade"]["value"];
            }
            JObject groups = new JObject();
            groups.Add("group_1", "6:3");
            groups.Add("group_2", "5:2");
            groups.Add("group_3", "4:1");
            return groups;
        }
    }
    /// <summary>
    /// A fixed 2 that no config entry can change.
    /// </summary>
    public int OffestLevel
    {
        get
        {
            return 2;
        }
    }
    /// <summary>
    /// Stores the token reference as given; GetBaseConfigUrl reads it later.
    /// </summary>
    public void setGameConfig(JToken gameConf)
    {
        _gameConf = gameConf;
    }
    /// <summary>
    /// Returns _gameConf.ToString(). For a JSON string token this is the bare text, and for an
    /// object it is formatted JSON. setGameConfig must have been called first.
    /// </summary>
    public string GetBaseConfigUrl
    {
        get
        {
            return _gameConf.ToString();
        }
    }
    /// <summary>
    /// Falls back to 21600.
    /// </summary>
    public int DialUpdateTime
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["turntable_time"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["turntable_time"]["value"];
            }
            return 21600;
        }
    }
    /// <summary>
    /// Falls back to 3.
    /// </summary>
    public int DialMaxCount
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["turntable_free_times"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["turntable_free_times"]["value"];
            }
            return 3;
        }
    }
    /// <summary>
    /// The fallback gives premise 5, interval 2 and max 5.
    /// </summary>
    public JObject WorkShopFullAd
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["full_screen_customs"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["full_screen_customs"]["value"];
            }
            JObject adCtrl = new JObject();
            adCtrl.Add("premise", 5);
            adCtrl.Add("interval", 2);
            adCtrl.Add("max", 5);
            return adCtrl;
        }
    }
    /// <summary>
    /// The fallback has interval and max but no "premise", unlike the workshop version, so a reader
    /// asking the fallback for premise gets null.
    /// </summary>
    public JObject TrainFullAd
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["full_screen_train"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["full_screen_train"]["value"];
            }
            JObject adCtrl = new JObject();
            adCtrl.Add("interval", 1);
            adCtrl.Add("max", 5);
            return adCtrl;
        }
    }
    /// <summary>
    /// Returns a plain int, falling back to 1.
    /// </summary>
    public int SignFullAd
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["full_screen_sign"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["full_screen_sign"]["value"];
            }
            return 1;
        }
    }
    /// <summary>
    /// This getter and the theme one below share the same fallback: premise 5, interval 3 and max
    /// 5.
    /// </summary>
    public JObject AutoWorkShopFullAd
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["auto_popup_customs"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["auto_popup_customs"]["value"];
            }
            JObject adCtrl = new JObject();
            adCtrl.Add("premise", 5);
            adCtrl.Add("interval", 3);
            adCtrl.Add("max", 5);
            return adCtrl;
        }
    }
    /// <summary>
    /// Its fallback matches the auto workshop one; only the config key differs.
    /// </summary>
    public JObject AutoThemeFullAd
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["auto_popup_theme"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["auto_popup_theme"]["value"];
            }
            JObject adCtrl = new JObject();
            adCtrl.Add("premise", 5);
            adCtrl.Add("interval", 3);
            adCtrl.Add("max", 5);
            return adCtrl;
        }
    }
    /// <summary>
    /// Like TrainFullAd, the fallback has no "premise" field.
    /// </summary>
    public JObject AutoTrainFullAd
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["auto_popup_train"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["auto_popup_train"]["value"];
            }
            JObject adCtrl = new JObject();
            adCtrl.Add("interval", 2);
            adCtrl.Add("max", 5);
            return adCtrl;
        }
    }
    /// <summary>
    /// Has no guard and no fallback: GunConfig must hold "turntable_items" with a JObject "value".
    /// </summary>
    public JObject DialData
    {
        get
        {
            return (JObject)ConfigManager.Instance.GunConfig["turntable_items"]["value"];
        }
    }
    /// <summary>
    /// Must run after GunConfig is loaded, since "push_ctrl" is read with no guard, and before
    /// PushCtrl is used. Each call replaces the whole table.
    /// </summary>
    public void InitPushCtrl()
    {
        // The "value" token is turned into JSON text and parsed back as Dictionary<string,
        // object>. Json.NET returns a nested JSON object as a JObject when the target type is
        // object, which is what allows the cast in the loop.
        string psuh_ctrl = ConfigManager.Instance.GunConfig["push_ctrl"]["value"].ToString();
        // A new dictionary is made before parsing, so a second call never adds to entries from the
        // first.
        _pushCtrl = new Dictionary<string, PushData>();
        Dictionary<string, object> entries = JsonConvert.DeserializeObject<Dictionary<string, object>>(psuh_ctrl);
        foreach (var item in entries.Keys)
        {
            JObject jobj = (JObject)entries[item];
            // pd is a struct local with no initializer. C# requires all of its fields to be
            // assigned before it is used, so any field added to PushData must be set here as well.
            PushData pd;
            pd.title = (string)jobj["title"];
            pd.font = (string)jobj["font"];
            // Each entry must hold title, font and time; time is cast to int.
            pd.time = (int)jobj["time"];
            // The keys are unique, since they come from one freshly parsed dictionary going into a
            // freshly created one.
            _pushCtrl.Add(item, pd);
        }
    }
    //推送参数
    public struct PushData
    {
        /// <summary>
        /// Each record keeps only these three values; any other fields in an entry are ignored.
        /// </summary>
        public string title;
        public string font;
        public int time;
    }
    /// <summary>
    /// Null until InitPushCtrl runs.
    /// </summary>
    Dictionary<string, PushData> _pushCtrl;

    /// <summary>
    /// Returns the live dictionary, not a copy, so edits by callers are seen by every later reader.
    /// </summary>
    public Dictionary<string, PushData> PushCtrl
    {
        get
        {
            return _pushCtrl;
        }
    }
    /// <summary>
    /// The fallback holds checkpoints 6, time 15 and reward 100.
    /// </summary>
    public JObject SkipCtrl
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["evaluate"] != null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["evaluate"]["value"];
            }
            JObject jobj = new JObject();
            jobj.Add("checkpoints", 6);
            jobj.Add("time", 15);
            jobj.Add("reward", 100);
            return jobj;
        }
    }
    /// <summary>
    /// Has no guard and no fallback: GunConfig must hold "gain_ctrl".
    /// </summary>
    public JObject GainCtrl
    {
        get
        {
            return (JObject)ConfigManager.Instance.GunConfig["gain_ctrl"]["value"];
        }
    }
    /// <summary>
    /// Has no guard and no fallback: GunConfig must hold "discount_ctrl".
    /// </summary>
    public JObject DiscountCtrl
    {
        get
        {
            return (JObject)ConfigManager.Instance.GunConfig["discount_ctrl"]["value"];
        }
    }
    public int AutoOpenAirDropBox
    {
        get
        {
            // Unlike its nearby neighbours, this also tests GunConfig for null; the fallback is 5.
            if (ConfigManager.Instance.GunConfig!=null && ConfigManager.Instance.GunConfig["auto_airbox_time"] != null)
            {
                return (int)ConfigManager.Instance.GunConfig["auto_airbox_time"]["value"];
            }
            return 5;
        }
    }
    /// <summary>
    /// The fallback holds level_1 80, level_2 20 and time 10; the two level values add up to 100.
    /// </summary>
    public JObject FlyBoxConfig     
    {
        get
        {
            if (ConfigManager.Instance.GunConfig["gunbox_ctrl"]!=null)
            {
                return (JObject)ConfigManager.Instance.GunConfig["gunbox_ctrl"]["value"];
            }
            JObject jobj = new JObject();
            jobj.Add("level_1", 80);
            jobj.Add("level_2", 20);
            jobj.Add("time", 10);
            return jobj;
        }
    }
    //天猫小米配置

    //进入小米游戏时间
    public int enter_xiaomi_delay
    {
        get
        {
            // This getter and the next two read fields of the "game_control" entry. Each returns 0
            // when the entry is absent, so 0 also stands for "not configured".
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["game_control"]["value"]["enter_xiaomi_delay"];
            }
            return 0;
        }
    }
    //banner间隔时间
    public float banner_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                // Reads "banner_interval" from the same "game_control" object, as a float.
                return (float)ConfigManager.Instance.BaseConfig["game_control"]["value"]["banner_interval"];
            }
            return 0;
        }
    }

    //半屏间隔时间 
    public float halfscreen_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                // Reads "halfscreen_interval" from the shared "game_control" object; only the
                // outer entry is tested.
                return (float)ConfigManager.Instance.BaseConfig["game_control"]["value"]["halfscreen_interval"];
            }
            return 0;
        }
    }

    //原生广告游戏时间 
    public float game_time_interval
    {
        get
        {
            // Ten getters read fields of "original_ad_control". Each one tests only the outer
            // entry, so the field it names is assumed to be in the value object.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["game_time_interval"];
            }
            return 0;
        }
    }

    //竖版点击引导
    public JArray guide_show
    {
        get
        {
            // Returns null rather than an empty array when the entry is absent, so callers must
            // test for null before using it.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (JArray)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["guide_show"];
            }
            return null;
        }
    }
    //自动上报时间
    public float automate_report_time
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Falls back to 0 as a float.
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["automate_report_time"];
            }
            return 0;
        }
    }
    //主页按钮间隔时间
    public float homepage_button_interval
    {
        get
        {
            // Eight getters read fields of "halfscreen_control", starting with this one; each
            // falls back to 0.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["homepage_button_interval"];
            }
            return 0;
        }
    }
    //是否预加载
    public int original_ad_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Read as an int flag, falling back to 0.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["original_ad_show"];
            }
            return 0;
        }
    }
    //广告点击返回率
    public int original_click_rate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["original_click_rate"];
            }
            return 0;
        }
    }

    //原生广告关闭按钮延时 
    public int original_close_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Like the other original-ad delays, this falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["original_close_delayed"];
            }
            return 0;
        }
    }
    //原生广告下一步按钮延时 
    public int next_button_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["next_button_delayed"];
            }
            return 0;
        }
    }
    //原生广告加载时间 
    public int original_ad_delay_time
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["original_ad_delay_time"];
            }
            return 0;
        }
    }
    //原生广告弹出-游戏结束 
    public int gameover_start
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Reads "gameover_start" inside "original_ad_control". The halfscreen getter below
                // reads a field of the same name from a different entry.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["gameover_start"];
            }
            return 0;
        }
    }
    //原生广告弹出间隔-游戏结束 
    public int gameover_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                // Falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["gameover_interval"];
            }
            return 0;
        }
    }
    //半屏广告弹出-游戏结束 
    public int halfscreen_gameover_start_level
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // The property name differs from the JSON field: it reads "gameover_start" inside
                // "halfscreen_control".
                return (int)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["gameover_start"];
            }
            return 0;
        }
    }
    //半屏广告弹出间隔-游戏结束 
    public int halfscreen_gameover_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // Reads "gameover_interval" inside "halfscreen_control", a different entry from
                // the one gameover_interval reads.
                return (int)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["gameover_interval"];
            }
            return 0;
        }
    }
    //第一次弹出游戏结束半屏
    public int halfscreen_first_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // Reads the field "first_show", falling back to 0.
                return (int)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["first_show"];
            }
            return 0;
        }
    }
    //游戏结束半屏广告退出延迟
    public float halfscreen_gameover_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // Read as a float, falling back to 0.
                return (float)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["gameover_delayed"];
            }
            return 0;
        }
    }
    //主页半屏广告退出延迟
    public float homepage_button_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // Read as a float, falling back to 0.
                return (float)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["homepage_button_delayed"];
            }
            return 0;
        }
    }

    //枪支购买成功半屏弹出
    public int gun_buy_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // Falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["gun_buy_show"];
            }
            return 0;
        }
    }

    //枪支购买成功半屏弹出次数
    public int gun_buy_times
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["halfscreen_control"] != null)
            {
                // Falls back to 0.
                return (int)ConfigManager.Instance.BaseConfig["halfscreen_control"]["value"]["gun_buy_times"];
            }
            return 0;
        }
    }

    //主页半屏按钮开启
    public int homepage_button_show
    {
        get
        {
            // This getter and the next three test every level: the tree, the "daoliang_control"
            // entry, its value and the named field. So any missing piece gives 0 instead of
            // reaching the cast.
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["daoliang_control"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["homepage_button_show"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["homepage_button_show"];
            }
            return 0;
        }
    }
    //引荐入口加载游戏次数
    public int loading_start_times
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["daoliang_control"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["loading_start_times"] != null)
            {
                // Same four-level check, reading "loading_start_times".
                return (int)ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["loading_start_times"];
            }
            return 0;
        }
    }
    //引荐退回主页按钮显示
    public int backhome_start
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["daoliang_control"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["backhome_start"] != null)
            {
                // Same four-level check, reading "backhome_start".
                return (int)ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["backhome_start"];
            }
            return 0;
        }
    }
    //引荐退回主页播放次数
    public int backhome_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null && ConfigManager.Instance.BaseConfig["daoliang_control"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"] != null
                && ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["backhome_interval"] != null)
            {
                // Same four-level check, reading "backhome_interval".
                return (int)ConfigManager.Instance.BaseConfig["daoliang_control"]["value"]["backhome_interval"];
            }
            return 0;
        }
    }
    /// <summary>
    /// Created by a field initializer along with the instance, so there is one SDKManager per
    /// GameConst. The field is public and can be reassigned.
    /// </summary>
    public SDKManager sdkManager = new SDKManager();
}
