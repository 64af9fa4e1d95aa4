/*
 * Owns the materials of the SpriteRenderers under its GameObject and switches them between shader
 * effects. Awake collects the renderers, skipping those under
 * IgnoreThisAndChildrenFromShaderChanger, and records each one's original material. Enqueue shows
 * an effect at once or queues it, and prioritary effects push the current one back. Dequeue
 * removes effects by type and promotes the next queued one. When no effect remains, it puts the
 * recorded materials back.
 */
using System;
using System.Collections.Generic;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Effects
{
    public class ShaderEffectCentral : MonoBehaviour
    {
        #region Properties Declarations

        /// <summary>
        /// The effect now on the renderers. Null means the original materials are shown.
        /// </summary>
        private ShaderEffect _mCurrentShaderEffect;

        private List<SpriteRenderer> mSpriteRenderers = new List<SpriteRenderer>();

        /// <summary>
        /// Originals recorded in Awake, which Dequeue reassigns once no effect is left.
        /// </summary>
        private Dictionary<SpriteRenderer, Material> mBackupMaterials = new Dictionary<SpriteRenderer, Material>();

        /// <summary>
        /// Waiting effects. Index 0 is applied next.
        /// </summary>
        private List<ShaderEffect> mShaderEffectQueue = new List<ShaderEffect>();

        public ShaderEffect CurrentShaderEffect { get { return _mCurrentShaderEffect; } }

        #endregion

        #region Methods

        private void AssignMaterial(SpriteRenderer spriteRenderer, Material material)
        {
            spriteRenderer.material = material;
        }

        private void ApplyShaderEffect(ShaderEffect shaderEffect)
        {
            _mCurrentShaderEffect = shaderEffect;

            foreach (var spriteRenderer in mSpriteRenderers)
            {
                AssignMaterial(spriteRenderer, shaderEffect.MaterialToApply);
                // Parameters go to spriteRenderer.material as read after assignment. In Unity that
                // getter returns an instance owned by the renderer, so settings made on one sprite
                // do not reach the loaded asset.
                shaderEffect.ApplyParametersToMaterial(spriteRenderer, spriteRenderer.material);
            }
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
            List<IgnoreThisAndChildrenFromShaderChanger> fatherChildrenExcluders =
                new List<IgnoreThisAndChildrenFromShaderChanger>(this.gameObject.GetComponentsInChildren<IgnoreThisAndChildrenFromShaderChanger>());

            List<SpriteRenderer> exclusionList = new List<SpriteRenderer>();
            
            //Cria uma exclusion list para todos os objetos que são filhos do Excluder

            fatherChildrenExcluders.ForEach(fatherExcluder => 
            {
                exclusionList.AddRange(fatherExcluder.GetComponentsInChildren<SpriteRenderer>());
            });

            // This call includes inactive renderers, while the excluder lookups above use the
            // default and skip inactive objects.
            SpriteRenderer[] children = this.gameObject.GetComponentsInChildren<SpriteRenderer>(true);

            foreach (var child in children)
            {
                //Se o objeto filho não foi encontrado na exclusion list, adiciona ele na lista de sprites
                //que vão mudar o material
                if (!exclusionList.Contains(child))
                {
                    mSpriteRenderers.Add(child);
                    // Reading material here also yields the renderer's own instance, and that
                    // instance is stored as the backup.
                    mBackupMaterials[child] = child.material;
                }
            }
        }

        #endregion

        #region Methods

        public void Enqueue(ShaderEffect shaderEffect)
        {
            var shaderEffectType = shaderEffect.GetType();

            bool isElementOfQueue = mShaderEffectQueue.First(lShaderEffect => lShaderEffect.GetType().Equals(shaderEffectType)) != null;

            // An effect whose type is already current or queued is ignored, so repeated Apply
            // calls add nothing.
            if((_mCurrentShaderEffect != null && _mCurrentShaderEffect.GetType().Equals(shaderEffectType)) ||
                isElementOfQueue)
            {
                return;
            }

            // When an effect is showing, a prioritary newcomer sends the current effect to the
            // front of the queue and takes over; any other newcomer waits at the back. Example: a
            // hit tint arriving during a hook highlight takes over, and the highlight is next in
            // line.
            if (_mCurrentShaderEffect != null)
            {
                if (shaderEffect.IsPrioritary)
                {
                    mShaderEffectQueue.Insert(0, _mCurrentShaderEffect);
                    ApplyShaderEffect(shaderEffect);
                }
                else
                {
                    mShaderEffectQueue.Add(shaderEffect);
                }
            }
            else
            {
                ApplyShaderEffect(shaderEffect);
            }
        }

        /// <summary>
        /// Removing the current effect promotes queue[0]. Removing a type that is not current just
        /// drops its queued entries.
        /// </summary>
        public void Dequeue(Type type)
        {
            if(_mCurrentShaderEffect != null && _mCurrentShaderEffect.GetType().Equals(type))
            {
                _mCurrentShaderEffect = null;

                if(mShaderEffectQueue.Count > 0)
                {
                    var nextShaderEffect = mShaderEffectQueue[0];
                    mShaderEffectQueue.RemoveAt(0);

                    ApplyShaderEffect(nextShaderEffect);
                }
            }
            else
            {
                mShaderEffectQueue.RemoveAll(lShaderEffect => lShaderEffect.GetType().Equals(type));
            }
            
            // Now backup materials (no shader effect was applied) if there isn't any shader effect in queue
            if (_mCurrentShaderEffect == null)
            {
                // Runs only when nothing replaced the current effect, and puts each renderer's
                // Awake-time material back.
                foreach (var spriteRenderer in mSpriteRenderers)
                {
                    AssignMaterial(spriteRenderer, mBackupMaterials[spriteRenderer]);
                }
            }
        }

        /// <summary>
        /// Type matching uses Equals on Type, so only the exact runtime type is removed, not its
        /// subclasses.
        /// </summary>
        public void Dequeue<T>() where T : ShaderEffect
        {
            Dequeue(typeof(T));
        }

        #endregion

    }
}
