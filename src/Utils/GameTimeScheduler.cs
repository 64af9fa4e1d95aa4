/*
 * Runs repeating or counted actions on three lists. Create hands Update and FixedUpdate to a
 * bridge behaviour on a persistent GameObject. Update ticks the Normal list with its time argument
 * and the TimeScaleIndependent list with Time.unscaledDeltaTime, and FixedUpdate ticks the
 * FixedUpdate list. Schedule wraps an action in a SchedulePayload and adds it to the list that
 * GetPayload picks; RunUpdates feeds each tick's time to those payloads, invokes the ones that are
 * due and drops the finished or stopped ones. IsRunning, SetPause, Reset and RemoveAll match
 * payloads by Action.Equals across all three lists, and Create must run before IsPaused is used
 * because that property reads the behaviour field it sets.
 */
using System;
using System.Collections.Generic;
using S;
using UnityEngine;
using Zios;

namespace peldador.Utils
{
    public static class GameTimeScheduler
    {
        public enum ScheduleType
        {
            Normal,
            FixedUpdate,
            TimeScaleIndependent
        }

        /// <summary>
        /// Pausing here disables the bridge component as a whole rather than flagging payloads;
        /// SetPause is the per-action alternative.
        /// </summary>
        public static bool IsPaused
        {
            get { return !sSchedulerBehaviour.enabled; }
            set
            {
                sSchedulerBehaviour.enabled = !value;
            }
            
        }
        
        /// <summary>
        /// There is one list per ScheduleType, and GetPayload is the only mapping from a type to
        /// its list.
        /// </summary>
        private static List<SchedulePayload> sFixedUpdateSchedules = new System.Collections.Generic.List<SchedulePayload>();
        private static List<SchedulePayload> sUpdateSchedules = new System.Collections.Generic.List<SchedulePayload>();
        private static List<SchedulePayload> sTimeScaleIndependentSchedules = new System.Collections.Generic.List<SchedulePayload>();

        private static GameObjectBridgeBehaviour sSchedulerBehaviour;

        public static void Create()
        {
            GameObject go = new GameObject("GameScheduler", typeof(GameObjectBridgeBehaviour));
            go.isStatic = true;
            // DontDestroyOnLoad keeps the bridge object, and so the ticking of these lists, alive
            // across scene loads.
            UnityEngine.Object.DontDestroyOnLoad(go);
            sSchedulerBehaviour = go.GetComponent<GameObjectBridgeBehaviour>();
            sSchedulerBehaviour.Initialize(Update, FixedUpdate, null);
        }

