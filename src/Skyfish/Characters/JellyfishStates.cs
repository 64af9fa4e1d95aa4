/*
 * Adds a Fleeing state name to the shared enemy states.
 */
namespace peldador.Skyfish.Characters
{
    public class JellyfishStates : EnemyStates
    {
        public const string FLEEING_STATE = "Fleeing";
    }
}
