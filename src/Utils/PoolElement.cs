/*
 * Component attached to pooled objects. It snapshots its transform in Awake so a pool can reset
 * the object later, and it raises an event when its owner reports that its action has finished.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class PoolElement : MonoBehaviour
    {
        public delegate void PoolElementHandler (PoolElement element);
        public event PoolElementHandler PoolElementActionFinished;
        
        /// <summary>
        /// Defaults to true. Only this flag is stored here; what it permits is decided by its
        /// readers.
        /// </summary>
        private bool _mCanBePushed = true;

        public bool CanBePushed {
            get {
                return _mCanBePushed;
            }
            set {
                _mCanBePushed = value;
            }
        }
        
        private Vector3 mOriginalPosition;
        private Quaternion mOriginalRotation;
        private Vector3 mOriginalScale;

        private void Awake ()
        {
            // Position is captured in world space, but rotation and scale are captured in local
            // space. RestoreOriginalSettings writes them back in the same spaces.
            mOriginalPosition = transform.position;
            mOriginalRotation = transform.localRotation;
            mOriginalScale = transform.localScale;
        }

        public void RestoreOriginalSettings ()
        {
            transform.position = mOriginalPosition;
            transform.localRotation = mOriginalRotation;
            transform.localScale = mOriginalScale;
        }

        public void OnPoolElementActionFinished ()
        {
            // Needs at least one subscriber. With none, the event is null and invoking it throws
            // NullReferenceException.
            PoolElementActionFinished (this);
        }
    }
}
