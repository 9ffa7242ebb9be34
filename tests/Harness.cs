/*
 * Gives each test a throwaway profile folder and a fixed random seed, then starts the scene
 * through StandIn. The constructor creates the folder and points UNITY_PERSISTENT_DATA_PATH at it,
 * so data the game saves lands there. It also clears REMOTE_CONFIG_FILE, so a value one test set
 * does not reach the next. A test may call Start more than once; each call resets StandIn first,
 * so a second call acts as a restart over the same folder. Dispose resets again and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh profile folder, with a seeded Random.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so a new GUID here gives each test its own
        /// folder.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected Harness()
        {
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
        }

        protected void Start(int seed = 1)
        {
            // Because of this reset, Start can be called again within a test as a restart; the
            // profile folder is kept, so saved values carry over, as
            // TypedNameIsSavedAndSurvivesARestart relies on.
            StandIn.Reset();
            UnityEngine.Random.InitState(seed);
            StandIn.Start("SampleScene");
            StandIn.Run(1f);
        }

        protected static T Get<T>() where T : class
        {
            return GameManager.instance.GetManager<T>();
        }

        protected static GameUserData God => Get<GameDynamicDataContainer>().God;

        protected static Transform Find(string path) => GameObjectUtils.FindDescendentTransformByPathOnRootTransform(path);

        protected static List<GameObject> Bots => SceneManager.GetActiveScene().GetRootGameObjects()
            .Where(g => g.activeSelf && g.name == "BotCharacter").ToList();

        // Puts the characters into the water and plays on until their deaths are handled.
        protected static void Drown(params GameObject[] characters)
        {
            // All characters are moved before any time runs, so their falls are handled in the
            // same frames.
            foreach (var character in characters)
            {
                character.transform.position = new Vector3(0, -2, 0);
            }

            StandIn.Run(0.2f);
        }

        // What the game and the stand-ins print while act runs.
        protected static string Output(Action act)
        {
            var old = Console.Out;
            var text = new StringWriter();
            // The finally restores the old writer even when act throws, so a failed assertion
            // inside act does not leave later output captured.
            Console.SetOut(text);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(old);
            }

            return text.ToString();
        }

        public void Dispose()
        {
            StandIn.Reset();
            // The recursive delete also removes whatever the game wrote under the folder.
            Directory.Delete(DataPath, true);
        }
    }
}
