// Stand-in for the app-services SDK's remote config (namespaces Firebase, Firebase.RemoteConfig). The
// config server is replaced by a JSON file of key/value pairs (a setting); without one the fetch fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableMissing, UnavailableOther }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string raw;
        internal ConfigValue(string raw) => this.raw = raw ?? string.Empty;
        public string StringValue => raw ?? string.Empty;
        public bool BooleanValue => bool.TryParse(raw, out var b) && b;
        public double DoubleValue => double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>The file that stands in for the config server; null or missing means the fetch fails.</summary>
        public static string ConfigFile { get; set; }
        static Dictionary<string, string> fetched, activated = new Dictionary<string, string>();

        public static Task FetchAsync()
        {
            if (ConfigFile == null || !File.Exists(ConfigFile))
                return Task.FromException(new Exception("Remote config fetch failed: no connection"));
            var values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(ConfigFile));
            fetched = new Dictionary<string, string>();
            foreach (var pair in values) fetched[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            activated = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key, string nameSpace) =>
            new ConfigValue(activated.TryGetValue(key, out var v) ? v : string.Empty);

        public static void Reset() { fetched = null; activated = new Dictionary<string, string>(); }
    }
}
