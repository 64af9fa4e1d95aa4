namespace peldador.Skyfish.Particles
{
	/// <summary>
	/// Pooled PigeonCoopToolkit trail prefabs. The game pools and pops none of them.
	/// </summary>
	public enum ImprovedTrailAlias
	{
	}
}
