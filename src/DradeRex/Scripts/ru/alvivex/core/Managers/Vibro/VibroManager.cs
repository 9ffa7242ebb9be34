using UnityEngine;

namespace ru.alvivex.core.Managers.Vibro
{
    public enum VibroType
    {
        Light
    }

    public class VibroManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// Android's Handheld.Vibrate has one strength, so every type gives the same vibration.
        /// </summary>
        public void Vibrate(VibroType type)
        {
            Handheld.Vibrate();
        }
    }
}
