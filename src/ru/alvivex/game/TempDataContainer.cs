/*
 * Holds per-session match state: bot setup, busy positions, the offer and extra-reward flags, and
 * the placings list that ResultManager reads. ExtraRewarded raises OnExtraRewardedChanged only on
 * a real change, and AddPlace raises OnPlacesChanged after each entry.
 */
using System.Collections.Generic;
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using ru.alvivex.game.Data;

namespace ru.alvivex.game
{
    public class TempDataContainer
    {
        private bool _extraRewarded = false;

        public bool ExtraRewarded
        {
            get { return _extraRewarded; }
            set
            {
                if (_extraRewarded == value)
                {
                    return;
                }

                _extraRewarded = value;
                OnExtraRewardedChanged.Invoke();
            }
        }
        public bool OfferShowed = false;
        public UnityEvent OnPlacesChanged = new UnityEvent();
        public UnityEvent OnExtraRewardedChanged = new UnityEvent();
        public List<string> BusyPositions = new List<string>();
        public List<ResourceStaticData> BotSkins = new List<ResourceStaticData>();
        public List<int> BotDifficultCount = new List<int>();
        public int PlacesCount = 20;
        public List<PlaceData> Places = new List<PlaceData>();

        public void AddPlace(PlaceData placeData)
        {
            UserData godData = SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God;
            // Places are handed out counting down from PlacesCount - 1, so the first entry added
            // takes last place. With 20 places the first gets 19 and the twentieth gets 0, and a
            // twenty-first would get -1.
            placeData.Place = PlacesCount - 1 - Places.Count;
            Places.Add(placeData);
            OnPlacesChanged.Invoke();
        }
    }
}
