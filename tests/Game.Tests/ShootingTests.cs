/*
 * Plays shooting scenes end to end. Load boots the game, sets the tutorial step, loads the named
 * scene and returns its controller, and Find looks up active components each time a state is
 * checked. Tests then fire, aim or wait out the round's timer, and check the results dialog, the
 * saved storage and the counts kept by InfoManager. Waits are RunUntil loops with a frame limit,
 * so a result that never appears fails the test instead of hanging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ShootingTests
    {
        /// <summary>
        /// Scans every scene object on each call and skips inactive ones, so a hidden dialog reads
        /// as absent. Returns null when nothing matches.
        /// </summary>
        static T Find<T>() where T : Component
            => Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();

        /// <summary>Boots the game past the tutorial and loads a shooting scene.</summary>
        static T Load<T>(string scene, GameType.TutorialStep step = GameType.TutorialStep.tutorialEnd) where T : GameSceneController
        {
            GameHarness.Start();
            // Clearing the tutorial controller and setting the step before the scene loads lets
            // the scene start at that step; the default, tutorialEnd, plays without the tutorial.
            TutorialStepManager.Instance.tutorialController = null;
            TutorialStepManager.Instance.tutorialStep = step;
            SceneManager.LoadScene(scene);
            Engine.RunFrames(2);
            return Find<T>();
        }

        [Fact]
        public void MainLevelIsWonByBreakingTheGoalsBoxesAndPaysTheDiamonds()
        {
            Load<WorkshopSceneController>("WorkshopScene");
            var storage = StorageManager.Instance.storage;
            double diamonds = storage.diamond;
            GameObject fire = Player.Program.Find("Fire");

            // Fires every six frames until the results dialog shows, for at most 200 rounds.
            Assert.True(Engine.RunUntil(() =>
            {
                EventSystem.Click(fire);
                Engine.RunFrames(6);
                return Find<WorkshopSettlemengtController>() != null;
            }, 200));
            Engine.RunFrames(2);

            // The level has three boxes to break, and all three must be broken.
            Assert.Equal(3, InfoManager.Instance.WorkshopDestoryGoal);
            Assert.Equal(3, InfoManager.Instance.WorksopDestoryCount);
            // The last box breaks into rigidbody pieces (the fracture runs on a pool thread, in real time).
            Assert.True(Engine.RunUntil(() =>
            {
                System.Threading.Thread.Sleep(10);
                return Engine.AllSceneObjects().Any(g => g.name.EndsWith(" Pieces") && g.GetComponentsInChildren<Rigidbody>().Length > 1);
            }, 100));
            // Winning level 1 moves the gate level on to 2. Its AwardDiamonds are paid through
            // GetDiamondButton, which also returns to MainScene.
            Assert.Equal(2, storage.gateLevel);
            EventSystem.Click(Player.Program.Find("GetDiamondButton"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 100));
            Assert.Equal(diamonds + ConfigManager.Instance.GetGameLevel(1).AwardDiamonds, storage.diamond);
        }

        [Fact]
        public void ShotIntoAWallIsAMissThatStillEndsTheShot()
        {
            var level = Load<WorkshopSceneController>("WorkshopScene");
            Transform eye = level.PlayerCharator.Eye.transform;
            // A wall, a collider on a root object, stands in the line of fire.
            var wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>();
            // The wall stands two units ahead of the eye and is 4 × 4 wide, so the shot hits it
            // first.
            wall.transform.position = eye.position + eye.forward * 2;
            wall.transform.localScale = new Vector3(4, 4, 0.2f);
            int shots = 0;
            level.PlayerCharator.WeaponController.ShotAction += () => shots++;

            // Shoot is called directly, and ShotAction must fire once even though no box breaks.
            level.PlayerCharator.WeaponController.Shoot();

            Assert.Equal(1, shots);
            Assert.Equal(0, InfoManager.Instance.WorksopDestoryCount);
        }

        [Fact]
        public void TutorialRoundHoldsTheConveyorUntilAShot()
        {
            var level = Load<WorkshopSceneController>("WorkshopScene", GameType.TutorialStep.fistGame);

            // After six seconds the conveyor should be held, with the target exactly halfway (Lerp
            // 0.5 from StartPoint to EndPoint), until Fire is clicked.
            Engine.RunSeconds(6);

            Assert.Equal(0, level.GearAnimator.speed);
            Assert.Equal(Vector3.Lerp(level.StartPoint.position, level.EndPoint.position, 0.5f), level.getAimmingCurrentTarget().transform.position);
            EventSystem.Click(Player.Program.Find("Fire"));
            Assert.Equal(1, level.GearAnimator.speed);
        }

        [Fact]
        public void ThemeLevelTimeOutOffersOneRevivalThenTheResults()
        {
            var level = Load<FruitshopSceneController>("FruitshopScene");

            // The timer runs out with no shots, and the revival dialog must come before any
            // results.
            Assert.True(Engine.RunUntil(() => Find<RebronDialogController>() != null, 1000));
            Assert.Null(Find<ThemeSettlemengtController>());
            EventSystem.Click(Player.Program.Find("RebronDialog(Clone)/GoOnButton"));
            Assert.True(Engine.RunUntil(() => level.GameStart, 100));
            // The revival restarts the round with 15 seconds on the clock.
            Assert.Equal("00:15", level.UIController.RemainTimeLabel.text);

            Assert.True(Engine.RunUntil(() => Find<ThemeSettlemengtController>() != null, 600));
            // The second time-out goes straight to the results, so there is only one revival.
            Assert.Null(Find<RebronDialogController>());
        }

        [Fact]
        public void LostLevelOffersNoRewardAndAtZeroPowerItsReplayOffersPower()
        {
            Load<WorkshopSceneController>("WorkshopScene");
            Assert.True(Engine.RunUntil(() => Find<WorkshopSettlemengtController>() != null, 2000));
            Engine.RunFrames(2);
            var results = Find<WorkshopSettlemengtController>();
            // A lost level shows neither diamond button.
            Assert.False(results.GetDiamondButton.gameObject.activeInHierarchy);
            Assert.False(results.GetMuiltDiamondButton.gameObject.activeInHierarchy);

            // With power at 0, Replay opens the add-power dialog, and its button brings power from
            // 0 to PowerAddCout.
            StorageManager.Instance.storage.power = 0;
            EventSystem.Click(results.ReplayButton.gameObject);
            Engine.RunFrames(2);
            EventSystem.Click(Find<AddPowerDialogController>().GetButton.gameObject);

            Assert.True(Engine.RunUntil(() => Find<AddPowerDialogController>() == null, 100));
            Assert.Equal(GameConst.Instance.PowerAddCout, StorageManager.Instance.storage.power);
        }

        [Fact]
        public void GunLevelEightOpensTheScoreRangeWhoseRoundEndsInItsResults()
        {
            GameHarness.Start();
            TutorialStepManager.Instance.tutorialController = null;
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.tutorialEnd;
            var board = Game2dController.Instance;
            // Two level-7 guns sit on the first two points. Dragging one onto the other is
            // expected to make level 8, which opens the unlock dialog.
            StorageManager.Instance.storage.level = 7;
            board.PointList[0].InitItem(7);
            board.PointList[1].InitItem(7);

            Player.Program.Drag(board.PointList[0].gameObject, board.PointList[1].gameObject);
            EventSystem.Click(Player.Program.Find("UnlockDialog(Clone)/CloseButton"));
            Engine.RunFrames(2);

            Assert.NotNull(Find<UnlockGetAgainController>());
            // The training tips' ChangeButton goes to the score range, whose round must end in its
            // results within 2400 frames.
            EventSystem.Click(Player.Program.Find("NewTrainTips(Clone)/ChangeButton"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "NewTrainningScene", 100));
            Assert.True(Engine.RunUntil(() => Find<NewTargetSettlementController>() != null, 2400));
        }

        [Fact]
        public void RangeHitPaysTheRingScoresGold()
        {
            var range = Load<TrainingSceneController>("TrainningScene");
            TargetController target = null;
            // Waits for a shown normal ring target; the assignment inside the lambda keeps that
            // target for aiming.
            Assert.True(Engine.RunUntil(() => (target = range.getAimmingCurrentTarget()) != null && target.Showed
                && target.TargetType == TargetObjectType.RingTargetNormal, 1000));
            // A shot 2.5 ring widths right of the centre scores ring 8.
            Vector3 point = target.AimLocation.transform.position + Vector3.right * target.TargetMinRadius * 2.5f;
            // Turns the character so the eye's line runs to the point, then shoots along it.
            range.Charator.transform.rotation = Quaternion.LookRotation(point - range.PlayerCharator.Eye.transform.position);
            range.PlayerCharator.WeaponController.Shoot();
            Assert.True(Engine.RunUntil(() => Find<TargetSettlementController>() != null, 2000));
            Engine.RunFrames(2);
            var storage = StorageManager.Instance.storage;
            double gold = storage.gold;
            EventSystem.Click(Player.Program.Find("TargetSettlementDialog(Clone)/CloseButton"));

            // Ring 8 pays 8 × averageEarning × 0.1 × GetTrainHitreward; for example, values of 100
            // and 2 give 160. The gold gain is compared to 6 decimal places.
            double expected = 8 * InfoManager.Instance.averageEarning * 0.1 * GameConst.Instance.GetTrainHitreward;
            Assert.True(expected > 0);
            Assert.Equal(expected, storage.gold - gold, 6);
        }
    }
}
