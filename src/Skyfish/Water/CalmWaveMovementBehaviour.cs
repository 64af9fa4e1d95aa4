/*
 * Supplies the CalmWaveMovement animation name to the wave movement base.
 */
using UnityEngine;

namespace peldador.Skyfish.Water
{
    public class CalmWaveMovementBehaviour : AbstractWaveMovementBehaviour
    {
        protected override string GetAnimationName()
        {
            return "CalmWaveMovement";
        }
    }
}
