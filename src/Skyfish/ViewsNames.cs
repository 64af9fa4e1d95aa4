namespace peldador.Skyfish
{
    /// <summary>
    /// Views that ViewLoader can load; each name is also the prefab name under Prefabs/Views.
    /// </summary>
    public enum ViewsNames
    {
        BossFightIntroView,
        ItemUnlockedView,
        ItemsView,
        LevelIntroView,
        LevelSelectHUDView,
        PleaseWaitView,
        QuitView,
        SettingsView,
        WatchVideoView,
        WhaleDialogView
    }
}
