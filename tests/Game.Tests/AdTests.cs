/*
 * Three tests start a fresh game through GameHarness and check ad-driven flows. Claiming the daily
 * diamond video adds the due award to the save and bumps the daily video task. A reward video's
 * callback runs on the main thread. The close-button interaction check fails within
 * homepage_button_interval seconds of a passing check and passes again once the interval is over.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class AdTests
    {
        [Fact]
        public void DailyDiamondVideoPaysItsDiamondsOnceAndCountsTheDailyVideoTask()
        {
            GameHarness.Start();
            var save = StorageManager.Instance.storage;
            int diamond = save.diamond;
            // The award is read at the current count before the claim, because that is the entry
            // the claim is expected to pay.
            int award = DiamondAwardManager.Instance.awardArray[DiamondAwardManager.Instance.count];
            int videos = TaskManager.Instance.TaskData["daily_video"].times;
            EventSystem.Click(Game2dController.Instance.GetDiamondButton.gameObject);
            Engine.RunFrames(2);
            var dialog = Object.FindObjectOfType<GetDiamondDialogController>();

            EventSystem.Click(dialog.GetButton.gameObject);
            Assert.True(Engine.RunUntil(() => dialog == null, 100));
            // The extra frames give a late second payout time to land, so paying twice would make
            // the totals below fail.
            Engine.RunFrames(30);

            Assert.Equal(diamond + award, save.diamond);
            Assert.Equal(videos + 1, TaskManager.Instance.TaskData["daily_video"].times);
        }

        [Fact]
        public void RewardCallbackRunsOnTheMainThread()
        {
            GameHarness.Start();
            bool? onMain = null;

            GameConst.Instance.sdkManager.showRewardVideo("speed", () => onMain = Engine.IsMainThread);

            Assert.True(Engine.RunUntil(() => onMain != null, 100));
            Assert.True(onMain);
        }

        [Fact]
        public void CloseButtonInteractionWaitsHomepageButtonInterval()
        {
            GameHarness.Start();
            var sdk = GameConst.Instance.sdkManager;
            float interval = GameConst.Instance.homepage_button_interval;

            Assert.True(sdk.checkIntervalTimeShowCloseBtnInteraction());
            Engine.RunSeconds(interval - 1);
            Assert.False(sdk.checkIntervalTimeShowCloseBtnInteraction());
            Engine.RunSeconds(2);
            Assert.True(sdk.checkIntervalTimeShowCloseBtnInteraction());
        }
    }
}
