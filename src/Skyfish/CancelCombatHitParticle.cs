using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Marks an attacker, trap or character whose hits show no combat-hit spark.
    /// </summary>
    public class CancelCombatHitParticle : MonoBehaviour
    {
    }
}
