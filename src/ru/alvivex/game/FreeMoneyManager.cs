/*
 * Grants the free-money chest after a rewarded ad. GetFreeMoney subscribes OnRewardedShown to
 * RewardedManager's event and shows the ad with a completion callback that also calls it. The
 * handler unsubscribes itself, then adds the shop's free-money chest to the player's data.
 */
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.game
{
    public class FreeMoneyManager : MonoBehaviour, IBaseManager
    {
        public int GetFreeMoneyAmount()
        {
            // Reads only the first chest item, so FreeMoneyChest needs at least one item.
            return SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().ShopData.FreeMoneyChest
                .Items[0].MinAmount;
        }
	  public void GetFreeMoney()
	  {
	    // Clears other runtime listeners so that only this grant handler stays attached.
	    SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown
	      .RemoveAllListeners();
	    SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown
	      .AddListener(OnRewardedShown);
	    WLSDKManager.Instance.ShowReward("1", () =>
	   {
	      OnRewardedShown();
	   });
	  }

        private void OnRewardedShown()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<RewardedManager>().OnRewardedShown
                .RemoveListener(OnRewardedShown);
            GameUserData userData = SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>()
                .God;
            var chestData = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().ShopData.FreeMoneyChest;
            SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>().AddChestToUser(chestData, userData);
        }
    }
}
