namespace peldador.Skyfish.Particles
{
    /// <summary>
    /// Kind of prop that was hit, which picks the hit particle PropParticleEffectMaker plays.
    /// </summary>
    public enum PropEffectType
    {
        NormalBush,
        PurpleBush,
        CyanBush,
        Stone,
        Totem
    }
}
