/*
 * Applies the selected fishing rod skin. The idle sprite goes straight onto the indicator
 * renderer, while the attack sprites are only stored in LeftSprite and RightSprite for other code
 * to read.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins.FishingRod
{
    public class FishingRodSkinReceiver : BaseSkinReceiver<FishingRodSkin>
    {
        [SerializeField]
        private SpriteRenderer _indicatorSpriteRenderer;

        protected override FishingRodSkin GetSkin()
        {
            return SkinRetriever.GetFishingRodSkin(InventoryManager.Datasource.SelectedFishingRodSkin);
        }

        protected override void ApplySkin(FishingRodSkin skin)
        {
            _indicatorSpriteRenderer.sprite = skin.IdleSprite;
            LeftSprite = skin.AttackingLeftSprite;
            RightSprite = skin.AttackingRightSprite;
        }

        /// <summary>
        /// Null until the first ApplySkin, which BaseSkinReceiver runs in Awake.
        /// </summary>
        public Sprite LeftSprite { get; private set; }

        public Sprite RightSprite { get; private set; }
    }
}
