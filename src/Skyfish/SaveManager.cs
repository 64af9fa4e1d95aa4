/*
 * Maps player progress, unlocked and seen cosmetics, settings, achievement counters and one-time
 * flags onto keyed entries in persistent storage, with a getter and a setter for each. Keys come
 * from the string constants below, either fixed or formatted with a level identification, a skin
 * enum value, a world number or a campaign and enemy id pair. Booleans are stored as the integers
 * 1 and 0, and each getter supplies the default used when no entry exists yet. Most values go
 * through PersistenceManager, while the watched-video and full-game flags are written straight to
 * Unity's PlayerPrefs. Levels are saved by scene name and turned back into identifications through
 * LevelNameManager.
 */
using System;
using peldador.Skyfish.LevelManagement;
using static peldador.Skyfish.Persistence.PersistenceBridge;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace peldador.Skyfish
{
	public static class SaveManager
	{
        /// <summary>
        /// Level flag templates, where {0} is filled with the identification's formatted string, so
        /// each level gets its own entries for unlocked, beaten and the two pending-animation
        /// flags.
        /// </summary>
        private const string IS_LEVEL_UNLOCKED_KEY = "IsLevel_{0}_Unlocked";
        private const string IS_LEVEL_BEATEN_KEY = "IsLevel_{0}_Beaten";
        private const string IS_LEVEL_UNLOCK_ANIMATION_PENDING_KEY = "IsLevelUnlock_{0}_AnimationPending";
        private const string IS_LEVEL_BEAT_ANIMATION_PENDING_KEY = "IsLevelBeat_{0}_AnimationPending";
        /// <summary>
        /// Keyed per world number rather than per level.
        /// </summary>
        private const string DISPLAYED_DIALOG_FOR_LEVEL_SELECT_KEY = "DisplayedDialogForLevelSelect_{0}";

        /// <summary>
        /// Skin templates are formatted with an enum value, which C# renders as the member name, so
        /// Normal gives "IsMainCharacterSkin_Normal_Unlocked"; renaming an enum member leaves
        /// entries saved earlier under the old key.
        /// </summary>
        private const string IS_MAIN_CHARACTER_SKIN_UNLOCKED_KEY_FORMAT = "IsMainCharacterSkin_{0}_Unlocked";
        private const string IS_MAIN_CHARACTER_SKIN_VISUALIZED_KEY_FORMAT = "IsMainCharacterSkin_{0}_Visualized";

        private const string IS_HOOK_SKIN_UNLOCKED_KEY_FORMAT = "IsHookSkin_{0}_Unlocked";
        private const string IS_HOOK_SKIN_VISUALIZED_KEY_FORMAT = "IsHookSkin_{0}_Visualized";

        private const string IS_FISHING_ROD_SKIN_UNLOCKED_KEY_FORMAT = "IsFishingRodSkin_{0}_Unlocked";
        private const string IS_FISHING_ROD_SKIN_VISUALIZED_KEY_FORMAT = "IsFishingRodSkin_{0}_Visualized";

        /// <summary>
        /// Takes two placeholders: campaign 2 and enemy 5 give
        /// "NumberOfKilledEnemies_Campaign2_Enemy5", one counter per pair.
        /// </summary>
        private const string NUMBER_OF_KILLED_ENEMIES_IN_CAMPAIGN_KEY_FORMAT = "NumberOfKilledEnemies_Campaign{0}_Enemy{1}";

        /// <summary>
        /// Holds a scene name, not the identification itself; see GetLastPlayedLevel.
        /// </summary>
        private const string LAST_PLAYED_LEVEL_KEY = "LastPlayedLevel";

        private const string SELECTED_MAIN_CHARACTER_SKIN_KEY = "SelectedMainCharacterSkin";
        private const string SELECTED_HOOK_SKIN_KEY = "SelectedHookSkin";
        private const string SELECTED_FISHING_ROD_SKIN_KEY = "SelectedFishingRodSkin";

        private const string SOUND_EFFECT_VOLUME_KEY = "SoundEffectVolume";
        private const string MUSIC_VOLUME_KEY = "MusicVolume";

        private const string ACHIEVEMENT_HOOK_PULL_CURRENT_QUANTITY_KEY = "NumberOfHookPulls";
        private const string ACHIEVEMENT_HATCH_TRAVEL_CURRENT_QUANTITY_KEY = "NumberOfHatchTravels";
        private const string ACHIEVEMENT_TRAP_KILL_QUANTITY_KEY = "NumberOfTrapKills";
		/// <summary>
		/// Holds the comma-separated scene names written by SetLevelsFinishedUnharmed.
		/// </summary>
		private const string ACHIEVEMENT_FINISHED_UNHARMED_KEY = "LevelsFinishedUnharmed";

        private const string TOUCH_MOVEMENT_CONTROL_TYPE_KEY = "CurrentTouchMovementControlType";

        private const string ALREADY_SEEN_INTRO_CINEMATIC_KEY = "AlreadySeenIntroCinematic";

        private const string LAST_VERSION_PLAYED_KEY = "LastVersionPlayed";

        /// <summary>
        /// Concatenated with the level identification instead of being formatted, giving keys made
        /// of this prefix followed by the identification's string.
        /// </summary>
        private const string ALREADY_WATCHED_LEVEL_VIDEO_PREFIX = "AlreadyWatchedLevelVideoPrefix_";

        private const string HAS_INAPPED_FULL_GAME_KEY = "HasInappedFullGameKey";

		/// <summary>
		/// Runs once, before the first use of any member, so every session begins by marking the
		/// videos of the levels built from (1,1) and (1,2) as watched; the writes repeat on each
		/// launch but only ever store the same value.
		/// </summary>
		static SaveManager()
		{
            SetAlreadyWatchedLevelVideo(new LevelIdentification(1,1));
            SetAlreadyWatchedLevelVideo(new LevelIdentification(1, 2));
		}

        /// <summary>
        /// Goes straight to PlayerPrefs instead of PersistenceManager, and only the value 1 is ever
        /// written, so this flag can be set but not cleared here.
        /// </summary>
        public static void SetAlreadyWatchedLevelVideo(LevelIdentification levelID)
        {
            PlayerPrefs.SetInt(ALREADY_WATCHED_LEVEL_VIDEO_PREFIX + levelID, 1);
        }

        public static bool GetAlreadyWatchedLevelVideo(LevelIdentification levelID)
        {
            // A missing entry defaults to 0, which is reported as not watched.
            return PlayerPrefs.GetInt(ALREADY_WATCHED_LEVEL_VIDEO_PREFIX + levelID, 0) == 1;
        }

        /// <summary>
        /// Same PlayerPrefs-backed pattern as the video flag: an absent entry means false, and the
        /// setter below only ever stores 1.
        /// </summary>
        public static bool GetHasInappedFullGame()
        {
            return PlayerPrefs.GetInt(HAS_INAPPED_FULL_GAME_KEY, 0) == 1;
        }

        public static void SetHasInappedFullGame()
        {
            PlayerPrefs.SetInt(HAS_INAPPED_FULL_GAME_KEY, 1);
        }

        /// <summary>
        /// The key helpers below only fill a template; they hold no state and touch no storage.
        /// </summary>
        private static string GetIsLevelUnlockedKey(LevelIdentification levelIdentification)
        {
            return string.Format(IS_LEVEL_UNLOCKED_KEY, levelIdentification);
        }

        private static string GetIsLevelBeatenKey(LevelIdentification levelIdentification)
        {
            return string.Format(IS_LEVEL_BEATEN_KEY, levelIdentification);
        }

        private static string GetIsLevelUnlockAnimationPending(LevelIdentification levelIdentification)
        {
            return string.Format(IS_LEVEL_UNLOCK_ANIMATION_PENDING_KEY, levelIdentification);
        }

        private static string GetIsLevelBeatAnimationPending(LevelIdentification levelIdentification)
        {
            return string.Format(IS_LEVEL_BEAT_ANIMATION_PENDING_KEY, levelIdentification);
        }

        private static string GetIsMainCharacterSkinUnlockedKey(MainCharacterSkins mainCharacterSkin)
        {
            return string.Format(IS_MAIN_CHARACTER_SKIN_UNLOCKED_KEY_FORMAT, mainCharacterSkin);
        }

        private static string GetIsMainCharacterSkinVisualizedKey(MainCharacterSkins mainCharacterSkin)
        {
            return string.Format(IS_MAIN_CHARACTER_SKIN_VISUALIZED_KEY_FORMAT, mainCharacterSkin);
        }

        private static string GetIsHookSkinUnlockedKey(HookSkins hookSkin)
        {
            return string.Format(IS_HOOK_SKIN_UNLOCKED_KEY_FORMAT, hookSkin);
        }

        private static string GetIsHookSkinVisualizedKey(HookSkins hookSin)
        {
            return string.Format(IS_HOOK_SKIN_VISUALIZED_KEY_FORMAT, hookSin);
        }

        private static string GetIsFishingRodSkinUnlockedKey(FishingRodSkins fishingRodSkin)
        {
            return string.Format(IS_FISHING_ROD_SKIN_UNLOCKED_KEY_FORMAT, fishingRodSkin);
        }

        private static string GetIsFishingRodSkinVisualizedKey(FishingRodSkins fishingRodSkin)
        {
            return string.Format(IS_FISHING_ROD_SKIN_VISUALIZED_KEY_FORMAT, fishingRodSkin);
        }

        private static string GetDisplayedDialogForLevelSelectKey(int worldNumber)
        {
            return string.Format(DISPLAYED_DIALOG_FOR_LEVEL_SELECT_KEY, worldNumber);
        }

        private static string GetNumberOfKilledEnemiesInCampaignKey(int campaignId, int enemyId)
        {
            return string.Format(NUMBER_OF_KILLED_ENEMIES_IN_CAMPAIGN_KEY_FORMAT, campaignId, enemyId);
        }

        /// <summary>
        /// Reads the stored scene name, defaulting to the initial level's scene name, and maps it
        /// back to an identification. If that mapping returns null, for example because a saved
        /// scene name matches no level, the initial unlocked level is returned instead.
        /// </summary>
        public static LevelIdentification GetLastPlayedLevel()
        {
            string levelSceneName = PersistenceManager.GetString(LAST_PLAYED_LEVEL_KEY, LevelNameManager.GetSceneName(Constants.INITIAL_UNLOCKED_LEVEL));
            LevelIdentification lastPlayedLevel = LevelNameManager.GetLevelIdentificationFromSceneName(levelSceneName);
            if(lastPlayedLevel != null)
            {
                return lastPlayedLevel;
            }
			return Constants.INITIAL_UNLOCKED_LEVEL;
        }

        public static void SetLastPlayedLevel(LevelIdentification lastPlayedLevel)
        {
            PersistenceManager.SetString(LAST_PLAYED_LEVEL_KEY, LevelNameManager.GetSceneName(lastPlayedLevel));
        }

        /// <summary>
        /// The initial level short-circuits to true without reading storage, so it counts as
        /// unlocked even with no saved data, while every other level needs a stored 1.
        /// </summary>
        public static bool IsLevelUnlocked(LevelIdentification levelIdentification)
        {
            if(levelIdentification == Constants.INITIAL_UNLOCKED_LEVEL)
            {
                return true;
            }

            string isLevelUnlockedKey = GetIsLevelUnlockedKey(levelIdentification);
            return PersistenceManager.GetInt32(isLevelUnlockedKey, 0) == 1;
        }

        /// <summary>
        /// Writes for the initial level are skipped, which keeps it unlocked; passing false for it
        /// does nothing.
        /// </summary>
        public static void SetIsLevelUnlocked(LevelIdentification levelIdentification, bool unlocked)
        {
            if (levelIdentification != Constants.INITIAL_UNLOCKED_LEVEL)
            {
                string isLevelUnlockedKey = GetIsLevelUnlockedKey(levelIdentification);
                PersistenceManager.SetInt32(isLevelUnlockedKey, !unlocked ? 0 : 1);
            }
        }

        /// <summary>
        /// Unlike unlocking, no level is special-cased here, and beaten defaults to false for all
        /// of them.
        /// </summary>
        public static bool IsLevelBeaten(LevelIdentification levelIdentification)
        {
            string isLevelBeatenKey = GetIsLevelBeatenKey(levelIdentification);
            return PersistenceManager.GetInt32(isLevelBeatenKey, 0) == 1;
        }

        public static void SetIsLevelBeaten(LevelIdentification levelIdentification, bool beaten)
        {
            string isLevelBeatenKey = GetIsLevelBeatenKey(levelIdentification);
            PersistenceManager.SetInt32(isLevelBeatenKey, !beaten ? 0 : 1);
        }

        /// <summary>
        /// Pending-animation flags default to false and are stored apart from the unlocked and
        /// beaten flags, so marking a level unlocked or beaten does not by itself mark an animation
        /// pending.
        /// </summary>
        public static bool IsLevelUnlockAnimationPending(LevelIdentification levelIdentification)
        {
            string isLevelUnlockAnimationPendingKey = GetIsLevelUnlockAnimationPending(levelIdentification);
            return PersistenceManager.GetInt32(isLevelUnlockAnimationPendingKey, 0) == 1;
        }

        public static void SetIsLevelUnlockAnimationPending(LevelIdentification levelIdentification, bool pending)
        {
            string isLevelUnlockAnimationPendingKey = GetIsLevelUnlockAnimationPending(levelIdentification);
            PersistenceManager.SetInt32(isLevelUnlockAnimationPendingKey, !pending ? 0 : 1);
        }

        public static bool IsLevelBeatAnimationPending(LevelIdentification levelIdentification)
        {
            string isLevelBeatAnimationPendingKey = GetIsLevelBeatAnimationPending(levelIdentification);
            return PersistenceManager.GetInt32(isLevelBeatAnimationPendingKey, 0) == 1;
        }

        public static void SetIsLevelBeatAnimationPending(LevelIdentification levelIdentification, bool pending)
        {
            string isLevelBeatAnimationPendingKey = GetIsLevelBeatAnimationPending(levelIdentification);
            PersistenceManager.SetInt32(isLevelBeatAnimationPendingKey, !pending ? 0 : 1);
        }

        /// <summary>
        /// Falls back to Normal when nothing is saved. The stored integer is cast back without
        /// being checked against the enum, so a number with no matching member comes back as that
        /// raw value.
        /// </summary>
        public static MainCharacterSkins GetSelectedMainCharacterSkin()
        {
            int mainCharacterSkinAsInt = PersistenceManager.GetInt32(SELECTED_MAIN_CHARACTER_SKIN_KEY, (int)MainCharacterSkins.Normal);
            return (MainCharacterSkins)mainCharacterSkinAsInt;
        }

        public static void SetSelectedMainCharacterSkin(MainCharacterSkins mainCharacterSkin)
        {
            PersistenceManager.SetInt32(SELECTED_MAIN_CHARACTER_SKIN_KEY, (int)mainCharacterSkin);
        }

        /// <summary>
        /// Same scheme as the main character skin: Normal when nothing is saved, and the stored
        /// integer is cast back as is.
        /// </summary>
        public static HookSkins GetSelectedHookSkin()
        {
            int hookSkinAsInt = PersistenceManager.GetInt32(SELECTED_HOOK_SKIN_KEY, (int)HookSkins.Normal);
            return (HookSkins)hookSkinAsInt;
        }

        public static void SetSelectedHookSkin(HookSkins hookSkin)
        {
            PersistenceManager.SetInt32(SELECTED_HOOK_SKIN_KEY, (int)hookSkin);
        }

        public static FishingRodSkins GetSelectedFishingRodSkin()
        {
            int fishingRodSkinAsInt = PersistenceManager.GetInt32(SELECTED_FISHING_ROD_SKIN_KEY, (int)FishingRodSkins.Normal);
            return (FishingRodSkins)fishingRodSkinAsInt;
        }

        public static void SetSelectedFishingRodSkin(FishingRodSkins fishingRodSkin)
        {
            PersistenceManager.SetInt32(SELECTED_FISHING_ROD_SKIN_KEY, (int)fishingRodSkin);
        }

        /// <summary>
        /// Reports whether any non-default skin is unlocked, checking hook, main character and
        /// fishing rod skins in that order and returning on the first hit. Normal is skipped in
        /// each loop because the Is...Unlocked methods always return true for it, which would make
        /// the answer always true.
        /// </summary>
        public static bool IsAnyItemFromAnySlotUnlocked()
        {
            foreach (HookSkins hookSkin in Enum.GetValues(typeof(HookSkins)))
            {
                if(hookSkin != HookSkins.Normal && IsHookSkinUnlocked(hookSkin))
                {
                    return true;
                }
            }
            foreach (MainCharacterSkins mainCharacterSkin in Enum.GetValues(typeof(MainCharacterSkins)))
            {
                if (mainCharacterSkin != MainCharacterSkins.Normal &&IsMainCharacterSkinUnlocked(mainCharacterSkin))
                {
                    return true;
                }
            }
            foreach (FishingRodSkins fishingRodSkin in Enum.GetValues(typeof(FishingRodSkins)))
            {
                if (fishingRodSkin != FishingRodSkins.Normal && IsFishingRodSkinUnlocked(fishingRodSkin))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Normal is always unlocked; other skins need a stored 1 and are locked by default.
        /// </summary>
        public static bool IsMainCharacterSkinUnlocked(MainCharacterSkins skin)
        {
            if(skin == MainCharacterSkins.Normal)
            {
                return true;
            }

            string key = GetIsMainCharacterSkinUnlockedKey(skin);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsMainCharacterSkinUnlocked(MainCharacterSkins skin, bool unlocked)
        {
            string key = GetIsMainCharacterSkinUnlockedKey(skin);
            PersistenceManager.SetInt32(key, !unlocked ? 0 : 1);
        }

        /// <summary>
        /// Visualized defaults to 1, so a skin with no stored entry counts as already seen; it
        /// reads as unseen only after SetIsMainCharacterSkinVisualized(skin, false) stores 0.
        /// </summary>
        public static bool IsMainCharacterSkinVisualized(MainCharacterSkins skin)
        {
            if (skin == MainCharacterSkins.Normal)
            {
                return true;
            }

            string key = GetIsMainCharacterSkinVisualizedKey(skin);
            return PersistenceManager.GetInt32(key, 1) == 1;
        }

        public static void SetIsMainCharacterSkinVisualized(MainCharacterSkins skin, bool visualized)
        {
            string key = GetIsMainCharacterSkinVisualizedKey(skin);
            PersistenceManager.SetInt32(key, !visualized ? 0 : 1);
        }

        /// <summary>
        /// The hook and fishing rod skin methods below follow the same rules: Normal is always
        /// unlocked and visualized, and other skins are locked but visualized by default.
        /// </summary>
        public static bool IsHookSkinUnlocked(HookSkins skin)
        {
            if (skin == HookSkins.Normal)
            {
                return true;
            }

            string key = GetIsHookSkinUnlockedKey(skin);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsHookSkinUnlocked(HookSkins skin, bool unlocked)
        {
            string key = GetIsHookSkinUnlockedKey(skin);
            PersistenceManager.SetInt32(key, !unlocked ? 0 : 1);
        }

        public static bool IsHookSkinVisualized(HookSkins skin)
        {
            if (skin == HookSkins.Normal)
            {
                return true;
            }

            string key = GetIsHookSkinVisualizedKey(skin);
            return PersistenceManager.GetInt32(key, 1) == 1;
        }

        public static void SetIsHookSkinVisualized(HookSkins skin, bool visualized)
        {
            string key = GetIsHookSkinVisualizedKey(skin);
            PersistenceManager.SetInt32(key, !visualized ? 0 : 1);
        }

        public static bool IsFishingRodSkinUnlocked(FishingRodSkins skin)
        {
            if (skin == FishingRodSkins.Normal)
            {
                return true;
            }

            string key = GetIsFishingRodSkinUnlockedKey(skin);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetIsFishingRodSkinUnlocked(FishingRodSkins skin, bool unlocked)
        {
            string key = GetIsFishingRodSkinUnlockedKey(skin);
            PersistenceManager.SetInt32(key, !unlocked ? 0 : 1);
        }

        public static bool IsFishingRodSkinVisualized(FishingRodSkins skin)
        {
            if (skin == FishingRodSkins.Normal)
            {
                return true;
            }

            string key = GetIsFishingRodSkinVisualizedKey(skin);
            return PersistenceManager.GetInt32(key, 1) == 1;
        }

        public static void SetIsFishingRodSkinVisualized(FishingRodSkins skin, bool visualized)
        {
            string key = GetIsFishingRodSkinVisualizedKey(skin);
            PersistenceManager.SetInt32(key, !visualized ? 0 : 1);
        }

        /// <summary>
        /// Volumes default to 1.0 when never saved, and the setters store the given value without
        /// clamping it.
        /// </summary>
        public static float GetSoundEffectVolume()
        {
            return PersistenceManager.GetFloat(SOUND_EFFECT_VOLUME_KEY, 1.0f);
        }

        public static void SetSoundEffectVolume(float volume)
        {
            PersistenceManager.SetFloat(SOUND_EFFECT_VOLUME_KEY, volume);
        }

        public static float GetMusicVolume()
        {
            return PersistenceManager.GetFloat(MUSIC_VOLUME_KEY, 1.0f);
        }

        public static void SetMusicVolume(float volume)
        {
            PersistenceManager.SetFloat(MUSIC_VOLUME_KEY, volume);
        }

        /// <summary>
        /// Per-world flag that stays false until it is set for that world number.
        /// </summary>
        public static bool DisplayedDialogForLevelSelect(int worldNumber)
        {
            string key = GetDisplayedDialogForLevelSelectKey(worldNumber);
            return PersistenceManager.GetInt32(key, 0) == 1;
        }

        public static void SetDisplayedDialogForLevelSelect(int worldNumber, bool displayed)
        {
            string key = GetDisplayedDialogForLevelSelectKey(worldNumber);
            PersistenceManager.SetInt32(key, !displayed ? 0 : 1);
        }

        /// <summary>
        /// Achievement counters default to 0 and the setters overwrite the stored total, so
        /// incrementing is the caller's job: read, add, then set.
        /// </summary>
        public static int GetNumberOfHookPulls()
        {
            return PersistenceManager.GetInt32(ACHIEVEMENT_HOOK_PULL_CURRENT_QUANTITY_KEY, 0);
        }

        public static void SetNumberOfHookPulls(int number)
        {
            PersistenceManager.SetInt32(ACHIEVEMENT_HOOK_PULL_CURRENT_QUANTITY_KEY, number);
        }

        public static int GetNumberOfHatchTravels()
        {
            return PersistenceManager.GetInt32(ACHIEVEMENT_HATCH_TRAVEL_CURRENT_QUANTITY_KEY, 0);
        }

        public static void SetNumberOfHatchTravels(int number)
        {
            PersistenceManager.SetInt32(ACHIEVEMENT_HATCH_TRAVEL_CURRENT_QUANTITY_KEY, number);
        }

        public static int GetNumberOfTrapKills()
        {
            return PersistenceManager.GetInt32(ACHIEVEMENT_TRAP_KILL_QUANTITY_KEY, 0);
        }

        public static void SetNumberOfTrapKills(int number)
        {
            PersistenceManager.SetInt32(ACHIEVEMENT_TRAP_KILL_QUANTITY_KEY, number);
        }

        /// <summary>
        /// Counted per campaign and enemy pair; a pair that was never set reads as 0.
        /// </summary>
        public static int GetNumberOfKilledEnemiesInCampaign(int campaignId, int enemyId)
        {
            string key = GetNumberOfKilledEnemiesInCampaignKey(campaignId, enemyId);
            return PersistenceManager.GetInt32(key, 0);
        }

        public static void SetNumberOfKilledEnemiesInCampaign(int campaignId, int enemyId, int number)
        {
            string key = GetNumberOfKilledEnemiesInCampaignKey(campaignId, enemyId);
            PersistenceManager.SetInt32(key, number);
        }

		/// <summary>
		/// Splits the stored text on commas, with RemoveEmptyEntries so an empty or missing entry
		/// yields an empty array rather than one blank name. Each name is mapped back through
		/// LevelNameManager and names that map to null are dropped, so "A,B" where only A is a
		/// known scene returns one identification.
		/// </summary>
		public static LevelIdentification[] GetLevelsFinishedUnharmed()
		{
			string idsText = PersistenceManager.GetString(ACHIEVEMENT_FINISHED_UNHARMED_KEY, String.Empty);
			string[] idsTextSplitted = idsText.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
			List<LevelIdentification> levelIdentifications = new List<LevelIdentification>();
			foreach (string idText in idsTextSplitted)
			{
				LevelIdentification levelIdentification = LevelNameManager.GetLevelIdentificationFromSceneName(idText);
				if(levelIdentification!=null)
				{
					levelIdentifications.Add(levelIdentification);
				}
			}
			return levelIdentifications.ToArray();
		}

		/// <summary>
		/// Joins the scene names with commas, adding one after every element but the last: three
		/// levels give "s1,s2,s3", and an empty array stores an empty string, which the getter
		/// reads as no levels. The whole list is replaced on every call.
		/// </summary>
		public static void SetLevelsFinishedUnharmed(LevelIdentification[] levelIdentifications)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i=0; i<levelIdentifications.Length; i++)
			{
				LevelIdentification levelIdentification = levelIdentifications[i];
				string sceneName = LevelNameManager.GetSceneName(levelIdentification);
				string idText = sceneName;
				if(i<levelIdentifications.Length-1)
				{
					idText += ",";
				}
				stringBuilder.Append(idText);
			}
			PersistenceManager.SetString(ACHIEVEMENT_FINISHED_UNHARMED_KEY, stringBuilder.ToString());
		}

        /// <summary>
        /// Defaults to DPad and is stored as the enum's integer value.
        /// </summary>
        public static TouchMovementControllerTypes GetCurrentTouchMovementControllerType()
        {
            int currentTouchMovementControllerAsInt = PersistenceManager.GetInt32(TOUCH_MOVEMENT_CONTROL_TYPE_KEY, (int)TouchMovementControllerTypes.DPad);
            return (TouchMovementControllerTypes)currentTouchMovementControllerAsInt;
        }

        public static void SetCurrentTouchMovementControllerType(TouchMovementControllerTypes type)
        {
            PersistenceManager.SetInt32(TOUCH_MOVEMENT_CONTROL_TYPE_KEY, (int)type);
        }

        /// <summary>
        /// Only the value 1 is ever written, so once set the flag stays set.
        /// </summary>
        public static void SetHasAlreadySeenIntroCinematic()
        {
            PersistenceManager.SetInt32(ALREADY_SEEN_INTRO_CINEMATIC_KEY, 1);
        }

        public static bool GetHasAlreadySeenIntroCinematic()
        {
            return PersistenceManager.GetInt32(ALREADY_SEEN_INTRO_CINEMATIC_KEY, 0) == 1;
        }

        /// <summary>
        /// Returns an empty string when no version has been saved yet.
        /// </summary>
        public static string GetLastVersionPlayed()
        {
            return PersistenceManager.GetString(LAST_VERSION_PLAYED_KEY, String.Empty);
        }

        public static void SetLastVersionPlayed(string version)
        {
            PersistenceManager.SetString(LAST_VERSION_PLAYED_KEY, version);
        }
	}
}
