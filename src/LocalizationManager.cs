/*
 * Loads the text table once, when the class is first used, and serves texts in the current
 * language. Switching languages wraps around and then makes every live LocalizationController show
 * its text again.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Titan.Localization
{
    /// <summary>
    /// Texts from Resources/Localization.txt: a header line of languages after a first column, then
    /// one tab-separated line a key.
    /// </summary>
    public static class LocalizationManager
    {
        private static int                              languageCount;
        /// <summary>
        /// Load writes languageCount as it runs; that field has no initializer, so the value stays.
        /// </summary>
        private static readonly Dictionary<string, string[]> texts = Load();
        private static int                              currentLanguage = 0;

        public static string Get(string key)
        {
            // A key missing from the table comes back as the key itself.
            return texts.TryGetValue(key, out string[] translations) ? translations[currentLanguage] : key;
        }

        /// <summary>
        /// Blank placeholder art, one font per type.
        /// </summary>
        public static Font Get(LocalizationFontType fontType)
        {
            return new Font(fontType.ToString());
        }

        public static void NextLanguage()
        {
            SetLanguage(currentLanguage + 1);
        }

        public static void PreviousLanguage()
        {
            SetLanguage(currentLanguage - 1);
        }

        private static void SetLanguage(int language)
        {
            // Adding the count before the modulo keeps a step backwards in range: with 3
            // languages, 0 − 1 gives (−1 + 3) % 3 = 2, and 2 + 1 gives 3 % 3 = 0.
            currentLanguage = (language + languageCount) % languageCount;
            LocalizationController.RefreshAll();
        }

        private static Dictionary<string, string[]> Load()
        {
            string[] lines  = Resources.Load<TextAsset>("Localization").text.Split('\n');
            // The header's first column belongs to the keys, so a header of three tab-separated
            // columns gives 2 languages.
            languageCount   = lines[0].TrimEnd('\r').Split('\t').Length - 1;
            var texts       = new Dictionary<string, string[]>();
            for (int i = 1; i < lines.Length; i++) {
                string[] columns = lines[i].TrimEnd('\r').Split('\t');
                // With 2 languages, a blank line splits to one column and is skipped; a line with
                // extra columns keeps them at the end of its translations.
                if (columns.Length > languageCount)
                    texts[columns[0]] = columns[1..];
            }
            return texts;
        }
    }
}
