/*
 * Plays matches end to end: it presses ContinueButton, waits for the countdown, drowns characters
 * and then checks the result window, rewards, cameras and the saved profile. Play and RunToStart
 * return the bots' difficulties sorted, so tests compare them with ordered arrays. A test sets
 * fields on God and then calls Start again to set up a later attempt; the asserts after the
 * restart rely on those values carrying over. Each test uses its own seed, so each gets its own
 * repeatable random layout.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using ru.alvivex.game.Data;
using ru.alvivex.game.Level;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MatchTests : Harness
    {
        /// <summary>
        /// GameObject.Find gives null when no UserCharacter is active, and the null-conditional
        /// then makes this null instead of throwing.
        /// </summary>
        private static Character User => GameObject.Find("UserCharacter")?.GetComponent<Character>();

        private static string CharactersCount => Find("GameMenu.CharactersCount").GetComponent<TextMeshProUGUI>().text;

        private static string LiveCamera => Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera.Name;

        private static BotDifficult[] Play()
        {
            StandIn.Click("ContinueButton");
            return RunToStart();
        }

        // Runs until the countdown is over; gives the bots' difficulties.
        private static BotDifficult[] RunToStart()
        {
            // Polls in 0.1 second steps at most 300 times, which is 30 seconds of play; the assert
            // after the loop fails if the user still can't move.
            for (var i = 0; i < 300 && !User.Moveable; i++)
            {
                StandIn.Run(0.1f);
            }

            Assert.True(User.Moveable);
            // OrderBy uses the enum's own order; the tests expect Easy before Normal before Hard.
            return Bots.Select(b => b.GetComponent<BotController>().Difficult).OrderBy(d => d).ToArray();
        }

        [Fact]
        public void FirstMatchFliesInCountsPlayersAndALossGivesThePlaceAndItsReward()
        {
            Start(1);
            StandIn.Click("ContinueButton");
            StandIn.Run(3f);
            Assert.Contains("TutorialWindow", StandIn.Screen());
            Assert.Equal("StartVirtualCamera", LiveCamera);
            // After 3 seconds the dolly is still between its ends, which shows the fly-in is still
            // playing.
            Assert.InRange(Find("StartVirtualCamera").GetComponent<CinemachineTrackedDolly>().m_PathPosition, 0.1f, 0.9f);

            var counts = new List<int>();
            // Samples the player count every 0.05 seconds while WaitingPlayersWindow is shown,
            // until StartWindow appears or 10 seconds pass.
            for (var i = 0; i < 200 && !StandIn.Screen().Contains("StartWindow"); i++)
            {
                if (StandIn.Screen().Contains("WaitingPlayersWindow"))
                {
                    counts.Add(int.Parse(CharactersCount));
                }

                StandIn.Run(0.05f);
            }

            Assert.DoesNotContain("TutorialWindow", StandIn.Screen());
            // The count has to start below 4 and end at 4, so players join while the window is up;
            // the sampled list becomes the failure message.
            Assert.True(counts.First() < 4 && counts.Last() == 4, string.Join(",", counts));
            Assert.False(User.Moveable);
            RunToStart();
            Assert.Equal("GameVirtualCamera", LiveCamera);
            Assert.Equal(User.transform, Find("GameVirtualCamera").GetComponent<CinemachineVirtualCamera>().Follow);

            Drown(Bots[0]);
            Assert.Equal("3", CharactersCount);
            Drown(User.gameObject);
            var screen = StandIn.Screen();
            Assert.Contains("Lose \"You lose\"", screen);
            Assert.DoesNotContain("Win \"", screen);
            // Four characters: the drowned bot takes place 4, and the user, out next, takes place
            // 3.
            Assert.Contains("Place \"Place 3\"", screen);
            Assert.Equal(40, God.GetResourceAmount("Coins"));
            Assert.Equal(1, God.AttemptsCount);
            // A loss counts the attempt but keeps the level index at 0.
            Assert.Equal(0, God.CurrentLevelIndex);
            Assert.Equal("ObserverVirtualCamera", LiveCamera);

            // A second after the death the observer turns to the highest bot; the bar fills the
            // first of five steps.
            StandIn.Run(1f);
            var follow = Find("ObserverVirtualCamera").GetComponent<CinemachineVirtualCamera>().Follow;
            Assert.Equal("BotCharacter", follow.name);
            Assert.Equal(Bots.Max(b => b.transform.position.y), follow.position.y, 1);
            StandIn.Run(1.5f);
            var bar = Find("ResultWindow.ProgressContainer");
            Assert.Equal("1", bar.FindDescendentTransformByPath("CurrentLevel.Text").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("2", bar.FindDescendentTransformByPath("NextLevel.Text").GetComponent<TextMeshProUGUI>().text);
            // One of five steps filled gives 1/5 = 0.2 on the slider.
            Assert.Equal(0.2f, bar.FindDescendentTransform("Slider").GetComponent<Slider>().value, 3);
            Assert.True(bar.FindDescendentTransformByPath("Step_1.Completed").gameObject.activeSelf);
            Assert.False(bar.FindDescendentTransformByPath("Step_2.Completed").gameObject.activeSelf);

            // The bots play on until at most one is left.
            for (var i = 0; i < 60 && Bots.Count > 1; i++)
            {
                StandIn.Run(1f);
            }

            Assert.True(Bots.Count <= 1);
            // The counter must match the bots still on the field, whether one is left or none.
            Assert.Equal(Bots.Count.ToString(), CharactersCount);
        }

        [Fact]
        public void WonMatchGivesPlaceOneAndTheNextLevelAndTheNextAttemptSkipsTheFlyIn()
        {
            Start(2);
            // The attempt count is set after a first Start and read by the second, so this match
            // is played as attempt 1 and skips the tutorial and fly-in.
            God.AttemptsCount = 1;
            Start(2);
            StandIn.Click("ContinueButton");
            StandIn.Run(0.1f);
            Assert.DoesNotContain("TutorialWindow", StandIn.Screen());
            Assert.Contains("WaitingPlayersWindow", StandIn.Screen());
            Assert.Equal("GameVirtualCamera", LiveCamera);
            RunToStart();
            // Five characters here, against four in the first match: the user and one more bot
            // than at attempt 0.
            Assert.Equal("5", CharactersCount);

            // Drowning every bot at once leaves the user alone, which gives place 1 and the win.
            Drown(Bots.ToArray());

            var screen = StandIn.Screen();
            Assert.Contains("Win \"You win!\"", screen);
            Assert.DoesNotContain("Lose \"", screen);
            Assert.Contains("Place \"Place 1\"", screen);
            Assert.Equal("1", CharactersCount);
            Assert.Equal(100, God.GetResourceAmount("Coins"));
            Assert.Equal(1, God.CurrentLevelIndex);
            Assert.Equal(2, God.AttemptsCount);
            Assert.Contains("Dance", User.GetComponent<Animator>().Triggers);

            // The floors stop: the winner stays up and no tile breaks any more.
            var tiles = Find("LevelContainer").childCount;
            StandIn.Run(3f);
            // The same tile count after 3 more seconds shows no tile broke once the match was won.
            Assert.Equal(tiles, Find("LevelContainer").childCount);
            Assert.Equal(14.125f, User.transform.position.y, 2);

            StandIn.Click("NextLevelButton");
            StandIn.Run(0.5f);
            screen = StandIn.Screen();
            Assert.Contains("MainMenuWindow", screen);
            Assert.DoesNotContain("ResultWindow", screen);
        }

        [Fact]
        public void BotCountsAndDifficultiesFollowAttemptsWinsAndLosses()
        {
            Start(3);
            var gameParams = Get<GameStaticDataContainer>().GameParams;
            // Counts by attempt: 3 at 0, 9 at 4 and still 9 at 40, so the count stops growing;
            // attempt 3 gives the 7 checked below.
            Assert.Equal(3, gameParams.GetBostCountByAttempt(0));
            Assert.Equal(9, gameParams.GetBostCountByAttempt(4));
            Assert.Equal(9, gameParams.GetBostCountByAttempt(40));
            Assert.False(Find("PunchBooster").gameObject.activeSelf);

            // Attempt 3: seven bots, boosters on the map; a loss below the threshold keeps the counts,
            // also when every bot falls in the same frame as the user (the user is out first).
            God.AttemptsCount = 3;
            God.BotDifficultCount = new List<int> { -1, 8, 0 };
            Start(3);
            Assert.True(Find("PunchBooster").gameObject.activeSelf);
            Assert.True(Find("JumpBooster").gameObject.activeSelf);
            Assert.Equal(7, Play().Length);
            // With the user and seven bots there are eight characters, so the user's place is 8,
            // the last.
            Drown(Bots.Prepend(User.gameObject).ToArray());
            Assert.Contains("Place \"Place 8\"", StandIn.Screen());
            var windows = Find("WindowsContainer");
            // Eight deaths in one frame still open exactly one ResultWindow.
            Assert.Single(Enumerable.Range(0, windows.childCount), i => windows.GetChild(i).name == "ResultWindow");
            Assert.Equal(new[] { -1, 8, 0 }, God.BotDifficultCount);
            // The loss counted as an attempt: 3 becomes 4.
            Assert.Equal(4, God.AttemptsCount);
            Assert.Equal(0, God.CurrentLevelIndex);

            // Attempt 4: the saved counts pick the bots, harder first; a win adds 3 up to the maximum, tier by tier.
            Start(3);
            // Nine bots at attempt 4. Taking harder tiers first, the count of 0 for the hardest
            // gives no Hard bot, the 8 gives eight Normal, and the one left over is Easy.
            Assert.Equal(new[] { BotDifficult.Easy }.Concat(Enumerable.Repeat(BotDifficult.Normal, 8)), Play());
            Drown(Bots.ToArray());

            // The win adds 3: Normal goes from 8 to 9 and the other 2 go to Hard, 0 to 2.
            Assert.Equal(new[] { -1, 9, 2 }, God.BotDifficultCount);

            // Attempt 5: a loss takes 2 away from the hardest tier first.
            Start(3);
            // From counts -1, 9 and 2, the nine bots are two Hard first and then seven of the nine
            // Normal.
            Assert.Equal(Enumerable.Repeat(BotDifficult.Normal, 7).Concat(new[] { BotDifficult.Hard, BotDifficult.Hard }),
                Play());
            Drown(User.gameObject);
            // The loss takes 2 away, and Hard, the hardest tier, goes from 2 to 0 while Normal
            // stays at 9.
            Assert.Equal(new[] { -1, 9, 0 }, God.BotDifficultCount);
            // Attempts 4 and 5 were each counted, so 4 becomes 6.
            Assert.Equal(6, God.AttemptsCount);
        }
    }
}
