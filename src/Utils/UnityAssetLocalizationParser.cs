/*
 * Reads localized text for one system language from a LocalizationFileScriptableObject loaded
 * through ResourceLoader. Load must succeed first. Every lookup goes through GetSession and
 * GetTranslation, which pick the first session or translation whose Name equals the given string
 * in a case-sensitive comparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    class UnityAssetLocalizationParser : BaseLocalizationParser
    {
        private LocalizationFileScriptableObject mLocalizationFile;
        private SystemLanguage mSystemLanguage;

        public override bool Load(SystemLanguage systemLanguage)
        {
            // The language's enum name, such as "English", is passed along with "Locale" and the
            // Asset extension. A missing asset leaves the field null, and Load returns false.
            this.mLocalizationFile = ResourceLoader.Load<LocalizationFileScriptableObject>(
                "Locale",
                systemLanguage.ToString(),
                ResourceLoader.ResourceExtension.Asset);

            this.mSystemLanguage = systemLanguage;

            return this.mLocalizationFile != null;
        }

        public override string GetText(string session, string key)
        {
            // A null session or translation is treated as missing, and each case becomes a
            // KeyNotFoundException naming the language.
            var localizedSession = this.GetSession(session);
            if (localizedSession == null)
            {
                throw new KeyNotFoundException("Não foi possível achar a sessão de nome " + session + ", lingua = " + this.mSystemLanguage.ToString() + " !");
            }

            var translation = this.GetTranslation(localizedSession, key);
            if (translation == null)
            {
                throw new KeyNotFoundException("Não foi possível achar a tradução de nome na  " + key + ", lingua = " + this.mSystemLanguage.ToString() + " !");
            }

            return translation.Value;
        }

        public override bool ContainsSession(string session)
        {
            return GetSession(session) != null;
        }

        public override bool ContainsKey(string session, string key)
        {
            var localizedSession = GetSession(session);
            if (localizedSession == null)
            {
                // Unlike ContainsSession, a missing session throws here instead of returning
                // false. Only a missing key yields false.
                throw new KeyNotFoundException("Não foi possível achar a sessão de nome " + session + ", lingua = " + mSystemLanguage.ToString() + " !");
            }

            var translation = GetTranslation(localizedSession, key);
            return translation != null;
        }

        private LocalizedSessionSerializable GetSession(string session)
        {
            // Calling this before a successful Load throws NullReferenceException, because
            // mLocalizationFile is still null.
            return this.mLocalizationFile.Sessions.First(lSession => lSession.Name.Equals(session));
        }

        private TranslationSerializable GetTranslation(LocalizedSessionSerializable session, string key)
        {
            return session.Translations.First(translation => translation.Name.Equals(key));
        }
    }
}
