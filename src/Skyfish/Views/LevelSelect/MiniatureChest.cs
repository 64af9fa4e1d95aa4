/*
 * Shows a small chest as opened or closed, depending on whether the skin it stands for is already
 * unlocked in the save data. A chest stands for at most one item: the first of the three skin
 * fields not left at its enum default, checked in the order character, fishing rod, hook. The
 * check runs only in Awake, so if a skin is unlocked while the chest exists, its sprite does not
 * change.
 */
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class MiniatureChest : MonoBehaviour
    {
        #region Design Parameters
        [SerializeField] private Sprite _openedSprite;
        
        [SerializeField] private Sprite _closedSprite;
        
        [Header("Deixar em Default se não for o item a ser desbloqueado!")]
        [SerializeField] private MainCharacterSkins _mainCharacterSkin;
        
        [Header("Deixar em Default se não for o item a ser desbloqueado!")]
        [SerializeField] private FishingRodSkins _fishingRodSkin;
        
        [Header("Deixar em Default se não for o item a ser desbloqueado!")]
        [SerializeField] private HookSkins _hookSkin;
        #endregion
        
        private void Awake()
        {
            object itemToUnlock = GetItemToUnlock();
            
            bool isOpened = false;
            
            if (itemToUnlock is MainCharacterSkins)
            {
                MainCharacterSkins mainCharacterSkin = (MainCharacterSkins)itemToUnlock;
                
                isOpened = SaveManager.IsMainCharacterSkinUnlocked(mainCharacterSkin);
            }
            else if (itemToUnlock is FishingRodSkins)
            {
                FishingRodSkins fishingRodSkin = (FishingRodSkins)itemToUnlock;
                
                isOpened = SaveManager.IsFishingRodSkinUnlocked(fishingRodSkin);
            }
            else if (itemToUnlock is HookSkins)
            {
                HookSkins hookSkin = (HookSkins)itemToUnlock;
                
                isOpened = SaveManager.IsHookSkinUnlocked(hookSkin);
            }
            
            GetComponent<SpriteRenderer>().sprite = isOpened ? _openedSprite : _closedSprite;
        }
        
        /// <summary>
        /// Returns the chosen skin boxed as an object so Awake can type-test it. With all three
        /// fields at their defaults it returns null, which matches none of the tests and leaves the
        /// chest closed.
        /// </summary>
        private object GetItemToUnlock()
        {
            if (_mainCharacterSkin != default(MainCharacterSkins))
            {
                return _mainCharacterSkin;
            }
            
            if (_fishingRodSkin != default(FishingRodSkins))
            {
                return _fishingRodSkin;
            }
            
            if (_hookSkin != default(HookSkins))
            {
                return _hookSkin;
            }
            
            return null;
        }
    }
}
