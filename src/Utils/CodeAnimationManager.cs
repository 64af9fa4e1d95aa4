/*
 * Drives code animations from a single persistent MonoBehaviour, created by Initialize and kept
 * across scene loads. Animations sit either in an active list, which Update ticks with
 * Time.deltaTime every frame, or in a paused list, which is not ticked. Pausing, resuming and
 * activating move animations between the two lists. An animation leaves the lists when its own
 * Update reports it finished, or when a stop method removes it, which also raises its early-stop
 * event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using peldador.Utils;

namespace peldador.Utils
{
    public class CodeAnimationManager : MonoBehaviour
    {
        private static CodeAnimationManager _sInstance;

        /// <summary>
        /// Null until Initialize runs; only Initialize sets it.
        /// </summary>
        public static CodeAnimationManager Instance { get { return _sInstance; } }
        private static bool sWasInitialized;

        public static void Initialize()
        {
            // Repeated calls do nothing once an instance exists.
            if (_sInstance == null)
            {
                _sInstance = new GameObject("NewCodeAnimation").AddComponent<CodeAnimationManager>();
                sWasInitialized = true;
            }
        }

        List<AbstractCodeAnimation> mActiveAnimationsList = new List<AbstractCodeAnimation>();
        List<AbstractCodeAnimation> mPausedAnimationsList = new List<AbstractCodeAnimation>();

        void Awake()
        {
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Only active animations can be paused; otherwise the call is ignored.
        /// </summary>
        public void PauseAnimation(AbstractCodeAnimation anim)
        {
            if (mActiveAnimationsList.Contains(anim))
            {
                mPausedAnimationsList.Add(anim);
                mActiveAnimationsList.Remove(anim);
            }
        }

        public void ResumeAnimation(AbstractCodeAnimation anim)
        {
            if (mPausedAnimationsList.Contains(anim))
            {
                mPausedAnimationsList.Remove(anim);
                mActiveAnimationsList.Add(anim);
            }
        }

        public void StopAndRemoveAnimation(AbstractCodeAnimation anim)
        {
            if (mActiveAnimationsList.Contains(anim))
            {
                mActiveAnimationsList.Remove(anim);
            }
            else if (mPausedAnimationsList.Contains(anim))
            {
                mPausedAnimationsList.Remove(anim);
            }

            // The event is raised whether or not the animation was in either list.
            anim.OnAnimationStoppedEarly();
        }

        public void StopAndRemoveAllAnimations()
        {
            // Counts down because each stop removes the entry, shrinking the list.
            for (int i = mActiveAnimationsList.Count - 1; i >= 0; --i)
            {
                StopAndRemoveAnimation(mActiveAnimationsList[i]);
            }

            for (int i = mPausedAnimationsList.Count - 1; i >= 0; --i)
            {
                StopAndRemoveAnimation(mPausedAnimationsList[i]);
            }
        }

        /// <summary>
        /// Calling this for an animation that is already active is ignored and does not restart it.
        /// A paused one is reset, taken out of the paused list and added as active.
        /// </summary>
        public void ActivateAnimation(AbstractCodeAnimation anim, object[] objs, bool ignoreIfBeingUsed = false, float speed = 1.0f)
        {
            if (!mActiveAnimationsList.Contains(anim))
            {
                anim.ActivateAnimation(objs, speed);
                mPausedAnimationsList.Remove(anim);
                mActiveAnimationsList.Add(anim);
            }
        }

        /// <summary>
        /// With includePaused set, a paused animation also counts as playing.
        /// </summary>
        public bool IsPlaying(AbstractCodeAnimation anim, bool includePaused = false)
        {
            if (mActiveAnimationsList.Contains(anim))
            {
                return true;
            }

            if (includePaused)
            {
                if (mPausedAnimationsList.Contains(anim))
                {
                    return true;
                }
            }

            return false;
        }

        void Update()
        {
            // Finished animations are collected and removed after the loop, so the list isn't
            // modified while it is being indexed.
            List<AbstractCodeAnimation> finishedAnimationsList = new List<AbstractCodeAnimation>();

            for (int i = 0; i < mActiveAnimationsList.Count; ++i)
            {
                AbstractCodeAnimation anim = mActiveAnimationsList[i];
                // A looping animation never returns true here, so it stays active until it is
                // stopped.
                if (anim.Update(Time.deltaTime))
                {
                    finishedAnimationsList.Add(anim);
                }
            }

            foreach (AbstractCodeAnimation anim in finishedAnimationsList)
            {
                mActiveAnimationsList.Remove(anim);
            }
        }
    }
}
