using System;

namespace peldador.Skyfish
{
    /// <summary>
    /// Compass direction; diagonals are combined flags, e.g. North | East.
    /// </summary>
    [Flags]
    public enum Direction
    {
        None = 0,
        North = 1,
        South = 2,
        East = 4,
        West = 8
    }
}
