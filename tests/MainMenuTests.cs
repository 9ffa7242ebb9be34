/*
 * Checks the state right after Start: the main menu's texts and buttons, the prepared level and
 * user character, the new profile's starting values, the shop badge tied to the coin amount, and
 * that a typed name is kept through a second Start. StandIn.Screen gives a text dump of what is
 * shown, so checks search it for entries such as "Name [button]" or a quoted text value.
 */
using System;
using Cinemachine;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using ru.alvivex.game.Level;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainMenuTests : Harness
    {
        [Fact]
        public void StartShowsTheMainMenuOverAPreparedLevel()
        {
            Start();
            var screen = StandIn.Screen();
            Assert.Contains("MainMenuWindow", screen);
            Assert.Contains("Text \"0\"", screen);
            Assert.Contains("UserNameInputField [input \"Player\"]", screen);
            foreach (var button in new[] { "ContinueButton", "ShopButton", "SettingsButton", "NoAdsButton" })
            {
                Assert.Contains(button + " [button]", screen);
            }

            Assert.DoesNotContain("BoosterButton", screen);
            Assert.DoesNotContain("RedBadge", screen);

            Assert.True(GameObjectUtils.FindDescendentTransformByPathOnRootTransform("LevelContainer").childCount > 0);
            Assert.False(GameObjectUtils.FindDescendentTransformByPathOnRootTransform("PunchBooster").gameObject.activeSelf);
            var user = GameObject.Find("UserCharacter").GetComponent<Character>();
            Assert.Equal(14.125f, user.transform.position.y, 2);
            Assert.Equal("Skin0", user.SkinResourceStaticData.Ident);
            Assert.Equal("TextSkin0", user.TextSkinResourceStaticData.Ident);
            Assert.Equal("MainMenuVirtualCamera", Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera.Name);

            // A fresh profile stamps its registration time, so the value must fall within the last
            // 60 seconds of epoch time.
            Assert.InRange(God.RegistrationTime, TimeUtils.EpochNow - 60, TimeUtils.EpochNow);
            Assert.Equal(1, God.GetResourceAmount("Skin0"));
            Assert.Equal(1, God.GetResourceAmount("TextSkin0"));
            // A new profile starts with the bot tier counts copied from the static game params.
            Assert.Equal(Get<GameStaticDataContainer>().GameParams.BotDifficultCount, God.BotDifficultCount);
        }

        [Fact]
        public void ShopBadgeShowsOnlyWhileSomethingCanBeUnlocked()
        {
            Start();
            var coins = Get<StaticDataContainer>().GetResourceByIdent("Coins");
            // Adding 100 coins shows the badge, and taking the same 100 away hides it again, so
            // the badge follows the current coin amount each time the screen is read.
            God.AddItemAmount(coins, 100);
            Assert.Contains("RedBadge", StandIn.Screen());
            God.AddItemAmount(coins, -100);
            Assert.DoesNotContain("RedBadge", StandIn.Screen());
        }

        [Fact]
        public void TypedNameIsSavedAndSurvivesARestart()
        {
            Start();
            StandIn.Type("MainMenuWindow.UserNameInputField", "Bob");
            Assert.Equal("Bob", GameObject.Find("UserCharacter").GetComponent<Character>().Name);

            // The second Start runs over the same DataPath, so the name typed before the restart
            // must be read back from the saved profile.
            Start();
            Assert.Contains("UserNameInputField [input \"Bob\"]", StandIn.Screen());
            Assert.Equal("Bob", GameObject.Find("UserCharacter").GetComponent<Character>().Name);
        }
    }
}
