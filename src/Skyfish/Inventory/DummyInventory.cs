/*
 * Holds the three equipped-skin selections in the fields of a ScriptableObject asset, which is
 * loaded on demand from a Resources asset named after the type. Reads and writes touch only that
 * loaded asset and never SaveManager, unlike SavedInventory.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory
{
    public class DummyInventory : ScriptableObject, IInventoryDatasource
    {
        private static DummyInventory _sInstance;
        /// <summary>
        /// These inspector values are the selections until a setter changes them.
        /// </summary>
        [SerializeField]
        private MainCharacterSkins _currentMainCharacterSkin;
        [SerializeField]
        private HookSkins _currentHookSkin;
        [SerializeField]
        private FishingRodSkins _currentFishingRodSkin;

        public static DummyInventory Instance
        {
            get
            {
                // If no such asset is found, Resources.Load returns null, so Instance returns null
                // and the load is tried again on the next access.
                if (_sInstance == null)
                    _sInstance = Resources.Load<DummyInventory>(
                        typeof(DummyInventory).Name);
                return _sInstance;
            }
        }

        #region IInventoryDatasource implementation
        public MainCharacterSkins SelectedMainCharacterSkin
        {
            get
            {
                return _currentMainCharacterSkin;
            }

            set
            {
                _currentMainCharacterSkin = value;
            }
        }

        public HookSkins SelectedHookSkin
        {
            get
            {
                return _currentHookSkin;
            }

            set
            {
                _currentHookSkin = value;
            }
        }

        public FishingRodSkins SelectedFishingRodSkin
        {
            get
            {
                return _currentFishingRodSkin;
            }

            set
            {
                _currentFishingRodSkin = value;
            }
        }
        #endregion
    }
}
