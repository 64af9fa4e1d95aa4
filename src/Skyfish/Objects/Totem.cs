/*
 * A breakable totem that steps through _statesSprites each time it is hit through its
 * SlashReceiver or by a collider on the projectile layers, and breaks on the hit after the last
 * sprite. Breaking plays the Broken animation, raises Destroyed and reports true to the Warner.
 * DestroyedAnimationEnded is raised later, when TotemAnimationBridge forwards the end of that
 * animation.
 */
namespace peldador.Skyfish.Objects
{
    using peldador.Skyfish.Effects;
    using peldador.Skyfish.Particles;
    using peldador.Skyfish.Weapons;
    using peldador.Utils;
    using UnityEngine;

    [RequireComponent(typeof(Warner)), DisallowMultipleComponent]
    public class Totem : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] _statesSprites;
        [SerializeField]
        private SpriteRenderer _bodySpriteRenderer;
        private Animator mAnimator;
        /// <summary>
        /// Index into _statesSprites of the sprite now shown; 0 before any hit.
        /// </summary>
        private int mNumberOfHitsTook;
        /// <summary>
        /// Once true, all further hits are ignored.
        /// </summary>
        private bool mIsDestroyed;
        private HitTintApply mHitTintApplier;
        private Warner mWarner;

        public event TotemHandler Destroyed;
        public event TotemHandler DestroyedAnimationEnded;

        private void Awake()
        {
            SlashReceiver receiver = base.GetComponent<SlashReceiver>();
            receiver.ReceiveWithOnCollisionEnter += new SlashReceiver.OnCollisionEnterSlash(this.OnReceiveWithOnCollisionEnter);
            this.mAnimator = base.GetComponentInChildren<Animator>();
            this.mHitTintApplier = base.GetComponent<HitTintApply>();
            this.mWarner = base.GetComponent<Warner>();
        }

        /// <summary>
        /// A hit from a PropParticleEmitter spawns particles at the first contact point; whether it
        /// also deals damage depends only on its layer.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.GetComponent<PropParticleEmitter>() != null)
            {
                ContactPoint point = collision.contacts.First<ContactPoint>();
                PropParticleEffectMaker.Emit(PropEffectType.Totem, point.point, point.normal);
            }
            // Hits from the projectile scene and trap projectile layers damage the totem.
            if ((collision.collider.gameObject.layer == peldador.Skyfish.Constants.LayerNumbers.PROJECTILE_SCENE) || (collision.collider.gameObject.layer == peldador.Skyfish.Constants.LayerNumbers.TRAP_PROJECTILE))
            {
                this.TryHitTotem();
            }
        }

        /// <summary>
        /// Called by name through SendMessage from TotemAnimationBridge.
        /// </summary>
        private void OnDestroyedAnimationEnded()
        {
            if (this.DestroyedAnimationEnded != null)
            {
                this.DestroyedAnimationEnded(this);
            }
        }

        private void OnReceiveWithOnCollisionEnter(Collision collision, int damage)
        {
            this.TryHitTotem();
        }

        /// <summary>
        /// With three sprites, the first two hits show sprites 1 and 2 and the third hit breaks the
        /// totem. With one sprite or none, the first hit breaks it, since Length - 1 is then 0 or
        /// -1.
        /// </summary>
        private void TryHitTotem()
        {
            if (!this.mIsDestroyed)
            {
                if (this.mNumberOfHitsTook < (this._statesSprites.Length - 1))
                {
                    this.mNumberOfHitsTook++;
                    this.UpdateSprite();
                    // Restarts the Damage clip from its beginning on layer 0, so quick successive
                    // hits each replay it.
                    this.mAnimator.Play(Animations.Damage.ToString(), 0, 0f);
                    SoundManager.PlayTotemHit(base.transform.position);
                }
                else
                {
                    this.mIsDestroyed = true;
                    this.mAnimator.Play(Animations.Broken.ToString());
                    if (this.Destroyed != null)
                    {
                        this.Destroyed(this);
                    }
                    this.mWarner.OnClearStateChanged(true);
                    SoundManager.PlayTotemDestroyed(base.transform.position);
                }
                // Both damaging and breaking hits tint the totem and give SlowDownManager a
                // callback that restores the tint.
                this.mHitTintApplier.Apply();
                SlowDownManager.Apply(() => this.mHitTintApplier.Restore());
            }
        }

        private void UpdateSprite()
        {
            this._bodySpriteRenderer.sprite = this._statesSprites[this.mNumberOfHitsTook];
        }

        private enum Animations
        {
            Damage,
            Broken
        }

        public delegate void TotemHandler(Totem totem);
    }
}
