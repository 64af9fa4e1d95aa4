/*
 * Wraps one tk2d sprite as an IColorContainer, so colour effects can tint it and give its colour
 * back.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.tk2d
{
    /// <summary>
    /// Exposes a tk2d sprite's colour through IColorContainer.
    /// </summary>
    public class SpriteColorContainer : IColorContainer
    {
        private tk2dBaseSprite mSprite;

        public SpriteColorContainer(tk2dBaseSprite sprite)
        {
            mSprite = sprite;
        }

        public Color Color
        {
            get
            {
                // Reads the sprite's live colour each time; no copy is held here.
                return mSprite.color;
            }
            set
            {
                mSprite.color = value;
            }
        }
    }
}
