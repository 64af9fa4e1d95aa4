namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Way a turret faces, which is also the way its projectiles fly.
    /// </summary>
    public enum Facing
    {
        North,
        South,
        East,
        West
    }
}
