using System;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.tk2d
{
    /// <summary>
    /// Touch effect that tints the sprites and texts it collects while the touchable is pressed and
    /// gives them back the colours they had when the touch began.
    /// </summary>
    public abstract class AbstractColorEffect : ITouchableEffects
    {
        private IColorContainer[] mSpriteContainers;
        private IColorContainer[] mTextContainers;
        private Color[] mInitialSpriteColors;
        private Color[] mInitialTextColors;

        protected abstract IColorContainer[] GetSpriteContainers();

        protected abstract IColorContainer[] GetTextContainers();

        protected abstract Color GetFinalSpriteColor(Color initialColor);

        protected abstract Color GetFinalTextColor(Color initialColor);

        public override void OnTouchBegan()
        {
            // Containers are collected on each touch, so children added since are tinted too.
            mSpriteContainers = GetSpriteContainers();
            mTextContainers = GetTextContainers();
            mInitialSpriteColors = Tint(mSpriteContainers, GetFinalSpriteColor);
            mInitialTextColors = Tint(mTextContainers, GetFinalTextColor);
        }

        public override void OnTouchEnded()
        {
            // An end with no touch before it has nothing to give back.
            if (mSpriteContainers != null)
            {
                Restore(mSpriteContainers, mInitialSpriteColors);
                Restore(mTextContainers, mInitialTextColors);
                mSpriteContainers = null;
                mTextContainers = null;
            }
        }

        private static Color[] Tint(IColorContainer[] containers, Func<Color, Color> getFinalColor)
        {
            Color[] initialColors = new Color[containers.Length];
            for (int i = 0; i < containers.Length; i++)
            {
                initialColors[i] = containers[i].Color;
                containers[i].Color = getFinalColor(initialColors[i]);
            }
            return initialColors;
        }

        private static void Restore(IColorContainer[] containers, Color[] colors)
        {
            for (int i = 0; i < containers.Length; i++)
            {
                containers[i].Color = colors[i];
            }
        }
    }
}
