// Stand-in for Unity's PlayerPrefs (the engine is not here): keys kept in PlayerPrefs.json under
// Application.persistentDataPath, written on every change, read again when that folder changes.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, int> Data()
        {
            string path = FilePath;
            if (ints == null || loadedFrom != path)
            {
                ints = null;
                if (File.Exists(path))
                {
                    try
                    {
                        ints = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path));
                    }
                    catch (JsonException e)
                    {
                        Debug.LogError("PlayerPrefs file unreadable, starting empty: " + e.Message);
                    }
                }
                ints ??= new Dictionary<string, int>();
                loadedFrom = path;
            }
            return ints;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data()[key] = value;
            // Writes the whole file on every SetInt, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or a normal quit.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(ints, Formatting.Indented));
        }

        internal static void Drop()
        {
            ints = null;
            loadedFrom = null;
        }
    }
}
