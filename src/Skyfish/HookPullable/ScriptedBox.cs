/*
 * Makes a pushable box that the hook can pull along a scripted route. Its single intermediate
 * point keeps the inspector's x and z but is forced to the height DEFAULT_Y_INTERMEDIATE_POINT.
 * The box's collider is switched off while a pull runs and switched back on when the pull ends.
 * Once the box reaches an intermediate point, CanAttach returns false and the box's
 * HookHighlighter is removed, so the hook cannot attach to it again.
 */
using System;
using peldador.Skyfish.Effects;
using peldador.Skyfish.PushableObject;
using peldador.Skyfish.Weapons;
using UnityEngine;

namespace peldador.Skyfish.HookPullable
{
    public class ScriptedBox : AbstractPushableObject, IHookPullable
    {
        /// <summary>
        /// Example: an inspector value of (3, 10, 7) gives an IntermediatePosition of (3, 56, 7);
        /// the serialized y is ignored.
        /// </summary>
        public const float DEFAULT_Y_INTERMEDIATE_POINT = 56f;

        [SerializeField]
        private Vector3 _intermediatePosition;

        private Collider mCollider;

        private bool mCanAttach = true;

        #region IHookPullable implementation

        public event EventHandler<EventArgs> BeganPulling;

        public Vector3 IntermediatePosition
        {
            get { return new Vector3(_intermediatePosition.x, DEFAULT_Y_INTERMEDIATE_POINT, _intermediatePosition.z); }
        }

        #endregion

        /// <summary>
        /// The collider is cached here and used by later calls, so the GameObject needs a Collider
        /// component.
        /// </summary>
        protected virtual void Awake()
        {
            mCollider = GetComponent<Collider>();
        }

        /// <summary>
        /// A subclass may override this to return more points; IntermediatePositions calls it on
        /// every read, building a new array each time.
        /// </summary>
        protected virtual Vector3[] GetIntermediatePositions()
        {
            return new Vector3[]
            {
                IntermediatePosition
            };
        }

        #region IHookPullable implementation
        public bool CanAttach(Hook hook)
        {
            return mCanAttach;
        }

        public Collider GetParticleCollider()
        {
            return mCollider;
        }

        public virtual void OnBeganPulling()
        {
            mCollider.enabled = false;

            if (BeganPulling != null)
                BeganPulling(this, EventArgs.Empty);
        }

        public virtual void OnEndedPulling(float stunDuration)
        {
            mCollider.enabled = true;
        }

        public Transform GetHookPullableTransform()
        {
            return transform;
        }

        public Transform GetHookPullableParent()
        {
            return transform.parent;
        }

        public void SetHookPullableParent(Transform parent)
        {
            transform.parent = parent;
        }

        public void TryStunBecauseCouldNotPull(float stunDuration)
        {
            //this is done to avoid null reference exceptions when adding this behaviour to existing object.
        }

        public Bounds GetCameraBounds()
        {
            return mCollider.bounds.ConvertYToZ(transform.position.z);
        }

        /// <summary>
        /// Returns false and leaves the passed collider unchanged.
        /// </summary>
        public bool TryGetPullTestCollider(ref Collider collider)
        {
            return false;
        }

        #endregion
        #region IHookRetractableHookPullable with infinite hook height implementation
        public Vector3[] IntermediatePositions
        {
            get { return GetIntermediatePositions(); }
        }

        /// <summary>
        /// The index is ignored: reaching any point makes CanAttach return false from then on.
        /// </summary>
        public virtual void ArrivedOnIntermediatePosition(int index)
        {
            mCanAttach = false;
            Destroy(GetComponent<HookHighlighter>());
        }

        #endregion
    }
}
