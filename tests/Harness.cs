using System;
using System.IO;
using ru.alvivex.core.Managers;
using ru.alvivex.game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh profile folder, with a seeded Random.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected Harness()
        {
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
        }

        protected void Start(int seed = 1)
        {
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

        public void Dispose()
        {
            StandIn.Reset();
            Directory.Delete(DataPath, true);
        }
    }
}
