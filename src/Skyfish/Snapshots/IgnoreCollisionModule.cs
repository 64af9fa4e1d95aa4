/*
 * On Recover, calls Physics.IgnoreCollision for the two stored 3D colliders, which with its
 * default argument turns collisions between that pair off.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class IgnoreCollisionModule : ISnapshotModule
    {
        #region Private Variables
        private Collider mCollider1;
        private Collider mCollider2;
        #endregion

        public IgnoreCollisionModule(Collider collider1, Collider collider2)
        {
            mCollider1 = collider1;
            mCollider2 = collider2;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            Physics.IgnoreCollision(mCollider1, mCollider2);
        }
        #endregion
    }
}
