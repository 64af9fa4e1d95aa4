/*
 * Gives one shared CategoryItemDataRetriever per skin kind, each built once in the static
 * constructor with a fixed category name, so callers can get names and keys from an enum value
 * alone.
 */
namespace peldador.Skyfish.Inventory
{
    public static class ItemMetadataRetriever
    {
        /// <summary>
        /// Character skins use Outfit, so an item Red gets the title key RED_OUTFIT_TITLE and the
        /// icon RedOutfitIcon.
        /// </summary>
        private const string MAIN_CHARACTER_SKINS_CATEGORY_NAME = "Outfit";
        /// <summary>
        /// The underscore is dropped only in icon names: RedFishingRodIcon, but FISHING_ROD_TITLE
        /// for the category key.
        /// </summary>
        private const string FISHING_ROD_SKINS_CATEGORY_NAME = "Fishing_Rod";
        /// <summary>
        /// Gives keys such as RED_HOOK_DESCRIPTION and the category key HOOK_TITLE.
        /// </summary>
        private const string HOOK_SKINS_CATEGORY_NAME = "Hook";

        private static CategoryItemDataRetriever<MainCharacterSkins> _sMainCharacterSkinsItemDataRetriever;
        private static CategoryItemDataRetriever<FishingRodSkins> _sFishingRodSkinsItemDataRetriever;
        private static CategoryItemDataRetriever<HookSkins> _sHookSkinsItemDataRetriever;

        static ItemMetadataRetriever()
        {
            _sMainCharacterSkinsItemDataRetriever = new CategoryItemDataRetriever<MainCharacterSkins>(
                    MAIN_CHARACTER_SKINS_CATEGORY_NAME);

            _sFishingRodSkinsItemDataRetriever = new CategoryItemDataRetriever<FishingRodSkins>(
                    FISHING_ROD_SKINS_CATEGORY_NAME);

            _sHookSkinsItemDataRetriever =
                    new CategoryItemDataRetriever<HookSkins>(HOOK_SKINS_CATEGORY_NAME);
        }

        public static CategoryItemDataRetriever<MainCharacterSkins> MainCharacterSkinsItemDataRetriever
        {
            get
            {
                return _sMainCharacterSkinsItemDataRetriever;
            }
        }

        public static CategoryItemDataRetriever<FishingRodSkins> FishingRodSkinsItemDataRetriever
        {
            get
            {
                return _sFishingRodSkinsItemDataRetriever;
            }
        }

        public static CategoryItemDataRetriever<HookSkins> HookSkinsItemDataRetriever
        {
            get
            {
                return _sHookSkinsItemDataRetriever;
            }
        }
    }
}
