/*
 * Wraps an instantiated GameObject as an IReusable for ReusablePrefabPool and records its name at
 * construction. Available starts false, Dispose sets it, and Destroy clears it and raises
 * Destroyed so the pool drops the entry.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    public class ReusablePrefab : IReusable, IDisposable
    {
        private bool mAvailable;

        public ReusablePrefab(GameObject value)
        {
            // Unity's == also treats a destroyed GameObject as null, so that case throws as well.
            if (value == null)
            {
                throw new ArgumentNullException("reusable");
            }

            this.Value = value;
            // A snapshot: later renames of the GameObject don't change it, while the pool's match
            // reads Value.name.
            this.Name = value.name;
        }

        public event EventHandler<EventArgs> Destroyed;

        public static explicit operator GameObject(ReusablePrefab value)
        {
            return value.Value;
        }

        public string Name
        {
            get;
            private set;
        }

        public GameObject Value
        {
            get;
            private set;
        }

        public void Dispose()
        {
            this.Available = true;
        }

        public void Destroy()
        {
            this.Available = false;
            if (this.Destroyed != null)
            {
                this.Destroyed(this, EventArgs.Empty);
            }
        }

        #region IReusable Members

        public bool Available
        {
            get
            {
                return this.mAvailable;
            }
            private set
            {
                this.mAvailable = value;
            }
        }

        #endregion
    }
}
