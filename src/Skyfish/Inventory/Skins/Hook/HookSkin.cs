/*
 * Skin asset for the hook, adding one main sprite to BaseSkin's chest sprite.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins.Hook
{
    public class HookSkin : BaseSkin
    {
        [SerializeField]
        private Sprite _mainSprite;

        public Sprite MainSprite
        {
            get { return _mainSprite; }
        }
    }
}
