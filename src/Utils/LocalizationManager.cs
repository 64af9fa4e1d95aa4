using System;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// The game's one entry point for translated text. A parser is chosen and loaded once at
    /// start-up; every view then reads its text through GetText.
    /// </summary>
    public static class LocalizationManager
    {
        private static BaseLocalizationParser sParser;

        /// <summary>
        /// Loads the device language with a new TParser and no fallback to another language.
        /// Returns whether it loaded; when it did not, GetText throws until a later load succeeds.
        /// </summary>
        public static bool LoadWithoutFallback<TParser>() where TParser : BaseLocalizationParser, new()
        {
            var parser = new TParser();
            bool loaded = parser.Load(Application.systemLanguage);

            sParser = loaded ? parser : null;

            return loaded;
        }

        /// <summary>
        /// The text of a key in a session of the loaded language. The parser throws
        /// KeyNotFoundException for a missing session or key.
        /// </summary>
        public static string GetText(string session, string key)
        {
            if (sParser == null)
            {
                throw new InvalidOperationException("No language is loaded (system language = " + Application.systemLanguage.ToString() + ") !");
            }

            return sParser.GetText(session, key);
        }
    }
}
