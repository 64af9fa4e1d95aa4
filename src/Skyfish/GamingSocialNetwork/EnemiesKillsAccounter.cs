using System.Collections.Generic;

namespace peldador.Skyfish.GamingSocialNetwork
{
    /// <summary>
    /// Counts kills per campaign and enemy type (0 to ACHIEVEMENT_CAMPAIGN_KILLS_NUMBER_OF_ENEMIES - 1).
    /// Each count stops at the campaign's target from Constants.ACHIEVEMENT_CAMPAIGN_KILLS, and the
    /// campaign's achievement is reported once, on the kill that brings the last of its enemy types
    /// to the target.
    /// </summary>
    public static class EnemiesKillsAccounter
    {
        /// <summary>
        /// Saved counts, by campaign id, one entry per enemy type.
        /// </summary>
        private static Dictionary<int, int[]> sNumberOfKilledEnemies;

        public static void Initialize()
        {
            sNumberOfKilledEnemies = new Dictionary<int, int[]>();
            foreach (int campaignId in Constants.ACHIEVEMENT_CAMPAIGN_KILLS.Keys)
            {
                int[] numberOfKilledEnemies = new int[Constants.ACHIEVEMENT_CAMPAIGN_KILLS_NUMBER_OF_ENEMIES];
                for (int enemyTypeId = 0; enemyTypeId < numberOfKilledEnemies.Length; enemyTypeId++)
                {
                    numberOfKilledEnemies[enemyTypeId] = SaveManager.GetNumberOfKilledEnemiesInCampaign(campaignId, enemyTypeId);
                }
                sNumberOfKilledEnemies.Add(campaignId, numberOfKilledEnemies);
            }
        }

        /// <summary>
        /// Kills of a campaign or enemy type that has no target are not counted.
        /// </summary>
        public static void Account(int campaignId, int enemyTypeId)
        {
            if (sNumberOfKilledEnemies == null)
            {
                Initialize();
            }

            int[] numberOfKilledEnemies;
            if (!sNumberOfKilledEnemies.TryGetValue(campaignId, out numberOfKilledEnemies) ||
                enemyTypeId < 0 || enemyTypeId >= numberOfKilledEnemies.Length)
            {
                return;
            }

            int target = Constants.ACHIEVEMENT_CAMPAIGN_KILLS[campaignId];
            if (numberOfKilledEnemies[enemyTypeId] < target)
            {
                numberOfKilledEnemies[enemyTypeId]++;
                SaveManager.SetNumberOfKilledEnemiesInCampaign(campaignId, enemyTypeId, numberOfKilledEnemies[enemyTypeId]);

                if (numberOfKilledEnemies[enemyTypeId] >= target && HasReachedTarget(numberOfKilledEnemies, target))
                {
                    SocialNetwork.ReportAchievement(Constants.ACHIEVEMENT_CAMPAIGN_KILLS_IDS[campaignId]);
                }
            }
        }

        private static bool HasReachedTarget(int[] numberOfKilledEnemies, int target)
        {
            foreach (int numberOfKilledEnemiesOfType in numberOfKilledEnemies)
            {
                if (numberOfKilledEnemiesOfType < target)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
