/*
 * Holds the effects of one slice of a layer and picks which of them plays on each add or removal.
 * A slice with exactly two LayerSliceEffect components is treated as having one movement effect
 * and one fade effect, and any other slice uses its single effect. LayerManager orders slices by
 * InsertionOrder and drives them through Init and UpdateSlice.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
	public class LayerSlice : MonoBehaviour
	{
		public int InsertionOrder = 1;

		private LayerSliceEffect mEffect;
		private LayerSliceEffect mFadeEffect;
		private LayerSliceEffect mMovementEffect;

		private LayerSliceEffect mEffectiveEffect;

		private void Awake()
		{
			var components = GetComponents<LayerSliceEffect>();
			// With any other count, GetComponent picks a single effect, or none when the slice has
			// no effect.
			if (components.Length == 2)
			{
				mMovementEffect = GetComponent<LayerSliceEffectMovement>();
				mFadeEffect = GetComponent<BaseLayerSliceEffectFade>();
			}
			else
			{
				mEffect = GetComponent<LayerSliceEffect>();
			}
		}

		public void Reset()
		{
			if (mEffect != null)
			{
				mEffect.Reset();
			}
            if (mMovementEffect != null)
            {
                mMovementEffect.Reset();
            }

            if (mFadeEffect != null)
			{
				mFadeEffect.Reset();
			}
		}

        /// <summary>
        /// With two effects, adding plays movement, adding while unstacking plays fade, removing
        /// plays fade, and removing while unstacking plays movement.
        /// </summary>
        public void Init(bool removing, bool unstacking)
        {
            if (mEffect != null)
            {
                mEffectiveEffect = mEffect;
                mEffect.Init(removing);
            }
            else if (mMovementEffect != null && mFadeEffect != null)
            {
                if (removing)
                {
                    if (unstacking)
                    {
                        mEffectiveEffect = mMovementEffect;
                        mMovementEffect.Init(removing);
                    }
                    else
                    {
                        mEffectiveEffect = mFadeEffect;
                        mFadeEffect.Init(removing);
                    }
                }
                else
                {
                    if (unstacking)
                    {
						mEffectiveEffect = mFadeEffect;
						mFadeEffect.Init(removing);
                    }
                    else
                    {
						mEffectiveEffect = mMovementEffect;
						mMovementEffect.Init(removing);
                    }
                }
            }
        }

		public bool UpdateSlice(float deltaTime)
		{
			// A slice with no effect finishes on its first update.
			if (mEffectiveEffect == null)
			{
				return true;
			}

			return mEffectiveEffect.UpdateEffect(deltaTime);
		}

		public void OnLayerPositionSet()
		{
			if (mEffect != null)
			{
				mEffect.OnLayerPositionSet();
			}
			else if (mMovementEffect != null && mFadeEffect != null)
			{
				mMovementEffect.OnLayerPositionSet();
				mFadeEffect.OnLayerPositionSet();
			}
		}
	}
}
