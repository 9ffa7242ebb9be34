using UnityEngine;

namespace ru.alvivex.core.Utils
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        public static T instance;

        protected virtual void Awake()
        {
            // A copy brought by a reloaded scene gives way to the instance that survived the load.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = (T) this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
