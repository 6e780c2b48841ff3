// Stand-in for the Smart Localization plugin: reads the game's language files,
// Resources/Localization/<code>.json (flat key -> text) beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static readonly LanguageManager instance = new LanguageManager();
        private readonly object sync = new object();
        private Dictionary<string, string> texts;

        public static LanguageManager Instance
        {
            get { return instance; }
        }

        // Keeps the current language when the code has no language file.
        public void ChangeLanguage(string languageCode)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".json");
            if (!File.Exists(path))
            {
                Console.WriteLine("[localization] no language file for " + languageCode);
                return;
            }
            Dictionary<string, string> loaded = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            lock (sync) { texts = loaded; }
        }

        // Text in the current language ("en" on first use), or null for an unknown key.
        public string GetTextValue(string key)
        {
            lock (sync)
            {
                if (texts == null)
                {
                    ChangeLanguage("en");
                    if (texts == null)
                    {
                        texts = new Dictionary<string, string>();
                    }
                }
                return texts.TryGetValue(key, out string text) ? text : null;
            }
        }
    }
}
