namespace peldador.Utils.DependencyInjection
{
    /// <summary>
    /// Marks an interface of events that a created object reports to its listener.
    /// </summary>
    public interface IEvents
    {
    }
}
