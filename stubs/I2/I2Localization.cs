// Stands in for I2 Localization: terms from Resources/I2Languages.json, global parameters and the Localize component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> _terms;
        internal static readonly List<LocalizationParamsManager> ParamManagers = new List<LocalizationParamsManager>();

        static LocalizationManager()
        {
            StandIn.OnReset += () =>
            {
                _terms = null;
                ParamManagers.Clear();
            };
        }

        public static bool TryGetTranslation(string Term, out string Translation)
        {
            if (_terms == null)
            {
                // Terms are one flat term-to-text map with no languages, unlike I2, which keeps a
                // translation for each language.
                var path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
                _terms = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            return _terms.TryGetValue(Term ?? "", out Translation);
        }

        public static void LocalizeAll()
        {
            foreach (var localize in StandIn.Active<Localize>().ToList())
            {
                localize.OnLocalize();
            }
        }

        // Fills each {[name]} from the global parameter managers; unknown ones stay as written.
        internal static string ApplyParameters(string text)
        {
            return Regex.Replace(text, @"\{\[(.+?)\]\}", m =>
            {
                foreach (var manager in ParamManagers)
                {
                    var value = manager.GetParameterValue(m.Groups[1].Value);
                    if (value != null)
                    {
                        return value;
                    }
                }
                return m.Value;
            });
        }
    }

    public class LocalizationParamsManager : MonoBehaviour
    {
        public bool _IsGlobalManager;
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        private void OnEnable()
        {
            DoAutoRegister();
        }

        private void OnDisable()
        {
            LocalizationManager.ParamManagers.Remove(this);
        }

        public void DoAutoRegister()
        {
            // Only global managers register here; I2 also takes parameters from non-global
            // managers on the localized object.
            if (_IsGlobalManager && !LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
            }
        }

        public void SetParameterValue(string ParamName, string ParamValue)
        {
            _params[ParamName] = ParamValue;
        }

        public string GetParameterValue(string ParamName)
        {
            return _params.TryGetValue(ParamName, out var value) ? value : null;
        }
    }

    public class Localize : MonoBehaviour
    {
        public string Term;

        private void OnEnable()
        {
            OnLocalize();
        }

        internal void OnLocalize()
        {
            // Only a TextMeshProUGUI target is handled, while I2's Localize supports many kinds of
            // target.
            var text = GetComponent<TextMeshProUGUI>();
            if (text != null && LocalizationManager.TryGetTranslation(Term, out var translation))
            {
                text.text = LocalizationManager.ApplyParameters(translation);
            }
        }
    }
}
