/*
 * Same as the A variant, but plays the CalmWaveB state.
 */
using UnityEngine;

public class CalmWaveBAnimBehaviour : AbstractWaveAnimBehaviour
{

    protected override string GetWaveAnimationName()
    {
        return "CalmWaveB";
    }
}
