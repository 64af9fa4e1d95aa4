/*
 * Shows the selected hook skin on one sprite renderer. On first use it fetches from SkinRetriever
 * the skin for every HookSkins value and stores them in a dictionary; later applications read the
 * selected entry from there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins.Hook
{
    public class HookSkinReceiver : BaseSkinReceiver<HookSkin>
    {
        [SerializeField]
        private SpriteRenderer _hookSprite;

        private Dictionary<HookSkins, HookSkin> mSkinsBuffer;

        protected override void ApplySkin(HookSkin skin)
        {
            _hookSprite.sprite = skin.MainSprite;
        }

        protected override HookSkin GetSkin()
        {
            TryBufferSkins();
            return mSkinsBuffer[InventoryManager.Datasource.SelectedHookSkin];
        }

        /// <summary>
        /// Does nothing once the dictionary exists, so each component fetches the skins only once.
        /// </summary>
        public void TryBufferSkins()
        {
            if (mSkinsBuffer == null)
            {
                mSkinsBuffer = new Dictionary<HookSkins, HookSkin>();

                foreach (HookSkins skin in System.Enum.GetValues(typeof(HookSkins)))
                {
                    mSkinsBuffer[skin] = SkinRetriever.GetHookSkin(skin);
                }
            }
        }
    }
}
