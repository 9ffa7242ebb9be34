/*
 * Reads the finished match's placings from TempDataContainer.Places and derives the player's
 * place, the player's reward and the rating list. Place 0 is first, and Places is filled
 * worst-first, so the end of the list holds the top finishers.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Data.Static.Chest;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using ru.alvivex.game.Data;
using UnityEngine;

#pragma warning disable 0649
namespace ru.alvivex.game
{
    public class ResultManager : MonoBehaviour, IBaseManager
    {
        public int GetGodPlace()
        {
            return GetGodPlaceData().Place;
        }

        public PlaceData GetGodPlaceData()
        {
            // GetGodPlace and every method built on it need the player's entry to be present in
            // Places.
            return SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().Temp
                .Places.Find(placeData => placeData.IsGod);
        }

        public ChestStaticData GetGodReward()
        {
            int place = GetGodPlace();
            // The place indexes RatingRewards directly, so the list needs an entry for every
            // reachable place.
            return SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>()
                .GameParams.RatingRewards[place];
        }

        public bool GodWin()
        {
            return GetGodPlace() == 0;
        }

        public List<PlaceData> GetRating()
        {
            List<PlaceData> filteredPlaces;
            List<PlaceData> places =
                SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().Temp.Places;
            int count = places.Count;
            int ratingSize = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.RatingSize;
            if (count < ratingSize)
            {
                filteredPlaces = new List<PlaceData>(places);
            }
            else
            {
                // Example with 20 places and RatingSize 10: entries 10 to 19 hold places 9 down to
                // 0. The player is inserted at the front if missing, and the reverse then lists
                // places 0 to 9 with the player last.
                filteredPlaces = places.GetRange(count - ratingSize, ratingSize);
                if (filteredPlaces.Find(placeData => placeData.IsGod) == null)
                {
                    filteredPlaces.Insert(0, GetGodPlaceData());
                }
            }

            filteredPlaces.Reverse();
            return filteredPlaces;
        }
    }
}