        /// <summary>
        /// Returns true as soon as any list holds a matching payload. A payload marked by RemoveAll
        /// still counts until the next run of its list removes it, and a call that Schedule ran at
        /// once never counts.
        /// </summary>
        public static bool IsRunning(Action action)
        {
            SchedulePayload[] lSchedulePayloads =
                GetPayload(ScheduleType.Normal).Where(payload => payload.Action.Equals(action)).ToArray();
            if (lSchedulePayloads.Length > 0)
            {
                return true;
            }
            
            lSchedulePayloads = GetPayload(ScheduleType.FixedUpdate).Where(payload => payload.Action.Equals(action)).ToArray();
            if (lSchedulePayloads.Length > 0)
            {
                return true;
            }
            
            lSchedulePayloads = GetPayload(ScheduleType.TimeScaleIndependent).Where(payload => payload.Action.Equals(action)).ToArray();
            if (lSchedulePayloads.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pauses or resumes every matching payload in all three lists; a resumed payload continues
        /// from the time it had accumulated.
        /// </summary>
        public static void SetPause(Action action, bool isPaused)
        {
            GetPayload(ScheduleType.Normal).Where(payload => payload.Action.Equals(action)).ForEach(payload=>payload.Paused=isPaused);
            GetPayload(ScheduleType.FixedUpdate).Where(payload => payload.Action.Equals(action)).ForEach(payload=>payload.Paused=isPaused);
            GetPayload(ScheduleType.TimeScaleIndependent).Where(payload => payload.Action.Equals(action)).ForEach(payload=>payload.Paused=isPaused);
        }

        /// <summary>
        /// Only zeroes the accumulated time, so the next call waits a full interval; calls already
        /// made still count toward the limit.
        /// </summary>
        public static void Reset(Action action)
        {
            GetPayload(ScheduleType.Normal).Where(payload => payload.Action.Equals(action)).ForEach(payload=>payload.Reset());
            GetPayload(ScheduleType.FixedUpdate).Where(payload => payload.Action.Equals(action)).ForEach(payload=>payload.Reset());
            GetPayload(ScheduleType.TimeScaleIndependent).Where(payload => payload.Action.Equals(action)).ForEach(payload=>payload.Reset());
        }
 
        public static SchedulePayload Schedule(ScheduleType scheduleType, System.Action action, float interval)
        {
            // Schedules the action with no call limit.
            return Schedule(scheduleType, action, Constants.INFINITY_NUMBER_OF_TIMES_TO_CALL, interval);
        }
        
        public static SchedulePayload Schedule(ScheduleType scheduleType, System.Action action, uint numberOfTimesToCall, float interval)
        {
            SchedulePayload lSchedulePayload = new SchedulePayload(action, numberOfTimesToCall, interval);
            // A single call with no delay runs immediately and is never stored, so the returned
            // payload is invisible to IsRunning, SetPause, Reset and RemoveAll.
            if (numberOfTimesToCall == 1 && interval == 0)
            {
                action.Invoke();
            }
            else
            {
                GetPayload(scheduleType).Add(lSchedulePayload);
            }

            return lSchedulePayload;
        }

        /// <summary>
        /// Only marks the matches; they are removed at the next RunUpdates of each list and are
        /// never invoked again, because RunUpdates checks NeedsToRemove before anything else.
        /// </summary>
        public static void RemoveAll(Action action)
        {
            MarkToDelete(ScheduleType.FixedUpdate, action);
            MarkToDelete(ScheduleType.Normal, action);
            MarkToDelete(ScheduleType.TimeScaleIndependent, action);
        }
 
        internal static void Update(float time)
        {
            RunUpdates(ScheduleType.Normal, time);
            // This list ignores the time argument and uses unscaled delta time, so it keeps
            // advancing when Time.timeScale is zero.
            RunUpdates(ScheduleType.TimeScaleIndependent, Time.unscaledDeltaTime);
        }
        
        internal static void FixedUpdate(float time)
        {
            RunUpdates(ScheduleType.FixedUpdate, time);
        }

        /// <summary>
        /// Any value outside the three cases yields null.
        /// </summary>
        private static List<SchedulePayload> GetPayload(ScheduleType scheduleType)
        {
            List<SchedulePayload> lPayload = null;
            switch (scheduleType)
            {
                case ScheduleType.Normal:
                    lPayload = sUpdateSchedules;
                    break;
                case ScheduleType.FixedUpdate:
                    lPayload = sFixedUpdateSchedules;
                    break;
                case ScheduleType.TimeScaleIndependent:
                    lPayload = sTimeScaleIndependentSchedules;
                    break;
            }

            return lPayload;
        }
        
        private static void MarkToDelete(ScheduleType scheduleType, System.Action action)
        {
            var lPayload = GetPayload(scheduleType);
            var lSearchResult = lPayload.FindAll(payload => payload.Action.Equals(action));
            foreach (var lItem in lSearchResult)
            {
                lItem.Stop();
            }
        }
        
        private static void RunUpdates(ScheduleType scheduleType, float time)
        {
            var lPayload = GetPayload(scheduleType);
            // Iterating a copy lets actions schedule or stop payloads during a run; payloads added
            // during the run are first visited on the next run.
            List<SchedulePayload> lCurrentSchedules = new List<SchedulePayload>(lPayload);
            List<SchedulePayload> lPlayloadToRemove = new List<SchedulePayload>();
            foreach (SchedulePayload lSchedulePayload in lCurrentSchedules)
            {
                // Stopped payloads are dropped without running, and Paused is tested before
                // NeedsToCall so paused payloads accumulate no time.
                if (lSchedulePayload.NeedsToRemove)
                {
                    lPlayloadToRemove.Add(lSchedulePayload);
                }
                else if (!lSchedulePayload.Paused && lSchedulePayload.NeedsToCall(time))
                {
                    // Invoke returns true once a counted payload reaches its call limit, which
                    // queues it for removal.
                    if (lSchedulePayload.Invoke())
                    {
                        lPlayloadToRemove.Add(lSchedulePayload);
                    }
                }
            }

            foreach (var lItem in lPlayloadToRemove)
            {
                lPayload.Remove(lItem);
            }
        }
    }
}
