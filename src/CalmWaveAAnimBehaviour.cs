/*
 * Plays the CalmWaveA Animator state through the wave animation base.
 */
using UnityEngine;
using peldador.Skyfish.Water;

public class CalmWaveAAnimBehaviour : AbstractWaveAnimBehaviour
{
    protected override string GetWaveAnimationName()
    {
        return "CalmWaveA";
    }
}
