/*
 * Base for factories that a pool calls to build a new IReusable from a parameter.
 */
namespace peldador.Utils
{
    public abstract class AbstractReusableFactory
    {
        public abstract IReusable Create(object parameter);
    }
}
