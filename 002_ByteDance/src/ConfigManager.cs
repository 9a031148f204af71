/*
 * Loads the game's JSON configuration and serves typed lookups over it from a lazily created
 * singleton. Init parses the base configuration at once and reads the audit status. InitGameConfig
 * starts seven downloads together, each through _loadConfigTask, which runs the _loadConfig
 * coroutine on Loom and passes the fetched text to a parser that fills its own dictionaries or
 * JObject. The gate lookups (IsDiamdiond, GetLevelIndex, ResetHightLevel) combine the level groups
 * built by _gameLevelLoadComplete with the level values held in StorageManager. The dictionaries
 * start empty, so callers should wait for the task from InitGameConfig before using the getters.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ConfigManager
{
    private ShopInfo _shopInfo;
    private JObject _baseConfig;
    private JObject _gunConfig;
    /// <summary>
    /// Maps each level number to its parsed level and is filled by _gameLevelLoadComplete; a
    /// repeated Level in the file makes Add throw.
    /// </summary>
    private Dictionary<int, GameLevel> _gameLevelConfig = new Dictionary<int, GameLevel>();
    private Dictionary<int, GameLevelObject> _gameLevelObjectConfig = new Dictionary<int, GameLevelObject>();
    private Dictionary<int, GunInfomation> _gunInfomationConfig = new Dictionary<int, GunInfomation>();
    /// <summary>
    /// Groups level numbers by their HighestLevel value, in the order the entries appear in the
    /// JSON, so the last element of a list is the last level read for that group.
    /// </summary>
    private Dictionary<int, List<int>> _gateLevelConfig = new Dictionary<int, List<int>>();
    private Dictionary<GameType.Theme, Dictionary<int, GameLevel>> _themeGameLevelConfig = new Dictionary<GameType.Theme, Dictionary<int, GameLevel>>();
    /// <summary>
    /// Holds the same HighestLevel grouping as _gateLevelConfig, but per theme, built from the
    /// topic file.
    /// </summary>
    private Dictionary<GameType.Theme, Dictionary<int, List<int>>> _themeGateLevelConfig = new Dictionary<GameType.Theme, Dictionary<int, List<int>>>();
    /// <summary>
    /// Maps a gun ID, taken from the skin entry's Level field, to a map from skin Id to skin.
    /// </summary>
    private Dictionary<int, Dictionary<int, SkinConfig>> _skinConfig = new Dictionary<int, Dictionary<int, SkinConfig>>();
    public Dictionary<int, GameLevel> gameLevelConfig => _gameLevelConfig;

    public Dictionary<int, List<int>> gateLevelConfig => _gateLevelConfig;
    
    public Dictionary<GameType.Theme, Dictionary<int, GameLevel>> themeGameLevelConfig => _themeGameLevelConfig;

    public Dictionary<GameType.Theme, Dictionary<int, List<int>>> themeGateLevelConfig => _themeGateLevelConfig;
    public ShopInfo shopInfo => _shopInfo;
    public JObject BaseConfig => _baseConfig;

    public JObject GunConfig => _gunConfig;

    public Dictionary<int, Dictionary<int, SkinConfig>> skinConfig => _skinConfig;

    private static ConfigManager _instance;
    public static ConfigManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConfigManager();
            }
            return _instance;
        }
    }

    private string _uid = "";
    public void setUid(string uid)
    {
        _uid = uid;
    }
    
    public  string Uid => _uid;

    /// <summary>
    /// Stays 0 until Init reads audit_status.
    /// </summary>
    private int _audit_status = 0;
    public int AuditStatus => _audit_status;

    /// <summary>
    /// Treats the GetBaseConfigUrl value itself as JSON text rather than an address. It is parsed
    /// once into _baseConfig and a second time to read the top-level audit_status, and the int cast
    /// throws if that field is absent.
    /// </summary>
    public void Init()
    {
        var baseConfig = GameConst.Instance.GetBaseConfigUrl;
        _initBaseConfigComplete(baseConfig);
        var jObject = (JObject) JsonConvert.DeserializeObject(baseConfig);
        _audit_status = (int) jObject.GetValue("audit_status");
    }

    /// <summary>
    /// The seven loads run at the same time. The returned task blocks a thread-pool thread in
    /// WaitAll, completes once every load task has completed, and faults with an AggregateException
    /// if any parser threw. A load whose response text stays empty is retried again and again, so
    /// the task does not complete until that load gets text.
    /// </summary>
    public Task InitGameConfig()
    {
        var configUrl = GameConst.Instance.GetConfigURL;
        Task shopInfoTask = _loadConfigTask((string)configUrl["ShopConfig"], _shopInfoLoadComplete);
        Task levelDataTask = _loadConfigTask((string)configUrl["LevelDataConfig"], _gameLevelLoadComplete);
        Task monsterLevelTask = _loadConfigTask((string)configUrl["MonsterLevelConfig"], _gameLevelObjectLoadComplete);
        Task gunLevelTask = _loadConfigTask((string)configUrl["GunLevelConfig"], _gunInfomationLoadComplete);
        Task gunSkinTask = _loadConfigTask((string)configUrl["GunSkinConfig"], _skinConfigObjectLoadComplete);
        Task themeLevelDataTask = _loadConfigTask((string)configUrl["TopicDataConfig"], _themeGameLevelLoadComplete);
        Task gunConfigTask = _loadConfigTask((string)configUrl["Gun18Config"], _gunConfigLoadComplete);
        return Task.Factory.StartNew(() =>
        {
            Task.WaitAll(new Task[] { shopInfoTask,levelDataTask, monsterLevelTask, gunLevelTask, gunSkinTask, themeLevelDataTask, gunConfigTask});
        }); 
    }
    
    /// <summary>
    /// Reports whether level is the last entry of the group named by the stored hightGetLevel; the
    /// indexer throws KeyNotFoundException when no such group exists.
    /// </summary>
    public bool IsDiamdiond(int level)
    {
        var gateLevels = _gateLevelConfig[StorageManager.Instance.storage.hightGetLevel];
        return gateLevels[gateLevels.Count - 1] == level;
    }

    /// <summary>
    /// Returns the position of the stored gateLevel inside the group of the stored hightGetLevel.
    /// The loop does not stop at a match, so a repeated level yields its last position; for a group
    /// [11, 12, 13] and gate level 12 the result is 1.
    /// </summary>
    public int GetLevelIndex()
    {
        var gateLevels = _gateLevelConfig[StorageManager.Instance.storage.hightGetLevel];
        var levelIndex = -1;
        for (int i = 0; i < gateLevels.Count; i++)
        {
            if (gateLevels[i] == StorageManager.Instance.storage.gateLevel)
            {
                levelIndex = i;
            }
        }

        // When the stored gate level is missing from its group, the group is re-derived from the
        // gate level and the lookup repeats. If the gate level is in no group at all, the group
        // stays as it is and the index stays -1.
        if (levelIndex == -1)
        {
            int hightGetLevel = StorageManager.Instance.storage.hightGetLevel;
            ResetHightLevel();
            if (StorageManager.Instance.storage.hightGetLevel != hightGetLevel)
            {
                // The recursion ends after one more call: ResetHightLevel has just moved
                // hightGetLevel to a group that contains the gate level, so the second search
                // finds it.
                levelIndex = GetLevelIndex();
            }
        }
        
        return levelIndex;
    }

    /// <summary>
    /// Sets the stored hightGetLevel to the key of a group that contains the stored gateLevel. The
    /// break leaves only the inner loop, so scanning goes on and a later group that also holds the
    /// level overrides an earlier one; if no group holds it, storage is not touched.
    /// </summary>
    public void ResetHightLevel()
    {
        foreach (var levelArray in _gateLevelConfig)
        {
            foreach (var level in levelArray.Value)
            {
                if (level == StorageManager.Instance.storage.gateLevel)
                {
                    StorageManager.Instance.storage.hightGetLevel = levelArray.Key;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// These lookups use the dictionary indexer, so an unknown level, theme, object or gun ID
    /// throws KeyNotFoundException instead of returning null.
    /// </summary>
    public GameLevel GetGameLevel(int level)
    {
        return _gameLevelConfig[level];
    }
    public GameLevel GetThemeGameLevel(int level, GameType.Theme theme)
    {
        return _themeGameLevelConfig[theme][level];
    }
    
    public GameLevelObject GetGameLevelObject(int objectID)
    {
        return _gameLevelObjectConfig[objectID];
    }

    public GunInfomation GetGunInfomationConfig(int gunID)
    {
        return _gunInfomationConfig[gunID];
    }
    
    /// <summary>
    /// Wraps the coroutine in a task that completes with true once the JSON has been handed to the
    /// action, and fails with the action's exception when the action throws; it never completes
    /// with false.
    /// </summary>
    private Task<bool> _loadConfigTask(string nameUrl, Action<string, string> action = null)
    {
        TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();  
        Task<bool> task = tcs.Task;  
        // This is passed to _loadConfig as its callback, which runs right after the action;
        // TrySetResult does nothing when the catch below has already faulted the task.
        var callBack = new Action<bool>(result => tcs.TrySetResult(result));
        Loom.Current.StartCoroutine(_loadConfig(nameUrl, (url, json) =>
        {
            if (action != null)
            {
                try
                {
                    action(url, json);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            }
        }, callBack));
        return task;  
    }
    
    private IEnumerator _loadConfig(string nameUrl, Action<string, string> action = null, Action<bool> callback = null)
    {
        // Addresses starting with "http" are fetched as given; anything else is treated as a path
        // under StreamingAssets and is also read through UnityWebRequest.
        string url = nameUrl;
        if (!nameUrl.StartsWith("http"))
        {
            url = Path.Combine(Application.streamingAssetsPath, nameUrl);
        }
        UnityWebRequest www = UnityWebRequest.Get(url);
        UnityWebRequestAsyncOperation webRequest = www.SendWebRequest();
        // Without an action no handler is attached and callback is never called; _loadConfigTask
        // always passes an action.
        if (action != null)
        {
            webRequest.completed += (AsyncOperation asyncOperation) =>
            {
                // The text is read before Dispose because the download handler belongs to the
                // request being disposed.
                string text = www.downloadHandler.text;
                www.Dispose();
                // An empty body is not passed on. The address is logged and a new coroutine with
                // the same arguments is queued on Loom with a delay of 1, and this repeats until
                // text arrives.
                if (text.Length <= 0)
                {
                    Loom.QueueOnMainThreadWithDely(() =>
                    {
                        Debug.LogError("重新加载" + nameUrl);
                        Loom.Current.StartCoroutine(_loadConfig(nameUrl, action, callback)); //队列稍后执行(延迟1秒)
                    }, 1);
                    return;
                }
                
                action(url, text);
                callback(true);
            };
        }
        // The handler registered above does the work; yielding the operation only keeps the
        // coroutine alive until the request finishes.
        yield return webRequest;
    }

    
    /// <summary>
    /// Parses the topic file, a JSON object whose values are level entries, grouped by the integer
    /// Topic cast to GameType.Theme. Each entry fills both the theme's level map and its
    /// HighestLevel groups, and the per-theme dictionaries are created the first time a theme
    /// appears.
    /// </summary>
    private void _themeGameLevelLoadComplete(string url, string json)
    {
        if (json.Length > 0)
        {
            Dictionary<string, object> levelData =  JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            foreach (string key in levelData.Keys)
            {
                var perData = (JObject) levelData[key];
                var theme = (GameType.Theme) (int)perData["Topic"];
                if (!_themeGameLevelConfig.ContainsKey(theme))
                {
                    _themeGameLevelConfig.Add(theme, new Dictionary<int, GameLevel>());
                }

                if (!_themeGateLevelConfig.ContainsKey(theme))
                {
                    _themeGateLevelConfig.Add(theme, new Dictionary<int, List<int>>());
                }
                var gameLevel = new GameLevel();
                gameLevel.Level = (int)perData["Level"];
                gameLevel.AwardDiamonds = (int)perData["AwardDiamonds"];
                gameLevel.RecommendLevel = (int)perData["RecommendLevel"];
                var timeArray = (JArray)perData["TimeInterval"];
                // TimeInterval is read as a two-element array in the order [min, max].
                gameLevel.MinIntervalTime = float.Parse(timeArray[0].ToString());
                gameLevel.MaxIntervalTime = float.Parse(timeArray[1].ToString());
                gameLevel.ObjectConfig = new Dictionary<int, int>();
                // MonsterLevel is a comma-separated list of key:value pairs, so "3:5,7:2" gives
                // {3: 5, 7: 2}. A repeated key, or a pair without a colon, throws, and
                // _loadConfigTask turns that into a faulted task.
                var objectConfigArray = ((string)perData["MonsterLevel"]).Split(',');
                foreach (var objectConfig in objectConfigArray)
                {
                    var pair = objectConfig.Split(':');
                    gameLevel.ObjectConfig.Add(int.Parse(pair[0]), int.Parse(pair[1]));
                }
                var hightGetLevel = (int)perData["HighestLevel"];
                if (_themeGateLevelConfig[theme].ContainsKey(hightGetLevel))
                {
                    _themeGateLevelConfig[theme][hightGetLevel].Add(gameLevel.Level);
                }
                else
                {
                    var levels = new List<int>();
                    levels.Add(gameLevel.Level);
                    _themeGateLevelConfig[theme].Add(hightGetLevel, levels);
                }
                _themeGameLevelConfig[theme].Add(gameLevel.Level, gameLevel);
            }
            levelData.Clear();
        }
        else
        {
            Debug.LogError(url + "文件加载出错");            
        }
    }
    
    /// <summary>
    /// Parses the same way as the theme parser but without Topic: entries go into _gameLevelConfig
    /// by Level and into _gateLevelConfig by HighestLevel. For entries {Level 1, HighestLevel 10}
    /// and {Level 2, HighestLevel 10}, group 10 becomes [1, 2], so IsDiamdiond(2) is true while the
    /// stored hightGetLevel is 10.
    /// </summary>
    private void _gameLevelLoadComplete(string url, string json)
    {
        if (json.Length > 0)
        {
            Dictionary<string, object> levelData =  JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            foreach (string key in levelData.Keys)
            {
                var perData = (JObject) levelData[key];
                var gameLevel = new GameLevel();                
                gameLevel.Level = (int)perData["Level"];
                gameLevel.AwardDiamonds = (int)perData["AwardDiamonds"];
                gameLevel.RecommendLevel = (int)perData["RecommendLevel"];
                var timeArray = (JArray)perData["TimeInterval"];
                gameLevel.MinIntervalTime = float.Parse(timeArray[0].ToString());
                gameLevel.MaxIntervalTime = float.Parse(timeArray[1].ToString());
                gameLevel.ObjectConfig = new Dictionary<int, int>();
                var objectConfigArray = ((string)perData["MonsterLevel"]).Split(',');
                foreach (var objectConfig in objectConfigArray)
                {
                    var pair = objectConfig.Split(':');
                    gameLevel.ObjectConfig.Add(int.Parse(pair[0]), int.Parse(pair[1]));
                }
                var hightGetLevel = (int)perData["HighestLevel"];
                if (_gateLevelConfig.ContainsKey(hightGetLevel))
                {
                    _gateLevelConfig[hightGetLevel].Add(gameLevel.Level);
                }
                else
                {
                    var levels = new List<int>();
                    levels.Add(gameLevel.Level);
                    _gateLevelConfig.Add(hightGetLevel, levels);
                }
                _gameLevelConfig.Add(gameLevel.Level, gameLevel);
            }
            levelData.Clear();
        }
        else
        {
            Debug.LogError(url + "文件加载出错");            
        }
    }

    private void _gameLevelObjectLoadComplete(string url, string json)
    {
        if (json.Length > 0)
        {
            // Each entry becomes a GameLevelObject keyed by its Level field, which serves as the
            // object ID that GetGameLevelObject looks up.
            var gameLevelObjectData = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
            foreach (var key in gameLevelObjectData.Keys)
            {
                var perData = gameLevelObjectData[key];
                var gameLevelObject = new GameLevelObject();
                gameLevelObject.PrefabName = (string)perData["Name"];
                gameLevelObject.ObjectHP = float.Parse(perData["MonsterHP"].ToString());
                gameLevelObject.ObjectID = (int)perData["Level"];
                gameLevelObject.ObjectOffsetTime = float.Parse(perData["ObjectOffsetTime"].ToString());
                
                
                _gameLevelObjectConfig.Add(gameLevelObject.ObjectID, gameLevelObject);
            }
        }
        else
        {
            Debug.LogError(url + "文件加载出错");
        }
    }

    /// <summary>
    /// Flattens the game_conf array into one JObject keyed by each element's key field. Each value
    /// is the whole element, and when a key repeats the last element wins.
    /// </summary>
    private void _initBaseConfigComplete(string json)
    {
        var baseConfigData = (JObject) JsonConvert.DeserializeObject(json);
        _baseConfig = new JObject();
        foreach (var data in (JArray)baseConfigData["game_conf"])
        {
            _baseConfig[data["key"].ToString()] = data;
        }
    }

    private void _skinConfigObjectLoadComplete(string url, string json)
    {
        if (json.Length > 0)
        {
            // Skins are grouped first by the entry's Level, used as the gun ID, and then by Id; a
            // repeated Id under one gun throws on Add.
            var skinConfigData = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
            foreach (var key in skinConfigData.Keys)
            {
                var perData = skinConfigData[key];
                int gunID = (int) perData["Level"];
                if (!_skinConfig.ContainsKey(gunID))
                {
                    _skinConfig.Add(gunID, new Dictionary<int, SkinConfig>());
                }
                var skinConfig = new SkinConfig();
                skinConfig.ID = (int)perData["Id"];
                skinConfig.Level = (int)perData["Level"];
                skinConfig.Default = (int)perData["Default"];
                skinConfig.Relation = (string)perData["Relation"];
                skinConfig.Name = (string)perData["Name"];
                skinConfig.SkinAdd = float.Parse(perData["SkinAdd"].ToString());
                skinConfig.SkinChannel = (string)perData["SkinChannel"];
                skinConfig.SkinDecs = (string)perData["SkinDecs"];
                _skinConfig[gunID].Add(skinConfig.ID, skinConfig);
            }            
        }
        else
        {
            Debug.LogError(url + "文件加载出错");            
        }
    }

    /// <summary>
    /// Unlike the other parsers, there is no empty-text check here. The config list is re-keyed by
    /// each object's key field the same way as in _initBaseConfigComplete, with later duplicates
    /// overwriting earlier ones.
    /// </summary>
    private void _gunConfigLoadComplete(string url, string json)
    {
        var gunConfigData = JsonConvert.DeserializeObject<Dictionary<string, List<object>>>(json);
        _gunConfig = new JObject();
        foreach (var jsonObject in gunConfigData["config"])
        {
            var jObject = (JObject) jsonObject;
            _gunConfig[jObject["key"].ToString()] = jObject;
        }
    }
    
    private void _gunInfomationLoadComplete(string url, string json)
    {
        if (json.Length > 0)
        {
            // Each entry becomes a GunInfomation keyed by its ID field; numeric fields go through
            // ToString and Parse, so both number and string JSON values are read.
            Dictionary<string, JObject> gunInfomationConfig =  JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
            foreach (string key in gunInfomationConfig.Keys)
            {
                var perData = gunInfomationConfig[key];
                var gunInfomation = new GunInfomation();                
                gunInfomation.ID = (int)perData["ID"];
                gunInfomation.PrefabeName = (string)perData["Name"];
                gunInfomation.Desc = (string) perData["GunDescribe"];
                gunInfomation.DPS = float.Parse(perData["DPS"].ToString());
                gunInfomation.Capacity = int.Parse(perData["Capacity"].ToString());
                gunInfomation.Recoil = float.Parse(perData["Recoil"].ToString());
                gunInfomation.ReloadTime = float.Parse(perData["ReloadTime"].ToString());
                gunInfomation.SingleRayDamage = float.Parse(perData["SingleRayDamage"].ToString());
                gunInfomation.ShootSpeed = float.Parse(perData["ShootSpeed"].ToString());
                gunInfomation.ProgressBarLength = float.Parse(perData["ProgressBarLength"].ToString());
                gunInfomation.GunFamous = (int) perData["GunFamous"];                
                _gunInfomationConfig.Add(gunInfomation.ID, gunInfomation);
            }
        }
        else
        {
            Debug.LogError(url + "文件加载出错");            
        }
    }

    /// <summary>
    /// Reads only the diamond_cost, diamond_reward and gold_cost arrays, each replacing its array
    /// in _shopInfo with values parsed from their string forms. Any other key is ignored, and a key
    /// missing from the file leaves its array unchanged.
    /// </summary>
    private void _shopInfoLoadComplete(string url, string json)
    {
        if (json.Length > 0)
        {
            Dictionary<string, List<object>> shopConfig =  JsonConvert.DeserializeObject<Dictionary<string, List<object>>>(json);
            foreach (var key in shopConfig.Keys)
            {
                var shopArray = shopConfig[key];
                if (key == "diamond_cost")
                {
                    _shopInfo.diamondCost = new int[shopArray.Count];
                    for (int i = 0; i < shopArray.Count; i++)
                    {
                        _shopInfo.diamondCost[i] = int.Parse(shopArray[i].ToString());
                    }
                }
                if (key == "diamond_reward")
                {
                    _shopInfo.diamondReward = new int[shopArray.Count];
                    for (int i = 0; i < shopArray.Count; i++)
                    {
                        _shopInfo.diamondReward[i] = int.Parse(shopArray[i].ToString());
                    }
                } 
                if (key == "gold_cost")
                {
                    _shopInfo.goldCost = new double[shopArray.Count];
                    for (int i = 0; i < shopArray.Count; i++)
                    {
                        _shopInfo.goldCost[i] = double.Parse(shopArray[i].ToString());
                    }
                }
            }
            shopConfig.Clear();
        }
        else
        {
            Debug.LogError(url + "文件加载出错");            
        }
    }
}
