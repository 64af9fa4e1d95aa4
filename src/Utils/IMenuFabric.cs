namespace peldador.Utils
{
    /// <summary>
    /// Creates and destroys the menus that MenuManager shows.
    /// </summary>
    public interface IMenuFabric
    {
        T Create<T>() where T : BaseMenuBehaviour;

        void Destroy(BaseMenuBehaviour menu);
    }
}
