/*
 * Fades a set of color containers in or out as a layer slice effect. A subclass supplies the
 * containers. CustomInit captures their current colors and builds start and end colors: alpha runs
 * from zero up to the captured alpha when adding, or from the captured alpha down to zero when
 * removing. CustomUpdate then advances the elapsed time and lerps every container between those
 * colors. CustomInit must run before CustomUpdate or Reset, since both read the arrays it fills.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public abstract class BaseLayerSliceEffectFade : LayerSliceEffect
    {
        private float mElapsedTime;
        private IColorContainer[] mColorContainers;
        private Color[] mInitialColors;
        private Color[] mFinalColors;
        private Color[] mOriginalInitialColors;
        private Color[] mOriginalFinalColors;

        [SerializeField]
        private float _time;

#region abstract methods
        protected abstract IColorContainer[] GetColorContainers();
#endregion

        protected override void CustomInit(bool removing)
        {
            mColorContainers = GetColorContainers();

            mInitialColors = new Color[mColorContainers.Length];
            mFinalColors = new Color[mColorContainers.Length];
            mOriginalInitialColors = new Color[mColorContainers.Length];
            mOriginalFinalColors = new Color[mColorContainers.Length];

            for (var i = 0; i < mColorContainers.Length; i++)
            {
                mOriginalInitialColors[i] = new Color(mColorContainers[i].Color.r, 
                    mColorContainers[i].Color.g,
                    mColorContainers[i].Color.b,
                    mColorContainers[i].Color.a);
                
				mOriginalFinalColors[i] = new Color(mColorContainers[i].Color.r, 
					mColorContainers[i].Color.g,
					mColorContainers[i].Color.b,
					mColorContainers[i].Color.a);
			}

            mElapsedTime = 0;

            // This is 1 when removing and 0 when adding. For example, a captured alpha of 0.8
            // gives a start of 0.8 and an end of 0 on removal, and a start of 0 and an end of 0.8
            // on add.
            var multiplierAlpha = (removing ? (1) : (0));

            for (int i = 0; i < mColorContainers.Length; i++)
            {
                mInitialColors[i] = new Color(mOriginalInitialColors[i].r, 
					mOriginalInitialColors[i].g, 
					mOriginalInitialColors[i].b, 
					mOriginalInitialColors[i].a * multiplierAlpha);
				mFinalColors[i] = new Color(mOriginalFinalColors[i].r, 
					mOriginalFinalColors[i].g, 
					mOriginalFinalColors[i].b, 
					mOriginalFinalColors[i].a * (1f - multiplierAlpha));
            }

			SetColors (0);
        }

        /// <summary>
        /// Restores the colors captured at the last CustomInit, including their full alpha.
        /// </summary>
        public override void Reset()
        {
            for (var i = 0; i < mColorContainers.Length; i++)
            {
                mColorContainers[i].Color = mOriginalInitialColors[i];
            }
        }

        protected override bool CustomUpdate(float deltaTime)
        {
            mElapsedTime += deltaTime;

            // With a _time of 0 the first update finishes at once, so the division below never
            // gets a zero divisor.
            if (mElapsedTime >= _time)
            {
                SetColors(1);
                return true;
            }
            else
            {
                // For example, a _time of 0.5 with 0.2 s elapsed gives 0.4.
                var currentNormalizedValue = mElapsedTime / _time;

                SetColors(currentNormalizedValue);
                return false;
            }
        }

        private void SetColors(float normalizedElapsedTime)
        {
            for (int i = 0; i < mColorContainers.Length; i++)
            {
                mColorContainers[i].Color = Color.Lerp(mInitialColors[i], mFinalColors[i], normalizedElapsedTime);
            }
        }
    }
}
