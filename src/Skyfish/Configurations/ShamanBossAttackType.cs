namespace peldador.Skyfish.Configurations {
    /// <summary>
    /// Attacks of the shaman boss, the keys of its attack configurations.
    /// </summary>
    public enum ShamanBossAttackType {
        Ranged,
        AreaRanged
    }
}
