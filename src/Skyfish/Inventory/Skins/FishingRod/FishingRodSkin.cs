/*
 * Skin asset for the fishing rod, adding an idle sprite and left and right attack sprites to
 * BaseSkin's chest sprite; all are set in the inspector and are read-only in code.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins.FishingRod
{
    public class FishingRodSkin : BaseSkin
    {
        [SerializeField]
        private Sprite _attackingLeftSprite;
        [SerializeField]
        private Sprite _attackingRightSprite;
        [SerializeField]
        private Sprite _idleSprite;

        public Sprite AttackingLeftSprite
        {
            get { return _attackingLeftSprite; }
        }

        public Sprite AttackingRightSprite
        {
            get { return _attackingRightSprite; }
        }

        public Sprite IdleSprite
        {
            get { return _idleSprite; }
        }
    }
}
