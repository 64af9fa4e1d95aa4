using System;

namespace peldador.Utils
{
    /// <summary>
    /// Axes of a 3D position, combined as flags, e.g. X | Z.
    /// </summary>
    [Flags]
    public enum Coordinate3D
    {
        X = 1,
        Y = 2,
        Z = 4
    }
}
