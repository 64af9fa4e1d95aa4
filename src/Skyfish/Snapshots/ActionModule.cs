/*
 * Snapshot module whose Recover simply invokes the delegate given at construction.
 */
using System;
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
	public class ActionModule : ISnapshotModule
	{
        #region Private Variables
        private Action mAction;
        #endregion

        public ActionModule(Action action)
        {
            mAction = action;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mAction();
        }
        #endregion
    }
}
