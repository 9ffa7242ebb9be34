/*
 * Shop window that lists the available skins of the selected tab type and lets the player take
 * free money or unlock a random skin. Init switches to the shop camera, wires the two tab toggles
 * and subscribes to the God data change event; Destroy unsubscribes again. UpdateView is the
 * refresh path after a tab change: it swaps the list data, refreshes the unlock button and,
 * shortly after, scrolls to God.SkinResourceStaticData. Closing reopens the main menu window.
 */
using DG.Tweening;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Data.Static;
using ru.alvivex.game.Data;

namespace ru.alvivex.game.Ui.Shop
{
    public class ShopWindow : BaseWindow
    {
        private SkinType _currentSkinType;

        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/ShopWindow");
        }

        protected override void Init()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneCameraManager>().ActivateShopCamera();
            var skinsToggle = transform.FindDescendentTransformByPath("TabsContainer.SkinsToggle").GetComponent<Toggle>();
            var textsToggle = transform.FindDescendentTransformByPath("TabsContainer.TextsToggle").GetComponent<Toggle>();
            skinsToggle.onValueChanged.AddListener(OnSkinsToggleChanged);
            textsToggle.onValueChanged.AddListener(OnTextsToggleChanged);
            SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.AddListener(OnGodChanged);
            UpdateFreeMoneyButton();
            UpdateView();
        }

        private void UpdateView()
        {
            transform.FindDescendentTransform("Items").GetComponent<core.Utils.SimpleList.SimpleList>().Data = SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().GetAvailableSkins(_currentSkinType);
            UpdateUnlockRandomSkinButton();
            // Invoke finds the method by name after 0.05 s, so renaming ScrollToCurrent breaks
            // this call without a compile error.
            Invoke("ScrollToCurrent", 0.05f);
        }

        protected override void Destroy()
        {
            // Pairs with the AddListener in Init; without it the event would keep calling into
            // this window.
            SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.RemoveListener(OnGodChanged);
        }

        private void UpdateFreeMoneyButton()
        {
            var freeMoneyButton = gameObject.transform.FindDescendentTransform("FreeMoneyButton").gameObject.GetComponent<Button>();
            freeMoneyButton.gameObject.transform.FindDescendentTransform("Amount").GetComponent<TextMeshProUGUI>().text = SingletonBehaviour<GameManager>.instance.GetManager<FreeMoneyManager>().GetFreeMoneyAmount().ToString();
            // Clearing first keeps repeated calls from stacking click handlers.
            freeMoneyButton.onClick.RemoveAllListeners();
            freeMoneyButton.onClick.AddListener(OnFreeMoneyButtonClick);
        }

        /// <summary>
        /// Runs on each view update and each God data change, so the price, visibility and
        /// interactivity follow the current type.
        /// </summary>
        private void UpdateUnlockRandomSkinButton()
        {
            var unlockRandomSleepingBagButton = gameObject.transform.FindDescendentTransform("UnlockRandomSkinButton").gameObject.GetComponent<Button>();
            unlockRandomSleepingBagButton.gameObject.transform.FindDescendentTransform("Amount").GetComponent<TextMeshProUGUI>().text = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().ShopData.GetPrice(_currentSkinType).ToString();
            // The button is hidden when no locked skins remain for the type, and disabled when an
            // unlock isn't possible right now.
            unlockRandomSleepingBagButton.gameObject.SetActive(SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().HasLockedSkins(_currentSkinType));
            unlockRandomSleepingBagButton.interactable = SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().CanUnlockRandomSkin(_currentSkinType);
            unlockRandomSleepingBagButton.onClick.RemoveAllListeners();
            unlockRandomSleepingBagButton.onClick.AddListener(OnUnlockRandomSkinButton);
        }

        public override bool GetNeedUpdateShield()
        {
            return false;
        }

        public override void Close()
        {
            // The main menu is opened before the base close runs.
            SingletonBehaviour<GameManager>.instance.GetManager<core.UI.UiManager>().OpenWindow(typeof(MainMenuWindow));
            base.Close();
        }

        private void OnFreeMoneyButtonClick()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<FreeMoneyManager>().GetFreeMoney();
        }

        private void OnUnlockRandomSkinButton()
        {
            var resourceStaticData = SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().UnlockRandomSkin(_currentSkinType);
            // Scrolls only when the unlock returned a skin.
            if (resourceStaticData)
                ScrollToResource(resourceStaticData);
        }

        public void ScrollToCurrent()
        {
            ScrollToResource(SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.SkinResourceStaticData);
        }

        public void ScrollToResource(ResourceStaticData resourceStaticData)
        {
            // The index comes from a fresh GetAvailableSkins call for the current type, so it
            // matches the list set in UpdateView only while the type is unchanged.
            var index = SingletonBehaviour<GameManager>.instance.GetManager<SkinManager>().GetAvailableSkins(_currentSkinType).IndexOf(resourceStaticData);
            var scrollRect = transform.FindDescendentTransform("ItemsPanel").GetComponent<ScrollRect>();
            // The child index is the list index plus one; for example, the skin at index 0 maps to
            // child 1.
            var item = scrollRect.content.transform.GetChild(index + 1);
            var normalizedPosition = scrollRect.GetNormalizedPosition(item.GetComponent<RectTransform>());
            ScrollToIndex(normalizedPosition);
        }

        public void ScrollToIndex(float normalizedPosition)
        {
            var scrollRect = transform.FindDescendentTransform("ItemsPanel").GetComponent<ScrollRect>();
            // Tweens horizontalNormalizedPosition from its current value to the target over 0.5 s.
            DOTween.To(() => scrollRect.horizontalNormalizedPosition, (value) => scrollRect.horizontalNormalizedPosition = value, normalizedPosition, 0.5f);
        }

        private void OnGodChanged()
        {
            UpdateUnlockRandomSkinButton();
        }

        private void OnSkinsToggleChanged(bool isOn)
        {
            // The type is set whatever isOn is, and then the view is rebuilt.
            _currentSkinType = SkinType.Skin;
            UpdateView();
        }

        private void OnTextsToggleChanged(bool isOn)
        {
            {
                // Same as the skins tab, but for SkinType.TextSkin.
                _currentSkinType = SkinType.TextSkin;
                UpdateView();
            }
        }



    }
}
