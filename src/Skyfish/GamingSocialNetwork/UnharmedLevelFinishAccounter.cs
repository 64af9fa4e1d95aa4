using System.Collections.Generic;
using peldador.Skyfish.LevelManagement;

namespace peldador.Skyfish.GamingSocialNetwork
{
    /// <summary>
    /// Keeps the distinct levels finished without taking damage (Level.TryBeatLevel calls
    /// TryRegisterLevel only when the main character took no damage in the level).
    /// Constants.ACHIEVEMENT_UNHARMED_LEVEL_FINISH_QUANTITY (15) such levels earn an achievement,
    /// but no Achievements member is left for it: Achievement01 to Achievement20 are all reported
    /// elsewhere (bosses, skins, hook pulls and travels, kills, trap kills), so none is reported yet.
    /// </summary>
    public static class UnharmedLevelFinishAccounter
    {
        private static List<LevelIdentification> sLevelsFinishedUnharmed;

        public static void Initialize()
        {
            sLevelsFinishedUnharmed = new List<LevelIdentification>();
            foreach (LevelIdentification level in SaveManager.GetLevelsFinishedUnharmed())
            {
                if (!sLevelsFinishedUnharmed.Contains(level))
                {
                    sLevelsFinishedUnharmed.Add(level);
                }
            }
        }

        /// <summary>
        /// A level already on the list is not added again.
        /// </summary>
        public static void TryRegisterLevel(LevelIdentification level)
        {
            if (sLevelsFinishedUnharmed == null)
            {
                Initialize();
            }

            if (level == null || sLevelsFinishedUnharmed.Contains(level))
            {
                return;
            }

            sLevelsFinishedUnharmed.Add(level);
            SaveManager.SetLevelsFinishedUnharmed(sLevelsFinishedUnharmed.ToArray());
        }
    }
}
