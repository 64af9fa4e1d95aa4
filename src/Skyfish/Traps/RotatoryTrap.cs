using peldador.Skyfish.Characters;
using peldador.Skyfish.Snapshots;
using peldador.Utils;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Spiked arms turning round the trap's centre; any character an arm sweeps into is hurt. Each
    /// arm's collider reports through its ColliderBroadcaster.
    /// </summary>
    public class RotatoryTrap : TrapWithLifetime
    {
        /// <summary>
        /// Degrees per second; a negative value turns clockwise.
        /// </summary>
        [SerializeField]
        private float _angularVelocity = 90f;

        [SerializeField]
        private Transform _rotatingEmpty;

        private Quaternion mInitialRotation;
        private bool mSpinning;

        public override Vector3 AnchorPoint
        {
            get
            {
                return this.transform.position;
            }
        }

        protected override Snapshot InternalAwake()
        {
            this.mInitialRotation = this._rotatingEmpty.localRotation;

            this.GetComponentsInChildren<ColliderBroadcaster>(true).ForEach(broadcaster =>
            {
                Collider armCollider = broadcaster.GetComponent<Collider>();
                broadcaster.TriggerEnter += other => this.OnArmTriggerEnter(other, armCollider);
            });

            return base.InternalAwake();
        }

        protected override void OnActivate()
        {
            this.mSpinning = true;
        }

        /// <summary>
        /// A sleeping trap goes back to its starting pose, so it turns the same way each visit.
        /// </summary>
        protected override void OnSleep()
        {
            this.mSpinning = false;
            this._rotatingEmpty.localRotation = this.mInitialRotation;
        }

        protected override void InternalUpdate()
        {
            if (this.mSpinning)
            {
                this._rotatingEmpty.Rotate(0, 0, this._angularVelocity * Time.deltaTime);
            }
        }

        private void OnArmTriggerEnter(Collider other, Collider armCollider)
        {
            var colliderContainer = other.GetComponent<ColliderContainer>();
            if (this.mSpinning && colliderContainer != null)
            {
                this.HurtCharacter(colliderContainer.Owner, armCollider);
            }
        }
    }
}
