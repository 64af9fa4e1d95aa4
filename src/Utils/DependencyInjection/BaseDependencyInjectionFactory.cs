/*
 * Creates instances through a Load step that subclasses implement, then sets the given caller as
 * the instance's Listener before returning it.
 */
namespace peldador.Utils.DependencyInjection 
{
    #pragma warning disable
    public abstract class BaseDependencyInjectionFactory 
    {
        public T Create<T, TEvents>(TEvents caller) where T : ICaller<TEvents> where TEvents : IEvents
        {
            T instance = this.Load<T, TEvents>();
            instance.Listener = caller;

            return instance;
        }

        protected abstract T Load<T, TEvents>() where T : ICaller<TEvents> where TEvents : IEvents;
    }

}
