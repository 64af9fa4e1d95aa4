/*
 * Serves the equipped-skin selections straight from SaveManager through one lazily created
 * instance. Nothing is cached here, so each get reads the saved value and each set writes it at
 * once.
 */
namespace peldador.Skyfish.Inventory
{
    public class SavedInventory : IInventoryDatasource
    {
        private static SavedInventory _sInstance;

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private SavedInventory()
        {
        }

        public static SavedInventory Instance
        {
            get
            {
                // Created on first access and kept for all later calls.
                if (_sInstance == null)
                    _sInstance = new SavedInventory();
                return _sInstance;
            }
        }

        #region IInventoryDatasource implementation

        /// <summary>
        /// Setting a value here does not raise InventoryManager.EquipChanged; SaveChanges does
        /// that.
        /// </summary>
        public FishingRodSkins SelectedFishingRodSkin
        {
            get
            {
                return SaveManager.GetSelectedFishingRodSkin();
            }

            set
            {
                SaveManager.SetSelectedFishingRodSkin(value);
            }
        }

        public HookSkins SelectedHookSkin
        {
            get
            {
                return SaveManager.GetSelectedHookSkin();
            }

            set
            {
                SaveManager.SetSelectedHookSkin(value);
            }
        }

        public MainCharacterSkins SelectedMainCharacterSkin
        {
            get
            {
                return SaveManager.GetSelectedMainCharacterSkin();
            }

            set
            {
                SaveManager.SetSelectedMainCharacterSkin(value);
            }
        }
        #endregion
    }
}
