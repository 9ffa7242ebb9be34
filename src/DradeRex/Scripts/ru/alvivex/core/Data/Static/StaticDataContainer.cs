/*
 * Project-wide settings asset that GameManager loads from Resources and registers as a manager. It
 * lists the resources, the ads disabler chest, the privacy policy URL and the start chest for new
 * profiles.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.core.Data.Static.Chest;
using ru.alvivex.core.Managers;
using UnityEngine;

namespace ru.alvivex.core.Data.Static
{
    [Serializable]
    public class AdsParams
    {
        public ChestStaticData AdsDisablerChest;
    }

    public class StaticDataContainer : ScriptableObject, ISerializationCallbackReceiver, IBaseManager
    {
        public List<ResourceStaticData> ResourcesData = new List<ResourceStaticData>();
        public AdsParams AdsParams = new AdsParams();
        public string PrivacyPolicyUrl;
        /// <summary>
        /// Given to a new profile.
        /// </summary>
        public ChestStaticData StartChest;

        public ResourceStaticData GetResourceByIdent(string ident)
        {
            // Skips null list entries. When Idents are duplicated, the first match wins, and the
            // result is null when nothing matches.
            return ResourcesData.Find(data => data != null && data.Ident == ident);
        }

        /// <summary>
        /// The two serialization hooks do nothing here and exist for subclasses to override.
        /// </summary>
        public virtual void OnBeforeSerialize()
        {
        }

        public virtual void OnAfterDeserialize()
        {
        }
    }
}
