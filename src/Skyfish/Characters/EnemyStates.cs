/*
 * State names shared by enemy state machines; they are compared as raw strings, so pursuing must
 * be matched as "Aggressive".
 */
namespace peldador.Skyfish.Characters
{
    public class EnemyStates : CharacterStates
    {
        public const string PATROLLING_STATE = "Patrolling";
        public const string PURSUING_STATE = "Aggressive";
        public const string ATTACKING_STATE = "Attacking";
    }
}
