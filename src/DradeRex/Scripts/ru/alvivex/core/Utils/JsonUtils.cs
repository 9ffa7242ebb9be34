using System;
using UnityEngine;

namespace ru.alvivex.core.Utils
{
    public static class JsonUtils
    {
        [Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }

        /// <summary>
        /// Parses a JSON array, which JsonUtility cannot read at the top level.
        /// </summary>
        public static T[] GetArray<T>(string json)
        {
            return JsonUtility.FromJson<Wrapper<T>>("{\"Items\":" + json + "}").Items;
        }
    }
}
