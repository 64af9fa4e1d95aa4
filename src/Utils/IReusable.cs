using System;

namespace peldador.Utils
{
    /// <summary>
    /// Pooled item: a pool hands it out while Available and forgets it once Destroyed is raised.
    /// </summary>
    public interface IReusable
    {
        event EventHandler<EventArgs> Destroyed;

        bool Available { get; }

        /// <summary>
        /// Makes the item unavailable and raises Destroyed.
        /// </summary>
        void Destroy();
    }
}
