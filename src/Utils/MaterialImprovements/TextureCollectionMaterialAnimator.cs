/*
 * Animates a material by cycling its main texture through a serialized array. It starts at index 0
 * on Play and advances one index per step.
 */
using UnityEngine;

namespace peldador.Utils.MaterialImprovements
{
    public class TextureCollectionMaterialAnimator : BaseMaterialAnimator
    {
        #region Editable Properties

        [SerializeField]
        private Texture[] _textures;

        #endregion

        #region Animation Properties

        private int mActualIndex;
            
        public Texture[] Textures
        {
            get { return this._textures; }
            set { this._textures = value; }
        }

        #endregion

        #region Overrides

        protected override void StartAnimation()
        {
            this.mActualIndex = 0;
            this.SetTexture();
        }

        protected override void UpdateAnimation()
        {
            // Wraps back to the start, so with three textures the index runs 0, 1, 2, 0.
            this.mActualIndex++;

            if (this.mActualIndex >= this._textures.Length)
                this.mActualIndex = 0;

            this.SetTexture();
        }

        private void SetTexture()
        {
            // An empty array or a null TargetMaterial makes this line throw.
            this.TargetMaterial.mainTexture = this._textures[this.mActualIndex];
        }

        #endregion        
    }    
}
