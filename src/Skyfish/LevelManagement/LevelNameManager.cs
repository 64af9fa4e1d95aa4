/*
 * Converts between level scene names and LevelIdentification values, and builds level-select scene
 * names for a campaign.
 */
using System.Text.RegularExpressions;

namespace peldador.Skyfish.LevelManagement
{
    public static class LevelNameManager
    {
        /// <summary>
        /// Both numbers must start with a digit from 1 to 9, so 0 and leading zeros never match.
        /// The pattern is not anchored, so the first "n_m" anywhere in the name is used.
        /// </summary>
        private const string LEVEL_SCENE_NAME_REGEX_FORMAT = @"(?<{0}>[1-9][0-9]*)_(?<{1}>[1-9][0-9]*)";
        private const string CAMPAIGN_CAPTURE_GROUP_KEY = "campaignId";
        private const string LEVEL_CAPTURE_GROUP_KEY = "levelId";

        private const string LEVEL_SELECT_SCENE_NAME_FORMAT = "LevelSelect_{0}";

        public static LevelIdentification GetLevelIdentificationFromSceneName(string sceneName)
        {
            string regex = string.Format(LEVEL_SCENE_NAME_REGEX_FORMAT, CAMPAIGN_CAPTURE_GROUP_KEY, LEVEL_CAPTURE_GROUP_KEY);
            // "Level_3_12" matches "3_12", giving campaign 3, level 12. int.Parse throws
            // OverflowException when a matched digit run is too large for an int.
            Match match = Regex.Match(sceneName, regex);
            if (match.Success)
            {
                int campaignId = int.Parse(match.Groups[CAMPAIGN_CAPTURE_GROUP_KEY].Value);
                int levelId = int.Parse(match.Groups[LEVEL_CAPTURE_GROUP_KEY].Value);
                return new LevelIdentification(campaignId, levelId);
            }
            else
            {
                return null;
            }
        }

        public static string GetSceneName(LevelIdentification levelIdentification)
        {
            // Gives the same "campaign_level" string that GetLevelIdentificationFromSceneName
            // parses back.
            return levelIdentification.ToString();
        }

        public static string GetLevelSelectSceneName(LevelIdentification levelIdentification)
        {
            return GetLevelSelectSceneName(levelIdentification.CampaignId);
        }

        public static string GetLevelSelectSceneName(int campaignId)
        {
            return string.Format(LEVEL_SELECT_SCENE_NAME_FORMAT, campaignId);
        }
    }
}
