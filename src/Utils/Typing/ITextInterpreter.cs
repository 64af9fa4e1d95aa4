namespace peldador.Utils.Typing
{
    /// <summary>
    /// Reads the markup of a text that a TypingBehaviour types.
    /// </summary>
    public interface ITextInterpreter
    {
        /// <summary>
        /// The characters to type, in order, for the given text.
        /// </summary>
        string Interpret(string text);
    }
}
