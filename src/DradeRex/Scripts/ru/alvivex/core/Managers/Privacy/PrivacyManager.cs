using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.core.Managers.Privacy
{
    /// <summary>
    /// The user's privacy consent, kept in PlayerPrefs.
    /// </summary>
    public class PrivacyManager : MonoBehaviour, IBaseManager
    {
        private const string AcceptedKey = "PrivacyAccepted";

        public readonly UnityEvent OnChanged = new UnityEvent();

        public bool Accepted
        {
            get { return PlayerPrefs.GetInt(AcceptedKey, 0) == 1; }
        }

        /// <summary>
        /// Reports the stored consent to OnChanged's listeners.
        /// </summary>
        public void Check()
        {
            OnChanged.Invoke();
        }

        public void OpenPrivacyPolicy()
        {
            Application.OpenURL(SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>()
                .PrivacyPolicyUrl);
        }
    }
}
