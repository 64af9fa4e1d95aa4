/*
 * A shockwave object driven by a single Animator clip. Show clears the one-hit flag, enables the
 * collider and renderers, and restarts the clip at normal speed. Hide rewinds the clip to its
 * first frame, freezes it, and disables the collider and renderers. The trigger entries that a
 * child ColliderBroadcaster reports are filtered down to the main character, which raises
 * HitMainCharacter at most once per Show. Initialization is guarded, so Hide can set the object up
 * even if Awake has not run yet.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish
{
    namespace Characters
    {
        namespace Bosses
        {
            /// <summary>
            /// Blowfish boss shockwave.
            /// </summary>
            public class BlowfishBossShockwave : MonoBehaviour
            {
                /// <summary>
                /// The same name is passed to Animator.Play and to GetClip, so it must match the
                /// clip's state name in the controller.
                /// </summary>
                private const string SHOCKWAVE_ANIMATION_NAME = "Shockwave";

                #region Events
                public delegate void BlowfishBossShockwaveHandler(BlowfishBossShockwave shockwave);
                /// <summary>
                /// This is invoked without a null check, so a handler must be attached before the
                /// shockwave can touch the main character.
                /// </summary>
                public event BlowfishBossShockwaveHandler HitMainCharacter;
                #endregion

                #region Controller

                private Animator mAnimator = null;
                #endregion

                #region Collision

                /// <summary>
                /// Set on the first main-character hit and cleared only in Show, which limits the
                /// event to one raise per Show.
                /// </summary>
                private bool mHitMainCharacter = false;
                private ColliderBroadcaster mShockwaveColliderBroadcaster = null;
                private Collider mCollider = null;
                #endregion

                #region Visibility

                private Renderer[] mRenderers = null;
                #endregion

                #region Helper Members

                private bool mInitialized = false;
                #endregion

                #region Properties

                /// <summary>
                /// Gets the shockwave length.
                /// </summary>
                public float Length
                {
                    get
                    {
                        // Reads mAnimator, so TryInitialize must have run through Awake or Hide
                        // before this is called.
                        return mAnimator.GetClip(SHOCKWAVE_ANIMATION_NAME).length;
                    }
                }
                #endregion

                #region Unity

                private void Awake()
                {
                    TryInitialize();
                }
                #endregion

                #region Init

                private void TryInitialize()
                {
                    // The guard turns repeat calls into no-ops, which keeps the TriggerEnter
                    // handler from being subscribed twice and firing twice.
                    if (!mInitialized)
                    {
                        mInitialized = true;

                        mAnimator = GetComponent<Animator>();

                        mShockwaveColliderBroadcaster = GetComponentInChildren<ColliderBroadcaster>();
                        mShockwaveColliderBroadcaster.TriggerEnter += OnColliderBroadcasterTriggerEnter;

                        // GetComponentInChildren checks this GameObject before its children, so a
                        // collider on the root takes precedence.
                        mCollider = GetComponentInChildren<Collider>();
                        mRenderers = GetComponentsInChildren<Renderer>();
                    }
                }
                #endregion

                #region Collisions

                private void OnColliderBroadcasterTriggerEnter(Collider collider)
                {
                    ColliderContainer hitColliderContainer = collider.GetComponent<ColliderContainer>();
                    if (null != hitColliderContainer)
                    {
                        Character owner = hitColliderContainer.Owner as Character;

                        // A collider whose owner is not a Character yields null from the "as"
                        // cast, and the "is" test fails, so only the main character counts, and
                        // only once.
                        if (owner is MainCharacter && !mHitMainCharacter)
                        {
                            mHitMainCharacter = true;
                            HitMainCharacter(this);
                        }
                    }
                }
                #endregion

                #region Visibility

                /// <summary>
                /// Show.
                /// </summary>
                public void Show()
                {
                    // Show does not call TryInitialize, so it depends on Awake or an earlier Hide
                    // having cached the components.
                    mHitMainCharacter = false;

                    mCollider.enabled = true;

                    foreach (Renderer renderer in mRenderers)
                    {
                        renderer.enabled = true;
                    }

                    mAnimator.speed = 1f;

                    mAnimator.Play(SHOCKWAVE_ANIMATION_NAME, 0, 0);
                }

                /// <summary>
                /// Hide.
                /// </summary>
                public void Hide()
                {
                    TryInitialize();

                    mAnimator.Play(SHOCKWAVE_ANIMATION_NAME, 0, 0);
                    // Speed 0 after rewinding leaves the clip frozen on its first frame while
                    // hidden. Show sets the speed back to 1.
                    mAnimator.speed = 0f;

                    mCollider.enabled = false;

                    foreach (Renderer renderer in mRenderers)
                    {
                        renderer.enabled = false;
                    }
                }

                #endregion

                #region Events

                /// <summary>
                /// The animation has ended.
                /// </summary>
                public void AnimationEnded()
                {
                    // Rewinds and hides the shockwave, so the next Show starts from a clean state.
                    Hide();
                }
                #endregion
            }
        }
    }
}
