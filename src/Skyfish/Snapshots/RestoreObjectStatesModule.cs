/*
 * Captures, at construction, the local state of every transform returned by GetChildrenRecursively
 * for the animator's transform, plus the colour, flip flags and sprite of any SpriteRenderer on
 * those objects, and writes it all back on Recover. The two dictionaries are filled once in the
 * constructor and only read afterwards, so objects added to the hierarchy later are never covered.
 * Recover restores transforms first, then renderers, and finally rebinds the animator so it works
 * from the restored values.
 */
using peldador.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    /// <summary>
    /// Implements ISnapshotModule, so a Snapshot can run its Recover together with other modules.
    /// </summary>
    public class RestoreObjectStatesModule : ISnapshotModule
    {
        //------------------------------------------------------------------------------
        private Animator mAnimator = null;
        //------------------------------------------------------------------------------
        private Dictionary<Transform, TransformState> mObjectAndStates = new Dictionary<Transform, TransformState>();
        //------------------------------------------------------------------------------
        private Dictionary<SpriteRenderer, SpriteRendererState> mSpriteRendererAndStates = new Dictionary<SpriteRenderer, SpriteRendererState>();
        //------------------------------------------------------------------------------
        public RestoreObjectStatesModule(Animator animator)
        {
            mAnimator = animator;
            // A null animator throws here when its transform is read. Only the transforms this
            // call returns are saved, so whether the animator's own object is covered depends on
            // GetChildrenRecursively.
            Transform[] animatorChildren = mAnimator.transform.GetChildrenRecursively();

            // Salvataggio degli stati dei vari oggetti che ci interessano
            foreach (Transform tChild in animatorChildren)
            {
                // Transform state
                mObjectAndStates[tChild] = new TransformState()
                {
                    WasActive = tChild.gameObject.activeSelf,
                    LocalPosition = tChild.transform.localPosition,
                    LocalRotation = tChild.transform.localEulerAngles,
                    LocalScale = tChild.transform.localScale
                };

                // Sprite renderer state
                SpriteRenderer spriteRenderer = tChild.GetComponent<SpriteRenderer>();
                // Objects without a SpriteRenderer get only a transform entry, so the renderer
                // dictionary can hold fewer keys than the transform dictionary.
                if (spriteRenderer != null)
                    mSpriteRendererAndStates[spriteRenderer] = new SpriteRendererState()
                    {
                        Color = spriteRenderer.color,
                        FlipX = spriteRenderer.flipX,
                        FlipY = spriteRenderer.flipY,
                        Sprite = spriteRenderer.sprite
                    };
            }
        }
        //------------------------------------------------------------------------------
        public void Recover()
        {
            // Recupero di tutti gli stati
            foreach (Transform tTransform in mObjectAndStates.Keys)
            {
                TransformState tState = mObjectAndStates[tTransform];
                // SetActive sets the same activeSelf flag that was saved. A child whose parent is
                // inactive can still stay hidden after this.
                tTransform.gameObject.SetActive(tState.WasActive);
                tTransform.transform.localPosition = tState.LocalPosition;
                // Rotation is stored and reapplied as Euler angles, so the restored rotation
                // matches the saved one even if the angles read back as different numbers.
                tTransform.transform.localEulerAngles = tState.LocalRotation;
                tTransform.transform.localScale = tState.LocalScale;

            }

            // Recupero degli sprite renderer
            foreach (SpriteRenderer tTransform in mSpriteRendererAndStates.Keys)
            {
                SpriteRendererState tState = mSpriteRendererAndStates[tTransform];
                tTransform.color = tState.Color;
                tTransform.flipX = tState.FlipX;
                tTransform.flipY = tState.FlipY;
                tTransform.sprite = tState.Sprite;
            }
            // Rebind runs last so the animator rebinds its animated properties after every saved
            // value has been written back.
            mAnimator.Rebind();
        }
        //------------------------------------------------------------------------------
        private class TransformState
        {
            public bool WasActive { get; set; }
            public Vector3 LocalPosition { get; set; }
            public Vector3 LocalRotation { get; set; }
            public Vector3 LocalScale { get; set; }
        }
        //------------------------------------------------------------------------------
        private class SpriteRendererState
        {
            public Sprite Sprite { get; set; }
            public Color Color { get; set; }
            public bool FlipX { get; set; }
            public bool FlipY { get; set; }
        }
    }
}
