namespace peldador.Skyfish
{
    /// <summary>
    /// Flight phase of the hook, also read by the line renderer that draws it.
    /// </summary>
    public enum HookMode
    {
        Going,
        Flying,
        ReturningEmpty,
        ReturningWithSomething
    }
}
