/*
 * Holds inspector-serialized tuning values for the player, bots, rating, ads, rate-us prompt,
 * progress and skin filters. Some are only starting values: RemoteConfigManager overwrites the ad
 * and offer thresholds and the current skin filter list at runtime, and GameDynamicDataContainer
 * copies BotDifficultCount into each user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Data.Static.Chest;
using UnityEngine;

namespace ru.alvivex.game
{
    [Serializable]
    public class GameParamsStaticData
    {
        [Header("User")]
        public ResourceStaticData BaseSkin;

        public ResourceStaticData BaseTextSkin;
        public ChestStaticData OfferChest;

        [Header("Bots")]
        public List<int> BotsCount = new List<int> { 20 };
        public int MinAttemptsCountToStartUpdateBotDifficultCount = 5;
        /// <summary>
        /// Indexed by BotDifficult value. The -1 entry is skipped when counts rise after a win,
        /// since GameUserData raises no count that is below zero.
        /// </summary>
        public List<int> BotDifficultCount = new List<int> { -1, 0, 0 };
        public int BotCountOnWin = 3;
        public int BotCountOnLose = 2;

        [Header("Rating")]
        public int RatingSize = 10;

        public List<ChestStaticData> RatingRewards = new List<ChestStaticData>();
        public int ExtraRatingRewardCount = 2;

        [Header("Ads")]
        public int MinAttemptsCountToShowAds = 2;
        public int InterstialFirstSessionDelay = 40;

        [Header("Rate us")]
        public int MinAttemptsCountToShowRateUs = 20;
        public int RateUsDelay = 86400;

        public int ProgressStepsCount = 10;
        public int MinAttemptsCountToStartShowPunchBooster = 3;
        public int MinAttemptsCountToStartShowJumpBooster = 3;
        public int MinAttemptsCountToShowOffer = 6;

        [Header("Skins config")]
        public List<SkinFilterByAttemptsCount> DefaultSkinsFilterByAttemptsCountAndroid =
            new List<SkinFilterByAttemptsCount>();
        public List<SkinFilterByAttemptsCount> DefaultSkinsFilterByAttemptsCountIos =
            new List<SkinFilterByAttemptsCount>();

        /// <summary>
        /// Runtime-only list, seeded from the Android defaults after deserialization and replaced
        /// by remote config.
        /// </summary>
        [NonSerialized]
        public List<SkinFilterByAttemptsCount> CurrentSkinsFilterByAttemptsCount =
            new List<SkinFilterByAttemptsCount>();

        /// <summary>
        /// Indexes BotsCount by attempt, and past the end returns the last entry. With the default
        /// {20}, attempt 0 and attempt 7 both give 20. The attempt must not be negative.
        /// </summary>
        public int GetBostCountByAttempt(int attempt)
        {
            if (attempt < BotsCount.Count)
            {
                return BotsCount[attempt];
            }

            return MaxBotsCount;
        }

        public int MaxBotsCount
        {
            // Last() throws on an empty list, so BotsCount needs at least one entry.
            get { return BotsCount.Last(); }
        }
    }

    [Serializable]
    public class SkinFilterByAttemptsCount
    {
        public ResourceStaticData SkinResourceStaticData;
        public int AttemptsCount;
    }
}
