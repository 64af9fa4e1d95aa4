namespace peldador.Skyfish.Configurations {
    /// <summary>
    /// Base of every boss attack's settings: the damage it deals and the waits before and after it.
    /// </summary>
    public abstract class AttackConfiguration {
        public int Damage { get; set; }

        public float PreAttackDelay { get; set; }

        public float PosAttackDelay { get; set; }
    }
}
