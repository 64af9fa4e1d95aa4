/*
 * Lets Unity animations drive a tk2d sprite's scale. Each frame it compares the sprite's scale
 * with the last one seen and, on a change, sends UpdateVertices to the sprite so its mesh is
 * rebuilt.
 */
using peldador.tk2d;
using UnityEngine;

namespace peldador.tk2d
{
    /// <summary>
    /// Adapter class to allow a th2dSprite to be animated by Unity Animations
    /// </summary>
    [RequireComponent(typeof(tk2dBaseSprite))]
    [ExecuteInEditMode]
    public class Tk2dSpriteUnityScaleAdapter : MonoBehaviour
    {
        private const string UPDATE_VERTICES_METHOD_NAME = "UpdateVertices";

        private tk2dBaseSprite mBaseSprite;
        /// <summary>
        /// Starts as zero, so the first Update triggers a rebuild unless the scale is zero.
        /// </summary>
        private Vector3 mOldScale;
        private Vector3 mInitialScale;

        private void Awake()
        {
            mBaseSprite = GetComponent<tk2dBaseSprite>();
            // Captured once so OnStartAnimation can restore it.
            mInitialScale = mBaseSprite.scale;
        }

        void OnStartAnimation()
        {
            mBaseSprite.scale = mInitialScale;
            UpdateScale();
        }

        private void Update()
        {
            if (!mOldScale.Equals(mBaseSprite.scale))
            {
                UpdateScale();
            }
        }

        private void UpdateScale()
        {
            mOldScale = mBaseSprite.scale;
            mBaseSprite.SendMessage(UPDATE_VERTICES_METHOD_NAME);
        }
    }
}
