/*
 * Snapshot module whose Recover always switches the stored GameObject on, whatever its state was
 * when the module was built.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class ActivateObjectModule : ISnapshotModule
    {
        #region Private Variables
        private GameObject mGameObject;
        #endregion

        public ActivateObjectModule(GameObject gameObject)
        {
            mGameObject = gameObject;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mGameObject.SetActive(true);
        }
        #endregion
    }
}
