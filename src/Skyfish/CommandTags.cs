namespace peldador.Skyfish
{
    /// <summary>
    /// Names of the abstract input commands that ControllerManager tests; each controller maps
    /// them to its own buttons.
    /// </summary>
    public static class CommandTags
    {
        public const string BACK = "BACK";
        public const string COMMIT = "COMMIT";
        public const string PAUSE = "PAUSE";
        public const string SETTINGS = "SETTINGS";
        public const string TAB_BACK = "TAB_BACK";
        public const string TAB_NEXT = "TAB_NEXT";
    }
}
