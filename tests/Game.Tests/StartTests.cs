/*
 * Checks game startup through GameHarness.Start: the main scene and configuration load, a fresh
 * save is created, a config reload with duplicate level numbers faults instead of hanging, loading
 * and stage reports reach the native log, and saves come back on the next start from the archive
 * or from an emergency backup in PlayerPrefs. Engine.RunUntil advances the engine until a
 * condition holds or its limit passes, and returns whether the condition held.
 * NativeSdk.Native.Reports keeps entries across starts, so tests count it before acting.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesMainSceneWithConfigurationAndNewSave()
        {
            GameHarness.Start();

            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.NotEmpty(ConfigManager.Instance.gameLevelConfig);
            Assert.Equal(50, ConfigManager.Instance.shopInfo.goldCost.Length);
            // Looking up gun 50 must return the entry whose ID is 50.
            Assert.Equal(50, ConfigManager.Instance.GetGunInfomationConfig(50).ID);
            Assert.Equal(0, ConfigManager.Instance.AuditStatus);
            var storage = StorageManager.Instance.storage;
            Assert.Equal(1, storage.level);
            Assert.Equal(GameConst.Instance.GetDefaultGold, storage.gold);
        }

        [Fact]
        public void ConfigFileItsHandlerRefusesFailsTheConfigLoadInsteadOfHanging()
        {
            GameHarness.Start();

            // Loaded again, the level table repeats every level number, which its handler refuses.
            System.Threading.Tasks.Task again = ConfigManager.Instance.InitGameConfig();

            // True here means the task finished within the limit; the next check shows it ended in
            // a fault rather than succeeding.
            Assert.True(Engine.RunUntil(() => again.IsCompleted, 100));
            Assert.True(again.IsFaulted);
        }

        [Fact]
        public void StartsLoadingTimeAndTheLevelsStartAndResultAreReported()
        {
            // Reports written before this start are skipped, so only this test's loading and stage
            // entries are checked.
            int before = NativeSdk.Native.Reports.Count;
            GameHarness.Start();
            Assert.True(Engine.RunUntil(() => NativeSdk.Native.Reports.Skip(before).Any(r => r.StartsWith("event TIME_COST loading_1st {\"cost\":")), 100));
            TutorialStepManager.Instance.tutorialController = null;
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.tutorialEnd;

            SceneManager.LoadScene("WorkshopScene");
            // The settlement controller appearing shows the workshop scene has finished loading.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<WorkshopSettlemengtController>() != null, 2000));
            SceneManager.LoadScene("DrinkshopScene");
            Engine.RunFrames(2);

            // Only entries containing "_stage " are kept, in the order they were reported.
            var reports = NativeSdk.Native.Reports.Skip(before).Where(r => r.Contains("_stage ")).ToArray();
            // The expected order is an entry to stage 1, the end of that stage, and then a second
            // entry to stage 1.
            Assert.Equal(new[] { "enter_stage 1", "end_stage 1 status 0 continue 0 operate 0 cost 60", "enter_stage 1" }, reports);
        }

        [Fact]
        public void SyncedSaveIsWhatTheNextStartRestores()
        {
            // Both starts use the same new directory, so the second start reads what the first one
            // saved.
            string dataDir = GameHarness.NewDataDir();
            GameHarness.Start(dataDir);
            StorageManager.Instance.storage.gold = 12345;
            StorageManager.Instance.storage.diamond = 77;
            StorageManager.Instance.SyncData();
            // SyncData finishes later, so the test waits for the archive_saved report before
            // starting again.
            Assert.True(Engine.RunUntil(() => NativeSdk.Native.Reports.Any(r => r.StartsWith("archive_saved")), 100));

            GameHarness.Start(dataDir);

            Assert.Equal(12345, StorageManager.Instance.storage.gold);
            Assert.Equal(77, StorageManager.Instance.storage.diamond);
        }

        [Fact]
        public void EmergencyBackupNewerThanTheArchiveIsKept()
        {
            string dataDir = GameHarness.NewDataDir();
            string native = System.IO.Path.Combine(dataDir, "native-sdk.json");
            GameHarness.Start(dataDir);
            var storage = StorageManager.Instance.storage;
            // Each later wait then looks for exactly one more save than this count.
            int saves = NativeSdk.Native.Reports.Count(r => r.StartsWith("archive_saved"));
            StorageManager.Instance.SyncData();
            Assert.True(Engine.RunUntil(() => NativeSdk.Native.Reports.Count(r => r.StartsWith("archive_saved")) == saves + 1, 100));
            // This copy of the archive was taken before gold was changed.
            string uploaded = System.IO.File.ReadAllText(native);
            storage.gold = 999;
            StorageManager.Instance.SyncData();
            Assert.True(Engine.RunUntil(() => NativeSdk.Native.Reports.Count(r => r.StartsWith("archive_saved")) == saves + 2, 100));
            // The second upload is lost; the save is kept as the emergency backup instead.
            System.IO.File.WriteAllText(native, uploaded);
            // The archive now holds the older save, and emergency_storage holds the save with 999
            // gold.
            PlayerPrefs.SetString("emergency_storage", JsonConvert.SerializeObject(storage));

            GameHarness.Start(dataDir);

            Assert.Equal(999, StorageManager.Instance.storage.gold);
            // After startup the emergency key is gone.
            Assert.False(PlayerPrefs.HasKey("emergency_storage"));
        }
    }
}
