/*
 * Checks the shop window through the test harness: opening it, earning coins from the free-money
 * button, buying random skins, choosing an owned skin, switching tabs, and listing skins by
 * attempt count. Each test calls Start before it clicks by control name, advances time with Run,
 * and then checks the screen text from StandIn.Screen together with the game state read through
 * God and Get.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Cinemachine;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using ru.alvivex.game.Data;
using ru.alvivex.game.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests : Harness
    {
        /// <summary>
        /// Looks up resource static data by its ident; the tests use it both to add coins and to
        /// compare skins by reference.
        /// </summary>
        private static ResourceStaticData Res(string ident) => Get<StaticDataContainer>().GetResourceByIdent(ident);

        /// <summary>
        /// Counts shop item buttons in the screen text; the brackets are escaped because Regex
        /// would otherwise read them as a character class.
        /// </summary>
        private static int Items(string screen) => Regex.Matches(screen, "ShopItem \\[button\\]").Count;

        /// <summary>
        /// Coins default to zero, so the unlock button starts out not interactable unless a test
        /// passes a balance.
        /// </summary>
        private void OpenShop(int coins = 0)
        {
            Start();
            God.AddItemAmount(Res("Coins"), coins);
            StandIn.Click("ShopButton");
            // The short run lets the shop window open before the screen is read.
            StandIn.Run(0.1f);
        }

        [Fact]
        public void FreeCoinsComeOncePerRewardedAd()
        {
            OpenShop();
            var screen = StandIn.Screen();
            Assert.DoesNotContain("MainMenuWindow", screen);
            Assert.Contains("SkinsToggle [toggle on]", screen);
            Assert.Equal("ShopVirtualCamera", Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera.Name);
            Assert.Equal(5, Items(screen));
            // Indentation is part of the match: the first item must be the unlocked, selected
            // Skin0, and the item right after it must be locked.
            Assert.Contains("ShopItem [button]\n            Unlocked\n              Icon <Sprites/Skins/Skin0>\n              Selected\n          ShopItem [button]\n            Locked", screen);
            Assert.Contains("UnlockRandomSkinButton [button, not interactable]", screen);
            // These amounts match the values the later asserts check: 100 coins per unlock and 50
            // coins per free-money click.
            Assert.Contains("Amount \"100\"", screen);
            Assert.Contains("Amount \"50\"", screen);

            StandIn.Click("FreeMoneyButton");
            // Five seconds is long enough for the reward to arrive before the balance is checked.
            StandIn.Run(5f);
            Assert.Equal(50, God.GetResourceAmount("Coins"));
            Assert.Contains("MoneyPanel\n        Text \"50\"", StandIn.Screen());

            StandIn.Click("FreeMoneyButton");
            StandIn.Run(5f);
            Assert.Equal(100, God.GetResourceAmount("Coins"));
            screen = StandIn.Screen();
            Assert.Contains("MoneyPanel\n        Text \"100\"", screen);
            // After two rewards of 50 the balance reaches the price of 100, and the button becomes
            // interactable.
            Assert.Contains("UnlockRandomSkinButton [button]", screen);

            StandIn.Click("CloseButton");
            StandIn.Run(0.1f);
            screen = StandIn.Screen();
            Assert.DoesNotContain("ShopWindow", screen);
            Assert.Contains("MainMenuWindow", screen);
            // Closing the shop with 100 coins in hand shows the badge in the main menu.
            Assert.Contains("RedBadge", screen);
        }

        [Fact]
        public void UnlockSpendsThePriceAndGrantsEachUnownedSkinOnce()
        {
            // A balance of 99 is one coin short of the price, so no skin is granted, nothing is
            // spent, and only the starting skin is owned.
            OpenShop(99);
            Assert.Null(Get<SkinManager>().UnlockRandomSkin(SkinType.Skin));
            Assert.Equal(99, God.GetResourceAmount("Coins"));
            Assert.Equal(1, Get<GameStaticDataContainer>().ShopData.Skins.Count(s => God.HasItem(s, 1u)));

            // 99 + 301 = 400, which pays for exactly four unlocks, enough to own all five listed
            // skins.
            God.AddItemAmount(Res("Coins"), 301);
            var user = GameObject.Find("UserCharacter").GetComponent<Character>();
            var scroll = GameObject.Find("ItemsPanel").GetComponent<ScrollRect>();
            for (var i = 1; i <= 4; i++)
            {
                StandIn.Click("UnlockRandomSkinButton");
                StandIn.Run(1f);
                var skin = God.SkinResourceStaticData;
                Assert.Equal(1, God.GetResourceAmount(skin.Ident));
                Assert.Same(skin, user.SkinResourceStaticData);
                // The balance falls by 100 per pass, for example 300 after the first pass and 0
                // after the fourth.
                Assert.Equal(400 - 100 * i, God.GetResourceAmount("Coins"));
                // The list scrolls to the new skin: index over 4 gives 0 for the first of five
                // items and 1 for the last.
                Assert.Equal(Get<SkinManager>().GetAvailableSkins(SkinType.Skin).IndexOf(skin) / 4f, scroll.horizontalNormalizedPosition, 3);
            }

            Assert.DoesNotContain("Locked", StandIn.Screen());
            Assert.DoesNotContain("UnlockRandomSkinButton", StandIn.Screen());
            // Skin5 is hidden by its attempts filter, so random unlocks never grant it.
            Assert.Equal(0, God.GetResourceAmount("Skin5"));

            // With every listed skin owned, the price is kept.
            God.AddItemAmount(Res("Coins"), 100);
            Assert.Null(Get<SkinManager>().UnlockRandomSkin(SkinType.Skin));
            Assert.Equal(100, God.GetResourceAmount("Coins"));
        }

        [Fact]
        public void OwnedItemIsChosenAndTheChoiceSurvivesARestart()
        {
            OpenShop(100);
            StandIn.Click("UnlockRandomSkinButton");
            StandIn.Run(1f);
            var bought = God.SkinResourceStaticData;
            // Skin0 is owned from the start, so the one purchase must be a different skin.
            Assert.NotEqual("Skin0", bought.Ident);

            var items = GameObject.Find("Items").transform;
            // Skips the first child and takes the first item whose Locked marker is active;
            // clicking it must not change the selection.
            var locked = Enumerable.Range(1, items.childCount - 1).Select(items.GetChild).First(t => t.FindDescendentTransform("Locked").gameObject.activeSelf);
            locked.GetComponent<Button>().onClick.Invoke();
            Assert.Same(bought, God.SkinResourceStaticData);
            StandIn.Click("Items.ShopItem");
            StandIn.Run(0.1f);
            // Clicking the first item switches back to Skin0, and the character wears it.
            Assert.Equal("Skin0", God.SkinResourceIdent);
            Assert.Equal("Skin0", GameObject.Find("UserCharacter").GetComponent<Character>().SkinResourceStaticData.Ident);

            StandIn.Click("TextsToggle");
            StandIn.Run(0.1f);
            var screen = StandIn.Screen();
            Assert.Contains("TextsToggle [toggle on]", screen);
            Assert.Equal(4, Items(screen));
            Assert.Contains("Amount \"60\"", screen);
            // The texts tab lists four items priced at 60, and the single purchase left the
            // balance at zero.
            Assert.Contains("UnlockRandomSkinButton [button, not interactable]", screen);

            // Restarts the game to check that the selection and the bought skin are stored.
            Start();
            Assert.Equal("Skin0", God.SkinResourceIdent);
            Assert.Equal(1, God.GetResourceAmount(bought.Ident));
            StandIn.Click("ShopButton");
            StandIn.Run(0.1f);
            // Skin0 and the bought skin are both unlocked after the restart.
            Assert.Equal(2, Regex.Matches(StandIn.Screen(), "Unlocked").Count);
        }

        [Fact]
        public void SkinFilteredByAttemptsIsListedOnceTheAttemptsAreReached()
        {
            Start();
            var skins = Get<SkinManager>();
            var skin5 = Res("Skin5");
            // Nine attempts is below the threshold for Skin5; ten lists it as a sixth item.
            God.AttemptsCount = 9;
            Assert.DoesNotContain(skin5, skins.GetAvailableSkins(SkinType.Skin));
            God.AttemptsCount = 10;
            StandIn.Click("ShopButton");
            StandIn.Run(0.1f);
            Assert.Equal(6, Items(StandIn.Screen()));
            Assert.Contains(skin5, skins.GetAvailableSkins(SkinType.Skin));

            God.AttemptsCount = 0;
            // Owning the skin lists it even with zero attempts.
            God.AddItemAmount(skin5, 1);
            Assert.Contains(skin5, skins.GetAvailableSkins(SkinType.Skin));

            God.AddItemAmount(skin5, -1);
            // With ownership removed, adding a filter rule that needs zero attempts lists the skin
            // again.
            Get<GameStaticDataContainer>().GameParams.CurrentSkinsFilterByAttemptsCount.Add(new SkinFilterByAttemptsCount { SkinResourceStaticData = skin5, AttemptsCount = 0 });
            Assert.Contains(skin5, skins.GetAvailableSkins(SkinType.Skin));
        }
    }
}
