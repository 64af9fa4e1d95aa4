/*
 * Holds a static table of trap configurations keyed by exact trap type, each with damage 1, and
 * returns them cast to the requested configuration type.
 */
using System;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Traps;

using System.Collections.Generic;

using UnityEngine;

namespace peldador.Skyfish
{
    public class TrapsConfigurations : MonoBehaviour
    {
        private static readonly Dictionary<Type, TrapConfiguration> _sConfigurations = new Dictionary<Type, TrapConfiguration>
        {
            { typeof(TimedSpikedTrap), new TrapConfiguration() { Damage = 1} },
            { typeof(SensitiveSpikedTrap), new TrapConfiguration() { Damage = 1} },
            { typeof(SpikeProjectile), new TrapConfiguration() { Damage = 1} },
            { typeof(FireballTrapProjectile), new TrapConfiguration() { Damage = 1} },
            { typeof(SkyfishSpikedTrap), new TrapConfiguration() { Damage = 1} },
            { typeof(RotatoryTrap), new TrapConfiguration() { Damage = 1} },
            { typeof(MovingSpikedBlock), new TrapConfiguration() { Damage = 1} }
        };

        public static T GetTrapConfiguration<T>(Type trap) where T : TrapConfiguration
        {
            // Base types are not searched. A type absent from the table throws
            // KeyNotFoundException, and a T that doesn't match the stored object throws
            // InvalidCastException.
            return (T)_sConfigurations[trap];
        }
    }
}
