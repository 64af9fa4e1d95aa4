using peldador.Utils;
using UnityEngine;

namespace peldador.M2HLocalization
{
    /// <summary>
    /// The parser chosen at start-up. Its text is the same per-language asset that
    /// UnityAssetLocalizationParser reads ("Locale/&lt;SystemLanguage&gt;", sessions of key and
    /// value), so it reuses that parser and only makes Load stricter.
    /// </summary>
    class M2HLocalizationParser : UnityAssetLocalizationParser
    {
        /// <summary>
        /// A language counts as loaded only when its asset holds the UI session, which every
        /// screen reads; an asset with no sessions is not a translation.
        /// </summary>
        public override bool Load(SystemLanguage systemLanguage)
        {
            return base.Load(systemLanguage) && ContainsSession(LocalizationFileName.UI);
        }
    }
}
