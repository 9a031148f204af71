/*
 * Runs drink-theme levels. StartGame loads the saved drink-theme gate level into InfoManager,
 * sends analytics and a stage-entry report, then passes control to the base class. Level data is
 * looked up in ConfigManager by that level. After a won game, OnGameEnd counts theme wins and may
 * play a full-screen video ad when the counters and config limits allow.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DrinkshopSceneController : LevelBaseSceneController
{
    string _fullVideoCode = "YOUR_FULL_VIDEO_CODE_ID";
    public override void StartGame()
    {
        TutorialStepManager.Instance.playWorkShopCount++;
        // This must run first, because the analytics events and the stage report below read
        // WorkshopLevel, and base.StartGame runs last.
        InfoManager.Instance.WorkshopLevel = StorageManager.Instance.storage.themeLevelData[GameType.Theme.DrinkTheme].GateLevel;

        Dictionary<string, string> clientEventData = new Dictionary<string, string>();
        clientEventData.Add("gametype","checkpoint_begin");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", clientEventData);

        Dictionary<string, string> levelEventData = new Dictionary<string, string>();
        // The state is the level and the gun level joined by an underscore: level 3 with gun level
        // 2 gives "3_2".
        levelEventData.Add("state", InfoManager.Instance.WorkshopLevel + "_" + InfoManager.Instance.currentSelectGunLevel);
        AnalysisManager.Instance.TriggerCustomEvent("checkpoint_level", levelEventData);

        // Both callbacks are empty, so the result of the stage report is ignored.
        GARRIVAN.UnityWrapper.reportEnterStage(
            InfoManager.Instance.WorkshopLevel,
            delegate(int code, string msg, Newtonsoft.Json.Linq.JObject data, string strData) {},
            delegate(int code, string msg) {}
            );

        base.StartGame();
    }

    public override void ReplayReporte()
    {
        base.ReplayReporte();

        Dictionary<string, string> clientEventData = new Dictionary<string, string>();
        clientEventData.Add("gametype", "checkpoint_return");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", clientEventData);
    }

    public override void NextLevelReporte()
    {
        base.NextLevelReporte();

        Dictionary<string, string> clientEventData = new Dictionary<string, string>();
        clientEventData.Add("gametype", "checkpoint_next");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", clientEventData);
    }

    protected override void OnGameEnd(bool succes)
    {
        base.OnGameEnd(succes);
        // 全屏广告
        if (succes && StorageManager.Instance.storage.gateLevel > (int)GameConst.Instance.AutoThemeFullAd["premise"])
        {
            TutorialStepManager.Instance.PassThemeAutoCount++;
            if (TutorialStepManager.Instance.PassThemeAutoCount >= (int)GameConst.Instance.AutoThemeFullAd["interval"]
                && StorageManager.Instance.storage.ThemeFullAdAutoCount < (int)GameConst.Instance.AutoThemeFullAd["max"])
            {
                TutorialStepManager.Instance.PassThemeAutoCount = 0;
                StorageManager.Instance.storage.ThemeFullAdAutoCount++;

                // The slot is used and the counter reset even when AuditStatus is nonzero and no
                // ad is shown.
                if (ConfigManager.Instance.AuditStatus == 0)
                {
                    _showFullAd();
                }
            }
        }
    }

    private void _showFullAd()
    {
        GameConst.Instance.sdkManager.showFullScreenVideoAd("",
                delegate (){
                    
                });
    }

    protected override GameLevel GetGameLevel()
    {
        return ConfigManager.Instance.GetThemeGameLevel(InfoManager.Instance.WorkshopLevel, GameType.Theme.DrinkTheme);
    }

    protected override GameLevelObject GetGameLevelObject(int key)
    {
       return ConfigManager.Instance.GetGameLevelObject(key);
    }
}
