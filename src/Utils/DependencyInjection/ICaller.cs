namespace peldador.Utils.DependencyInjection
{
    /// <summary>
    /// Object made by BaseDependencyInjectionFactory; the factory sets its Listener to the
    /// object that asked for it.
    /// </summary>
    public interface ICaller<TEvents> where TEvents : IEvents
    {
        TEvents Listener { get; set; }
    }
}
