/*
 * Shows banner, interstitial and rewarded ads through WLSDKManager, always at one fixed position.
 * Readiness is asked of the SDK's native class by method name. Interstitials are refused once the
 * profile owns any constant reward of the ads disabler chest, the same test ShopManager.Restore
 * uses.
 */
using ru.alvivex.core.Data.Dynamic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.core.Managers.Ads
{
    public enum BannerPlacementType
    {
        Bottom
    }

    /// <summary>
    /// Ads through the project's SDK bridge, WLSDKManager.
    /// </summary>
    public class AdsManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// Passed to every show call. BannerPlacementType does not change it.
        /// </summary>
        private const string Position = "1";

        public readonly UnityEvent OnBannerLoaded = new UnityEvent();
        public readonly UnityEvent OnInterstitialShown = new UnityEvent();
        public readonly UnityEvent OnRewardedShown = new UnityEvent();

        /// <summary>
        /// True once the user owns a reward of the ads disabler chest.
        /// </summary>
        public bool InterstitialDisabled
        {
            get
            {
                var chest = SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>().AdsParams
                    .AdsDisablerChest;
                var user = SingletonBehaviour<GameManager>.instance.GetManager<DynamicDataContainer>().God;
                // Exists is false on an empty list, so a disabler chest with no ConstantReward
                // never turns interstitials off.
                return chest != null && chest.ConstantReward.Exists(reward => user.HasItem(reward.Resource, 1u));
            }
        }

        public void ShowBanner(BannerPlacementType placementType)
        {
            WLSDKManager.Instance.ShowBanner(Position);
            // Fires right after the show request, without waiting for any SDK callback.
            OnBannerLoaded.Invoke();
        }

        /// <summary>
        /// WLSDKManager has no call that hides a banner, so this asks its native class directly.
        /// </summary>
        public void HideBanners()
        {
            WLSDKManager.Instance.androidClass.CallStatic("hideBannerAd");
        }

        public bool CanShowInterstitial()
        {
            // Short-circuits, so the native readiness call is skipped once interstitials are
            // disabled.
            return !InterstitialDisabled && IsReady("isInterstitialAdReady");
        }

        public void ShowInterstitial()
        {
            WLSDKManager.Instance.ShowInterstitial(Position);
            OnInterstitialShown.Invoke();
        }

        public bool CanShowRewarded()
        {
            return IsReady("isRewardAdReady");
        }

        public void ShowRewarded()
        {
            // OnRewardedShown fires only when the SDK invokes this callback.
            WLSDKManager.Instance.ShowReward(Position, () => OnRewardedShown.Invoke());
        }

        private static bool IsReady(string method)
        {
            var sdk = WLSDKManager.Instance;
            // With no SDK instance this returns false without calling into native code.
            return sdk != null && sdk.androidClass.CallStatic<bool>(method);
        }
    }
}
