namespace peldador.Skyfish.Particles
{
	/// <summary>
	/// Pooled TrailRenderer prefabs; ParticleRetriever loads each one from "Particles/" + its name.
	/// </summary>
	public enum TrailAlias
	{
		DashProjectile,
		MeteorProjectile,
		ExplosiveProjectile,
		UI_PlayerDashes,
		SpikeTrail,
		BlowfishBossSpikeTrail,
		PowerBlowfishSpikeTrail
	}
}
