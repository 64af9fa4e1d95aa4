/*
 * Calls OnDestroyForwarder when Unity destroys the GameObject, so a plain object can react to
 * that. OnDestroy throws InvalidOperationException if no forwarder was set.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    public class ReusableWrapper : MonoBehaviour
    {
        #region Properties

        public Action OnDestroyForwarder { get; set; }

        #endregion

        #region Unity Methods

        private void OnDestroy()
        {
            if (this.OnDestroyForwarder == null)
            {
                throw new InvalidOperationException("OnDestroyForwarder must be non-null");
            }

            this.OnDestroyForwarder();
        }

        #endregion
    }
}
