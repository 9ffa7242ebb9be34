/*
 * Shows a one-off offer for the chest configured as OfferChest and lets the player buy it or
 * dismiss it. Init fills the price and reward texts and wires both buttons. A purchase subscribes
 * to ShopManager results only while it is pending. A completed purchase and the close button both
 * restart the scene and close the window, while a failed purchase only re-enables the buy button.
 * Destroy detaches the purchase listeners if the window goes away mid-purchase.
 */
using ru.alvivex.core.Managers;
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
    public class OfferWindow : BaseWindow
    {
        public static GameObject GetPrefab()
        {
            return GetLinkFromPrefabName("Prefabs/Windows/OfferWindow");
        }

        protected override void Init()
        {
            var offerData = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.OfferChest;
            var buyButtonText = gameObject.transform.FindDescendentTransformByPath("BuyButton.Text").GetComponent<TextMeshProUGUI>();
            // The price is appended to the label text already in the prefab, after a space, so
            // running Init twice on one instance would append it twice.
            buyButtonText.text += " " + offerData.GetStringPrice();
            // Index 1 reads the second entry of ConstantReward, so the offer chest must list at
            // least two constant rewards.
            gameObject.transform.FindDescendentTransformByPath("Items.MoneyPanel.Text").GetComponent<TextMeshProUGUI>().text = offerData.ConstantReward[1].StringAmount;
            gameObject.transform.FindDescendentTransform("BuyButton").GetComponent<Button>().onClick.AddListener(OnBuyButtonClick);
            gameObject.transform.FindDescendentTransform("CustomCloseButton").GetComponent<Button>().onClick.AddListener(OnCustomCloseButtonClick);
        }

        protected override void Destroy()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.RemoveListener(OnBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.RemoveListener(OnBuyFailed);
        }

        private void OnCustomCloseButtonClick()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().RestartScene();
            Close();
        }
        
        private void OnBuyButtonClick()
        {
            // Disabling the button blocks a second purchase and duplicate listeners until a result
            // arrives.
            gameObject.transform.FindDescendentTransform("BuyButton").GetComponent<Button>().interactable = false;
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.AddListener(OnBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.AddListener(OnBuyFailed);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().Buy(SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.OfferChest);
        }

        private void OnBuyCompleted(ChestStaticData product)
        {
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.RemoveListener(OnBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.RemoveListener(OnBuyFailed);
            SingletonBehaviour<GameManager>.instance.GetManager<SampleSceneManager>().RestartScene();
            Close();
        }
        
        /// <summary>
        /// Re-enables the button for another attempt; the window stays open.
        /// </summary>
        private void OnBuyFailed(ChestStaticData product, string reason)
        {
            gameObject.transform.FindDescendentTransform("BuyButton").GetComponent<Button>().interactable = true;
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyCompleted.RemoveListener(OnBuyCompleted);
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().OnBuyFailed.RemoveListener(OnBuyFailed);
        }
    }
}
