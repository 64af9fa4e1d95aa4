/*
 * Lets Unity animations drive a tk2d text mesh colour by copying its SerializedColor into the
 * color property on each frame where it has changed.
 */
using peldador.tk2d;
using UnityEngine;
using peldador.Utils;

namespace peldador.tk2d
{
    /// <summary>
    /// Adapter class that allows TK2D classes to be animated by Unity Animations
    /// </summary>    
    [RequireComponent(typeof(tk2dTextMesh))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class Tk2dTextColorAdapter : MonoBehaviour
    {
        private tk2dTextMesh mTextMesh;
        /// <summary>
        /// Starts as clear black, so the first update copies the colour unless it already equals
        /// that.
        /// </summary>
        private Color mOldColor;
        private Color mInitialColor;

        private void Awake()
        {
            mTextMesh = GetComponent<tk2dTextMesh>();
            mInitialColor = mTextMesh.color;
        }

        void OnStartAnimation()
        {
            // Restores the colour captured in Awake before syncing.
            mTextMesh.color = mInitialColor;
            UpdateColor();
        }

        private void Update()
        {
            UpdateColor();
        }

        private void UpdateColor()
        {
            if (!mOldColor.Equals(mTextMesh.SerializedColor))
            {
                mOldColor = mTextMesh.SerializedColor;
                mTextMesh.color = mTextMesh.SerializedColor;
            }
        }
    }
}
