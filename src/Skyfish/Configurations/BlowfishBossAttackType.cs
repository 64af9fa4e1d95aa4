namespace peldador.Skyfish.Configurations {
    /// <summary>
    /// Attacks of the blowfish boss, the keys of its attack configurations.
    /// </summary>
    public enum BlowfishBossAttackType {
        Melee,
        Area,
        Charge,
        Ranged
    }
}
