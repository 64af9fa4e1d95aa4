/*
 * Keeps a list of IReusable items and hands out the first one that is available and matches a
 * filter. When nothing matches, the factory builds a new item, which is added to the list. Each
 * created item removes itself from the list when it raises Destroyed. Subclasses decide what
 * matches through IsMatch.
 */
using System;
using System.Collections.Generic;

namespace peldador.Utils
{
    public abstract class AbstractReusablePool
    {
        private List<IReusable> mPool = new List<IReusable>();
        private AbstractReusableFactory mFactory;

        protected AbstractReusablePool(AbstractReusableFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            this.mFactory = factory;
        }

        /// <summary>
        /// Returns the first matching item in insertion order, or null when none matches.
        /// </summary>
        public IReusable Find(Predicate<IReusable> predicate)
        {
            return this.mPool.Find(predicate);
        }

        /// <summary>
        /// Scans in insertion order and leaves Available unchanged on the item it returns. When
        /// nothing matches, the same filter is handed to the factory.
        /// </summary>
        public IReusable Acquire(object filter)
        {
            foreach (var reusable in this.mPool)
            {
                if (reusable.Available && this.IsMatch(reusable, filter))
                {
                    return reusable;
                }
            }

            var created = this.mFactory.Create(filter);

            created.Destroyed += (sender, e) =>
            {
                var reusable = (IReusable)sender;
                this.mPool.Remove(reusable);
            };

            this.mPool.Add(created);

            return created;
        }

        protected abstract bool IsMatch(IReusable reusable, object filter);
    }
}
