/*
 * Buys store chests. Buy checks for a ProductId and asks Billing to buy it. On success, the
 * chest's contents go to the profile through ChestsManager, which saves it, and then a localized
 * toast and OnBuyCompleted follow. On failure, a toast and OnBuyFailed carry the store's reason.
 * Restore gives back only the ads disabler chest, and only when the profile lacks its reward.
 */
using AppStore;
using DradeRex.Scripts.ru.alvivex.core.Managers;
using ru.alvivex.core.Data.Dynamic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Data.Static.Chest;
using ru.alvivex.core.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.core.Managers.Shop
{
    /// <summary>
    /// Store purchases of chests that have a ProductId; a paid chest goes to the user.
    /// </summary>
    public class ShopManager : MonoBehaviour, IBaseManager
    {
        public readonly UnityEvent<ChestStaticData> OnBuyCompleted = new UnityEvent<ChestStaticData>();
        public readonly UnityEvent<ChestStaticData, string> OnBuyFailed = new UnityEvent<ChestStaticData, string>();

        public void Buy(ChestStaticData chest)
        {
            // A null chest or one with no ProductId fails here with no toast, and OnBuyFailed may
            // receive a null chest.
            if (chest == null || string.IsNullOrEmpty(chest.ProductId))
            {
                OnBuyFailed.Invoke(chest, "not a store product");
                return;
            }

            Billing.Purchase(chest.ProductId, (paid, reason) =>
            {
                if (paid)
                {
                    // Given before OnBuyCompleted, so listeners see the updated profile.
                    // AddChestToUser also takes the chest's Price from the profile.
                    GiveChest(chest);
                    Toast("DradeRex/Purchases/Completed");
                    OnBuyCompleted.Invoke(chest);
                }
                else
                {
                    Toast("DradeRex/Purchases/Failed");
                    OnBuyFailed.Invoke(chest, reason);
                }
            });
        }

        public bool IsRestoreSupported()
        {
            return Billing.IsRestoreSupported;
        }

        /// <summary>
        /// Gives back the ads disabler, the one product that is not used up, if the store
        /// restores it and the user lacks it.
        /// </summary>
        public void Restore()
        {
            Billing.Restore(productIds =>
            {
                var chest = SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>().AdsParams
                    .AdsDisablerChest;
                var user = SingletonBehaviour<GameManager>.instance.GetManager<DynamicDataContainer>().God;
                // The same ownership test as AdsManager.InterstitialDisabled, so a restore never
                // gives the chest twice.
                if (chest != null && productIds.Contains(chest.ProductId) &&
                    !chest.ConstantReward.Exists(reward => user.HasItem(reward.Resource, 1u)))
                {
                    GiveChest(chest);
                }

                // Shown whether or not anything was given back.
                Toast("DradeRex/Purchases/Restored");
            });
        }

        /// <summary>
        /// Managers are looked up at call time, inside the store callback.
        /// </summary>
        private static void GiveChest(ChestStaticData chest)
        {
            SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>().AddChestToUser(chest,
                SingletonBehaviour<GameManager>.instance.GetManager<DynamicDataContainer>().God);
        }

        private static void Toast(string key)
        {
            // The toast text is the LocalizationManager translation of the key.
            GameTools.AndroidToast(SingletonBehaviour<GameManager>.instance.GetManager<LocalizationManager>()
                .GetTranslation(key));
        }
    }
}
