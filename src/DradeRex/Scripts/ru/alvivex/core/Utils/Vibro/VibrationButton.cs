/*
 * Triggers a vibration of the configured VibroType when a sibling Button is clicked or a sibling
 * Toggle changes value. The call goes to VibroManager through the GameManager singleton.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Vibro;
using ru.alvivex.core.Utils;

#pragma warning disable 0649
namespace DradeRex.Scripts.ru.alvivex.core.Utils.Vibro
{
    public class VibrationButton : MonoBehaviour
    {
        public VibroType VibroType;
        
        private void Start()
        {
            // Each component is checked separately, so an object that has both a Button and a
            // Toggle gets both hooks.
            if (TryGetComponent<Button>(out var button))
            {
                button.onClick.AddListener(Vibrate);
            }

            if (TryGetComponent<Toggle>(out var toggle))
            {
                toggle.onValueChanged.AddListener(OnToggleClick);
            }
        }
        
        private void OnButtonClick()
        {
            Vibrate();
        }

        private void OnToggleClick(bool value)
        {
            Vibrate();
        }

        private void Vibrate()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<VibroManager>().Vibrate(VibroType);
        }
    }
}
