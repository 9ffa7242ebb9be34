/*
 * Holds the persistent per-player data for this game: level index, attempt count, registration and
 * rate-us times, chosen skin idents and per-difficulty bot counts. Each property setter skips
 * unchanged values and otherwise raises UserDataChangedEvent. Skin data is resolved by ident on
 * every read. UpdateBotDifficultCount shifts bot counts between difficulty levels after a win or
 * loss, within GameParams limits.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using ru.alvivex.game;
using ru.alvivex.game.Data;
using UnityEngine;

namespace ru.alvivex.game
{
    public class GameUserData : UserData
    {
        public int CurrentLevelIndex
        {
            get { return _currentLevelIndex; }
            set
            {
                if (_currentLevelIndex == value)
                {
                    return;
                }

                // Negative values are stored as 0.
                _currentLevelIndex = Mathf.Max(0, value);
                UserDataChangedEvent.Invoke();
            }
        }

        public int AttemptsCount
        {
            get { return _attemptsCount; }
            set
            {
                if (_attemptsCount == value)
                {
                    return;
                }

                _attemptsCount = Mathf.Max(0, value);
                UserDataChangedEvent.Invoke();
            }
        }

        public uint RegistrationTime
        {
            get { return _registrationTime; }
            set
            {
                if (_registrationTime == value)
                {
                    return;
                }

                _registrationTime = value;
                UserDataChangedEvent.Invoke();
            }
        }

        public int RateUsShowTime
        {
            get { return _rateUsShowTime; }
            set
            {
                if (_rateUsShowTime == value)
                {
                    return;
                }

                _rateUsShowTime = value;
                UserDataChangedEvent.Invoke();
            }
        }

        public string SkinResourceIdent
        {
            get { return _skinResourceIdent; }
            set
            {
                if (_skinResourceIdent == value)
                {
                    return;
                }

                _skinResourceIdent = value;
                UserDataChangedEvent.Invoke();
            }
        }

        /// <summary>
        /// Looked up by ident through the static data container on every access, so it always
        /// matches the current ident.
        /// </summary>
        public ResourceStaticData SkinResourceStaticData
        {
            get
            {
                return SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>()
                    .GetResourceByIdent(_skinResourceIdent);
            }
        }

        public string TextSkinResourceIdent
        {
            get { return _textSkinResourceIdent; }
            set
            {
                if (_textSkinResourceIdent == value)
                {
                    return;
                }

                _textSkinResourceIdent = value;
                UserDataChangedEvent.Invoke();
            }
        }

        public ResourceStaticData TextSkinResourceStaticData
        {
            get
            {
                return SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>()
                    .GetResourceByIdent(_textSkinResourceIdent);
            }
        }

        public List<int> BotDifficultCount
        {
            get { return _botDifficultCount; }
            set
            {
                // Compares list references, so edits made through SetBotDifficultCount, or to the
                // same list instance, do not raise the event here.
                if (_botDifficultCount == value)
                {
                    return;
                }

                _botDifficultCount = value;
                UserDataChangedEvent.Invoke();
            }
        }

        [SerializeField] private int _currentLevelIndex = 0;
        [SerializeField] private int _attemptsCount = 0;
        [SerializeField] private uint _registrationTime = 0;
        [SerializeField] private int _rateUsShowTime = 0;
        [SerializeField] private string _skinResourceIdent;
        [SerializeField] private string _textSkinResourceIdent;
        /// <summary>
        /// Holds one count per BotDifficult value, indexed by the enum's integer value.
        /// GameDynamicDataContainer.Init fills it when it is empty.
        /// </summary>
        [SerializeField] private List<int> _botDifficultCount;

        /// <summary>
        /// On a win it walks difficulties in enum value order, and on a loss in reverse, changing
        /// counts by one per step. The BotCountOnWin or BotCountOnLose budget is shared across all
        /// difficulties. Each step spends one unit, while reaching a limit moves on to the next
        /// difficulty without spending. A zero delta takes the loss branch.
        /// </summary>
        public void UpdateBotDifficultCount(int delta)
        {
            int maxBotsCount =
                SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.MaxBotsCount;
            Array botDifficults = Enum.GetValues(typeof(BotDifficult));
            if (delta > 0)
            {
                int botCountOnWin =
                    SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                        .BotCountOnWin;

                for (int i = 0; i < botDifficults.Length; i++)
                {
                    BotDifficult botDifficult = (BotDifficult)botDifficults.GetValue(i);
                    for (; botCountOnWin > 0; botCountOnWin--)
                    {
                        int currentCount = GetBotDifficultCount(botDifficult);
                        // A difficulty at MaxBotsCount, or one holding a negative count, is left
                        // as is. Example, assuming enum values 0, 1, 2 with counts {-1, 0, 0}, a
                        // budget of 3 and MaxBotsCount 20: index 0 is skipped, index 1 rises to 3,
                        // and the budget is used up, giving {-1, 3, 0}.
                        if (currentCount == maxBotsCount || currentCount < 0)
                        {
                            break;
                        }

                        SetBotDifficultCount(botDifficult, currentCount + 1);
                    }
                }
            }
            else
            {
                int botCountOnLose =
                    SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams
                        .BotCountOnLose;
                for (int i = botDifficults.Length - 1; i >= 0; i--)
                {
                    BotDifficult botDifficult = (BotDifficult)botDifficults.GetValue(i);
                    for (; botCountOnLose > 0; botCountOnLose--)
                    {
                        int currentCount = GetBotDifficultCount(botDifficult);
                        // Counts never drop below zero here. Example from {-1, 3, 0} with a budget
                        // of 2: index 2 is already 0, so index 1 drops to 1, giving {-1, 1, 0}.
                        if (currentCount <= 0)
                        {
                            break;
                        }

                        SetBotDifficultCount(botDifficult, currentCount - 1);
                    }
                }
            }

            // Raised once for the whole update, since SetBotDifficultCount raises no event itself.
            UserDataChangedEvent.Invoke();
        }

        public int GetBotDifficultCount(BotDifficult botDifficult)
        {
            // The list must hold an entry for every BotDifficult value.
            return _botDifficultCount[(int)botDifficult];
        }

        public void SetBotDifficultCount(BotDifficult botDifficult, int value)
        {
            _botDifficultCount[(int)botDifficult] = value;
        }

        public int Progress
        {
            get
            {
                // Counts whole progress steps completed; for example, 25 attempts with
                // ProgressStepsCount 10 give 2.
                return Mathf.FloorToInt((float)_attemptsCount /
                                        SingletonBehaviour<GameManager>.instance
                                            .GetManager<GameStaticDataContainer>().GameParams.ProgressStepsCount);
            }
        }
    }
}
