namespace peldador.Utils.Typing
{
    /// <summary>
    /// Text with no markup: every character is typed as it is written.
    /// </summary>
    public class NormalTextInterpreter : ITextInterpreter
    {
        public string Interpret(string text)
        {
            return text;
        }
    }
}
