namespace peldador.Skyfish
{
    /// <summary>
    /// Views that ViewLoader can load; each name is also the prefab name under Prefabs/Views.
    /// </summary>
    public enum ViewsNames
    {
        BossFightIntroView,
        ItemUnlockedView,
        LevelIntroView,
        PleaseWaitView,
        QuitView,
        SettingsView
    }
}
