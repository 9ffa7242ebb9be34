using UnityEngine;
using UnityEngine.SceneManagement;

namespace ru.alvivex.core.Managers
{
    public class ScenesManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// Loads the scene; without force, a scene that is already active is left as it is.
        /// </summary>
        public void SwitchToScene(string sceneName, bool force = false)
        {
            if (force || SceneManager.GetActiveScene().name != sceneName)
            {
                SceneManager.LoadScene(sceneName);
            }
        }
    }
}
