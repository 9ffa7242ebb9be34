/*
 * Sends analytics events. Each public method builds its named parameters and passes them to
 * Report, which makes one analytics call using the method's own name as the event name. Events
 * without parameters send an empty dictionary rather than null. Report is protected so that
 * subclasses can add events in the same way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ru.alvivex.core.Managers.Integrations
{
    /// <summary>
    /// Analytics events, each reported to TalkingData.
    /// </summary>
    public class AzurIntegrationManager : MonoBehaviour, IBaseManager
    {
        protected void Report(string eventName, Dictionary<string, object> values)
        {
            // Values go through as given, so a null skin or placement is sent as null.
            TalkingDataGA.OnEvent(eventName, values);
        }

        public void LevelStart(int level)
        {
            // The level is boxed as an int, not sent as text.
            Report("LevelStart", new Dictionary<string, object> { { "level", level } });
        }

        public void LevelComplete(int level, string skin)
        {
            Report("LevelComplete", new Dictionary<string, object> { { "level", level }, { "skin", skin } });
        }

        public void LevelFail(int level, string skin)
        {
            Report("LevelFail", new Dictionary<string, object> { { "level", level }, { "skin", skin } });
        }

        public void InterstitialAvailable()
        {
            // The four interstitial events and BannerShown take no parameters.
            Report("InterstitialAvailable", new Dictionary<string, object>());
        }

        public void InterstitialNotAvailable()
        {
            Report("InterstitialNotAvailable", new Dictionary<string, object>());
        }

        public void InterstitialShow()
        {
            Report("InterstitialShow", new Dictionary<string, object>());
        }

        public void InterstitialShown()
        {
            Report("InterstitialShown", new Dictionary<string, object>());
        }

        public void BannerShown()
        {
            Report("BannerShown", new Dictionary<string, object>());
        }

        public void RewardedAvailable(string placement)
        {
            // The four rewarded events each carry only the placement string passed in by the
            // caller.
            Report("RewardedAvailable", new Dictionary<string, object> { { "placement", placement } });
        }

        public void RewardedNotAvailable(string placement)
        {
            Report("RewardedNotAvailable", new Dictionary<string, object> { { "placement", placement } });
        }

        public void RewardedShow(string placement)
        {
            Report("RewardedShow", new Dictionary<string, object> { { "placement", placement } });
        }

        public void RewardedShown(string placement)
        {
            Report("RewardedShown", new Dictionary<string, object> { { "placement", placement } });
        }

        public void SkinUnlock(string skinType, string skin, string currency)
        {
            // skinType is sent under the key "type".
            Report("SkinUnlock", new Dictionary<string, object>
            {
                { "type", skinType }, { "skin", skin }, { "currency", currency }
            });
        }

        /// <summary>
        /// rateType: "first_open" or "reopening"; rating 0 when the window was closed.
        /// </summary>
        public void RateUsResult(string rateType, int rating)
        {
            // The rating is sent as an int.
            Report("RateUsResult", new Dictionary<string, object> { { "type", rateType }, { "rating", rating } });
        }
    }
}
