// Stand-in for the game's server (no network here): messages are answered from the settings
// file Services/server.json next to the program; a key the file does not hold is an error.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Stubs
{
    public static class GameServer
    {
        /// <summary>
        /// The settings file: one JSON object of key → message.
        /// </summary>
        public static string SettingsPath = Path.Combine(AppContext.BaseDirectory, "Services", "server.json");

        public static void GetServerMessage(string key, Action<string> onResult, Action onError)
        {
            Dictionary<string, string> messages = File.Exists(SettingsPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(SettingsPath))
                : new Dictionary<string, string>();
            string message;
            if (key != null && messages != null && messages.TryGetValue(key, out message))
            {
                Console.WriteLine("[server] '" + key + "' = " + message);
                onResult?.Invoke(message);
            }
            else
            {
                Console.WriteLine("[server] '" + key + "' unknown");
                onError?.Invoke();
            }
        }
    }
}
