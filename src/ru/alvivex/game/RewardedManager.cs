/*
 * Shows a rewarded ad for a placement; when no ad is ready it opens a RewardedWindow and polls
 * until an ad is ready or the window is gone. ShowRewarded stores the placement in _lastPlacement,
 * and the later analytics calls report that value. The _waiting flag keeps a second polling
 * coroutine from starting while one is already running. ShowRewardedInternal closes the window,
 * binds OnRewardedShownInternal to the ads manager's shown event and starts the ad. That handler
 * reports the view, unhooks itself and raises OnRewardedShown. OnRewardedFailed fires from the
 * wait path when the window closes before an ad is ready.
 */
using System.Collections;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Ads;
using ru.alvivex.core.Managers.Integrations;
using ru.alvivex.core.UI;
using ru.alvivex.core.Utils;
using ru.alvivex.game.Ui;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.game
{
    public class RewardedManager : MonoBehaviour, IBaseManager
    {
        public readonly UnityEvent OnRewardedShown = new UnityEvent();
        public readonly UnityEvent OnRewardedFailed = new UnityEvent();

        private string _lastPlacement;
        private bool _waiting;


        public void ShowRewarded(string placement)
        {
            // Written before any check, so a repeated call during a wait changes the placement
            // that the pending show will report.
            _lastPlacement = placement;

            if (SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>()
                .CanShowRewarded())
            {
                SingletonBehaviour<GameManager>.instance.GetManager<AzurIntegrationManager>()
                    .RewardedAvailable(_lastPlacement);
                ShowRewardedInternal();
            }
            else
            {
                // While a wait is running, a repeated call changes no state except the placement.
                if (_waiting == false)
                {
                    SingletonBehaviour<GameManager>.instance.GetManager<AzurIntegrationManager>()
                        .RewardedNotAvailable(_lastPlacement);
                    StartCoroutine(nameof(WaitForRewardedReady));
                }
            }

        }

        private IEnumerator WaitForRewardedReady()
        {
            _waiting = true;

            if (SingletonBehaviour<GameManager>.instance.GetManager<UiManager>()
                    .HasWindow(typeof(RewardedWindow)) == false)
            { 
                SingletonBehaviour<GameManager>.instance.GetManager<UiManager>()
                    .OpenWindow(typeof(RewardedWindow), -1);
            }

            // Polls every 0.1 s of real time, so waiting continues even when Time.timeScale is
            // zero.
            while (SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>()
                       .CanShowRewarded() == false &&
                   SingletonBehaviour<GameManager>.instance.GetManager<UiManager>()
                       .HasWindow(typeof(RewardedWindow)))
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // An open window here means the loop ended because an ad became ready.
            if (SingletonBehaviour<GameManager>.instance.GetManager<UiManager>()
                .HasWindow(typeof(RewardedWindow)))
            {
                ShowRewardedInternal();
            }
            else
            {
                OnRewardedFailed.Invoke();
            }

            _waiting = false;
            yield return null;
        }

        private void ShowRewardedInternal()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<UiManager>()
                .CloseWindow(typeof(RewardedWindow));
            SingletonBehaviour<GameManager>.instance.GetManager<AzurIntegrationManager>()
                .RewardedShow(_lastPlacement);
            // Clearing first means the handler is never registered twice, even when a shown event
            // never arrived for an earlier ad.
            SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>().OnRewardedShown
                .RemoveAllListeners();
            SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>().OnRewardedShown
                .AddListener(OnRewardedShownInternal);
            SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>().ShowRewarded();
        }

        private void OnRewardedShownInternal()
        {
            SingletonBehaviour<GameManager>.instance.GetManager<AzurIntegrationManager>()
                .RewardedShown(_lastPlacement);
            // Unhooked after one call, so a later ad started elsewhere does not report this
            // placement.
            SingletonBehaviour<GameManager>.instance.GetManager<AdsManager>().OnRewardedShown
                .RemoveListener(OnRewardedShownInternal);
            OnRewardedShown?.Invoke();
        }
    }
}
