namespace peldador.Utils
{
    /// <summary>
    /// Names of the localization sessions that LocalizationManager.GetText reads from.
    /// </summary>
    public static class LocalizationFileName
    {
        public const string UI = "UI";
        public const string CAMPAIGNS = "CAMPAIGNS";
    }
}
