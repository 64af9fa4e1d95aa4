/*
 * Indexes level shortcuts by LevelIndex for lookups from paths and the whale. When two shortcuts
 * share an index, the later one in the input replaces the earlier one.
 */
using System.Collections.Generic;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class LevelShortcutDatabase
    {
        private Dictionary<int, LevelShortcut> mLevelShortcuts;
        
        public LevelShortcutDatabase(IEnumerable<LevelShortcut> levelShortcuts)
        {
            mLevelShortcuts = new Dictionary<int, LevelShortcut>();
            
            foreach (LevelShortcut levelShortcut in levelShortcuts)
            {
                mLevelShortcuts[levelShortcut.LevelIndex] = levelShortcut;
            }
        }
        
        /// <summary>
        /// Throws KeyNotFoundException when no shortcut has the requested index.
        /// </summary>
        public LevelShortcut this[int levelIndex]
        {
            get
            {
                return mLevelShortcuts[levelIndex];
            }
        }
        
        public IEnumerable<LevelShortcut> Levels
        {
            get
            {
                return mLevelShortcuts.Values;
            }
        }
    }
}
