using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine and the game's managers are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the Player does, in a data folder of the test's own.</summary>
    public static class GameHarness
    {
        public static string NewDataDir() => Directory.CreateTempSubdirectory("game-test-").FullName;

        /// <summary>Boots the Player and runs frames until MainScene's board has started.</summary>
        public static void Start(string dataDir = null)
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", dataDir ?? NewDataDir());
            PlayerPrefs.Reload();
            Engine.Init();
            ResetGameState();
            Player.Program.Boot();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene" && Engine.AllSceneObjects()
                .SelectMany(g => g.GetComponents<Game2dController>()).Any(c => c != null), 600), "MainScene never came up");
            Engine.RunFrames(2);
        }

        /// <summary>Forgets the managers of the last run: singletons and static lists start empty.</summary>
        static void ResetGameState()
        {
            foreach (var type in typeof(Game2dController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsLiteral) continue;
                    if (f.FieldType == type && !f.IsInitOnly) f.SetValue(null, null);
                    else if (f.GetValue(null) is IDictionary d) d.Clear();
                    else if (f.GetValue(null) is IList l && !l.IsFixedSize) l.Clear();
                }
        }
    }
}
