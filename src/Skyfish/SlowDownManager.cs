/*
 * Produces a short freeze: Apply pauses the game through TimeScalePauseManager and queues an
 * optional callback, and Update, after 0.07 seconds of real time, runs the queued callbacks and
 * resumes. All state is static, and the static constructor creates a GameObject kept across scene
 * loads to host the component whose Update drives the countdown.
 */
using System;
using System.Collections.Generic;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish
{
    public class SlowDownManager : MonoBehaviour
    {
        #region Constants
        private const float TIME = 0.07f;
        #endregion

        #region Private Variables
        private static bool mIsRunning;
        private static float mCurrentTime;
        private static List<Action> mActionsToCall;
        #endregion

        #region Constructors
        static SlowDownManager()
        {
            mActionsToCall = new List<Action>();
            GameObject gameObject = new GameObject(typeof(SlowDownManager).Name);
            DontDestroyOnLoad(gameObject);
            gameObject.AddComponent<SlowDownManager>();
        }
        #endregion

        #region Methods
        void Update()
        {
            if(mIsRunning)
            {
                mCurrentTime += Time.unscaledDeltaTime;
                if(mCurrentTime >= TIME)
                {
                    mIsRunning = false;
                    List<Action> actions = new List<Action>(mActionsToCall);
                    mActionsToCall.Clear();
                    foreach (Action action in actions)
                    {
                        action();
                    }
                    TimeScalePauseManager.Instance.Resume();
                }
            }
        }

        public static void Apply(Action onFinish)
        {
            if(!mIsRunning)
            {
                mIsRunning = true;
                TimeScalePauseManager.Instance.Pause();
            }
            // The timer is reset on every call, so repeated calls stretch the freeze to 0.07 s
            // after the latest one, while Pause is called only when the freeze is not already
            // running.
            mCurrentTime = 0;
            if(onFinish != null)
            {
                mActionsToCall.Add(onFinish);
            }
        }

        #endregion
    }
}
