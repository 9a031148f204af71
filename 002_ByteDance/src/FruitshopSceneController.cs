/*
 * Runs fruit-theme levels. StartGame copies the saved fruit-theme gate level into InfoManager,
 * reports analytics and stage entry, and then calls the base start. Level data is fetched from
 * ConfigManager for that level. A won game can trigger a full-screen video ad, paced by a win
 * counter and capped by a stored total from config.
 */
using System.Collections.Generic;

public class FruitshopSceneController : LevelBaseSceneController                                          
{
    string _fullVideoCode = "YOUR_FULL_VIDEO_CODE_ID";
    public override void StartGame()
    {
        TutorialStepManager.Instance.playWorkShopCount++;

        // This comes first because the events, the stage report and GetGameLevel all read
        // WorkshopLevel; base.StartGame is called only at the end.
        InfoManager.Instance.WorkshopLevel = StorageManager.Instance.storage.themeLevelData[GameType.Theme.FruitTheme].GateLevel;

        Dictionary<string, string> clientEventData = new Dictionary<string, string>();
        clientEventData.Add("gametype","checkpoint_begin");
        AnalysisManager.Instance.TriggerCustomEvent("game_times", clientEventData);
                
        Dictionary<string, string> levelEventData = new Dictionary<string, string>();
        // The state joins the level and the gun level with an underscore, so level 7 with gun
        // level 1 reports "7_1".
        levelEventData.Add("state", InfoManager.Instance.WorkshopLevel + "_" + InfoManager.Instance.currentSelectGunLevel);
        AnalysisManager.Instance.TriggerCustomEvent("checkpoint_level", levelEventData);

        // The success and failure callbacks do nothing, so the report's outcome has no effect
        // here.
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

    protected override GameLevel GetGameLevel()
    {
        return ConfigManager.Instance.GetThemeGameLevel(InfoManager.Instance.WorkshopLevel, GameType.Theme.FruitTheme);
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

                // The ad slot is consumed and the counter reset even when AuditStatus is nonzero
                // and no ad plays.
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

    protected override GameLevelObject GetGameLevelObject(int key)
    {
       return ConfigManager.Instance.GetGameLevelObject(key);
    }
}
