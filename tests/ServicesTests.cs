/*
 * Checks the services and small components the game starts with, largely through console output
 * captured with Output. Remote config comes from a JSON file named by REMOTE_CONFIG_FILE and is
 * read on the next Start. Analytics, ads and vibration show up as printed lines, which InOrder
 * matches in sequence. The rest builds throwaway GameObjects to drive single components: the
 * shadow placer, destroying on click or after a delay, tweens, and the canvas camera, centre of
 * mass, banner, vibration toggle and session end.
 */
using System;
using System.IO;
using System.Linq;
using DefaultNamespace;
using DG.Tweening;
using DradeRex.Scripts.ru.alvivex.core.Managers;
using DradeRex.Scripts.ru.alvivex.core.Utils.Physics;
using DradeRex.Scripts.ru.alvivex.core.Utils.Vibro;
using ru.alvivex.game;
using ru.alvivex.game.Data;
using ru.alvivex.game.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ServicesTests : Harness
    {
        /// <summary>
        /// Each search starts at the index of the previous match, so the lines must appear in the
        /// given order; a missing or out-of-order line fails with the whole captured text in the
        /// message.
        /// </summary>
        private static void InOrder(string text, params string[] lines)
        {
            var at = 0;
            foreach (var line in lines)
            {
                at = text.IndexOf(line, at, StringComparison.Ordinal);
                Assert.True(at >= 0, "not in order: " + line + "\n" + text);
            }
        }

        [Fact]
        public void RemoteValuesComeOnlyFromTheServerResponse()
        {
            Start();
            var p = Get<GameStaticDataContainer>().GameParams;
            // With no remote file the shipped values are used: ads from attempt 2, the offer from
            // attempt 4, and a single filter entry, Skin5 at attempt 10.
            Assert.Equal((2, 4), (p.MinAttemptsCountToShowAds, p.MinAttemptsCountToShowOffer));
            Assert.Equal("Skin5:10", string.Join(",", p.CurrentSkinsFilterByAttemptsCount.Select(f => f.SkinResourceStaticData.Ident + ":" + f.AttemptsCount)));

            var file = Path.Combine(DataPath, "remote.json");
            // The filter value is a JSON string that itself holds a JSON array, hence the double
            // escaping. The ads and filter keys carry the _android suffix while the offer key has
            // none, and both kinds are applied below.
            File.WriteAllText(file, "{\"MinAttemptsCountToShowAds_android\": 3, \"MinAttemptsCountToShowOffer\": 1, " +
                "\"SkinsFilterByAttemptsCount_android\": \"[{\\\"Ident\\\":\\\"Skin1\\\",\\\"Attempt\\\":5},{\\\"Ident\\\":\\\"Skin2\\\",\\\"Attempt\\\":7}]\"}");
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", file);
            // Remote values are read when the game starts, so a restart is needed after setting
            // the variable.
            Start();
            p = Get<GameStaticDataContainer>().GameParams;
            Assert.Equal((3, 1), (p.MinAttemptsCountToShowAds, p.MinAttemptsCountToShowOffer));
            Assert.Equal("Skin1:5,Skin2:7", string.Join(",", p.CurrentSkinsFilterByAttemptsCount.Select(f => f.SkinResourceStaticData.Ident + ":" + f.AttemptsCount)));
            // The fresh profile has made no attempts, so Skin1 and Skin2, filtered to attempts 5
            // and 7, are left out, while Skin5, no longer in the filter, is listed.
            Assert.Equal("Skin0,Skin3,Skin4,Skin5", string.Join(",", Get<SkinManager>().GetAvailableSkins(SkinType.Skin).Select(s => s.Ident)));

            // A filter value that is not an array keeps the shipped list.
            File.WriteAllText(file, "{\"SkinsFilterByAttemptsCount_android\": \"none\"}");
            Start();
            Assert.Equal("Skin5", Get<GameStaticDataContainer>().GameParams.CurrentSkinsFilterByAttemptsCount.Single().SkinResourceStaticData.Ident);
        }

        [Fact]
        public void TranslationFallbackAndKey()
        {
            Start();
            var loc = Get<LocalizationManager>();
            Assert.Equal("Player", loc.GetTranslation("DefaultPlayerName"));
            Assert.Equal("Success!", loc.GetTranslation("DradeRex/Purchases/Completed"));
            // An unknown term comes back as the key itself.
            Assert.Equal("NoSuchTerm", loc.GetTranslation("NoSuchTerm"));
            Assert.Equal("Player", God.Name);
            Assert.Contains("UserNameInputField [input \"Player\"]", StandIn.Screen());
        }

        [Fact]
        public void MatchSendsAnalyticsInOrderAndResultShowsLocalizedParameters()
        {
            var start = Output(() => Start());
            InOrder(start, "[TalkingData] start standin-device standin", "[TalkingData] account standin-td-device",
                "[Bugly] init YOUR_BUGLY_APP_ID", "[TalkingData] event BannerShown {}");

            var match = Output(() =>
            {
                StandIn.Click("MainMenuWindow.ContinueButton");
                // Eighty seconds with no input ends in a loss, as the expected fail events show.
                StandIn.Run(80f);
            });
            InOrder(match, "[TalkingData] event LevelStart {level: 0}", "[TalkingData] event AttemptStart {attempt: 0}", "[Vibrate]",
                "[TalkingData] event LevelFail {level: 0, skin: Skin0}", "[TalkingData] event AttemptFail {attempt: 0, skin: Skin0}");
            // The displayed place is GetGodPlace plus one.
            var place = Get<ResultManager>().GetGodPlace() + 1;
            Assert.Contains("Place \"Place " + place + "\"", StandIn.Screen());
            Assert.Contains("Multiplier \"x3\"", StandIn.Screen());
            // Setting the parameter changes the shown text at once, without a restart.
            Get<LocalizationManager>().SetParameter("result_place", "7");
            Assert.Contains("Place \"Place 7\"", StandIn.Screen());

            // Attempt 2 matches the shipped ads threshold, and a registration time of 0 dates the
            // profile to the epoch; the interstitial lines below are expected with these values.
            God.AttemptsCount = 2;
            God.RegistrationTime = 0;
            var ads = Output(() =>
            {
                StandIn.Click("NextLevelButton");
                StandIn.Run(2f);
            });
            InOrder(ads, "[TalkingData] event InterstitialAvailable {}", "[TalkingData] event InterstitialShow {}",
                "[Ads] interstitial 1", "[TalkingData] event InterstitialShown {}", "[TalkingData] event BannerShown {}");
        }

        [Fact]
        public void ShadowFollowsTheGroundAndHidesOverWater()
        {
            Start();
            // A tile at height 3 gives ground under x = 0.2, and the shadow lands just above it at
            // 3.01; at x = 4 nothing is below, and the shadow is hidden.
            var tile = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Level/Tile"));
            tile.transform.position = new Vector3(0, 3, 0);
            var character = new GameObject("Character");
            var shadow = new GameObject("Shadow");
            shadow.transform.SetParent(character.transform);
            var placer = character.AddComponent<CharacterShadowPlacer>();
            placer.Target = shadow.transform;
            placer.LayerMask = 256;
            character.transform.position = new Vector3(0.2f, 5, 0);
            StandIn.Run(0.1f);
            Assert.True(shadow.activeSelf);
            // Unity's Vector3.ToString prints two decimals, so the comparison allows rounding.
            Assert.Equal("(0.20, 3.01, 0.00)", shadow.transform.position.ToString());
            character.transform.position = new Vector3(4, 5, 0);
            StandIn.Run(0.1f);
            Assert.False(shadow.activeSelf);
        }

        [Fact]
        public void ObjectsAreDestroyedOnClickAfterDelayAndReportIt()
        {
            Start();
            var box = new GameObject("ClickBox");
            box.AddComponent<BoxCollider>();
            box.AddComponent<DestroyOnClick>();
            var proxy = box.AddComponent<OnDestoryProxy>();
            var calls = 0;
            proxy.Callback.AddListener(() => calls++);
            StandIn.Run(0.1f);
            StandIn.Click("ClickBox");
            StandIn.Run(0.1f);
            // Unity's overloaded == treats a destroyed object as null.
            Assert.True(box == null);
            Assert.Equal(1, calls);

            var timed = new GameObject("Timed");
            timed.AddComponent<DestroyOnDelay>().Delay = 0.5f;
            // With a 0.5 second delay the object is still there at 0.4 seconds and gone by 0.6.
            StandIn.Run(0.4f);
            Assert.False(timed == null);
            StandIn.Run(0.2f);
            Assert.True(timed == null);
        }

        [Fact]
        public void TweensFlyScaleAndFade()
        {
            Start();
            var target = new GameObject("Coin");
            var to = new GameObject("To");
            to.transform.position = new Vector3(4, 0, 0);
            TweenUtils.JumpTo(target, to, 1f);
            StandIn.Run(0.5f);
            // Half way through, the object is off the line between its two points, since the jump
            // arcs upward.
            Assert.NotEqual(0f, target.transform.position.y, 1);
            StandIn.Run(0.6f);
            Assert.Equal("(4.00, 0.00, 0.00)", target.transform.position.ToString());

            to.transform.position = new Vector3(100, 200, 0);
            // The expected point is computed before the tween, from the target's screen position
            // at depth 5.
            var expected = Camera.main.ScreenToWorldPoint(new Vector3(100, 200, 5)).ToString();
            TweenUtils.JumpToUI(target, to, 1f);
            StandIn.Run(1.1f);
            Assert.Equal(expected, target.transform.position.ToString());

            TweenUtils.ScaleTo(target, 3f, 1f);
            StandIn.Run(0.5f);
            // Half way from scale 1 to 3 is 2.
            Assert.Equal(2f, target.transform.localScale.x, 1);
            StandIn.Run(0.6f);
            Assert.Equal("(3.00, 3.00, 3.00)", target.transform.localScale.ToString());

            var line = target.AddComponent<LineRenderer>();
            line.startColor = new Color(1, 0, 0);
            line.endColor = new Color(0, 0, 1);
            TweenUtils.FadeToAlpha(line, 0.25f, 1f);
            StandIn.Run(1.1f);
            // The fade changes only alpha; the red and blue of each end are kept.
            Assert.Equal((1f, 0f, 0.25f), (line.startColor.r, line.startColor.b, line.startColor.a));
            Assert.Equal((0f, 1f, 0.25f), (line.endColor.r, line.endColor.b, line.endColor.a));
        }

        [Fact]
        public void SmallComponentsSetCameraMassBannerVibrationAndEndSession()
        {
            Start();
            var canvas = new GameObject("Overlay");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScreenSpaceCameraAutoCamera>();
            Assert.Same(Camera.main, canvas.GetComponent<Canvas>().worldCamera);

            var body = new GameObject("Body");
            body.AddComponent<Rigidbody2D>();
            body.AddComponent<CenterOfMassHelper2D>().CenterOfMass = new Vector3(1, 2, 3);
            var banner = new GameObject("Banner");
            banner.AddComponent<CallBanner>();
            var toggle = new GameObject("Toggle");
            toggle.AddComponent<Toggle>();
            toggle.AddComponent<VibrationButton>();
            Assert.Contains("[Ads] banner 1", Output(() => StandIn.Run(0.1f)));
            // Rigidbody2D.centerOfMass is a Vector2, so only x and y are compared and the 3 in z
            // is dropped.
            Assert.Equal((1f, 2f), (body.GetComponent<Rigidbody2D>().centerOfMass.x, body.GetComponent<Rigidbody2D>().centerOfMass.y));
            Assert.Contains("[Vibrate]", Output(() => StandIn.Click("Toggle")));

            Assert.Contains("[TalkingData] end", Output(() =>
            {
                // Destroying the object named WLSDKManager is what prints the session end line.
                UnityEngine.Object.Destroy(GameObject.Find("WLSDKManager"));
                StandIn.Run(0.1f);
            }));
        }
    }
}
