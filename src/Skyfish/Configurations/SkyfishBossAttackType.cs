namespace peldador.Skyfish.Configurations {
    /// <summary>
    /// Attacks of the skyfish boss, the keys of its attack chances and configurations.
    /// </summary>
    public enum SkyfishBossAttackType {
        DeathRay,
        ExplosiveOrbs,
        PingPong,
        TrapManagement
    }
}
