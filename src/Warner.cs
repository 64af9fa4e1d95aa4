/*
 * Source of clear-state signals. OnClearStateChanged raises ClearStateChanged with this Warner and
 * the given value, and does nothing when no handler is subscribed. Because the arguments carry the
 * Warner, a listener such as Warnable can tell which element changed.
 */
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Traps;
using peldador.Utils;
using System;
using UnityEngine;

using peldador.Skyfish;

public class Warner : MonoBehaviour
{
    public event EventHandler<ClearStateChangedEventArgs> ClearStateChanged;

    #region Methods
    public void OnClearStateChanged(bool value)
    {
        if (null != ClearStateChanged)
        {
            ClearStateChanged(this, new ClearStateChangedEventArgs(this, value));
        }
    }
    #endregion

    #region Types
    public class ClearStateChangedEventArgs : EventArgs
    {
        public ClearStateChangedEventArgs(Warner warner, bool value)
        {
            this.Warner = warner;
            this.Value = value;
        }

        public Warner Warner { get; private set; }
        public bool Value { get; private set; }
    }
    #endregion
}
