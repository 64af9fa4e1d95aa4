namespace peldador.Utils.Typing
{
    /// <summary>
    /// Reads the markup of a text that a TypingBehaviour types.
    /// </summary>
    public interface ITextInterpreter
    {
    }
}
