/*
 * Loads the user's profile from one PlayerPrefs key into a UserData made by the overridable
 * CreateUserData, and writes it back as JSON each time its UserDataChangedEvent fires. God stays
 * null until Load runs. For a new profile, Load calls FirstInit before Init, and FirstInit looks
 * up StaticDataContainer and ChestsManager on the GameManager, so both must be registered first.
 */
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.core.Data.Dynamic
{
    /// <summary>
    /// Holds the user's profile, kept as JSON in PlayerPrefs and saved on every change.
    /// </summary>
    public class DynamicDataContainer : MonoBehaviour, IBaseManager
    {
        /// <summary>
        /// Whether PlayerPrefs has this key is the only test of whether a profile is new.
        /// </summary>
        private const string SaveKey = "User";

        protected UserData _god;

        public UserData God
        {
            get { return _god; }
        }

        protected virtual UserData CreateUserData()
        {
            return new UserData();
        }

        /// <summary>
        /// Runs for a new profile only, before Init.
        /// </summary>
        public virtual void FirstInit()
        {
            var startChest = SingletonBehaviour<GameManager>.instance.GetManager<StaticDataContainer>().StartChest;
            if (startChest != null)
            {
                SingletonBehaviour<GameManager>.instance.GetManager<ChestsManager>().AddChestToUser(startChest, _god);
            }
        }

        public virtual void Init()
        {
        }

        public void Load()
        {
            _god = CreateUserData();
            // Read before any Save, because Save creates the key.
            var isNew = !PlayerPrefs.HasKey(SaveKey);
            if (!isNew)
            {
                // Overwrites the object CreateUserData built, so a field missing from the saved
                // JSON keeps its default value.
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(SaveKey), _god);
            }

            // Subscribed before FirstInit, so amounts changed by the start chest are saved as they
            // change.
            _god.UserDataChangedEvent.AddListener(Save);
            if (isNew)
            {
                FirstInit();
            }

            Init();
            // Saves even when nothing changed, so a new profile with no start chest is still
            // stored and counts as existing on the next Load.
            Save();
        }

        public void Save()
        {
            PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(_god));
            PlayerPrefs.Save();
        }
    }
}
