/*
 * Captures the transform's localScale, which is relative to its parent, when constructed, and
 * Recover writes that scale back.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
	public class GlobalScaleModule : ISnapshotModule
	{
        #region Private Variables
        private Vector3 mOriginalScale;
        private Transform mTransform;
        #endregion

        public GlobalScaleModule(Transform transform)
        {
            mTransform = transform;
            mOriginalScale = transform.localScale;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mTransform.localScale = mOriginalScale;
        }
        #endregion
	}
}
