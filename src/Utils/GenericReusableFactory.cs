/*
 * Builds each GenericReusable around a freshly constructed T and ignores the pool's parameter.
 */
namespace peldador.Utils
{
    public class GenericReusableFactory<T> : AbstractReusableFactory where T : class, new()
    {
        public override IReusable Create(object parameter)
        {
            return this.Create();
        }

        public GenericReusable<T> Create()
        {
            return new GenericReusable<T>(new T());
        }
    }
}
