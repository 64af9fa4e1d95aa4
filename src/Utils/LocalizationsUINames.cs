namespace peldador.Utils
{
    /// <summary>
    /// Keys of texts in the UI localization session.
    /// </summary>
    public static class LocalizationsUINames
    {
        public const string LEVEL_NAME_FORMAT = "LEVEL_NAME_FORMAT";
        public const string LEVEL_SELECT_LEVEL_NAME_FORMAT = "LEVEL_SELECT_LEVEL_NAME_FORMAT";
        public const string PRESS_B = "PRESS_B";
        public const string PRESS_MENU = "PRESS_MENU";
        public const string PRESS_PAUSE = "PRESS_PAUSE";
    }
}
