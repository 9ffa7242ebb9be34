// Stands in for Unity Remote Config: the "server" is the flat JSON settings file named by env REMOTE_CONFIG_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Unity.RemoteConfig
{
    public enum ConfigOrigin { Default, Remote }

    public struct ConfigResponse
    {
        public ConfigOrigin requestOrigin;
    }

    public class RuntimeConfig
    {
        private readonly Dictionary<string, JsonElement> _values;

        internal RuntimeConfig(Dictionary<string, JsonElement> values)
        {
            _values = values;
        }

        public bool HasKey(string key) => _values.ContainsKey(key);

        // A string setting gives its text; any other JSON value gives its JSON text.
        public string GetString(string key, string defaultValue = "") =>
            !_values.TryGetValue(key, out var v) ? defaultValue : v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();

        public int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
    }

    public static class ConfigManager
    {
        public static event Action<ConfigResponse> FetchCompleted;

        public static RuntimeConfig appConfig { get; private set; } = new RuntimeConfig(new Dictionary<string, JsonElement>());

        static ConfigManager()
        {
            StandIn.OnReset += () =>
            {
                FetchCompleted = null;
                appConfig = new RuntimeConfig(new Dictionary<string, JsonElement>());
            };
        }

        // The file is read now; the answer comes on the next frame.
        public static void FetchConfigs<T, U>(T userAttributes, U appAttributes)
        {
            var file = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            // With REMOTE_CONFIG_FILE unset, the fetch still completes with no settings and origin
            // Default, where Unity's would request the Remote Config service.
            var remote = !string.IsNullOrEmpty(file);
            var values = remote
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                : new Dictionary<string, JsonElement>();
            StandIn.Post(() =>
            {
                appConfig = new RuntimeConfig(values);
                FetchCompleted?.Invoke(new ConfigResponse { requestOrigin = remote ? ConfigOrigin.Remote : ConfigOrigin.Default });
            });
        }
    }
}
