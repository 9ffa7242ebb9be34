/*
 * Listens for privacy consent changes from PrivacyManager and then asks it to check consent. On
 * each change it reads the current accepted flag.
 */
using Cinemachine;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Data.Static.Chest;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Integrations;
using ru.alvivex.core.Managers.Privacy;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using ru.alvivex.game.Data;

#pragma warning disable 0649
namespace ru.alvivex.game
{
    public class ChinaPrivacyManager : UnityEngine.MonoBehaviour, IBaseManager
    {
        public void Start()
        {
            // Subscribing before Check means a change raised during Check already reaches
            // OnPrivacyAccepted.
            SingletonBehaviour<GameManager>.instance.GetManager<PrivacyManager>().OnChanged.AddListener(OnPrivacyAccepted);
            SingletonBehaviour<GameManager>.instance.GetManager<PrivacyManager>().Check();
        }

        private void OnPrivacyAccepted()
        {
            bool enabled = SingletonBehaviour<GameManager>.instance.GetManager<PrivacyManager>().Accepted;
        }
    }
}
