using System;

namespace peldador.Utils
{
    /// <summary>
    /// One named group of translations, such as "UI" or "ITEMS"; keys are unique within a session.
    /// </summary>
    [Serializable]
    public class LocalizedSessionSerializable
    {
        public string Name;
        public TranslationSerializable[] Translations = new TranslationSerializable[0];
    }
}
