using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Back-end of LocalizationManager: loads the text of one language, then answers lookups by
    /// session and key.
    /// </summary>
    public abstract class BaseLocalizationParser
    {
        /// <summary>
        /// Returns false when the language has no text, so callers can fall back to another
        /// language.
        /// </summary>
        public abstract bool Load(SystemLanguage systemLanguage);

        public abstract string GetText(string session, string key);

        public abstract bool ContainsSession(string session);

        public abstract bool ContainsKey(string session, string key);
    }
}
