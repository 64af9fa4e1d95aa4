/*
 * Swaps a tk2d sprite to the selected sprite name when a touch begins, and back to the deselected
 * name when it ends.
 */
using peldador.Utils.LayerSystem;
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d.TouchEffects
{
    /// <summary>
    /// Effect that switches a tk2d sprite between a selected and a deselected sprite when touched
    /// </summary>
    public class tk2dChangeSpriteEffect : ITouchableEffects
    {
        /// <summary>
        /// Must be assigned in the inspector, because SetSprite is called on it directly.
        /// </summary>
        [SerializeField]
        private tk2dBaseSprite _sprite;

        [SerializeField]
        private string _deselectedSpriteName;

        [SerializeField]
        private string _selectedSpriteName;

        private void SetSprite(string spriteName)
        {
            _sprite.SetSprite(spriteName);
        }

        public override void OnTouchBegan()
        {
            SetSprite(_selectedSpriteName);
        }

        public override void OnTouchEnded()
        {
            SetSprite(_deselectedSpriteName);
        }

        public override bool GetMouseOverSensitive()
        {
            return true;
        }
    }
}
