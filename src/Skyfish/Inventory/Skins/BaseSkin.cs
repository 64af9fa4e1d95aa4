/*
 * Base for skin assets, giving each skin an inspector-set sprite that is read through ChestSprite.
 */
using UnityEngine;

namespace peldador.Skyfish.Inventory.Skins
{
    public abstract class BaseSkin : ScriptableObject
    {
        [SerializeField]
        private Sprite _chestSprite;

        public Sprite ChestSprite
        {
            get { return _chestSprite; }
        }
    }
}
