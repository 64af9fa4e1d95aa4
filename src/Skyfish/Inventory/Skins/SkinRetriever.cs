/*
 * Builds a Resources path for a skin enum value and loads the matching skin asset. The path is
 * "Skins/", then the category folder, then the enum value's name with "Skin" appended.
 */
using peldador.Skyfish.Inventory.Skins.FishingRod;
using peldador.Skyfish.Inventory.Skins.Hook;
using peldador.Skyfish.Inventory.Skins.MainCharacter;
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins
{
    public static class SkinRetriever
    {
        private const string SKINS_FOLDER = "Skins";
        private const string MAIN_CHARACTER_SKINS_FOLDER = "MainCharacter";
        private const string HOOK_SKINS_FOLDER = "Hook";
        private const string FISHING_ROD_FOLDER = "FishingRod";
        private const string SKIN_SUFFIX = "Skin";

        private static string GetSkinsFolderPart()
        {
            return SKINS_FOLDER + '/';
        }

        public static MainCharacterSkin GetMainCharacterSkin(MainCharacterSkins mainCharacterSkin)
        {
            // For MainCharacterSkins.Armor this loads "Skins/MainCharacter/ArmorSkin".
            // Resources.Load returns null when no asset of that type exists at the path, so every
            // enum value needs an asset with exactly this name.
            return Resources.Load<MainCharacterSkin>(GetSkinsFolderPart() + MAIN_CHARACTER_SKINS_FOLDER + '/' + mainCharacterSkin + SKIN_SUFFIX);
        }

        public static HookSkin GetHookSkin(HookSkins hookSkin)
        {
            return Resources.Load<HookSkin>(GetSkinsFolderPart() + HOOK_SKINS_FOLDER + '/' + hookSkin + SKIN_SUFFIX);
        }

        public static FishingRodSkin GetFishingRodSkin(FishingRodSkins fishingRodSkin)
        {
            return Resources.Load<FishingRodSkin>(GetSkinsFolderPart() + FISHING_ROD_FOLDER + '/' + fishingRodSkin + SKIN_SUFFIX);
        }
    }
}
