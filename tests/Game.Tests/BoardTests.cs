using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The main board from a fresh start: one level-1 gun, 20000 gold, no perks.</summary>
    public class BoardTests
    {
        // coin_online_revenue "total": a level-1 gun's gold a second; each level earns 2.1 times more.
        const double Level1Earning = 4.35f;

        static Game2dController Board => Game2dController.Instance;
        static Storage Save => StorageManager.Instance.storage;
        static double Earnings => EarningsManager.Instance.GetAllEarnings();

        static T Open<T>(UnityEngine.UI.Button button) where T : Component
        {
            button.onClick.Invoke();
            Engine.RunFrames(2);
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        [Fact]
        public void TwoQuickBuysMergeIntoALevelTwoGunThatEarns()
        {
            GameHarness.Start();
            double gold = Save.gold;

            Board.FastBuyButton.onClick.Invoke();
            Board.FastBuyButton.onClick.Invoke();

            // 100 for the first, 7% more for each one bought since.
            Assert.Equal(gold - 100 - 107, Save.gold, 2);
            Assert.Equal(114.49, Board.FastBuyButton.GetComponent<FastBuyButtonController>().Price, 2);
            Assert.Equal(new[] { 1, 1, 1 }, Board.PointList.Take(3).Select(p => p.gunData.level));

            Player.Program.Drag(Board.PointList[1].gameObject, Board.PointList[2].gameObject);

            Assert.Equal(-1, Save.gunData[1].level);
            Assert.Equal(2, Save.gunData[2].level);
            Assert.Equal(2, Save.level);
            int diamonds = Save.diamond;
            UnityEngine.Object.FindObjectOfType<UnlockDialogController>().GetButton.onClick.Invoke();
            Assert.Equal(diamonds + ConfigManager.Instance.shopInfo.diamondReward[1], Save.diamond);

            Assert.Equal(Level1Earning * (1 + 2.1), Earnings, 3);
            int paid = 0;
            EarningsManager.Instance.AddGold += id => paid += id == 2 ? 1 : 0;
            gold = Save.gold;
            Engine.RunSeconds(5);
            Assert.InRange(paid, 4, 6);
            Assert.Equal(gold + paid * Earnings, Save.gold, 3);
        }

        [Fact]
        public void QuickBuyOnABoardWhoseOnlyEmptySlotsAreLockedTakesNoGold()
        {
            GameHarness.Start();
            // As from a save with a lockCount of 2: the last two slots are locked and empty.
            Board.PointList[10].SetLockStaus(true);
            Board.PointList[11].SetLockStaus(true);
            for (int i = 1; i < 10; i++) Board.PointList[i].InitItem(1);
            double gold = Save.gold;

            Board.FastBuyButton.onClick.Invoke();

            Assert.Equal(gold, Save.gold);
            Assert.Equal(100, Board.FastBuyButton.GetComponent<FastBuyButtonController>().Price, 2);
            Assert.Equal(-1, Save.gunData[10].level);
        }

        [Fact]
        public void SellingPaysTheGunsPriceButNeverTakesTheLastGun()
        {
            GameHarness.Start();

            Player.Program.Drag(Board.PointList[0].gameObject, Board.SellButton.gameObject);
            Assert.Equal(1, Save.gunData[0].level);

            Board.FastBuyButton.onClick.Invoke();
            double gold = Save.gold;
            Player.Program.Drag(Board.PointList[1].gameObject, Board.SellButton.gameObject);

            Assert.Equal(-1, Save.gunData[1].level);
            Assert.True(Board.PointList[1].IsEmpty);
            // The sale pays the level's shop price; a second may also have paid the other gun.
            Assert.InRange(Save.gold - gold - ConfigManager.Instance.shopInfo.goldCost[0], 0, Level1Earning + 0.01);
        }

        [Fact]
        public void IncomePerkAndSkinsAddToTheEarnings()
        {
            GameHarness.Start();
            Save.gold = 2000000;
            Assert.Equal(Level1Earning, Earnings, 3);

            var shop = Open<ShopController>(Board.ShopButton);
            shop._clickPrivilegeButton();
            shop.GetComponentsInChildren<PrivilegeItemController>()
                .First(p => p.NameText.text == "增益特权--等级1").BuyButton.onClick.Invoke();

            Assert.Equal(1, Save.GainLevel);
            Assert.Equal(Level1Earning * 1.05, Earnings, 3);
            Assert.Equal("挂机收益加成: +5%", Board.SkinRateText.text);

            // A newcomer reward gives the golden skin of level 5; only an owned skin can be worn.
            Assert.False(SkinManager.Instance.EquipSkin(5, 2));
            SkinManager.Instance.AddSkin(5, 2);
            Assert.True(SkinManager.Instance.EquipSkin(5, 2));
            Assert.Equal("枪械05·金", SkinManager.Instance.GetShowName(5));
            Assert.Equal(Level1Earning * 1.10, Earnings, 3);
            Assert.True(SkinManager.Instance.EquipSkin(5, -1));
            Assert.Equal(Level1Earning * 1.05, Earnings, 3);
        }

        [Fact]
        public void DiscountPerkCutsGoldPricesOnce()
        {
            GameHarness.Start();
            Save.gold = 200000000;
            var shop = Open<ShopController>(Board.ShopButton);
            var level1Row = shop.GetComponentsInChildren<ShopItemController>().First(r => r.Level == 1);
            shop._clickPrivilegeButton();

            foreach (string perk in new[] { "打折特权--等级1", "打折特权--等级2" })
                shop.GetComponentsInChildren<PrivilegeItemController>()
                    .First(p => p.NameText.text == perk).BuyButton.onClick.Invoke();

            // The second level's 10% replaces the first's 5%, on shop rows and on the quick-buy alike.
            Assert.Equal(2, Save.DepreciateLevel);
            Assert.Equal(90, level1Row.Price, 2);
            Assert.Equal(90, Board.FastBuyButton.GetComponent<FastBuyButtonController>().Price, 2);
        }

        [Fact]
        public void SpeedUpMultipliesEarningsUntilItRunsOut()
        {
            GameHarness.Start();

            var dialog = Open<SpeedUpDialogController>(Board.SpeedUpButton);
            dialog.FirstFreeGetButton.onClick.Invoke();

            // The first speed-up is free and half as long: 30 of the 60 seconds; gold comes every
            // speed_rate (0.2) seconds instead of every second.
            Assert.True(Save.fristSpeedUp);
            Assert.Equal(30, EarningsManager.Instance.SpeedUpTime);
            Assert.Equal(Level1Earning * 5, Earnings, 3);
            Engine.RunSeconds(31);
            Assert.False(EarningsManager.Instance.IsSpeedUp);
            Assert.Equal(Level1Earning, Earnings, 3);

            // Later speed-ups are bought with a video, which shows no failure tip.
            dialog = Open<SpeedUpDialogController>(Board.SpeedUpButton);
            Assert.False(dialog.FirstFreeGetButton.gameObject.activeSelf);
            dialog.FreeGetButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => EarningsManager.Instance.IsSpeedUp, 100));
            Assert.DoesNotContain(Engine.AllSceneObjects().SelectMany(g => g.GetComponents<UnityEngine.UI.Text>()), t => t.text == "视频播放异常，无奖励提供");
        }

        [Fact]
        public void OfflineEarningsOnReturnNeedTheMinimumTimeAndStopAtTheMaximum()
        {
            GameHarness.Start();

            Save.lastOnlineTime = DateTime.Now.AddSeconds(-30).ToString();
            Application.SetPaused(false);
            Engine.RunFrames(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<OfflineDialogController>());

            Save.lastOnlineTime = DateTime.Now.AddHours(-10).ToString();
            Application.SetPaused(false);
            Engine.RunFrames(2);
            var dialog = UnityEngine.Object.FindObjectOfType<OfflineDialogController>();
            dialog.MuiltToggle.isOn = false;
            // Ten hours away pay offline_max_time, 7200 seconds, of the board's earnings.
            Assert.Equal("+" + EarningsManager.Instance.NumberFormat(Level1Earning * 7200), dialog.GoldText.text);
            // The video claim pays reward_base (2) times as much.
            double gold = Save.gold;
            dialog.MuiltToggle.isOn = true;
            Assert.Equal("2倍领取", dialog.GetButtonText.text);
            dialog.VideoGetButton.onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Save.gold - gold >= Level1Earning * 7200 * 2, 100));

            // The plain claim pays the amount at once, with no video.
            Save.lastOnlineTime = DateTime.Now.AddHours(-10).ToString();
            Application.SetPaused(false);
            Engine.RunFrames(2);
            dialog = UnityEngine.Object.FindObjectOfType<OfflineDialogController>();
            dialog.MuiltToggle.isOn = false;
            int videos = NativeSdk.Native.Reports.Count(r => r.StartsWith("ad_reward_video"));
            gold = Save.gold;
            dialog.GetButton.onClick.Invoke();
            Assert.Equal(gold + Level1Earning * 7200, Save.gold, 0);
            Assert.Equal(videos, NativeSdk.Native.Reports.Count(r => r.StartsWith("ad_reward_video")));
        }

        [Fact]
        public void AirDropBoxOpensIntoGunsForTheBoard()
        {
            GameHarness.Start();
            Save.level = 7;

            // From airbox_level (5) a box drops every airbox_time (60) seconds and its button shows.
            Engine.RunSeconds(58);
            Assert.Equal(0, AirDropManager.Instance.boxCount);
            Assert.True(Engine.RunUntil(() => AirDropManager.Instance.boxCount == 1, 4 * 30));
            Engine.RunSeconds(4);
            Assert.True(Board.airDropController.gameObject.activeSelf);

            Func<int> guns = () => Board.PointList.Count(p => p.gunData.level > 0);
            int before = guns();
            var dialog = Open<AirDropDialogController>(Board.airDropController.AirDropButton);
            dialog.GetButton.onClick.Invoke();

            // The box holds 8 to 11 guns of the quick-buy's level; the first flies to the board at once,
            // the next comes by itself after auto_airbox_time (5) seconds.
            Assert.True(Engine.RunUntil(() => guns() == before + 1, 100));
            Assert.Equal(0, AirDropManager.Instance.boxCount);
            Assert.InRange(AirDropManager.Instance.gunCount, 7, 10);
            Assert.Equal(AirDropManager.Instance.gunCount, Save.gunLevelList.Count);
            Assert.Equal(FastBuyManager.Instance.Buy(), Board.PointList[1].gunData.level);
            Engine.RunSeconds(5.5f);
            Assert.Equal(before + 2, guns());
        }
    }
}
