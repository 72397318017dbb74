// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): the values come from a JSON file
// that plays the Firebase console (NURIE_REMOTE_CONFIG, default stubs/Firebase/remote_config.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public sealed class FirebaseRemoteConfig
    {
        private static readonly FirebaseRemoteConfig Default = new FirebaseRemoteConfig();
        private Dictionary<string, string> _active = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance
        {
            get { return Default; }
        }

        // Reads the file and makes its values the active ones. The task fails when the file is
        // missing or is not a JSON object.
        public Task<bool> FetchAndActivateAsync()
        {
            try
            {
                Dictionary<string, string> fetched = new Dictionary<string, string>();
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FindFile())))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        fetched[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    }
                }
                lock (this)
                {
                    _active = fetched;
                }
                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                return Task.FromException<bool>(e);
            }
        }

        // A key that is not in the active values gives an empty value (false, 0, "").
        public ConfigValue GetValue(string key)
        {
            string value;
            lock (this)
            {
                _active.TryGetValue(key, out value);
            }
            return new ConfigValue(value ?? "");
        }

        // The setting if given; otherwise stubs/Firebase/remote_config.json in the current folder
        // or the nearest parent that has it.
        private static string FindFile()
        {
            string setting = Environment.GetEnvironmentVariable("NURIE_REMOTE_CONFIG");
            if (!string.IsNullOrEmpty(setting))
            {
                return setting;
            }
            string relative = Path.Combine("stubs", "Firebase", "remote_config.json");
            for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, relative);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new FileNotFoundException("Remote config file not found: " + relative + " (from " + Directory.GetCurrentDirectory() + " upwards)");
        }
    }

    public struct ConfigValue
    {
        private readonly string _value;

        internal ConfigValue(string value)
        {
            _value = value;
        }

        public string StringValue
        {
            get { return _value ?? ""; }
        }

        // "true", "1", "yes", "on" (any case) are true; everything else is false.
        public bool BooleanValue
        {
            get
            {
                string v = StringValue.Trim().ToLowerInvariant();
                return v == "true" || v == "1" || v == "yes" || v == "on" || v == "t" || v == "y";
            }
        }
    }
}
