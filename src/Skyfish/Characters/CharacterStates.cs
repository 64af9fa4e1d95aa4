/*
 * State-name constants for character state machines; only subclasses can construct it.
 */
namespace peldador.Skyfish.Characters
{
	public class CharacterStates
	{
		public const string
			IDLE_STATE = "Idle",
			STUNNED_STATE = "Stunned",
			DAMAGED_STATE = "Damaged",
			DEAD_STATE = "Dead";

		protected CharacterStates() {}
	}
}
