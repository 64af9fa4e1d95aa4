/*
 * Builds sprite names and localization keys for the items of one category from the category string
 * and each item's ToString. The keys are upper-cased, while icon names keep the original case and
 * drop the underscores from the category.
 */
namespace peldador.Skyfish.Inventory
{
    public class CategoryItemDataRetriever<T>
    {
        private const string ICON_SPRITE_NAME_FORMAT = "{0}{1}Icon";
        private const string LOCALIZED_NAME_KEY_FORMAT = "{0}_{1}_TITLE";
        private const string LOCALIZED_DESCRIPTION_KEY_FORMAT = "{0}_{1}_DESCRIPTION";
        private const string CATEGORY_LOCALIZED_NAME_KEY_FORMAT = "{0}_TITLE";

        private string mCategory;

        public CategoryItemDataRetriever(string category)
        {
            // Every method below calls a member on this string, so it must not be null.
            mCategory = category;
        }

        private string GetUppercasedCategory()
        {
            return mCategory.ToUpperInvariant();
        }

        private string GetUppercasedItemValue(T itemValue)
        {
            return itemValue.ToString().ToUpperInvariant();
        }

        public string GetCategoryLocalizedNameKey()
        {
            return string.Format(CATEGORY_LOCALIZED_NAME_KEY_FORMAT, GetUppercasedCategory());
        }

        public string GetIconSpriteName(T itemValue)
        {
            // Example: the category Fishing_Rod and an item whose ToString is Red give
            // RedFishingRodIcon.
            return string.Format(ICON_SPRITE_NAME_FORMAT, itemValue, mCategory.Replace("_", string.Empty));
        }

        public string GetLocalizedNameKey(T itemValue)
        {
            // The same inputs give RED_FISHING_ROD_TITLE; the category keeps its underscore here.
            return string.Format(LOCALIZED_NAME_KEY_FORMAT, GetUppercasedItemValue(itemValue), GetUppercasedCategory());
        }

        public string GetLocalizedDescriptionKey(T itemValue)
        {
            return string.Format(LOCALIZED_DESCRIPTION_KEY_FORMAT, GetUppercasedItemValue(itemValue),
                    GetUppercasedCategory());
        }
    }
}
