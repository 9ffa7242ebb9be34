/*
 * Runs one match in this scene, from level setup to the restart that follows it. Init builds the
 * level for the current level index and player count, places the boosters, resets the per-match
 * Temp data, places the user and opens the main menu. StartMatch then chains an optional intro
 * camera flight, staggered bot spawning, a countdown and StartLevel, which lets every character
 * move. Character death callbacks update the survivor count, record places and end in Win or
 * Loose. RestartScene chooses between a rate-us window, an offer and an interstitial before the
 * scene reloads. Temp.BusyPositions, Temp.BotSkins and Temp.BotDifficultCount are shared state
 * that spawning reads and consumes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Managers.Ads;
using ru.alvivex.core.Managers.Integrations;
using ru.alvivex.core.UI;
using ru.alvivex.core.Utils;
using ru.alvivex.core.Utils.Fake;
using ru.alvivex.game;
using ru.alvivex.game.Data;
using ru.alvivex.game.Level;
using ru.alvivex.game.Ui;
using TMPro;
using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// Init and Release are the base-class hooks; Init subscribes to God and AdsManager events and
    /// Release removes those same subscriptions.
    /// </summary>
    public class SampleSceneManager : BaseSceneManager
    {
        /// <summary>
        /// Found in Init and read through its Level component, so Init must set it before boosters
        /// or start positions are chosen.
        /// </summary>
        private GameObject _levelContainer;
        /// <summary>
        /// Several methods compare this with null and then count the user as no longer in the
        /// match.
        /// </summary>
        private GameObject _userCharacter;
        /// <summary>
        /// Stays null until GenerateBots runs; dead bots are removed from it, so its Count is the
        /// number of bots still alive.
        /// </summary>
        private List<GameObject> _bots;

        /// <summary>
        /// Template that GenerateBot clones for each bot.
        /// </summary>
        private GameObject _botCharacter;


        /// <summary>
        /// Matches the scene name that RestartSceneForce reloads.
        /// </summary>
        protected override string GetSceneName()
        {
            return "SampleScene";
        }

        /// <summary>
        /// The order matters: the level must be generated before boosters and the user are placed,
        /// because both read positions from the Level.
        /// </summary>
        protected override void Init()
        {
            _botCharacter = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("BotCharacter").gameObject;
            var adsManager = GameManager.instance.GetManager<AdsManager>();
            // The banner is requested only when interstitials are not disabled; its load event is
            // routed to OnBannerShown.
            if (!adsManager.InterstitialDisabled)
            {
                adsManager.OnBannerLoaded.AddListener(OnBannerShown);
                adsManager.ShowBanner(BannerPlacementType.Bottom);
            }

            var god = GameManager.instance.GetManager<GameDynamicDataContainer>().God;


            var levelIndex = god.CurrentLevelIndex;
            // The user is counted alongside the bots; if GetBotsCount returns 9, the level config
            // is fetched for 10 players and PlacesCount becomes 10.
            var playerCount = GetBotsCount() + 1;
            _levelContainer = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("LevelContainer")
                .gameObject;
            _levelContainer.GetComponent<Level>().LevelConfig = GameManager.instance
                .GetManager<GameStaticDataContainer>().GetLevelConfig(levelIndex, playerCount);
            _levelContainer.GetComponent<Level>().Generate();

            var areaConfig = GameManager.instance.GetManager<GameStaticDataContainer>().GetAreaConfig(god.Progress);
            UpdateFromAreaConfig(areaConfig);
            UpdatePunchBooster();
            UpdateJumpBooster();
            var tempData = GameManager.instance.GetManager<GameDynamicDataContainer>().Temp;
            // Cleared before PrepareUser reserves the first start position, so entries from an
            // earlier match cannot block spawn points.
            tempData.BusyPositions.Clear();
            tempData.Places.Clear();
            tempData.PlacesCount = playerCount;
            tempData.ExtraRewarded = false;
            
            // Both handlers are detached in Release.
            god.UserNameChangedEvent += OnGodUserNameChanged;
            god.UserDataChangedEvent.AddListener(OnGodSkinChanged);
            PrepareUser();
            GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(MainMenuWindow), 0);
        }

        private void UpdatePunchBooster()
        {
            UpdateBooster("PunchBooster",
                GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                    .MinAttemptsCountToStartShowPunchBooster);
        }

        private void UpdateJumpBooster()
        {
            UpdateBooster("JumpBooster",
                GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                    .MinAttemptsCountToStartShowJumpBooster);
        }

        /// <summary>
        /// The booster appears only after enough attempts. With a threshold of 3, an AttemptsCount
        /// of 2 hides it, and 3 activates it at a random level position.
        /// </summary>
        private void UpdateBooster(string boosterName, int minAttemptsCount)
        {
            var booster = GameObjectUtils.FindDescendentTransformByPathOnRootTransform(boosterName);
            if (GameManager.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount >= minAttemptsCount)
            {
                var boosterPosition = _levelContainer.GetComponent<Level>().GetRandomPosition();
                booster.position = boosterPosition;
                booster.gameObject.SetActive(true);
            }
            else
            {
                booster.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Setting sharedMaterial changes the material asset that renderers share, not a
        /// per-renderer copy; the decor prefab is spawned with its own default transform.
        /// </summary>
        private void UpdateFromAreaConfig(AreaConfig areaConfig)
        {
            var water = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("Water");
            water.GetComponent<Renderer>().sharedMaterial = areaConfig.WaterMaterial;
            Instantiate(areaConfig.DecorPrefab);
        }

        /// <summary>
        /// HideBanners is called unconditionally, even when Init skipped the banner.
        /// </summary>
        protected override void Release()
        {
            GameManager.instance.GetManager<AdsManager>().HideBanners();
            GameManager.instance.GetManager<AdsManager>().OnBannerLoaded.RemoveListener(OnBannerShown);
            GameManager.instance.GetManager<GameDynamicDataContainer>().God.UserNameChangedEvent -= OnGodUserNameChanged;
            GameManager.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.RemoveListener(OnGodSkinChanged);
        }

        /// <summary>
        /// The name is read from God rather than from the argument, which lets PrepareUser call
        /// this directly to set the initial name.
        /// </summary>
        private void OnGodUserNameChanged(string newName)
        {
            _userCharacter.GetComponent<Character>().Name = GameManager.instance
                .GetManager<GameDynamicDataContainer>().God.Name;
        }

        private void OnGodSkinChanged()
        {
            // Guards against the user object being absent when the skin event fires.
            if (_userCharacter)
            {
                _userCharacter.GetComponent<Character>().SkinResourceStaticData = GameManager.instance
                    .GetManager<GameDynamicDataContainer>().God.SkinResourceStaticData;
                _userCharacter.GetComponent<Character>().TextSkinResourceStaticData = GameManager.instance
                    .GetManager<GameDynamicDataContainer>().God.TextSkinResourceStaticData;
            }
        }

        /// <summary>
        /// The user starts immobile until StartLevel. GetRandomStartPosition reserves the user's
        /// spot first, so bots cannot spawn on it, and the cameras refresh only after the user is
        /// placed.
        /// </summary>
        private void PrepareUser()
        {
            _userCharacter = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("UserCharacter").gameObject;
            _userCharacter.GetComponent<Character>().OnDead.AddListener(OnUserDead);
            _userCharacter.GetComponent<Character>().Moveable = false;
            OnGodUserNameChanged(GameManager.instance.GetManager<GameDynamicDataContainer>().God.Name);
            _userCharacter.GetComponent<Character>().SkinResourceStaticData = GameManager.instance
                .GetManager<GameDynamicDataContainer>().God.SkinResourceStaticData;
            _userCharacter.GetComponent<Character>().TextSkinResourceStaticData = GameManager.instance
                .GetManager<GameDynamicDataContainer>().God.TextSkinResourceStaticData;
            _userCharacter.transform.position = GetRandomStartPosition();
            _userCharacter.SetActive(true);
            GameManager.instance.GetManager<SampleSceneCameraManager>().UpateCameras();
        }


        /// <summary>
        /// Reports level and attempt start with the values from before this match's Win or Loose
        /// increments them. Attempt 0 takes the intro flight, and any other attempt goes straight
        /// to PrepareLevel with no delay.
        /// </summary>
        public void StartMatch()
        {
            GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameMenu").gameObject.SetActive(true);

            var god = GameManager.instance.GetManager<GameDynamicDataContainer>().God;


            var levelId = god.CurrentLevelIndex;
            GameManager.instance.GetManager<AzurIntegrationManager>().LevelStart(levelId);
            var attemptCount = god.AttemptsCount;
            GameManager.instance.GetManager<ExtendedAzurIntegrationManager>().AttemptStart(attemptCount);
            if (attemptCount == 0)
            {
                StartFly();
            }

            else
            {
                PrepareLevel();
            }
        }

        /// <summary>
        /// StopMoveStartCamera is passed as the callback that runs when the start camera finishes
        /// moving.
        /// </summary>
        private void StartFly()
        {
            ShowTutorialWindow();
            GameManager.instance.GetManager<SampleSceneCameraManager>().ActivateStartCamera();
            GameManager.instance.GetManager<SampleSceneCameraManager>().StartMoveStartCamera(StopMoveStartCamera);
        }

        public void StopMoveStartCamera()
        {
            // One delay serves two purposes: the tutorial closes after 2 seconds, and bot
            // generation starts at the same time.
            var delay = 2f;
            Invoke(nameof(HideTutorialWindow), delay);
            PrepareLevel(delay);
        }

        private void ShowTutorialWindow()
        {
            GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(TutorialWindow));
        }

        private void HideTutorialWindow()
        {
            GameManager.instance.GetManager<UiManager>().CloseWindow(typeof(TutorialWindow));
        }

        /// <summary>
        /// Switches to the game camera and aims it, at the user while present, then schedules bot
        /// generation after the given delay.
        /// </summary>
        private void PrepareLevel(float generateBotsDelay = 0)
        {
            GameManager.instance.GetManager<SampleSceneCameraManager>().ActivateGameCamera();
            UpdateGameCameraTargetInternal();
            Invoke(nameof(StartGenerateBots), generateBotsDelay);
        }

        /// <summary>
        /// Invoke can only call a method by name, so this wrapper turns the delayed call into a
        /// coroutine start.
        /// </summary>
        private void StartGenerateBots()
        {
            StartCoroutine(nameof(GenerateBots));
        }

        /// <summary>
        /// Depends only on AttemptsCount, which changes only in Win and Loose, so Init,
        /// GenerateBots and GenerateBotSkins all see the same count during a match.
        /// </summary>
        private int GetBotsCount()
        {
            return GameManager.instance.GetManager<GameStaticDataContainer>().GameParams.GetBostCountByAttempt(
                GameManager.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount);
        }

        /// <summary>
        /// Spawns bots one by one behind the waiting window, updating the visible count after each,
        /// then starts the countdown.
        /// </summary>
        private IEnumerator GenerateBots()
        {
            GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(WaitingPlayersWindow));
            _bots = new List<GameObject>();
            var botsCount = GetBotsCount();

            var transientData = GameManager.instance.GetManager<GameDynamicDataContainer>().Temp;
            // Copies the profile list, so GetBotDifficult consumes the per-match quotas without
            // changing the stored values in God.
            transientData.BotDifficultCount =
                new List<int>(GameManager.instance.GetManager<GameDynamicDataContainer>().God.BotDifficultCount);
            // Must run before the loop, because each GenerateBot pops one entry from
            // Temp.BotSkins.
            GenerateBotSkins();
            for (var i = 0; i < botsCount; i++)
            {
                GenerateBot();
                UpdateCharactersCount();

                // Realtime waits ignore Time.timeScale, so spawn pacing stays 0.1 to 0.3 seconds
                // even if the game is slowed or paused.
                yield return new WaitForSecondsRealtime(Random.Range(0.1f, 0.3f));
            }

            GameManager.instance.GetManager<UiManager>().CloseWindow(typeof(WaitingPlayersWindow));
            StartCountdown();
            yield return null;
        }

        /// <summary>
        /// Fills Temp.BotSkins with one skin per bot. The tier is floor(AttemptsCount / 10) + 1:
        /// attempts 0 to 9 allow 5 random skins, 10 to 19 allow 10, and 20 or more allow one per
        /// bot with index 0 included. The remaining slots get GameParams.BaseSkin. For example, 4
        /// attempts and 8 bots give 5 random skins plus 3 base skins.
        /// </summary>
        private void GenerateBotSkins()
        {
            var availableSkins =
                GameManager.instance.GetManager<ru.alvivex.game.SkinManager>().GetAvailableSkins(SkinType.Skin);

            var matchesBeforeCanBeRepeated =
                Mathf.FloorToInt(GameManager.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount / 10f) +
                1;

            int repeatableSkinsCount;
            var canSelectBaseSkin = false;
            var botsCount = GetBotsCount();

            if (matchesBeforeCanBeRepeated == 1)
            {
                repeatableSkinsCount = 5;
            }
            else if (matchesBeforeCanBeRepeated == 2)
            {
                repeatableSkinsCount = 10;
            }
            else
            {
                // From the third tier on, every bot gets a random skin, so the base-skin loop
                // below adds nothing.
                repeatableSkinsCount = botsCount;
                canSelectBaseSkin = true;
            }

            GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotSkins.Clear();
            for (var i = 0; i < repeatableSkinsCount; i++)
            {
                // The integer Random.Range excludes its max, so the range is 1 to Count-1 in the
                // first two tiers and the first available skin is left out.
                var randomSkinIndex = Random.Range(canSelectBaseSkin ? 0 : 1, availableSkins.Count);
                var skin = availableSkins[randomSkinIndex];
                GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotSkins.Add(skin);
            }

            // When repeatableSkinsCount exceeds botsCount (10 against 8, say), this loop adds
            // nothing and the list holds extra entries that are never popped.
            for (var i = repeatableSkinsCount; i < botsCount; i++)
            {
                var skin = GameManager.instance.GetManager<GameStaticDataContainer>().GameParams.BaseSkin;
                GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotSkins.Add(skin);
            }

            // Without the shuffle, popping from the end would give every base skin to the same
            // bots in spawn order.
            GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotSkins.Shuffle();
        }

        /// <summary>
        /// Each clone gets a reserved start position, a fake name, the next skin from Temp.BotSkins
        /// and a difficulty, and stays immobile until StartLevel.
        /// </summary>
        private void GenerateBot()
        {
            var bot = Object.Instantiate(_botCharacter);
            bot.transform.position = GetRandomStartPosition();
            bot.GetComponent<Character>().Name = FakeUserData.GetRandom().Name;
            bot.GetComponent<Character>().SkinResourceStaticData = GetRandomSkinForBots();
            bot.GetComponent<Character>().OnDead.AddListener(OnBotDead);
            bot.GetComponent<Character>().Moveable = false;
            // The integer Random.Range(-1, 2) yields -1, 0 or 1 on each of x and z, so the start
            // direction can also be the zero vector.
            bot.GetComponent<Character>().moveDirection = new Vector3(Random.Range(-1, 2), 0, Random.Range(-1, 2));
            bot.GetComponent<BotController>().Difficult = GetBotDifficult();
            bot.SetActive(true);
            _bots.Add(bot);
        }

        /// <summary>
        /// Scans the quota list from the last index down and uses the first positive count, so
        /// higher indexes are handed out first. With counts [2,1], the first bot gets index 1 and
        /// the next two get index 0. A quota at an index the enum does not define is still
        /// decremented and skipped, and once every quota is spent the result is Easy.
        /// </summary>
        private BotDifficult GetBotDifficult()
        {
            var botDifficultCount =
                GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotDifficultCount;
            for (var i = botDifficultCount.Count - 1; i >= 0; i--)
            {
                var difficultCount = botDifficultCount[i];
                if (difficultCount > 0)
                {
                    difficultCount--;
                    botDifficultCount[i] = difficultCount;

                    if (System.Enum.IsDefined(typeof(BotDifficult), i))
                        return (BotDifficult) i;
                }
            }

            return BotDifficult.Easy;
        }

        /// <summary>
        /// Takes the last entry; List.Remove deletes the first equal element, which still removes
        /// exactly one copy of that skin. Last() throws on an empty list, so the list needs at
        /// least one entry per bot.
        /// </summary>
        public ResourceStaticData GetRandomSkinForBots()
        {
            var skin = GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotSkins.Last();
            GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BotSkins.Remove(skin);
            return skin;
        }

        /// <summary>
        /// Draws positions on grid 0 until one is not already reserved, comparing them by their
        /// string form. Grid 0 must have more free cells than characters placed, or the loop keeps
        /// retrying.
        /// </summary>
        private Vector3 GetRandomStartPosition()
        {
            Vector3 pos;
            do
            {
                pos = _levelContainer.GetComponent<Level>().GetGrid(0).GetRandomPos();
            } while (GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BusyPositions
                .Contains(pos.ToString()));

            // The raw grid position is the one reserved, and the 0.125 vertical lift is applied
            // only to the returned value.
            GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.BusyPositions.Add(pos.ToString());
            pos.y += 0.125f;
            return pos;
        }

        private void StartCountdown()
        {
            GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(StartWindow));
            // The 3.5 second delay covers the countdown shown in StartWindow.
            Invoke(nameof(StartLevel), 3.5f);
        }

        /// <summary>
        /// Releases the user and every spawned bot together, then starts destroying grid 0.
        /// </summary>
        private void StartLevel()
        {
            _userCharacter.GetComponent<Character>().Moveable = true;
            foreach (var bot in _bots)
                bot.GetComponent<Character>().Moveable = true;
            _levelContainer.GetComponent<Level>().GetGrid(0).StartDestroy(true);
        }

        /// <summary>
        /// Reports completion with the attempt count from before the increment. The increment then
        /// decides whether bot difficulty quotas shift up by 1.
        /// </summary>
        private void Win()
        {
            var god = GameManager.instance.GetManager<GameDynamicDataContainer>().God;


            var levelId = god.CurrentLevelIndex;
            GameManager.instance.GetManager<AzurIntegrationManager>().LevelComplete(levelId, god.SkinResourceIdent);

            var attemptNumber = god.AttemptsCount;
            GameManager.instance.GetManager<ExtendedAzurIntegrationManager>()
                .AttemptComplete(attemptNumber, god.SkinResourceIdent);

            god.AttemptsCount += 1;

            // With a threshold of 5, a win on attempt 4 raises AttemptsCount to 5, so the quota
            // update applies.
            if (god.AttemptsCount >= GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                    .MinAttemptsCountToStartUpdateBotDifficultCount)
            {
                god.UpdateBotDifficultCount(1);
            }

            GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(ResultWindow));
            Debug.Log("胜利");

            // The level index advances only on a win; Loose leaves it unchanged.
            god.CurrentLevelIndex += 1;

            GameManager.instance.GetManager<ChestsManager>().AddChestToUser(
                GameManager.instance.GetManager<ResultManager>().GetGodReward(), god);

            // A RateUsShowTime of -2 is replaced by TimeUtils.EpochNow plus RateUsDelay.
            // RestartScene later compares it with the current time to decide whether to show the
            // rate-us window.
            if (god.RateUsShowTime == -2)
            {
                god.RateUsShowTime = (int) TimeUtils.EpochNow +
                                     GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                                         .RateUsDelay;
            }

            GameManager.instance.GetManager<SampleSceneCameraManager>().ActivateObserverCamera();

            // Disabling the controller stops user input while the observer camera shows the
            // result.
            if (_userCharacter)
            {
                _userCharacter.GetComponent<UserController>().enabled = false;
            }
        }

        /// <summary>
        /// Mirrors Win, but shifts difficulty quotas by -1, keeps the level index and does not
        /// schedule rate-us.
        /// </summary>
        private void Loose()
        {
            var god = GameManager.instance.GetManager<GameDynamicDataContainer>().God;

            var attemptNumber = god.AttemptsCount;
            var levelId = god.CurrentLevelIndex;
            GameManager.instance.GetManager<AzurIntegrationManager>().LevelFail(levelId, god.SkinResourceIdent);
            GameManager.instance.GetManager<ExtendedAzurIntegrationManager>()
                .AttemptFail(attemptNumber, god.SkinResourceIdent);

            god.AttemptsCount += 1;

            if (god.AttemptsCount >= GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                    .MinAttemptsCountToStartUpdateBotDifficultCount)
            {
                god.UpdateBotDifficultCount(-1);
            }

            GameManager.instance.GetManager<ChestsManager>().AddChestToUser(
                GameManager.instance.GetManager<ResultManager>().GetGodReward(), god);

            GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(ResultWindow));
            GameManager.instance.GetManager<SampleSceneCameraManager>().ActivateObserverCamera();
        }

        /// <summary>
        /// Retargets after a 1 second delay instead of immediately.
        /// </summary>
        private void UpdateCameraTarget()
        {
            Invoke(nameof(UpdateGameCameraTargetInternal), 1f);
        }

        /// <summary>
        /// Follows the user while the field is non-null; otherwise follows the highest bot by y.
        /// With no bots left, the target is null.
        /// </summary>
        private void UpdateGameCameraTargetInternal()
        {
            GameObject maxY = _userCharacter;

            if (maxY == null)
            {
                foreach (var bot in _bots)
                {
                    if (maxY == null || bot.transform.position.y > maxY.transform.position.y)
                    {
                        maxY = bot;
                    }
                }
            }

            GameManager.instance.GetManager<SampleSceneCameraManager>().SetCameraTarget(maxY);
        }

        /// <summary>
        /// Counts bots plus the user if present. During spawning with the user alive, the count
        /// starts at 2. When only one character remains, destruction stops and that survivor
        /// dances; a surviving bot also has its BotController disabled.
        /// </summary>
        private void UpdateCharactersCount()
        {
            var count = _bots.Count;
            if (_userCharacter != null)
                count++;
            GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameMenu.CharactersCount").GetComponent<
                TextMeshProUGUI>().text = count.ToString();
            if (count == 1)
            {
                _levelContainer.GetComponent<Level>().StopDestroy();
                if (_userCharacter != null)
                {
                    _userCharacter.GetComponent<Character>().StartDancing();
                }
                else
                {
                    _bots.First().GetComponent<Character>().StartDancing();
                    _bots.First().GetComponent<BotController>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Rate-us takes priority. It needs a non-negative attempt threshold that has been reached,
        /// and a non-negative showTime that has passed. Otherwise an offer is tried, and only if
        /// none opens does the interstitial path run, which always ends in RestartSceneForce.
        /// Neither the rate-us nor the offer branch reloads the scene here.
        /// </summary>
        public void RestartScene()
        {
            var god = GameManager.instance.GetManager<GameDynamicDataContainer>().God;
            var showTime = god.RateUsShowTime;
            var attemptsToShowRateUs = GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                .MinAttemptsCountToShowRateUs;
            if (attemptsToShowRateUs >= 0 &&
                GameManager.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount >= attemptsToShowRateUs &&
                showTime >= 0 && showTime <= TimeUtils.EpochNow)
            {
                GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(RateUsWindow));
            }
            else
            {
                if (CheckOffer())
                {
                    GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.OfferShowed = true;
                    return;
                }
                CheckInterstitial();
            }
        }

        /// <summary>
        /// Fires only on the exact attempt equal to MinAttemptsCountToShowOffer, only with an offer
        /// chest configured and interstitials enabled, and only while Temp.OfferShowed is false.
        /// </summary>
        private bool CheckOffer()
        {
            var attemptsCount = GameManager.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount;
            if (GameManager.instance.GetManager<GameStaticDataContainer>().GameParams.OfferChest != null &&
                !GameManager.instance.GetManager<AdsManager>().InterstitialDisabled &&
                !GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.OfferShowed &&
                attemptsCount ==
                GameManager.instance.GetManager<GameStaticDataContainer>().GameParams.MinAttemptsCountToShowOffer)
            {
                GameManager.instance.GetManager<UiManager>().OpenWindow(typeof(OfferWindow));
                GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.OfferShowed = true;
                return true;
            }

            return false;
        }

        public void RestartSceneForce()
        {
            GameManager.instance.GetManager<ScenesManager>().SwitchToScene("SampleScene", true);
        }

        /// <summary>
        /// These booster methods assume the user object is still present.
        /// </summary>
        public void ActivatePunchBooster()
        {
            _userCharacter.GetComponent<Character>().PunchBoost = true;
        }

        public void ActivateJumpBooster()
        {
            _userCharacter.GetComponent<Character>().JumpBoost = true;
        }

        public bool PunchBoosterActivated()
        {
            return _userCharacter.GetComponent<Character>().PunchBoost;
        }

        public bool JumpBoosterActivated()
        {
            return _userCharacter.GetComponent<Character>().JumpBoost;
        }

        /// <summary>
        /// The listener is attached before any check so an interstitial shown by ShowInterstitial
        /// reaches OnInterstitialShown. The ad is skipped when attempts are below
        /// MinAttemptsCountToShowAds, when RegistrationTime plus the delay is still in the future,
        /// or when the AdsManager refuses. For example, registration 1000 plus delay 300 against
        /// now 1200 skips the ad.
        /// </summary>
        private void CheckInterstitial()
        {
            GameManager.instance.GetManager<AdsManager>().OnInterstitialShown.AddListener(OnInterstitialShown);
            if (GameManager.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount <
                GameManager.instance.GetManager<GameStaticDataContainer>().GameParams.MinAttemptsCountToShowAds ||
                !(GameManager.instance.GetManager<GameDynamicDataContainer>().God.RegistrationTime +
                  GameManager.instance.GetManager<GameStaticDataContainer>().GameParams
                      .InterstialFirstSessionDelay <=
                  TimeUtils.EpochNow) || !GameManager.instance.GetManager<AdsManager>().CanShowInterstitial())
            {
                // Removed on this path so a later interstitial cannot trigger a second reload.
                GameManager.instance.GetManager<AdsManager>().OnInterstitialShown.RemoveListener(OnInterstitialShown);
                GameManager.instance.GetManager<AzurIntegrationManager>().InterstitialNotAvailable();
                RestartSceneForce();
            }
            else
            {
                GameManager.instance.GetManager<AzurIntegrationManager>().InterstitialAvailable();
                GameManager.instance.GetManager<AzurIntegrationManager>().InterstitialShow();
                // The reload happens in OnInterstitialShown, not here.
                GameManager.instance.GetManager<AdsManager>().ShowInterstitial();
            }
        }

        /// <summary>
        /// Unsubscribes itself before reloading, so the handler runs once per subscription.
        /// </summary>
        private void OnInterstitialShown()
        {
            GameManager.instance.GetManager<AdsManager>().OnInterstitialShown.RemoveListener(OnInterstitialShown);
            GameManager.instance.GetManager<AzurIntegrationManager>().InterstitialShown();
            RestartSceneForce();
        }

        /// <summary>
        /// Acts only while bots remain. The user's place is recorded first, and if exactly one bot
        /// is left it is recorded next as the last survivor, before Loose.
        /// </summary>
        private void OnUserDead(Character character)
        {
            if (_bots.Count != 0)
            {
                UpdatePlaceData(character, true);
                UpdateCharactersCount();
                UpdateCameraTarget();
                if (_bots.Count == 1)
                    UpdatePlaceData(_bots.First().GetComponent<Character>(), false);
                Loose();
            }
        }

        private void OnBotDead(Character character)
        {
            // Retargets only when the camera was following the bot that just died.
            if (GameManager.instance.GetManager<SampleSceneCameraManager>().СurrentCameraTarget ==
                character.gameObject)
                UpdateCameraTarget();
            _bots.Remove(character.gameObject);
            UpdateCharactersCount();
            // The last bot dying with the user alive records the bot, then the user, then calls
            // Win. If the user is already gone, nothing is recorded here, because OnUserDead
            // handled the loss.
            if (_bots.Count == 0)
            {
                if (_userCharacter != null)
                {
                    UpdatePlaceData(character, false);
                    UpdatePlaceData(_userCharacter.GetComponent<Character>(), true);
                    Win();
                }
            }
            else
            {
                UpdatePlaceData(character, false);
                // With the user gone and one bot left, that bot is recorded right away as the
                // final survivor.
                if (_bots.Count == 1 && _userCharacter == null)
                    UpdatePlaceData(_bots.First().GetComponent<Character>(), false);
            }
        }

        /// <summary>
        /// Adds one place entry per call, in call order; isGod marks the entry that belongs to the
        /// user.
        /// </summary>
        private void UpdatePlaceData(Character character, bool isGod)
        {
            GameManager.instance.GetManager<GameDynamicDataContainer>().Temp.AddPlace(new PlaceData
                {Name = character.GetComponent<Character>().Name, IsGod = isGod});
        }

        /// <summary>
        /// Subscribed to OnBannerLoaded in Init, so the report is sent when the banner loads.
        /// </summary>
        private void OnBannerShown()
        {
            GameManager.instance.GetManager<AzurIntegrationManager>().BannerShown();
        }
    }
}
