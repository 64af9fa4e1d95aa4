/*
 * Finds clips on an Animator's controller by name and sets a float parameter so that a named clip
 * runs over a chosen duration.
 */
using System;
using UnityEngine;

namespace peldador.Utils 
{
    public static class AnimatorExtensions 
    {
        public static AnimationClip GetClip(this Animator animator, string clipName)
        {
            // First throws InvalidOperationException when no clip has that name. With duplicate
            // names, the first match wins.
            AnimationClip searchedClip = animator.runtimeAnimatorController.animationClips.First(animationClip => animationClip.name.Equals(clipName));
            return searchedClip;
        }

        public static void SetTime(this Animator animator, string clipName, string speedParameterName, float desiredLength)
        {
            AnimationClip clip = animator.GetClip(clipName);

            // Speed is clip length over desired length, so a 2-second clip meant to last 4 seconds
            // gives 0.5.
            float speed = clip.length/desiredLength;
            animator.SetFloat(speedParameterName, speed);
        }

    }

}
