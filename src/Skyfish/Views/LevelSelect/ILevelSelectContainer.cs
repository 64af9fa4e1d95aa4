using System;

namespace peldador.Skyfish.Views.LevelSelect
{
    /// <summary>
    /// The level-select map of one campaign, as its HUD sees it.
    /// </summary>
    public interface ILevelSelectContainer
    {
        event Action SelectedLevelIndexChanged;

        /// <summary>
        /// Raised with the level index once the whale reaches that level.
        /// </summary>
        event Action<int> WhaleArrivedOnLevel;

        LevelShortcutDatabase LevelShortcutDatabase { get; }

        int SelectedLevelIndex { get; }

        void OpenLevel(int levelIndex);

        void OpenLevelSelect(int campaignId);
    }
}
