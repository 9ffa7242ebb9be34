// Part of the Unity engine stand-in: scenes, built from the layouts in Scenes/<name>.txt.
using System;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity's LoadSceneMode also has Additive; this stub has only Single, so every load here
    /// replaces the whole scene.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }

        // The active scene's root objects; objects kept by DontDestroyOnLoad are in no scene of the game's.
        public GameObject[] GetRootGameObjects() => name != null && name == SceneManager.active.name
            ? StandIn.roots.Select(t => t.gameObject).Where(g => !g.keep).ToArray()
            : Array.Empty<GameObject>();
    }

    public static class SceneManager
    {
        internal static Scene active;
        internal static string loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => active;

        // Done at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (File.Exists(FileOf(sceneName)))
                loading = sceneName;
            else
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        internal static void Load(string name)
        {
            var file = FileOf(name);
            if (!File.Exists(file))
                throw new ArgumentException("Scene '" + name + "' not found: " + file);
            foreach (var t in StandIn.roots.ToArray())
                if (!t.gameObject.keep)
                    StandIn.Kill(t.gameObject);
            var old = active;
            active = new Scene { name = name };
            if (old.name != null)
                StandIn.Safe(() => sceneUnloaded?.Invoke(old));
            var tops = Layout.Build(file, true);
            StandIn.roots.AddRange(tops.Select(g => g.transform));
            tops.ForEach(StandIn.Activate);
            StandIn.Safe(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
        }

        internal static void Reset()
        {
            active = default;
            loading = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        private static string FileOf(string name) => Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".txt");
    }
}
