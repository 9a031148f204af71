/*
 * Drives the main board's dialogs the way a player would. Each test boots the game through
 * GameHarness.Start, opens a dialog by clicking its board button, clicks inside it, and then
 * checks the saved Storage values or which dialogs are still open. Open and NextDay are the shared
 * helpers, and Save reads the storage through the StorageManager singleton on every access. Tests
 * change Storage fields directly before opening a dialog so that the dialog is built from that
 * state. They run frames after each click because the results only appear once the engine has
 * updated.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The main board's dialogs, opened and used through their own buttons.</summary>
    public class DialogTests
    {
        /// <summary>
        /// This is a property rather than a cached field because GameHarness.Start clears the
        /// singletons, so each test must reach the storage of its own run.
        /// </summary>
        static Storage Save => StorageManager.Instance.storage;

        /// <summary>
        /// Clicks the button, runs two frames and returns the first T found. FindObjectOfType
        /// returns null when none exists, so a caller that uses the result at once fails right
        /// there if the click opened nothing.
        /// </summary>
        static T Open<T>(UnityEngine.UI.Button button) where T : Component
        {
            EventSystem.Click(button.gameObject);
            Engine.RunFrames(2);
            return Object.FindObjectOfType<T>();
        }

        static void NextDay()
        {
            // Moves the last award time one day into the past, which the sign-in and newcomer
            // tests rely on to make the next day's rewards available without waiting.
            DiamondAwardManager.Instance.lastUpdateAwardTime = DateTime.Now.AddDays(-1);
        }

        [Fact]
        public void SignInPaysTheDaysRewardOnceADay()
        {
            GameHarness.Start();
            // dayCount picks the reward: with 2, the first claim should pay GetSignInOptiond[2],
            // and the claim after the next day pays entry 3.
            Save.dayCount = 2;
            int diamond = Save.diamond;

            EventSystem.Click(Open<SignInController>(Game2dController.Instance.SignInButton).GetButton.gameObject);
            Engine.RunFrames(2);
            Assert.Equal(diamond + GameConst.Instance.GetSignInOptiond[2], Save.diamond);

            // Closing and reopening rebuilds the dialog from the saved state, and a second claim
            // on the same day must show no button.
            Object.Destroy(Object.FindObjectOfType<SignInController>().gameObject);
            Engine.RunFrames(1);
            var again = Open<SignInController>(Game2dController.Instance.SignInButton);
            Assert.False(again.GetButton.gameObject.activeInHierarchy);
            Object.Destroy(again.gameObject);
            Engine.RunFrames(1);

            // Once the day moves on, the reopened dialog offers the next entry, so the total is
            // entries 2 and 3 together; with entries worth 10 and 20, diamonds rise by 30.
            NextDay();
            EventSystem.Click(Open<SignInController>(Game2dController.Instance.SignInButton).GetButton.gameObject);
            Engine.RunFrames(2);
            Assert.Equal(diamond + GameConst.Instance.GetSignInOptiond[2] + GameConst.Instance.GetSignInOptiond[3], Save.diamond);
        }

        [Fact]
        public void WheelSpinTakesAFreeSpinAndPaysThePrizeItStopsOn()
        {
            GameHarness.Start();
            int spins = Save.DialCount;
            int diamond = Save.diamond;
            double gold = Save.gold;
            // Counts unlocked guns plus guns waiting in DialGunList so that a gun prize is seen
            // wherever it lands; a gun prize must add 4 to this sum.
            int guns = Save.gunData.Count(g => g.level > 0) + Save.DialGunList.Count;
            var wheel = Open<DialDialogController>(Game2dController.Instance.DialButton);
            Transform context = wheel.Context.transform;

            EventSystem.Click(wheel.GetButton.gameObject);
            float turned = 0, angle = context.eulerAngles.z;
            Assert.True(Engine.RunUntil(() =>
            {
                // Adds each frame's change in z, wrapped into [-180, 180) by (delta + 540) % 360 -
                // 180. For example, a step from 10 to 350 degrees gives (340 + 540) % 360 - 180 =
                // -20, a small backward turn rather than +340.
                turned += (context.eulerAngles.z - angle + 540) % 360 - 180;
                angle = context.eulerAngles.z;
                // RunUntil ends when the wheel dialog is gone, using Unity's == null, which is
                // true for a destroyed component. It fails after 400 frames.
                return wheel == null;
            }, 400));

            // The wheel makes its ten turns back before it stops on the prize.
            Assert.InRange(turned, -3600, -3300);
            Assert.Equal(spins - 1, Save.DialCount);
            // The wheel has six 60-degree sectors: the resting angle is rounded to the nearest
            // sector and wrapped, so 355 degrees gives round(5.92) = 6, and 6 % 6 = 0.
            int index = Mathf.RoundToInt(context.eulerAngles.z / 60) % 6;
            var prize = DialManager.Instance.dialData[index];
            switch (prize.Type)
            {
                case "diamond":
                    Assert.Equal(diamond + prize.Value, Save.diamond);
                    break;
                case "gun":
                    Assert.Equal(guns + 4, Save.gunData.Count(g => g.level > 0) + Save.DialGunList.Count);
                    break;
                case "speed":
                    Assert.True(EarningsManager.Instance.IsSpeedUp);
                    break;
                default:
                    Assert.Equal("cion", prize.Type);
                    // The prize pays Value times the board's total earnings. The check uses >=
                    // because earnings may keep adding gold while the wheel turns.
                    Assert.True(Save.gold >= gold + prize.Value * EarningsManager.Instance.GetAllEarnings());
                    break;
            }
        }

        [Fact]
        public void SpinEarnedWhileTheWheelIsOpenShowsOnIt()
        {
            GameHarness.Start();
            // No spins are left and UpdateDialTime is short, so the button starts hidden and a
            // spin should be earned while the wheel stays open.
            Save.DialCount = 0;
            Save.UpdateDialTime = 2;
            var wheel = Open<DialDialogController>(Game2dController.Instance.DialButton);
            Assert.False(wheel.GetButton.gameObject.activeSelf);

            Assert.True(Engine.RunUntil(() => Save.DialCount == 1, 200));

            Assert.True(wheel.GetButton.gameObject.activeSelf);
            // The count label must refresh too, reading for example (1/5) when maxCount is 5.
            Assert.Contains("(1/" + DialManager.Instance.maxCount + ")", wheel.CountText.text);
        }

        [Fact]
        public void TaskReachingItsCountPaysOnce()
        {
            GameHarness.Start();
            var task = TaskManager.Instance.TaskData["daily_pass"];
            // Reports the task needTimes times, exactly enough to make it claimable.
            for (int i = 0; i < task.needTimes; i++)
            {
                TaskManager.Instance.SetTaskTimes("daily_pass");
            }
            int diamond = Save.diamond;
            // Single picks the row by its shown name and throws if no row, or more than one row,
            // matches.
            var row = Open<TaskViewController>(Game2dController.Instance.TaskButton).GetComponentsInChildren<TaskItemController>()
                .Single(r => r.TaskName.text == task.taskName);

            EventSystem.Click(row.CanGetButton.gameObject);
            Assert.True(Engine.RunUntil(() => Save.diamond != diamond, 100));
            Engine.RunFrames(30);
            // The second click and the extra report after the payout must neither pay again nor
            // make the task claimable anew.
            EventSystem.Click(row.CanGetButton.gameObject);
            TaskManager.Instance.SetTaskTimes("daily_pass");
            Engine.RunFrames(30);

            Assert.Equal(diamond + task.prizeNum, Save.diamond);
            Assert.True(row.OverGetButton.gameObject.activeSelf);
            Assert.False(TaskManager.Instance.IsCanGetTask());
        }

        [Fact]
        public void NewcomerDayRewardNeedsItsLevelPassedAndPaysItsDiamonds()
        {
            GameHarness.Start();
            var reward = NovicesRewardManager.Instance.GetDayRewardData(0);
            // At exactly unlockGateLevel the day's reward stays locked and the row's button is
            // hidden; one level more makes it claimable.
            Save.gateLevel = reward.unlockGateLevel;
            var dialog = Open<NovicesRewardDialogController>(Game2dController.Instance.NovicesRewardButton);
            Assert.False(dialog.GetComponentsInChildren<NovicesRewardItemCotroller>()[0].GetButton.gameObject.activeSelf);
            Object.Destroy(dialog.gameObject);
            Engine.RunFrames(1);

            Save.gateLevel = reward.unlockGateLevel + 1;
            int diamond = Save.diamond;
            var row = Open<NovicesRewardDialogController>(Game2dController.Instance.NovicesRewardButton)
                .GetComponentsInChildren<NovicesRewardItemCotroller>()[0];
            EventSystem.Click(row.GetButton.gameObject);
            Engine.RunFrames(2);

            // All of the day's diamond rewards are summed, so rewards of 20 and 30 must raise
            // diamonds by 50.
            Assert.Equal(diamond + reward.diamondRewards.Sum(d => d.rewardValue), Save.diamond);
            Assert.True(Save.canNotSignInNovices);
            Assert.NotNull(Object.FindObjectOfType<GetSkinDialogController>());
            // After a day passes, UpdateAwardTime should move the newcomer reward on to day 1.
            NextDay();
            DiamondAwardManager.Instance.UpdateAwardTime();
            Assert.Equal(1, Save.novicesRewardDayCount);
        }

        [Fact]
        public void ThemePickerStartsOnlyAnOpenThemeAndOffersAStrongerGunFirst()
        {
            GameHarness.Start();
            // The gate level is set to exactly FruitTheme's unlock level, so FruitTheme is open
            // while DrinkTheme, one step to the right, is expected to stay locked.
            Save.gateLevel = ThemeManager.Instance.themeData[GameType.Theme.FruitTheme].UnlockLevel;
            int power = Save.themePower;
            Game2dController.Instance.ThemeButton.onClick.Invoke();
            Engine.RunFrames(2);
            var picker = Object.FindObjectOfType<ThemeLevelDialogController>();

            EventSystem.Click(picker.RightButton.gameObject);
            Assert.Equal(GameType.Theme.DrinkTheme, ThemeManager.Instance.MyTheme);
            // Start on the locked theme opens no recommend dialog.
            EventSystem.Click(picker.StartButton.gameObject);
            Engine.RunFrames(2);
            Assert.Null(Object.FindObjectOfType<ThemeRecommendDialogController>());

            EventSystem.Click(picker.LeftButton.gameObject);
            Assert.Equal(GameType.Theme.FruitTheme, ThemeManager.Instance.MyTheme);
            EventSystem.Click(picker.StartButton.gameObject);
            Engine.RunFrames(2);
            // On an open theme, Start hides the picker and shows the recommend dialog. Its
            // BlackButton goes back to the picker without spending themePower or leaving
            // MainScene.
            var recommend = Object.FindObjectOfType<ThemeRecommendDialogController>();
            Assert.False(picker.gameObject.activeSelf);
            EventSystem.Click(recommend.BlackButton.gameObject);
            Engine.RunFrames(2);

            Assert.True(picker.gameObject.activeSelf);
            Assert.Equal(power, Save.themePower);
            Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ThemePickerOpensOnASavedLevelThatNoGroupHolds()
        {
            GameHarness.Start();
            // As from a save made with a longer level table than this one.
            Save.gateLevel = 999;
            // No level group holds level 11. Opening the picker must still work, and both managers
            // report index -1 for it.
            Save.themeLevelData[GameType.Theme.FruitTheme].GateLevel = 11;

            Game2dController.Instance.ThemeButton.onClick.Invoke();
            Engine.RunFrames(2);

            Assert.NotNull(Object.FindObjectOfType<ThemeLevelDialogController>());
            Assert.Equal(-1, ThemeManager.Instance.GetLevelIndex());
            Assert.Equal(-1, ConfigManager.Instance.GetLevelIndex());
        }

        [Fact]
        public void BackKeyClosesTheTopDialogThenOffersTheExit()
        {
            GameHarness.Start();
            // Two dialogs are stacked: sign-in below and help on top.
            Open<SignInController>(Game2dController.Instance.SignInButton);
            Open<HelpDialogController>(Game2dController.Instance.HelpButton);

            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Assert.Null(Object.FindObjectOfType<HelpDialogController>());
            Assert.NotNull(Object.FindObjectOfType<SignInController>());

            // One Escape closes sign-in, and the next opens the exit dialog on the bare board.
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Assert.Null(Object.FindObjectOfType<SignInController>());
            var exit = Object.FindObjectOfType<ExitDialogController>();

            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Assert.Null(Object.FindObjectOfType<ExitDialogController>());
            // exit was found before the last Escape. Assert.NotNull checks the plain reference
            // rather than Unity's destroyed-object null, so it proves the dialog had appeared.
            Assert.NotNull(exit);
            Assert.False(Engine.QuitRequested);

            // Only the board's ExitButton requests the quit; closing the exit dialog with Escape
            // did not.
            EventSystem.Click(Game2dController.Instance.ExitButton.gameObject);
            Assert.True(Engine.QuitRequested);
        }
    }
}
