/*
 * Extension that reports whether a value of type T can be assigned to the given type; for example,
 * typeof(object).IsType<string>() is true.
 */
using peldador.Skyfish.Inventory.Skins.Hook;
using peldador.Skyfish.Inventory.Skins.MainCharacter;
using System;

namespace peldador.Skyfish.Inventory
{
    public static class TypeExtensions
    {
        public static bool IsType<T>(this Type type)
        {
            return type.IsAssignableFrom(typeof(T));
        }
    }
}
