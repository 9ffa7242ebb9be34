/*
 * The singleton that holds every registered manager in one list, looked up by type. Start runs the
 * overridable Instantiate coroutine, where subclasses register managers.
 */
using System.Collections;
using System.Collections.Generic;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.core.Managers
{
    public class GameManager : SingletonBehaviour<GameManager>
    {
        private readonly List<object> _managers = new List<object>();

        protected virtual void Start()
        {
            StartCoroutine(Instantiate());
        }

        protected virtual IEnumerator Instantiate()
        {
            yield break;
        }

        public T GetManager<T>() where T : class
        {
            foreach (var manager in _managers)
            {
                // Returns the first registered object assignable to T, so a base type finds the
                // first subclass registered. When nothing matches it returns null, and a
                // registered null never matches.
                if (manager is T result)
                {
                    return result;
                }
            }

            return null;
        }

        public T AddManager<T>() where T : Component
        {
            // Managers are added as components of the GameManager's own GameObject.
            var manager = gameObject.AddComponent<T>();
            RegisterManager(manager);
            return manager;
        }

        /// <summary>
        /// Takes any object, so assets such as the static data container can be registered as well
        /// as components.
        /// </summary>
        protected void RegisterManager(object manager)
        {
            _managers.Add(manager);
        }
    }
}
