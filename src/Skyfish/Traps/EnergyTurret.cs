using UnityEngine;
using peldador.Skyfish.Weapons;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Energy turret that keeps a gate shut: slashes wear its energy down, and once it is spent the
    /// turret breaks and tells its Warner, which the gate's Warnable reads as
    /// EnergyTurretDestruction.
    /// </summary>
    [RequireComponent(typeof(Warner)), RequireComponent(typeof(SlashReceiver)), DisallowMultipleComponent]
    public class EnergyTurret : MonoBehaviour
    {
        [SerializeField]
        private int _energy = 3;

        private Animator mAnimator;
        private Warner mWarner;
        private int mRemainingEnergy;

        private bool IsDestroyed
        {
            get
            {
                return this.mRemainingEnergy <= 0;
            }
        }

        private void Awake()
        {
            this.GetComponent<SlashReceiver>().ReceiveWithOnCollisionEnter += this.OnReceiveWithOnCollisionEnter;
            this.mAnimator = this.GetComponentInChildren<Animator>();
            this.mWarner = this.GetComponent<Warner>();
            this.mRemainingEnergy = this._energy;
        }

        /// <summary>
        /// Each slash takes its damage off the energy; a broken turret ignores further slashes.
        /// </summary>
        private void OnReceiveWithOnCollisionEnter(Collision collision, int damage)
        {
            if (this.IsDestroyed)
            {
                return;
            }

            this.mRemainingEnergy -= damage;
            SoundManager.PlayStoneHit(this.transform.position);

            if (this.IsDestroyed)
            {
                this.mAnimator.Play(Animations.Destroyed.ToString());
                this.mWarner.OnClearStateChanged(true);
            }
            else
            {
                this.mAnimator.Play(Animations.Damage.ToString(), 0, 0f);
            }
        }

        private enum Animations
        {
            Damage,
            Destroyed
        }
    }
}
