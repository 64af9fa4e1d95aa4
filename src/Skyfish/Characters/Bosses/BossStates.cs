namespace peldador.Skyfish.Characters.Bosses
{
	/// <summary>
	/// State names of a boss's state machine; Idle and Dead are the ones every character has.
	/// </summary>
	public static class BossStates
	{
		public const string
			Idle = "Idle",
			Aggressive = "Aggressive",
			Attacking = "Attacking",
			Recovering = "Recovering",
			Dead = "Dead";
	}
}
