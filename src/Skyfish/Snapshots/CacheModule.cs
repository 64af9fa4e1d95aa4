/*
 * Keeps a copy of a struct value taken at construction and, on Recover, passes that copy to the
 * setter delegate, so later changes to the source do not alter it.
 */
using System;
using UnityEngine;

namespace peldador.Skyfish.Snapshots
{
    public class CacheModule<T> : ISnapshotModule where T : struct
    {
        #region Private Variables
        private T mOriginalValue;
        private Action<T> mSetter;
        #endregion

        public CacheModule(T originalValue, Action<T> setter)
        {
            mOriginalValue = originalValue;
            mSetter = setter;
        }

        #region Methods From ISnapshotModule
        public void Recover()
        {
            mSetter(mOriginalValue);
        }
        #endregion
    }
}
