// Part of the Unity engine stand-in: Resources.Load from prefab layouts (.txt), data assets (.json) and blank placeholders (art, sound).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // One path is one instance. A prefab stays outside the scene; a data asset's asset fields hold Resources paths.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            var prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            var data = typeof(ScriptableObject).IsAssignableFrom(type);
            var key = (prefab ? "GameObject" : data ? "ScriptableObject" : type.Name) + ":" + path;
            if (!cache.TryGetValue(key, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + (prefab ? ".txt" : ".json"));
                if ((prefab || data) && !File.Exists(file))
                    return null;
                asset = prefab ? Layout.Build(file, false)[0] : (Object)Activator.CreateInstance(type, true);
                if (!prefab)
                    asset.name = data ? Path.GetFileName(path) : path;
                cache[key] = asset;
                if (data)
                {
                    JsonUtility.Overwrite(File.ReadAllText(file), asset, (t, p) => string.IsNullOrEmpty(p) ? null : Load(p, t));
                    (asset as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                }
            }

            return prefab && type != typeof(GameObject) ? ((GameObject)asset).GetComponent(type) : type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
