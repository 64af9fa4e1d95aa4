namespace peldador.Utils
{
    /// <summary>
    /// Axis of a 2D position.
    /// </summary>
    public enum Coordinate2D
    {
        X = 1,
        Y = 2
    }
}
