
/*
 * Records level unlocks and beats through SaveManager. Each method returns true only when it
 * changed the saved state, and it flags a pending animation for the change.
 */
namespace peldador.Skyfish.LevelManagement
{
    public static class LevelUnlockManager
    {
        public static bool UnlockLevel(LevelIdentification levelIdentification)
        {
            if (!SaveManager.IsLevelUnlocked(levelIdentification))
            {
                SaveManager.SetIsLevelUnlocked(levelIdentification, true);
                // A campaign's first level, such as 3_1, is unlocked without queuing an unlock
                // animation.
                if (levelIdentification.LevelId > 1)
                {
                    SaveManager.SetIsLevelUnlockAnimationPending(levelIdentification, true);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool BeatLevel(LevelIdentification levelIdentification)
        {
            if (!SaveManager.IsLevelBeaten(levelIdentification))
            {
                // Beating a level always queues the beat animation, but only on the first beat,
                // since a repeat takes the false branch.
                SaveManager.SetIsLevelBeaten(levelIdentification, true);
                SaveManager.SetIsLevelBeatAnimationPending(levelIdentification, true);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
