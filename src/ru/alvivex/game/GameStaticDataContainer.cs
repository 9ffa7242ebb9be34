/*
 * Holds the game-wide static configuration: tuning parameters, shop data, and level, floor-form
 * and area configs. Level and area lookups wrap their index with a modulo, so any level or
 * progress value maps into the configured lists.
 */
using System.Collections.Generic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.game;
using ru.alvivex.game.Data;
using UnityEngine;

namespace ru.alvivex.game
{
    public class GameStaticDataContainer : StaticDataContainer
    {
        public GameParamsStaticData GameParams;
        public ShopData ShopData;
        public List<FloorFormConfig> StartFloorFormConfigs;
        public List<LevelConfig> LevelConfigs;
        public List<AreaConfig> AreaConfigs;

        public LevelConfig GetLevelConfig(int level, int playersCount)
        {
            // For example, level 7 with 5 configs uses index 2.
            int index = level % LevelConfigs.Count;
            LevelConfig levelConfig = LevelConfigs[index];
            // A fresh LevelConfig is built on each call so that replacing the first form does not
            // change the shared asset.
            LevelConfig configToReturn = ScriptableObject.CreateInstance<LevelConfig>();
            // Any positive count other than 20 replaces the first floor form with
            // StartFloorFormConfigs[playersCount - 1]; for example, 8 players use entry 7. A count
            // of 20, zero or a negative count reuses the source list object itself.
            if (playersCount != 20 && playersCount > 0)
            {
                configToReturn.FormConfigs = new List<FloorFormConfig>(levelConfig.FormConfigs);
                configToReturn.FormConfigs[0] = StartFloorFormConfigs[playersCount - 1];
            }
            else
            {
                configToReturn.FormConfigs = levelConfig.FormConfigs;
            }

            configToReturn.ColorConfigs = levelConfig.ColorConfigs;

            return configToReturn;
        }

        public AreaConfig GetAreaConfig(int progress)
        {
            int index = progress % AreaConfigs.Count;

            return AreaConfigs[index];
        }

        public override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            // Copies into a new list so that Clear and Add calls from remote config leave the
            // serialized Android defaults untouched.
            GameParams.CurrentSkinsFilterByAttemptsCount =
                new List<SkinFilterByAttemptsCount>(GameParams.DefaultSkinsFilterByAttemptsCountAndroid);
        }
    }
}
