/*
 * Pool of GenericReusable<T> with one lazily created instance per closed type T, because the
 * static field is separate for each T. Since every item matches, Acquire returns any available
 * item or a new one.
 */
namespace peldador.Utils
{
    public class GenericReusablePool<T> : AbstractReusablePool where T: class, new()
    {
        private static GenericReusablePool<T> sInstance;

        protected GenericReusablePool(AbstractReusableFactory factory)
            : base(factory)
        {
        }

        public static GenericReusablePool<T> Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new GenericReusablePool<T>(new GenericReusableFactory<T>());
                }
                return sInstance;
            }
        }

        /// <summary>
        /// The parameter is discarded and null is passed on, because IsMatch ignores the filter.
        /// </summary>
        public new GenericReusable<T> Acquire(object parameter)
        {
            return (GenericReusable<T>)base.Acquire(null);
        }

        public GenericReusable<T> Acquire()
        {
            return this.Acquire((object)null);
        }

        /// <summary>
        /// Matches on the reference identity of the wrapped value and returns null when no item
        /// wraps it.
        /// </summary>
        public GenericReusable<T> Find(T value)
        {
            return (GenericReusable<T>)base.Find(reusable => ReferenceEquals(((GenericReusable<T>)reusable).Value, value));
        }

        protected override bool IsMatch(IReusable reusable, object filter)
        {
            return true;
        }
    }
}
