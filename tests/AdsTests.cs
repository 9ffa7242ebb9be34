using System;
using System.IO;
using System.Linq;
using AppStore;
using DefaultNamespace;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers.Ads;
using ru.alvivex.core.Sound;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AdsTests : Harness
    {
        /// <summary>
        /// Thresholds such as attempt counts come from the static data, so the tests follow
        /// whatever values the data holds instead of fixed numbers.
        /// </summary>
        private static GameParamsStaticData Params => Get<GameStaticDataContainer>().GameParams;

        private static SampleSceneManager Scene => Get<SampleSceneManager>();

        /// <summary>
        /// False both when Find gives null and when the object or any ancestor is inactive, because
        /// activeInHierarchy also checks the parents.
        /// </summary>
        private static bool On(string path) => Find(path) is { } t && t.gameObject.activeInHierarchy;

        /// <summary>
        /// Reads Button.interactable whether or not the object is active; a path without a Button
        /// throws.
        /// </summary>
        private static bool Interactable(string path) => Find(path).GetComponent<Button>().interactable;

        // Edits the saved profile, then reloads the scene so that the main menu is built from it.
        private static void Profile(int attempts, int rateUsShowTime = -1, uint registrationTime = 1000)
        {
            God.AttemptsCount = attempts;
            God.RateUsShowTime = rateUsShowTime;
            God.RegistrationTime = registrationTime;
            Scene.RestartSceneForce();
            // 0.5 s is 25 frames of 0.02 s, time for the reload and the menu's Start and
            // coroutines to run before the test checks anything.
            StandIn.Run(0.5f);
        }

        // Plays a match standing still until the result window shows (a loss).
        private static void PlayToResult()
        {
            StandIn.Click("MainMenuWindow.ContinueButton");
            // 25 s is 1250 frames with no input; the match is expected to end in a loss by then,
            // and the assert fails if the result window is not up.
            StandIn.Run(25f);
            Assert.True(On("ResultWindow"));
        }

        // Calls RestartScene (what the result's buttons call) and tells whether the scene reloaded.
        private static bool Restart()
        {
            // GameObject.Find sees only active objects; if no menu was active before the call,
            // menu is null from the start and only the second check decides the result.
            var menu = GameObject.Find("MainMenuWindow");
            Scene.RestartScene();
            StandIn.Run(0.5f);
            // A destroyed object compares equal to null, as with Unity's Object, so true means the
            // old menu was torn down and a fresh one is active.
            return menu == null && On("MainMenuWindow");
        }

        [Fact]
        public void NextLevelShowsAnInterstitialOnlyWhenAttemptsTimeAndReadinessAllow()
        {
            Start();
            var shown = 0;
            Get<AdsManager>().OnInterstitialShown.AddListener(() => shown++);
            Profile(Params.MinAttemptsCountToShowAds - 1);
            PlayToResult();
            // Output captures the console text written during the action; showing an interstitial
            // prints '[Ads] interstitial'.
            var output = Output(() =>
            {
                StandIn.Click("RewardedPanel.NextLevelButton");
                StandIn.Run(0.5f);
            });
            Assert.Equal(1, shown);
            Assert.Contains("[Ads] interstitial", output);
            Assert.True(On("MainMenuWindow") && !On("ResultWindow"));

            // Too few attempts, too soon after registration, then none ready: each reloads at once.
            StandIn.Run(3f);
            // shown goes 1, 1, 2, 2: only the third call has enough attempts and an old
            // registration, and the fourth repeats it right after an ad, when none is ready.
            Check(Params.MinAttemptsCountToShowAds - 1, 1000, 1);
            Check(Params.MinAttemptsCountToShowAds, TimeUtils.EpochNow, 1);
            Check(Params.MinAttemptsCountToShowAds, 1000, 2);
            Check(Params.MinAttemptsCountToShowAds, 1000, 2);
            // Each call must reload the scene at once whether or not an ad plays; only the shown
            // counter tells the cases apart.
            void Check(int attempts, uint registration, int expected)
            {
                God.AttemptsCount = attempts;
                God.RegistrationTime = registration;
                Assert.True(Restart());
                Assert.Equal(expected, shown);
            }
        }

        [Fact]
        public void NoAdsPurchaseStaysUnpaidUnlessPaidAndThenTurnsAdsOff()
        {
            var output = Output(() => Start());
            Assert.Contains("[TalkingData] event BannerShown", output);
            StandIn.Click("MainMenuWindow.NoAdsButton");
            // Click runs the handler at once without advancing frames, so this sees the button
            // disabled while the purchase is pending.
            Assert.False(Interactable("MainMenuWindow.NoAdsButton"));
            // Within 5 frames the unpaid purchase fails, the button comes back and nothing is
            // granted.
            StandIn.Run(0.1f);
            Assert.True(Interactable("MainMenuWindow.NoAdsButton") && On("MainMenuWindow.NoAdsButton"));
            Assert.Equal(0, God.GetResourceAmount("NoAds"));
            Assert.True(Get<AdsManager>().CanShowInterstitial());

            // Only after PayForTest with the product id does the same click grant NoAds, turn
            // interstitials off and hide the button.
            Billing.PayForTest("noads");
            StandIn.Click("MainMenuWindow.NoAdsButton");
            StandIn.Run(0.1f);
            Assert.Equal(1, God.GetResourceAmount("NoAds"));
            Assert.True(Get<AdsManager>().InterstitialDisabled);
            Assert.False(Get<AdsManager>().CanShowInterstitial());
            Assert.False(On("MainMenuWindow.NoAdsButton"));
            // No banner, and neither the offer nor an interstitial after a result.
            output = Output(() => Profile(Params.MinAttemptsCountToShowOffer));
            Assert.DoesNotContain("BannerShown", output);
            // Even at the offer's attempt count, the reload goes through with nothing opened in
            // between.
            Assert.True(Restart());
        }

        [Fact]
        public void RewardedWaitsInItsWindowUntilReadyOrCancelled()
        {
            Start();
            int shown = 0, failed = 0;
            Get<RewardedManager>().OnRewardedShown.AddListener(() => shown++);
            Get<RewardedManager>().OnRewardedFailed.AddListener(() => failed++);
            // At the start of the session an ad is ready, so the rewarded ad plays within 0.1 s
            // and the waiting window never shows.
            Get<RewardedManager>().ShowRewarded("test");
            StandIn.Run(0.1f);
            Assert.Equal(1, shown);
            Assert.False(On("RewardedWindow"));

            // Asked again right away, no ad is ready: the waiting window and Shield stay up
            // through the first second, and the ad plays by 3.5 s after the request.
            Get<RewardedManager>().ShowRewarded("test");
            StandIn.Run(1f);
            Assert.True(On("RewardedWindow") && On("Shield"));
            Assert.Equal(1, shown);
            StandIn.Run(2.5f);
            Assert.Equal(2, shown);
            Assert.False(On("RewardedWindow") || On("Shield"));

            Get<RewardedManager>().ShowRewarded("test");
            StandIn.Run(0.5f);
            // Cancelling counts one failure; the 3.5 s that follow show no late ad, so shown stays
            // 2.
            StandIn.Click("RewardedWindow.CancelButton");
            StandIn.Run(3.5f);
            Assert.Equal((2, 1), (shown, failed));
            Assert.False(On("RewardedWindow"));
        }

        [Fact]
        public void BoosterButtonsPlayARewardedAdAndBoostTheComingMatch()
        {
            Start();
            // The booster buttons appear from MinAttemptsCountToStartShowPunchBooster on, with red
            // badges only at exactly that count, as the check at the end shows.
            Profile(Params.MinAttemptsCountToStartShowPunchBooster - 1);
            Assert.False(On("MainMenuWindow.PunchBoosterButton") || On("MainMenuWindow.JumpBoosterButton"));
            Profile(Params.MinAttemptsCountToStartShowPunchBooster);
            Assert.True(On("PunchBoosterButton.RedBadge") && On("JumpBoosterButton.RedBadge"));

            StandIn.Click("MainMenuWindow.PunchBoosterButton");
            StandIn.Run(0.1f);
            Assert.True(Scene.PunchBoosterActivated());
            Assert.False(On("MainMenuWindow.PunchBoosterButton"));
            // No ad ready right after one: nothing given, the button stays.
            StandIn.Click("MainMenuWindow.JumpBoosterButton");
            StandIn.Run(0.1f);
            Assert.False(Scene.JumpBoosterActivated());
            // 3 s is long enough for another ad to become ready, as the rewarded test also shows,
            // so the second click grants the jump booster.
            StandIn.Run(3f);
            StandIn.Click("MainMenuWindow.JumpBoosterButton");
            StandIn.Run(0.1f);
            Assert.False(On("MainMenuWindow.JumpBoosterButton"));

            StandIn.Click("MainMenuWindow.ContinueButton");
            StandIn.Run(1f);
            // The boosts bought in the menu must reach the player's character in the match that
            // starts next.
            var user = GameObject.Find("UserCharacter").GetComponent<ru.alvivex.game.Level.Character>();
            Assert.True(user.PunchBoost && user.JumpBoost);

            Profile(Params.MinAttemptsCountToStartShowPunchBooster + 1);
            Assert.True(On("MainMenuWindow.PunchBoosterButton"));
            Assert.False(On("PunchBoosterButton.RedBadge") || On("JumpBoosterButton.RedBadge"));
        }

        [Fact]
        public void ResultRewardedButtonGivesTheExtraChestsAndSwapsThePanels()
        {
            Start();
            Profile(1);
            PlayToResult();
            var coins = God.GetResourceAmount("Coins");
            var reward = Get<ResultManager>().GetGodReward().ConstantReward.First(r => r.Ident == "Coins").Amount;
            StandIn.Click("RewardedPanel.RewardedButton");
            StandIn.Run(0.1f);
            // The extra coins are the result's coins reward times ExtraRatingRewardCount; with a
            // reward of 50 and a count of 2, Coins rises by 100.
            Assert.Equal(coins + reward * Params.ExtraRatingRewardCount, God.GetResourceAmount("Coins"));
            Assert.False(On("ResultWindow.RewardedPanel"));
            Assert.True(On("ResultWindow.ContinuePanel"));
        }

        [Fact]
        public void OfferOpensOnceOnItsAttemptAndItsPurchaseStaysUnpaid()
        {
            Start();
            Profile(Params.MinAttemptsCountToShowOffer - 1);
            PlayToResult();
            StandIn.Click("RewardedPanel.NextLevelButton");
            StandIn.Run(0.5f);
            Assert.True(On("OfferWindow"));
            // Screen lists the active UI as text, so the price label must read 'Buy ' followed by
            // the offer chest's price string.
            Assert.Contains("Buy " + Params.OfferChest.GetStringPrice(), StandIn.Screen());

            var coins = God.GetResourceAmount("Coins");
            StandIn.Click("OfferWindow.BuyButton");
            Assert.False(Interactable("OfferWindow.BuyButton"));
            StandIn.Run(0.1f);
            Assert.True(Interactable("OfferWindow.BuyButton") && On("OfferWindow"));
            // The unpaid purchase leaves both Coins and NoAds unchanged, and the window stays open
            // for another try.
            Assert.Equal((coins, 0), (God.GetResourceAmount("Coins"), God.GetResourceAmount("NoAds")));

            StandIn.Click("OfferWindow.CustomCloseButton");
            StandIn.Run(0.5f);
            Assert.False(On("OfferWindow"));
            Assert.True(On("MainMenuWindow"));
            Assert.True(Restart());

            // A new session: only the named attempt opens it.
            Start();
            // A plain restart one attempt below or above the threshold must reload without opening
            // the offer.
            foreach (var attempts in new[] { Params.MinAttemptsCountToShowOffer - 1, Params.MinAttemptsCountToShowOffer + 1 })
            {
                God.AttemptsCount = attempts;
                Assert.True(Restart());
            }
        }

        [Fact]
        public void SettingsSoundButtonFlipsAndKeepsTheMute()
        {
            Start();
            var output = Output(() =>
            {
                StandIn.Click("MainMenuWindow.SettingsButton");
                StandIn.Run(0.1f);
            });
            // Opening the settings window shows an interstitial first.
            Assert.Contains("[Ads] interstitial", output);
            Assert.True(On("SoundButton.EnabledIcon") && !On("SoundButton.DisabledIcon"));
            Assert.True(On("SettingsWindow") && !On("SettingsWindow.IAPRestoreButton"));
            output = Output(() => StandIn.Click("SettingsWindow.PrivacyPolicyButton"));
            Assert.Contains("[OpenURL] " + Get<StaticDataContainer>().PrivacyPolicyUrl, output);

            StandIn.Click("SettingsWindow.SoundButton");
            Assert.True(!On("SoundButton.EnabledIcon") && On("SoundButton.DisabledIcon"));
            // While muted, PlaySoundUI writes no '[Sound]' line, so nothing reaches
            // AudioSource.PlayOneShot.
            Assert.DoesNotContain("[Sound]", Output(() => Get<SoundManager>().PlaySoundUI("Win")));

            // A new session keeps the mute, so it must come from saved state, not from the scene.
            Start();
            StandIn.Click("MainMenuWindow.SettingsButton");
            StandIn.Run(0.1f);
            Assert.True(Get<SoundManager>().GetSoundMuted() && On("SoundButton.DisabledIcon"));
            StandIn.Click("SettingsWindow.SoundButton");
            // An AudioClip loaded through Resources takes its path as its name, hence 'Sounds/Win'
            // in the printed line.
            Assert.Contains("[Sound] Sounds/Win", Output(() => Get<SoundManager>().PlaySoundUI("Win")));
        }

        [Fact]
        public void RatingPromptStarsAndClose()
        {
            Start();
            // RateUsShowTime 0 lies in the past, so the prompt is due at this attempt count.
            Profile(Params.MinAttemptsCountToShowRateUs, 0);
            Scene.RestartScene();
            StandIn.Run(0.5f);
            // Rating without a star shows the warning and leaves RateUsShowTime at 0.
            StandIn.Click("RateUsWindow.RateUsButton");
            Assert.True(On("RateUsWindow.Warning"));
            Assert.Equal(0, God.RateUsShowTime);
            StandIn.Click("RateUsWindow.Star3");
            // Clicking Star3 turns on stars 1 to 3 and leaves 4 and 5 off.
            Assert.Equal(new[] { true, true, true, false, false },
                Enumerable.Range(1, 5).Select(i => Find("Star" + i).GetComponent<Toggle>().isOn));
            StandIn.Click("RateUsWindow.RateUsButton");
            StandIn.Run(0.5f);
            // A rating stores -1 and the close stores -2; only five stars also open the store page
            // with Application.identifier.
            Assert.Equal(-1, God.RateUsShowTime);
            Assert.True(!On("RateUsWindow") && On("MainMenuWindow"));

            God.RateUsShowTime = 0;
            Scene.RestartScene();
            StandIn.Click("RateUsWindow.Star5");
            var output = Output(() =>
            {
                StandIn.Click("RateUsWindow.RateUsButton");
                StandIn.Run(0.5f);
            });
            Assert.Contains("[OpenURL] market://details?id=" + Application.identifier, output);
            Assert.True(God.RateUsShowTime == -1 && On("MainMenuWindow"));

            God.RateUsShowTime = 0;
            Scene.RestartScene();
            StandIn.Click("RateUsWindow.CustomCloseButton");
            StandIn.Run(0.5f);
            Assert.True(God.RateUsShowTime == -2 && On("MainMenuWindow"));
        }

        [Fact]
        public void RatingPromptIsScheduledByAWinAndOpensInsteadOfTheOfferWhenDue()
        {
            Start();
            Profile(Params.MinAttemptsCountToShowOffer - 1, -2);
            StandIn.Click("MainMenuWindow.ContinueButton");
            StandIn.Run(3f);
            Drown(Bots.ToArray());
            Assert.True(On("ResultWindow.Win"));
            // The win stores a due time of EpochNow plus RateUsDelay; the 5 s of slack covers the
            // time passed between storing it and this check.
            Assert.InRange(God.RateUsShowTime - (long) TimeUtils.EpochNow, Params.RateUsDelay - 5, Params.RateUsDelay);
            StandIn.Click("RewardedPanel.NextLevelButton");
            StandIn.Run(0.5f);
            // The prompt is not due yet, so the offer opens at its attempt.
            Assert.True(On("OfferWindow") && !On("RateUsWindow"));

            Start();
            God.RateUsShowTime = 1000;
            God.AttemptsCount = Params.MinAttemptsCountToShowRateUs - 1;
            // With a due time in the past but too few attempts, the restart goes straight through.
            Assert.True(Restart());
            God.AttemptsCount = Params.MinAttemptsCountToShowOffer;
            Scene.RestartScene();
            StandIn.Run(0.5f);
            // Once enough attempts are reached, the due prompt opens instead of the offer.
            Assert.True(On("RateUsWindow") && !On("OfferWindow"));
        }

        [Fact]
        public void BackKeyQuitsThroughTheAdSdk()
        {
            Start();
            StandIn.Press(KeyCode.Escape);
            // Press only queues the key for the next frame, so nothing has reacted yet.
            Assert.False(StandIn.Quit);
            StandIn.Run(0.1f);
            // One frame later the back key has been handled and the quit went through.
            Assert.True(StandIn.Quit);
        }
    }
}
