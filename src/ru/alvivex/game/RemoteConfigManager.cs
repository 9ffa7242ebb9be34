/*
 * Pulls tuning overrides from Unity Remote Config at Awake and writes them into the shared
 * GameParams. Only responses that came from the remote service are applied. Each integer keeps its
 * current value when its key is missing. The skin filter list is replaced only when the remote
 * value holds an array.
 */
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using Unity.RemoteConfig;
using UnityEngine;

#pragma warning disable 0649
namespace ru.alvivex.game
{
    public class RemoteConfigManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// Describes one entry of the remote skin filter array: a resource ident and the attempt
        /// count tied to it.
        /// </summary>
        [System.Serializable]
        private class SkinFilter
        {
            public string Ident;
            public int Attempt;
        }

        private void Awake()
        {
            // The handler is attached before the fetch starts so the completion is not missed.
            ConfigManager.FetchCompleted += ApplyRemoteSettings;
            ConfigManager.FetchConfigs(new UserAttributes(), new AppAttributes());
        }

        private void ApplyRemoteSettings(ConfigResponse configResponse)
        {
           // Cached or default responses are ignored, which leaves local values in place.
           if (configResponse.requestOrigin == ConfigOrigin.Remote)
           {
               // For both settings the current value is passed as the default, so a missing key
               // leaves it unchanged.
               SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                   .MinAttemptsCountToShowAds =
                   ConfigManager.appConfig.GetInt("MinAttemptsCountToShowAds_android",
                       SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                           .MinAttemptsCountToShowAds);
               SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                   .MinAttemptsCountToShowOffer =
                   ConfigManager.appConfig.GetInt("MinAttemptsCountToShowOffer",
                       SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                           .MinAttemptsCountToShowOffer);
               UpdateSkinsFilterByAttemptsCount();
           }
        }

        private void UpdateSkinsFilterByAttemptsCount()
        {
            string key = "SkinsFilterByAttemptsCount" + "_android";
            if (ConfigManager.appConfig.HasKey(key))
            {
                string value = ConfigManager.appConfig.GetString(key, "");
                // The empty default from GetString contains no '[', so an empty or non-array value
                // leaves the current list untouched. Because this check runs before Clear, such a
                // value never empties the list.
                if (value.IndexOf("[") >= 0)
                {
                    SkinFilter[] skinFilterByAttemptsCounts =
                        JsonUtils.GetArray<SkinFilter>(value);
                    GameStaticDataContainer staticDataContainer =
                        SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>();
                    staticDataContainer.GameParams.CurrentSkinsFilterByAttemptsCount.Clear();
                    foreach (var skinFilterByAttemptsCount in skinFilterByAttemptsCounts)
                    {
                        // Each ident is turned into its resource entry from static data, and the
                        // attempt count is copied unchanged.
                        ResourceStaticData skinResourceStaticData =
                            staticDataContainer.GetResourceByIdent(skinFilterByAttemptsCount.Ident);
                        staticDataContainer.GameParams.CurrentSkinsFilterByAttemptsCount.Add(
                            new SkinFilterByAttemptsCount()
                            {
                                SkinResourceStaticData = skinResourceStaticData,
                                AttemptsCount = skinFilterByAttemptsCount.Attempt
                            });
                    }
                }
            }
		}
	}
}
