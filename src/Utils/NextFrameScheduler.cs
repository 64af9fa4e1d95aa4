/*
 * Defers actions to a later frame. Schedule stores each action together with the frame count at
 * the moment of registration. The Update handed by Create to a persistent bridge behaviour runs,
 * and then discards, every stored action whose frame count differs from the current one. An action
 * scheduled during a frame therefore runs once, on the first update of a following frame. Schedule
 * can be called before Create, but nothing runs until Create has hooked up Update.
 */
using System;
using System.Collections.Generic;
using Zios;

namespace peldador.Utils
{
    public class NextFrameSchedulePayload
    {
        private System.Action _mAction;
        private int _mRegisteredFrameCount;

        public NextFrameSchedulePayload(System.Action action, int registeredFrameCount)
        {
            _mAction = action;
            _mRegisteredFrameCount = registeredFrameCount;
        }

        public Action Action
        {
            get { return _mAction; }
        }

        public int RegisteredFrameCount
        {
            get { return _mRegisteredFrameCount; }
        }
    }
    
    public static class NextFrameScheduler
    {
        private static List<NextFrameSchedulePayload> sSchedules = new List<NextFrameSchedulePayload>();
        private static GameObjectBridgeBehaviour sGameTimeBridge;

        public static void Create()
        {
            var lMonoBehaviourGameManager = new UnityEngine.GameObject("NextFrameScheduler");
            lMonoBehaviourGameManager.isStatic = true;
            UnityEngine.Object.DontDestroyOnLoad(lMonoBehaviourGameManager);
            sGameTimeBridge = lMonoBehaviourGameManager.AddComponent<GameObjectBridgeBehaviour>();
            sGameTimeBridge.Initialize(Update, null, null);
        }

        private static void Update(float time)
        {
            List<NextFrameSchedulePayload> lScheduleToRemove = new List<NextFrameSchedulePayload>();
            var lFrameCount = UnityEngine.Time.frameCount;
            // Walking an array copy lets an invoked action schedule again; the new entry carries
            // the current frame count, so it waits for the next frame.
            foreach (var lSchedule in sSchedules.ToArray())
            {
                if (lFrameCount != lSchedule.RegisteredFrameCount)
                {
                    lSchedule.Action.Invoke();
                    lScheduleToRemove.Add(lSchedule);
                }
            }

            foreach (var lItem in  lScheduleToRemove)
            {
                sSchedules.Remove(lItem);
            }
        }
        
        public static void Schedule(System.Action action)
        {
            sSchedules.Add(new NextFrameSchedulePayload(action, UnityEngine.Time.frameCount));
        }

    }
}
