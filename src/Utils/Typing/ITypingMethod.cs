namespace peldador.Utils.Typing
{
    /// <summary>
    /// How typed text reaches what shows it: one character at a time, or a whole string at once.
    /// </summary>
    public interface ITypingMethod
    {
        void Type(char charToType);

        void TypeAllString(string stringToType);
    }
}
