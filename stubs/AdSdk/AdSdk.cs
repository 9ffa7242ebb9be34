// Stands in for the ad SDK's Java side (PolyProxy, WLTools, UnityPlayer, reached through AndroidJavaClass) and its GameTools toast.
using System;
using System.Text.Json;
using UnityEngine;

public static class GameTools
{
    public static void AndroidToast(string text)
    {
        Console.WriteLine("[Toast] " + text);
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>
        /// A plain object here, while Unity's Android player holds the running Activity in this
        /// field.
        /// </summary>
        public static object currentActivity = new object();

        // Delivered on the next frame, as the Java side's messages are.
        public static void UnitySendMessage(string obj, string method, string text)
        {
            StandIn.Post(() =>
            {
                var target = GameObject.Find(obj);
                if (target != null)
                {
                    target.SendMessage(method, text);
                }
            });
        }
    }
}

namespace com.iwolong.ads.utils
{
    public static class WLTools
    {
        public static string getTdid(object activity) => Env("WL_TDID", "standin-device");

        public static string getTdChannel(object activity) => Env("WL_TD_CHANNEL", "standin");

        private static string Env(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}

namespace com.iwolong.ads.unity
{
    public static class PolyProxy
    {
        // Realtime at which each kind is loaded again; 0 = loaded at start.
        private static float _interstitialReadyAt, _rewardReadyAt;

        static PolyProxy()
        {
            StandIn.OnReset += () => _interstitialReadyAt = _rewardReadyAt = 0;
        }

        public static bool isInterstitialAdReady() => Time.realtimeSinceStartup >= _interstitialReadyAt;

        public static bool isRewardAdReady() => Time.realtimeSinceStartup >= _rewardReadyAt;

        public static void showBannerAd(string pos)
        {
            Console.WriteLine("[Ads] banner " + pos);
        }

        public static void hideBannerAd()
        {
            Console.WriteLine("[Ads] banner hidden");
        }

        public static void showInterstitialAd(string pos)
        {
            Show("interstitial", pos, 1, "onAdSuccess", ref _interstitialReadyAt);
        }

        public static void showRewardAd(string pos)
        {
            Show("rewarded", pos, 2, "onReward", ref _rewardReadyAt);
        }

        public static void exitGame()
        {
            Application.Quit();
        }

        private static void Show(string kind, string pos, int callbackObj, string answer, ref float readyAt)
        {
            var now = Time.realtimeSinceStartup;
            if (now < readyAt)
            {
                Console.WriteLine($"[Ads] {kind} not ready {pos}");
                answer = "onAdFailed";
            }
            else
            {
                Console.WriteLine($"[Ads] {kind} {pos}");
                readyAt = now + 3;
            }
            var json = JsonSerializer.Serialize(new { function = answer, message = "", position = pos, callbackObj });
            com.unity3d.player.UnityPlayer.UnitySendMessage("WLSDKManager", "AndroidCallUnity", json);
        }
    }
}
