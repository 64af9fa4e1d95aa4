/*
 * Counts skin unlocks and reports achievements as they happen. For each skin enum, Initialize
 * counts every value except Default as unlockable and tallies those that SaveManager already marks
 * unlocked. Each Unlock method saves a new unlock and marks the skin not yet visualized. It then
 * updates the overall tally through UnlockItem and, when its kind's tally equals that kind's
 * total, reports the kind's achievement. The Unlock methods rely on Initialize having run first,
 * since the totals start at 0 until then.
 */
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Utils;
using System;
using UnityEngine;

namespace peldador.Skyfish.Inventory
{
    public static class ItemUnlockCentral
    {

        /// <summary>
        /// Sum of the three per-kind totals; UnlockItem halves it for the halfway achievement.
        /// </summary>
        private static int sTotalNumberOfItemsToUnlock;

        private static int sNumberOfMainCharacterSkinsToUnlock;
        private static int sNumberOfFishingRodSkinsToUnlock;
        private static int sNumberOfHookSkinsToUnlock;

        private static int sNumberOfUnlockedItems;

        private static int sNumberOfUnlockedMainCharacterSkins;
        private static int sNumberOfUnlockedFishingRodSkins;
        private static int sNumberOfUnlockedHookSkins;

        public static void Initialize()
        {
            sTotalNumberOfItemsToUnlock = 0;

            // Default values are left out of both the totals and the already-unlocked tallies.
            var mainCharacterSkins = Enum.GetValues(typeof(MainCharacterSkins)).Cast<MainCharacterSkins>()
                .Where(skin => skin != MainCharacterSkins.Default).ToArray();
            var fishingRodSkins = Enum.GetValues(typeof(FishingRodSkins)).Cast<FishingRodSkins>()
                .Where(skin => skin != FishingRodSkins.Default).ToArray();
            var hookSkins = Enum.GetValues(typeof(HookSkins)).Cast<HookSkins>()
                .Where(skin => skin != HookSkins.Default).ToArray();
            sNumberOfMainCharacterSkinsToUnlock = mainCharacterSkins.Length;
            sNumberOfFishingRodSkinsToUnlock = fishingRodSkins.Length;
            sNumberOfHookSkinsToUnlock = hookSkins.Length;
            sTotalNumberOfItemsToUnlock = sNumberOfMainCharacterSkinsToUnlock + sNumberOfFishingRodSkinsToUnlock + sNumberOfHookSkinsToUnlock;

            sNumberOfUnlockedItems = 0;

            foreach (MainCharacterSkins mainCharacterSkin in mainCharacterSkins)
            {
                if (SaveManager.IsMainCharacterSkinUnlocked(mainCharacterSkin))
                {
                    sNumberOfUnlockedMainCharacterSkins++;
                    sNumberOfUnlockedItems++;
                }
            }

            foreach (FishingRodSkins fishingRodSkin in fishingRodSkins)
            {
                if (SaveManager.IsFishingRodSkinUnlocked(fishingRodSkin))
                {
                    sNumberOfUnlockedFishingRodSkins++;
                    sNumberOfUnlockedItems++;
                }
            }

            foreach (HookSkins hookSkin in hookSkins)
            {
                if (SaveManager.IsHookSkinUnlocked(hookSkin))
                {
                    sNumberOfUnlockedHookSkins++;
                    sNumberOfUnlockedItems++;
                }
            }
        }

        /// <summary>
        /// Returns true only for a new unlock; an already unlocked skin changes nothing and reports
        /// no achievement.
        /// </summary>
        public static bool UnlockMainCharacterSkin(MainCharacterSkins mainCharacterSkin)
        {
            if (!SaveManager.IsMainCharacterSkinUnlocked(mainCharacterSkin))
            {
                SaveManager.SetIsMainCharacterSkinUnlocked(mainCharacterSkin, true);

                SaveManager.SetIsMainCharacterSkinVisualized(mainCharacterSkin, false);

                UnlockItem();

                sNumberOfUnlockedMainCharacterSkins++;
                // The test is equality, so it passes at the unlock that brings the count up to the
                // total. Example: with 4 non-Default character skins and 3 already unlocked, this
                // unlock makes 4 and reports Achievement11.
                if (sNumberOfUnlockedMainCharacterSkins == sNumberOfMainCharacterSkinsToUnlock)
                    SocialNetwork.ReportAchievement(Achievements.Achievement11);

                return true;
            }

            return false;
        }

        public static bool UnlockFishingRodSkin(FishingRodSkins fishingRodSkin)
        {
            if (!SaveManager.IsFishingRodSkinUnlocked(fishingRodSkin))
            {
                SaveManager.SetIsFishingRodSkinUnlocked(fishingRodSkin, true);

                SaveManager.SetIsFishingRodSkinVisualized(fishingRodSkin, false);

                UnlockItem();

                sNumberOfUnlockedFishingRodSkins++;
                // Same rule for fishing rods, reporting Achievement09.
                if (sNumberOfUnlockedFishingRodSkins == sNumberOfFishingRodSkinsToUnlock)
                    SocialNetwork.ReportAchievement(Achievements.Achievement09);

                return true;
            }

            return false;
        }

        public static bool UnlockHookSkin(HookSkins hookSkin)
        {
            if (!SaveManager.IsHookSkinUnlocked(hookSkin))
            {
                SaveManager.SetIsHookSkinUnlocked(hookSkin, true);

                SaveManager.SetIsHookSkinVisualized(hookSkin, false);

                UnlockItem();

                sNumberOfUnlockedHookSkins++;
                // Same rule for hooks, reporting Achievement10.
                if (sNumberOfUnlockedHookSkins == sNumberOfHookSkinsToUnlock)
                    SocialNetwork.ReportAchievement(Achievements.Achievement10);

                return true;
            }

            return false;
        }

        private static void UnlockItem()
        {
            // Reported on every new unlock of any kind.
            SocialNetwork.ReportAchievement(Achievements.Achievement07);

            sNumberOfUnlockedItems++;
            // Integer division runs before the floor: a total of 7 gives 7 / 2 = 3. Achievement08
            // is then reported at the third unlocked item and again at each later one, since the
            // test is >=.
            float halfPossibleUnlocks = Mathf.FloorToInt(sTotalNumberOfItemsToUnlock / 2);
            if (sNumberOfUnlockedItems >= halfPossibleUnlocks)
                SocialNetwork.ReportAchievement(Achievements.Achievement08);
        }
    }
}
