/*
 * Captures the transform's world-space position when constructed, and Recover moves the transform
 * back to that position, so the moment of construction defines the snapshot.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class GlobalPositionModule : ISnapshotModule
    {
        #region Private Variables
        private Transform mTransform;
        private Vector3 mOriginalPosition;
        #endregion

        public GlobalPositionModule(Transform transform)
        {
            mTransform = transform;
            mOriginalPosition = mTransform.position;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mTransform.position = mOriginalPosition;
        }
        #endregion
    }
}
