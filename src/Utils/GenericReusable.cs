/*
 * Wraps a reference-type value as an IReusable. Its Available flag starts false, Dispose sets it,
 * and Destroy clears it and raises Destroyed so an owning pool can drop the item.
 */
using System;

namespace peldador.Utils
{
    public class GenericReusable<T> : IReusable, IDisposable where T : class, new()
    {
        private bool mAvailable;

        public GenericReusable(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }

        /// <summary>
        /// Returns the wrapped Value, so casting a null wrapper throws NullReferenceException.
        /// </summary>
        public static explicit operator T(GenericReusable<T> value)
        {
            return value.Value;
        }

        #region IReusable Members

        public event EventHandler<EventArgs> Destroyed;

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
