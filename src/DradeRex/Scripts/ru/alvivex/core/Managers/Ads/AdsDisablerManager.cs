/*
 * Starts the store purchase of the chest set as AdsParams.AdsDisablerChest. When that chest is
 * null or has no ProductId, ShopManager reports a failure at once instead of contacting the store.
 */
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers.Shop;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.core.Managers.Ads
{
    public class AdsDisablerManager : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// The result comes through ShopManager's OnBuyCompleted and OnBuyFailed.
        /// </summary>
        public void BuyAdsDisabler()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<ShopManager>().Buy(
                SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>().AdsParams.AdsDisablerChest);
        }
    }
}
