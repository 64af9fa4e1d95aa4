using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Every session of one language, loaded from the asset "Locale/&lt;SystemLanguage&gt;" such as
    /// "Locale/English".
    /// </summary>
    public class LocalizationFileScriptableObject : ScriptableObject
    {
        // Empty rather than null, as Unity's serializer leaves an array that the data omits.
        public LocalizedSessionSerializable[] Sessions = new LocalizedSessionSerializable[0];
    }
}
