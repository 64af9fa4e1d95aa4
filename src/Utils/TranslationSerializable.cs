using System;

namespace peldador.Utils
{
    /// <summary>
    /// One key (Name) and its translated text (Value). Value may hold string.Format placeholders
    /// that the caller fills.
    /// </summary>
    [Serializable]
    public class TranslationSerializable
    {
        public string Name;
        public string Value;
    }
}
