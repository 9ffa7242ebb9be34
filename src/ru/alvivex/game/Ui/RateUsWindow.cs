/*
 * Star-rating dialog: five toggles named Star1 to Star5 pick a rating from 1 to 5, and the rate
 * button reports it through AzurIntegrationManager, sets God.RateUsShowTime and restarts the
 * scene. Init must build Listeners before its UpdateStars(0) call, because UpdateStars indexes
 * that list once for each star. Each star handler ignores the toggle's new value and passes its
 * own number to UpdateStars. UpdateStars rewrites all five toggles and _currentRating, which is
 * the state the button handlers read. Closing without rating reports 0 and stores -2 instead of
 * -1.
 */
using DefaultNamespace;
using DradeRex.Scripts.ru.alvivex.core.Managers.Rate;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Integrations;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui
{
	public class RateUsWindow: BaseWindow
	{
		public static UnityEngine.GameObject GetPrefab()
		{
			return BaseWindow.GetLinkFromPrefabName("Prefabs/Windows/RateUsWindow");
		}

		protected override void Init()
		{
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "RateUsButton").gameObject.GetComponent<Button>().onClick.AddListener(OnRateUsButtonClick);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "CustomCloseButton").gameObject.GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
			
			Listeners = new System.Collections.Generic.List<UnityAction<bool>>();
			Listeners.Add(OnStar1Clicked);
			Listeners.Add(OnStar2Clicked);
			Listeners.Add(OnStar3Clicked);
			Listeners.Add(OnStar4Clicked);
			Listeners.Add(OnStar5Clicked);
			
			UpdateStars(0);
		}
		
		private int _currentRating = 0;
		private System.Collections.Generic.List<UnityAction<bool>> Listeners;
		/// <summary>
		/// Turns on stars 1 to index and turns off the rest. For index 3, Star1 to Star3 go on,
		/// Star4 and Star5 go off, and _currentRating becomes 3. Each star's listener is detached
		/// while isOn is set, because setting isOn raises onValueChanged and would otherwise call
		/// back into UpdateStars. Removing a listener that was never added, as on the first call
		/// from Init, has no effect.
		/// </summary>
		private void UpdateStars(int index)
		{
			for (int i = 1; i <= 5; i++)
			{
				var itemToggle = GameObjectUtils.FindDescendentTransform(gameObject.transform, "Star" + i).gameObject.GetComponent<Toggle>();
				itemToggle.onValueChanged.RemoveListener(Listeners[i - 1]);
				
				if (i <= index)
				{
					GameObjectUtils.FindDescendentTransform(gameObject.transform, "Star" + i).gameObject.GetComponent<Toggle>().isOn = true;
				}
				
				if (i > index)
				{
					GameObjectUtils.FindDescendentTransform(gameObject.transform, "Star" + i).gameObject.GetComponent<Toggle>().isOn = false;
				}
				
				itemToggle.onValueChanged.AddListener(Listeners[i - 1]);
			}

			_currentRating = index;
			
			// The rate button's container is only ever activated here and never hidden, so it
			// stays shown once any star has been picked.
			if (_currentRating > 0)
				GameObjectUtils.FindDescendentTransform(gameObject.transform, "RateUsButtonContainerAnimation").gameObject.SetActive(true);
		}

		private void OnRateUsButtonClick()
		{
			// A rating of 5 forces the scene restart and then shows RateUsManager. Ratings 1 to 4
			// use the plain restart. A rating of 0 only reveals the Warning object and leaves the
			// window open.
			if (_currentRating == 5)
			{
				// A stored RateUsShowTime of 0 is reported as first_open, and any other value as
				// reopening.
				var rateType = GameManager.instance.GetManager<GameDynamicDataContainer>().God.RateUsShowTime == 0
					? "first_open"
					: "reopening";
				GameManager.instance.GetManager<AzurIntegrationManager>().RateUsResult(rateType, _currentRating);
				GameManager.instance.GetManager<GameDynamicDataContainer>().God.RateUsShowTime = -1;
				GameManager.instance.GetManager<SampleSceneManager>().RestartSceneForce();
				GameManager.instance.GetManager<RateUsManager>().Show();
				Close();
			}
			else if(_currentRating == 0)
			{
				GameObjectUtils.FindDescendentTransform(gameObject.transform, "Warning").gameObject.SetActive(true);
			}
			else
			{
				var rateType = GameManager.instance.GetManager<GameDynamicDataContainer>().God.RateUsShowTime == 0
					? "first_open"
					: "reopening";
				GameManager.instance.GetManager<AzurIntegrationManager>().RateUsResult(rateType, _currentRating);
				GameManager.instance.GetManager<GameDynamicDataContainer>().God.RateUsShowTime = -1;
				GameManager.instance.GetManager<SampleSceneManager>().RestartScene();
				Close();
			}
		}
		
		private void OnCloseButtonClick()
		{
			var rateType = GameManager.instance.GetManager<GameDynamicDataContainer>().God.RateUsShowTime == 0
				? "first_open"
				: "reopening";
			GameManager.instance.GetManager<AzurIntegrationManager>().RateUsResult(rateType, 0);
			GameManager.instance.GetManager<GameDynamicDataContainer>().God.RateUsShowTime = -2;
			GameManager.instance.GetManager<SampleSceneManager>().RestartScene();
			Close();
		}
		
		private void OnStar1Clicked(bool toggle)
		{
			UpdateStars(1);
		}
		
		private void OnStar2Clicked(bool toggle)
		{
			UpdateStars(2);
		}
		
		private void OnStar3Clicked(bool toggle)
		{
			UpdateStars(3);
		}
		
		private void OnStar4Clicked(bool toggle)
		{
			UpdateStars(4);
		}
		
		private void OnStar5Clicked(bool toggle)
		{
			UpdateStars(5);
		}
		
		public override bool GetNeedUpdateShield()
		{
			return true;
		}
	}
}
