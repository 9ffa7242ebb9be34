/*
 * Builds the main menu, shows or hides its panels and buttons from static config and saved user
 * data, and sends button clicks to the scene, shop, ads and window managers. Init sets the first
 * visibility state and wires the listeners. OnGodChanged re-runs the shop badge and no-ads checks
 * whenever the user data changes. The no-ads and booster flows each subscribe to a manager event
 * just before starting a purchase or rewarded ad, and unsubscribe on success or failure. Destroy
 * removes any of these that are still attached when the window goes away.
 */
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Ads;
using ru.alvivex.core.Managers.Shop;
using ru.alvivex.core.UI;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using DefaultNamespace;
using ru.alvivex.core.Data.Static.Chest;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui
{
    public class MainMenuWindow : BaseWindow
    {
        /// <summary>
        /// Returns the prefab that GetLinkFromPrefabName finds for this path, so moving or renaming
        /// the prefab means changing this string.
        /// </summary>
        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/MainMenuWindow");
        }

        protected override void Init()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneCameraManager>().ActivateMainMenuCamera();
            // The money panel and shop button appear only when the shop is enabled in static data;
            // this check runs once here and is not refreshed later.
            gameObject.transform.FindDescendentTransform("MoneyPanel").gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().ShopData.IsEnabled);
            gameObject.transform.FindDescendentTransform("ShopButton").gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().ShopData.IsEnabled);
            // No-ads visibility is set here and recomputed on every user data change through
            // OnGodChanged.
            UpdateNoAdsButton();
            gameObject.transform.FindDescendentTransform("NoAdsButton").gameObject.GetComponent<Button>().onClick.AddListener(OnNoAdsButtonClick);
            // A booster button appears once AttemptsCount reaches its configured minimum and the
            // booster is not already active in the scene; with a minimum of 3, attempt 2 hides it
            // and attempts 3 or 5 show it.
            gameObject.transform.FindDescendentTransform("PunchBoosterButton").gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount >= SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.MinAttemptsCountToStartShowPunchBooster && !SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().PunchBoosterActivated());
            gameObject.transform.FindDescendentTransform("JumpBoosterButton").gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount >= SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.MinAttemptsCountToStartShowJumpBooster && !SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().JumpBoosterActivated());
            // Removed in Destroy, so the event does not keep calling into a destroyed window.
            SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.AddListener(OnGodChanged);
            UpdateNewPanel();
            gameObject.transform.FindDescendentTransform("ContinueButton").gameObject.GetComponent<Button>().onClick.AddListener(OnContinueButtonClick);
            gameObject.transform.FindDescendentTransform("ShopButton").gameObject.GetComponent<Button>().onClick.AddListener(OnShopButtonClick);
            gameObject.transform.FindDescendentTransform("PunchBoosterButton").gameObject.GetComponent<Button>().onClick.AddListener(OnPunchBoosterClick);
            gameObject.transform.FindDescendentTransform("JumpBoosterButton").gameObject.GetComponent<Button>().onClick.AddListener(OnJumpBoosterClick);
            // The red badge uses equality, so it shows only on the attempt that first meets the
            // minimum: with a minimum of 3 it appears at attempt 3 but not at 4, while the button
            // itself stays.
            gameObject.transform.FindDescendentTransformByPath("PunchBoosterButton.RedBadge").gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount == SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.MinAttemptsCountToStartShowPunchBooster && !SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().PunchBoosterActivated());
            gameObject.transform.FindDescendentTransformByPath("JumpBoosterButton.RedBadge").gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount == SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.MinAttemptsCountToStartShowJumpBooster && !SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().JumpBoosterActivated());
            // The stored name goes into the field before the change listener is added, so this
            // first assignment does not write back into God.Name.
            gameObject.transform.FindDescendentTransform("UserNameInputField").gameObject.GetComponent<TMP_InputField>().text = SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.Name;
            gameObject.transform.FindDescendentTransform("UserNameInputField").gameObject.GetComponent<TMP_InputField>().onValueChanged.AddListener(OnUserNameInputFieldChanged);
            gameObject.transform.FindDescendentTransform("SettingsButton").gameObject.GetComponent<Button>().onClick.AddListener(OnSettingsButtonClick);
        }

        /// <summary>
        /// Detaches the user data listener, plus any purchase or rewarded listeners still attached
        /// because the window closed before a flow finished; removing a listener that was never
        /// added has no effect.
        /// </summary>
        protected override void Destroy()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.RemoveListener(OnGodChanged);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.RemoveListener(OnNoAdsBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.RemoveListener(OnNoAdsBuyFailed);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnPunchBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnPunchBoosterRewardedFailed);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnJumpBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnJumpBoosterRewardedFailed);
        }

        private void OnGodChanged()
        {
            UpdateNewPanel();
            UpdateNoAdsButton();
        }

        /// <summary>
        /// The shop button badge shows only when the skin manager reports both that something can
        /// be unlocked and that something is still locked.
        /// </summary>
        private void UpdateNewPanel()
        {
            var needActivateRedDot = SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().CanUnlockAnything() && SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().HasLockedAnything();
            gameObject.transform.FindDescendentTransformByPath("ShopButton.RedBadge").gameObject.SetActive(needActivateRedDot);
        }

        private void UpdateNoAdsButton()
        {
            // The no-ads button is offered only when an ads disabler chest is configured and
            // interstitials are not already disabled.
            var activate = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().AdsParams.AdsDisablerChest != null && !SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>().InterstitialDisabled;
            gameObject.transform.FindDescendentTransform("NoAdsButton").gameObject.SetActive(activate);
        }

        private void OnSettingsButtonClick()
        {
            // An interstitial is requested before the settings window opens.
            WLSDKManager.Instance.ShowInterstitial("1");
            SingletonBehaviour<GameManager>.instance.GetManager<UiManager>().OpenWindow(typeof(SettingsWindow), -1);
        }

        private void OnUserNameInputFieldChanged(string value)
        {
            // Every edit, down to each keystroke, is written straight to the user data.
            SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.Name = value;
        }

        private void OnContinueButtonClick()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().StartMatch();
            Close();
        }
        
        private void OnShopButtonClick()
        {
            Close();
            SingletonBehaviour<GameManager>.instance.GetManager<UiManager>().OpenWindow(typeof(Shop.ShopWindow), -1);
        }

        private void OnNoAdsButtonClick()
        {
            // The button is disabled while the purchase is pending, so repeated clicks cannot
            // start a second purchase or add duplicate listeners; the completion and failure
            // handlers re-enable it.
            gameObject.transform.FindDescendentTransform("NoAdsButton").GetComponent<Button>().interactable = false;
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.AddListener(OnNoAdsBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.AddListener(OnNoAdsBuyFailed);
            // The listeners are attached before the purchase starts, so a result reported during
            // BuyAdsDisabler is still caught.
            SingletonBehaviour<GameManager>.instance.GetManager<AdsDisablerManager>().BuyAdsDisabler();
        }

        /// <summary>
        /// Both outcomes unsubscribe both handlers, so the listeners from one click serve only one
        /// result; hiding the button is left to UpdateNoAdsButton.
        /// </summary>
        private void OnNoAdsBuyCompleted(ChestStaticData product)
        {
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.RemoveListener(OnNoAdsBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.RemoveListener(OnNoAdsBuyFailed);
            gameObject.transform.FindDescendentTransform("NoAdsButton").GetComponent<Button>().interactable = true;
        }
        
        private void OnNoAdsBuyFailed(ChestStaticData product, string reason)
        {
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.RemoveListener(OnNoAdsBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.RemoveListener(OnNoAdsBuyFailed);
            gameObject.transform.FindDescendentTransform("NoAdsButton").GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// The punch booster is granted by OnPunchBoosterRewardedShown, which is registered on the
        /// RewardedManager event and also passed as the ShowReward completion callback.
        /// </summary>
        private void OnPunchBoosterClick()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.AddListener(OnPunchBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.AddListener(OnPunchBoosterRewardedFailed);
            WLSDKManager.Instance.ShowReward("1", () => OnPunchBoosterRewardedShown());
        }

        /// <summary>
        /// Detaches both handlers, activates the booster in the scene and hides the button, so it
        /// cannot be clicked again while this window is open.
        /// </summary>
        private void OnPunchBoosterRewardedShown()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnPunchBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnPunchBoosterRewardedFailed);
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().ActivatePunchBooster();
            gameObject.transform.FindDescendentTransform("PunchBoosterButton").gameObject.SetActive(false);
        }

        /// <summary>
        /// On failure only the listeners are removed; the button stays visible so the player can
        /// try again.
        /// </summary>
        private void OnPunchBoosterRewardedFailed()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnPunchBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnPunchBoosterRewardedFailed);
        }

        /// <summary>
        /// Same flow as the punch booster, applied to the jump booster.
        /// </summary>
        private void OnJumpBoosterClick()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.AddListener(OnJumpBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.AddListener(OnJumpBoosterRewardedFailed);
            WLSDKManager.Instance.ShowReward("1", () => OnJumpBoosterRewardedShown());
        }

        private void OnJumpBoosterRewardedShown()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnJumpBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnJumpBoosterRewardedFailed);
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().ActivateJumpBooster();
            gameObject.transform.FindDescendentTransform("JumpBoosterButton").gameObject.SetActive(false);
        }

        private void OnJumpBoosterRewardedFailed()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnJumpBoosterRewardedShown);
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnJumpBoosterRewardedFailed);
        }

        public override bool GetNeedUpdateShield()
        {
            return false;
        }
    }
}
