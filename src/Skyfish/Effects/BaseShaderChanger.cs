/*
 * Base for components that request one shader effect on their sprites through a shared
 * ShaderEffectCentral. Start finds a central with GetComponentInAllLevels and adds one to this
 * GameObject if none is found. It then builds the subclass's effect once. Apply queues that effect
 * unless it is already current, and Restore dequeues it by type.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Effects
{
    public abstract class BaseShaderChanger : MonoBehaviour
    {
        #region Properties Declarations

        private ShaderEffectCentral mShaderEffectCentral;

        private ShaderEffect mShaderEffect;

        public abstract ShaderEffect CreateShaderEffect();

        #endregion

        #region Unity Methods

        protected virtual void Start()
        {
            mShaderEffectCentral = this.GetComponentInAllLevels<ShaderEffectCentral>();

            if(mShaderEffectCentral == null)
            {
                mShaderEffectCentral = this.gameObject.AddComponent<ShaderEffectCentral>();
            }

            mShaderEffect = CreateShaderEffect();
        }
        
        #endregion

        #region Methods

        public void Apply()
        {
            bool shouldApplyEffect = !mShaderEffect.Equals(mShaderEffectCentral.CurrentShaderEffect);

            if (shouldApplyEffect)
            {
                mShaderEffectCentral.Enqueue(mShaderEffect);
            }
        }

        /// <summary>
        /// Removes by type, so it also clears an effect of the same type requested by another
        /// changer on the same central.
        /// </summary>
        public void Restore()
        {
            mShaderEffectCentral.Dequeue(mShaderEffect.GetType());
        }
        
        #endregion
    }
}
