/*
 * Collects the PositionSetterGroup components under this object, keyed by GameObject name, so a
 * caller can move one group's objects into place by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public class MultiplePositionsSetter : MonoBehaviour
    {
        #region Local Variables

        private Dictionary<string, PositionSetterGroup> mGroups = new Dictionary<string, PositionSetterGroup>();

        #endregion

        #region Unity Methods

        private void Awake()
        {
            var groups = this.GetComponentsInChildren<PositionSetterGroup>();
            foreach (var group in groups)
            {
                var name = group.name;
                // If two groups share a name, Add throws ArgumentException during Awake.
                this.mGroups.Add(name, group);
            }
        }

        #endregion

        public void SetPositionsOfGroup(string groupName)
        {
            // An unknown group name throws KeyNotFoundException.
            this.mGroups[groupName].SetObjectPositions();
        }
    }
}
