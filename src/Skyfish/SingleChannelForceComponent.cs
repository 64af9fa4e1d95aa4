namespace peldador.Skyfish
{
    /// <summary>
    /// Colour channel a tint effect forces on a sprite; the values are Color's indices (0 r, 1 g,
    /// 2 b).
    /// </summary>
    public enum SingleChannelForceComponent
    {
        R = 0,
        G = 1,
        B = 2
    }
}
