/*
 * Resolves text keys and sets global localization parameters on top of I2 Localization. Start must
 * run before SetParameter, because Start creates the global LocalizationParamsManager that
 * SetParameter writes to. GetTranslation needs no setup: it tries I2 first, then a small built-in
 * English table, and finally returns the key itself.
 */
using System.Collections.Generic;
using I2.Loc;
using ru.alvivex.core.Managers;
using UnityEngine;

#pragma warning disable 0649
namespace DradeRex.Scripts.ru.alvivex.core.Managers
{
    public class LocalizationManager : MonoBehaviour, IBaseManager
    {
        private LocalizationParamsManager _paramsManager;
        /// <summary>
        /// Used only when I2 has no translation for the key. For example, a missing
        /// "DradeRex/Purchases/Restored" yields "Purchases restored!", while any other missing key
        /// comes back unchanged.
        /// </summary>
        private Dictionary<string, string> _baseTranslations = new Dictionary<string, string>
        {
            { "DradeRex/Purchases/Completed", "Success!" },
            { "DradeRex/Purchases/Failed", "Something went wrong...\nTry again." },
            { "DradeRex/Purchases/Restored", "Purchases restored!" }
        };

        public void Start()
        {
            _paramsManager = gameObject.AddComponent<LocalizationParamsManager>();
            _paramsManager._IsGlobalManager = true;
            _paramsManager.DoAutoRegister();
        }

        public string GetTranslation(string key)
        {
            if (I2.Loc.LocalizationManager.TryGetTranslation(key, out var translation))
            {
                return translation;
            }

            return _baseTranslations.ContainsKey(key) ? _baseTranslations[key] : key;
        }

        public void SetParameter(string key, string value)
        {
            _paramsManager.SetParameterValue(key, value);
            I2.Loc.LocalizationManager.LocalizeAll();
        }
    }
}
