/*
 * Base for a manager bound to one named scene: Init runs when that scene is present, and Release
 * runs when it unloads. Awake subscribes to the scene events and OnDestroy unsubscribes, so
 * overrides of either must call base. Start and sceneLoaded can both report the same scene, and
 * _inited keeps Init to one run per load and Release to one run after Init.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ru.alvivex.core.Managers
{
    /// <summary>
    /// Inits when its scene loads (or at Start, if that scene is already active) and releases when
    /// it unloads.
    /// </summary>
    public abstract class BaseSceneManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// True between Init and Release.
        /// </summary>
        private bool _inited;

        protected abstract string GetSceneName();
        protected abstract void Init();
        protected abstract void Release();

        protected virtual void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        protected virtual void Start()
        {
            // Covers a scene that was already active when this object started, when sceneLoaded
            // may not fire again for it.
            if (SceneManager.GetActiveScene().name == GetSceneName())
            {
                InitOnce();
            }
        }

        protected virtual void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == GetSceneName())
            {
                InitOnce();
            }
        }

        private void OnSceneUnloaded(Scene scene)
        {
            // Unloads of other scenes are ignored, and nothing is released if Init never ran.
            if (scene.name == GetSceneName() && _inited)
            {
                _inited = false;
                Release();
            }
        }

        private void InitOnce()
        {
            if (!_inited)
            {
                _inited = true;
                Init();
            }
        }
    }
}
