// Stand-in for Unity's RemoteSettings: the remote settings service is a server these machines lack, so it serves the
// values of a local JSON file (one object, key: value) named by the start program's --remote option or by
// UNITY_REMOTE_SETTINGS. With no file there are no remote values: each call returns its default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        internal static string file = Environment.GetEnvironmentVariable("UNITY_REMOTE_SETTINGS");
        static Dictionary<string, JsonElement> values;

        static bool TryGet(string key, out JsonElement value)
        {
            if (values == null)
                values = file == null ? new Dictionary<string, JsonElement>()
                    : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file));
            return values.TryGetValue(key, out value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return TryGet(key, out JsonElement v) ? v.GetInt32() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return TryGet(key, out JsonElement v) ? v.GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return TryGet(key, out JsonElement v) ? v.GetString() : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return TryGet(key, out JsonElement v) ? v.GetBoolean() : defaultValue;
        }
    }
}
