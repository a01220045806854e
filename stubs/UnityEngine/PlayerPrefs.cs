// Stand-in for Unity's PlayerPrefs: kept in memory, read from PlayerPrefs.txt in the working
// directory when first used, and written there by Save.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs {
            get {
                if (prefs == null) {
                    prefs = File.Exists(path) ? File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;

        /// <summary>
        /// Ints are kept as text, so GetString of an int key returns its digits here; Unity keeps
        /// types apart and returns the default.
        /// </summary>
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");

        public static void SetString(string key, string value) {
            Prefs[key] = value;
        }

        public static void DeleteKey(string key) {
            Prefs.Remove(key);
        }

        public static void Save() {
            File.WriteAllLines(path, Prefs.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }
}
