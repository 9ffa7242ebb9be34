/*
 * End-of-round screen: Init fills the localization parameters for the reward multiplier and the
 * place, wires the buttons, and shows either the Win or the Lose object with sounds chosen by
 * ResultManager.GodWin. The rewarded button subscribes to RewardedManager's events and asks
 * WLSDKManager for a rewarded ad. That ad's callback grants the extra chests and swaps
 * RewardedPanel for ContinuePanel. NextLevelButton and ContinueButton share one handler, which
 * restarts the scene, closes the window and then requests an interstitial. Destroy and
 * OnRewardedFailed drop the RewardedManager subscriptions.
 */
using DefaultNamespace;
using DradeRex.Scripts.ru.alvivex.core.Managers;
using ru.alvivex.core.Data.Static.Chest;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Sound;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui
{
	public class ResultWindow: BaseWindow
	{
		public static UnityEngine.GameObject GetPrefab()
		{
			return BaseWindow.GetLinkFromPrefabName("Prefabs/Windows/ResultWindow");
		}

		protected override void Init()
		{
			// The shown multiplier counts the base reward plus the extra ones, so an
			// ExtraRatingRewardCount of 2 displays 3.
			GameManager.instance.GetManager<LocalizationManager>().SetParameter("result_reward_multiplier", (GetExtraCount() + 1).ToString());
			// GetGodPlace is shifted by one for display, so a result of 0 is shown as 1.
			var place = (GameManager.instance.GetManager<ResultManager>().GetGodPlace() + 1).ToString();
			GameManager.instance.GetManager<LocalizationManager>().SetParameter("result_place", place);
			
			// UI
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "RewardedButton").gameObject.GetComponent<Button>().onClick.AddListener(OnRewardedButtonClick);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "NextLevelButton").gameObject.GetComponent<Button>().onClick.AddListener(OnNextLevelButtonClick);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "ContinueButton").gameObject.GetComponent<Button>().onClick.AddListener(OnNextLevelButtonClick);
			
			// Both result objects are hidden first so that only the one picked below ends up
			// active.
			GameObjectUtils.FindDescendentTransform(transform, "Win").gameObject.SetActive(false);
			GameObjectUtils.FindDescendentTransform(transform, "Lose").gameObject.SetActive(false);
			
			// Sounds
			if (GameManager.instance.GetManager<ResultManager>().GodWin())
			{
				GameManager.instance.GetManager<SoundManager>().PlaySoundUI("Win");
				GameManager.instance.GetManager<SoundManager>().PlaySoundUI("WinVoice");
				GameObjectUtils.FindDescendentTransform(transform, "Win").gameObject.SetActive(true);
			}
			else
			{
				GameManager.instance.GetManager<SoundManager>().PlaySoundUI("LoseVoice");
				GameObjectUtils.FindDescendentTransform(transform, "Lose").gameObject.SetActive(true);
			}
		}

		private ChestStaticData GetReward()
		{
			return GameManager.instance.GetManager<ResultManager>().GetGodReward();
		}

		private int GetExtraCount()
		{
			return GameManager.instance.GetManager<GameStaticDataContainer>().GameParams.ExtraRatingRewardCount;
		}

		protected override void Destroy()
		{
			GameManager.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnRewardedFailed);
			GameManager.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnRewardedShown);
		}

		/// <summary>
		/// Subscriptions are added before the ad is requested, so RewardedManager's failed and
		/// shown events already reach this window while the ad runs.
		/// </summary>
		private void OnRewardedButtonClick()
		{
			GameManager.instance.GetManager<RewardedManager>().OnRewardedFailed.AddListener(OnRewardedFailed);
			GameManager.instance.GetManager<RewardedManager>().OnRewardedShown.AddListener(OnRewardedShown);
			
			
			WLSDKManager.Instance.ShowReward("1", () =>
            {
                OnRewardedShown();
            });
		}

		private void OnRewardedFailed()
		{
			GameManager.instance.GetManager<RewardedManager>().OnRewardedFailed.RemoveListener(OnRewardedFailed);
			GameManager.instance.GetManager<RewardedManager>().OnRewardedShown.RemoveListener(OnRewardedShown);
		}
		
		/// <summary>
		/// Calls AddChestToUser once per extra chest with the God reward, so a count of 2 adds two
		/// chests. Temp.ExtraRewarded records the grant. The panel swap then leaves only the
		/// continue path.
		/// </summary>
		private void OnRewardedShown()
		{
			var user = GameManager.instance.GetManager<GameDynamicDataContainer>().God;
			for (int i = 0; i < GetExtraCount(); i++)
			{
				GameManager.instance.GetManager<ChestsManager>().AddChestToUser(GetReward(), user);
			}
			
			GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.ExtraRewarded = true;
			
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "RewardedPanel").gameObject.SetActive(false);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "ContinuePanel").gameObject.SetActive(true);
		}
		
		private void OnNextLevelButtonClick()
		{
			GameManager.instance.GetManager<SampleSceneManager>().RestartScene();
			Close();
			
			WLSDKManager.Instance.ShowInterstitial("1");
		}
		public override bool GetNeedUpdateShield()
		{
			return false;
		}
	}
}
