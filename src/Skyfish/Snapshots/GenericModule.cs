/*
 * Holds two references of class type T, a variable and an original value, and on Recover assigns
 * the original to the module's stored variable field.
 */
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class GenericModule<T> : ISnapshotModule where T : class
    {
        #region Private Variables
        private T mVariable;
        private T mOriginalValue;
        #endregion

        public GenericModule(T variable, T originalValue)
        {
            mVariable = variable;
            mOriginalValue = originalValue;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mVariable = mOriginalValue;
        }
        #endregion
    }
}
