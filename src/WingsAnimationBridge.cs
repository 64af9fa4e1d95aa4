/*
 * Plays the wing-flap sound at this object's position when onWingsFlap is called, but only while
 * IsBossActive is set.
 */
using peldador.Skyfish.Characters.Bosses.AnimationBridges;
using peldador.Skyfish;
using UnityEngine;

public class WingsAnimationBridge : BaseBossAnimationBridge
{
    public bool IsBossActive { get; set; }

    public void onWingsFlap()
    {
        if (IsBossActive)
        { 
            SoundManager.SkyWingFlap(transform.position);
        }
    }

}
