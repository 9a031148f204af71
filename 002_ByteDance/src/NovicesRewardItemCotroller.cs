/*
 * Drives one row of the new-player reward panel. Init loads the row's day data, writes the title
 * with a progress count and spawns one icon for each skin reward and each diamond reward. It then
 * calls SetButtonState, which compares the row's day index with the stored count of rewarded days
 * and shows exactly one of five buttons: get, claimed, next day, not yet, or clear more levels. A
 * claim goes through _getAward. _getAward pays the rewards, sets the shared stored flag that locks
 * further claims, refreshes the main screen's reward markers and destroys the owning panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NovicesRewardItemCotroller : MonoBehaviour
{
    public Text Title;

    public Button GetButton;
    public Button GetOverButton;
    public Button NextDayGetButton;
    public Button CanNotGetButton;
    public Text CanNotGetText;
    public Button UnlockLevleButton;
    public Text UnlockLevleText;

    public GameObject RewardPoint;
    public GameObject RewardDiamondItem;
    public GameObject RewardGunItem;


    public GameObject GetSkinDialog;

    //操作
    private int _day;
    /// <summary>
    /// Data for this row's day, fetched once in Init and reused when the reward is paid out.
    /// </summary>
    private DayRewardData _dayRewardData;
    /// <summary>
    /// The panel that created this row; _getAward destroys it after a successful claim.
    /// </summary>
    private NovicesRewardDialogController _novicesRewardDialogController;

    /// <summary>
    /// Must be called once right after the row is instantiated, since SetButtonState and _getAward
    /// both depend on _day and _dayRewardData.
    /// </summary>
    public void Init(int day,NovicesRewardDialogController novicesRewardDialogController)
    {

        _day = day;
        _novicesRewardDialogController = novicesRewardDialogController;

        _dayRewardData = NovicesRewardManager.Instance.GetDayRewardData(_day);

        // The progress shown is the stored day count plus one, capped at the row's target. For
        // example, with a stored count of 2, the day-index-5 row reads (3/6), while the
        // day-index-1 row is clamped from 3 to (2/2).
        int current = StorageManager.Instance.storage.novicesRewardDayCount + 1;
        current = current > (_day + 1)? (_day + 1) : current;
        Title.text = "登录游戏满" + (_day + 1) + "天,并通过第"+ _dayRewardData.unlockGateLevel + "关" + " (" + current + "/" + (_day + 1) + ")";

        // A null or empty list simply spawns no icons of that kind, so a day can offer skins only,
        // diamonds only, or both.
        if (_dayRewardData.skinRewards != null && _dayRewardData.skinRewards.Count != 0)
        {
            foreach (SkinReward skinReward in _dayRewardData.skinRewards)
            {
                GameObject go = Instantiate(RewardGunItem, RewardPoint.transform);
                RewardItemController rewardItemController = go.GetComponent<RewardItemController>();
                rewardItemController.InitSkinReward(skinReward.skinLevel,skinReward.skinId);
            }
        }

        if(_dayRewardData.diamondRewards != null && _dayRewardData.diamondRewards.Count != 0)
        {
            foreach (DiamondReward diamondReward in _dayRewardData.diamondRewards)
            {
                GameObject go = Instantiate(RewardDiamondItem, RewardPoint.transform);
                RewardItemController rewardItemController = go.GetComponent<RewardItemController>();
                rewardItemController.InitDiamondReward(diamondReward.rewardValue);
            }
        }

        SetButtonState();

    }

    /// <summary>
    /// The stored novicesRewardDayCount marks today's row. Rows below it are already claimed, the
    /// row right after it says "come back tomorrow", and later rows say which day they open.
    /// Today's row is either claimed, claimable, or blocked until enough levels are cleared.
    /// </summary>
    public void SetButtonState()
    {
        //当前天数奖励
        if (_day == StorageManager.Instance.storage.novicesRewardDayCount)
        {
            // canNotSignInNovices is set by _getAward, so once today's reward is taken the row
            // shows the claimed button.
            if(StorageManager.Instance.storage.canNotSignInNovices)
            {
                GetButton.gameObject.SetActive(false);
                GetOverButton.gameObject.SetActive(true);
                NextDayGetButton.gameObject.SetActive(false);
                CanNotGetButton.gameObject.SetActive(false);
                UnlockLevleButton.gameObject.SetActive(false);
                GetOverButton.onClick.AddListener(() =>
                {
                    GloablCanvasManager.Instance.ShowTips("奖励已领取！");
                });
            }
            else
            {
                GetOverButton.gameObject.SetActive(false);
                NextDayGetButton.gameObject.SetActive(false);
                CanNotGetButton.gameObject.SetActive(false);

                //判断关卡数量，小于当前关卡数量、关卡解锁
                if (StorageManager.Instance.storage.gateLevel > NovicesRewardManager.Instance.GetDayRewardData(_day).unlockGateLevel)
                {
                    // The comparison is strict: the stored gateLevel must be greater than
                    // unlockGateLevel, so sitting exactly at the unlock level is not enough.
                    GetButton.gameObject.SetActive(true);
                    UnlockLevleButton.gameObject.SetActive(false);
                    GetButton.onClick.AddListener(() =>
                    {
                        _getAward();
                    });
                }
                else
                {
                    GetButton.gameObject.SetActive(false);
                    UnlockLevleButton.gameObject.SetActive(true);
                    UnlockLevleText.gameObject.SetActive(true);
                    // Counts the levels still needed so that the text matches the strict test
                    // above. With unlockGateLevel 10 and gateLevel 8 it shows 3. At gateLevel 10
                    // it shows 1, and at 11 the get button appears instead.
                    int needGateLevle = NovicesRewardManager.Instance.GetDayRewardData(_day).unlockGateLevel - StorageManager.Instance.storage.gateLevel + 1;
                    UnlockLevleText.text = "剩余: " + needGateLevle + "关可领";
                    // Sends the player to WorkshopScene, stops the music and resets the tutorial
                    // tip flags in the same way RecommendDialogController._loadScene does.
                    UnlockLevleButton.onClick.AddListener(() =>
                    {
                        //跳转界面
                        SceneManager.LoadSceneAsync("WorkshopScene").completed += GloablCanvasManager.Instance.LoadCompleted; ;
                        AudioManager.Instance.StopBgm();
                        TutorialStepManager.Instance.lastShowTips = GameType.LastShowTips.Recruit;
                        TutorialStepManager.Instance.showRecruitTip = false;
                        TutorialStepManager.Instance.showTrainTip = false;
                    });
                }
            }

        }
        else if (_day < StorageManager.Instance.storage.novicesRewardDayCount)
        {
            // Earlier days were claimed on earlier logins, so they only show the claimed button
            // and its tip.
            GetButton.gameObject.SetActive(false);
            GetOverButton.gameObject.SetActive(true);
            NextDayGetButton.gameObject.SetActive(false);
            CanNotGetButton.gameObject.SetActive(false);
            UnlockLevleButton.gameObject.SetActive(false);
            GetOverButton.onClick.AddListener(() =>
            {
                GloablCanvasManager.Instance.ShowTips("奖励已领取！");
            });
        }
        else
        {
            // With a stored count of 2, nextDay is 3: the day-index-3 row shows the next-day
            // button and its tip names day 4. Rows 4 to 6 fall to the "not yet" branch. The check
            // against 6 keeps any row from matching once the last day has been reached.
            int nextDay = StorageManager.Instance.storage.novicesRewardDayCount + 1;
            if (nextDay <= 6 && nextDay == _day)
            {
                GetButton.gameObject.SetActive(false);
                GetOverButton.gameObject.SetActive(false);
                NextDayGetButton.gameObject.SetActive(true);
                CanNotGetButton.gameObject.SetActive(false);
                UnlockLevleButton.gameObject.SetActive(false);
                NextDayGetButton.onClick.AddListener(() =>
                {
                    GloablCanvasManager.Instance.ShowTips("累计登陆第" + (nextDay + 1) + "天可领取");
                });
            }
            else
            {
                GetButton.gameObject.SetActive(false);
                GetOverButton.gameObject.SetActive(false);
                NextDayGetButton.gameObject.SetActive(false);
                CanNotGetButton.gameObject.SetActive(true);
                UnlockLevleButton.gameObject.SetActive(false);
                // Tells the player which day number opens this row, for example "第6天开启" for day
                // index 5.
                CanNotGetText.text = "第" + (_day + 1) + "天开启";
            }
        }
    }

    /// <summary>
    /// Pays out this row's rewards once and then closes the panel.
    /// </summary>
    private void _getAward()
    {
        // Guards against a second claim, for example from a repeated button press, before the
        // panel is destroyed.
        if (StorageManager.Instance.storage.canNotSignInNovices)
        {
            return;
        }

        // Set before anything is paid out, so that even a re-entrant call is rejected by the check
        // above.
        StorageManager.Instance.storage.canNotSignInNovices = true;

        if (_dayRewardData.skinRewards != null && _dayRewardData.skinRewards.Count != 0)
        {
            foreach (SkinReward skinReward in _dayRewardData.skinRewards)
            {
                // Each skin is added to the inventory and gets its own get-skin dialog, so two
                // skin rewards open two dialogs.
                SkinManager.Instance.AddSkin(skinReward.skinLevel, skinReward.skinId);

                GameObject go = Instantiate(GetSkinDialog,Game2dController.Instance.transform);
                GetSkinDialogController getSkinDialogController = go.GetComponent<GetSkinDialogController>();
                getSkinDialogController.Init(skinReward);
            }
        }


        if (_dayRewardData.diamondRewards != null && _dayRewardData.diamondRewards.Count != 0)
        {
            // Each diamond reward is credited on its own, but only one reward tip is shown, with
            // the total. For example, 50 and 30 produce one tip of 80.
            int rewardValue = 0;
            foreach (DiamondReward diamondReward in _dayRewardData.diamondRewards)
            {
                rewardValue += diamondReward.rewardValue;
                Game2dController.Instance.AddDiamond(diamondReward.rewardValue);
            }

            GloablCanvasManager.Instance.RewardTips(rewardValue, EarnDialogController.EarnType.DIAMOND, null, true);
        }

        // Day index 6 is the last row, so claiming it hides the main screen's entry button to this
        // panel.
        if(_day == 6)
        {
            Game2dController.Instance.NovicesRewardButton.gameObject.SetActive(false);
        }

        Game2dController.Instance.UpdateNovicesRewardTips();

        var eventPara = new Dictionary<string, string>()
        {
            {"state","daily_" + (_day + 1)}
        };
        // Logs the claim as "daily_" followed by the 1-based day number, for example daily_7 for
        // the last day.
        AnalysisManager.Instance.TriggerCustomEvent("gunkinger", eventPara);

        Game2dController.Instance.NotivesRedPoint();

        // Destroys the whole panel rather than just this row.
        Destroy(_novicesRewardDialogController.gameObject);
    }
}
