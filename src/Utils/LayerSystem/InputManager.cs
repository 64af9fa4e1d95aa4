/*
 * Each frame, polls Unity touch and keyboard input and offers it to the registered
 * IInputReceivable layers, from the highest priority down. Update converts Unity touches to
 * TouchPhases and filters them through ProcessTouchPhase, which remembers each finger's last
 * forwarded touch. It then hands each kept touch, an escape press and a generic test to
 * TestInputOnPairs, which stops at the first layer that takes the input or at a layer marked
 * InputShallNotPass. Registering a layer makes the existing layers drop their finger first, and
 * IsInputBlocked limits input to layers registered with listenOnEffects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using peldador.Utils.LayerSystem;

namespace peldador.Utils.LayerSystem
{
    public class InputManager
    {
        private class GaiaTouch
        {
            TouchPhases _mTouchPhase;
            int _mFingerID;
            Vector3 _mTouchPos;
            public GaiaTouch(TouchPhases touchPhase, int fingerID, Vector3 touchPos)
            {
                _mTouchPhase = touchPhase;
                _mFingerID = fingerID;
                _mTouchPos = touchPos;
            }
            public TouchPhases TouchPhase
            {
                get { return _mTouchPhase; }
            }

            public int FingerID
            {
                get { return _mFingerID; }
            }

            public Vector3 TouchPos
            {
                get { return _mTouchPos; }
            }
        }
        /// <summary>
        /// The last forwarded touch for each finger, used to drop Moved events that did not change
        /// position; a finger's entry is removed on Ended.
        /// </summary>
        Dictionary<int, GaiaTouch> mTouchesByFingerId =
            new Dictionary<int, GaiaTouch>();

        public enum TouchPhases
        {
            None = 0,
            Began = 1,
            Moved = 2,
            Ended = 3,
        }

        /// <summary>
        /// Pairs a layer with its priority, whether it keeps input from lower layers, and whether
        /// it still gets input while IsInputBlocked is set.
        /// </summary>
        private class ReceivablePriorityPair
        {
            public IInputReceivable Receivable;
            public int Priority;
            public bool InputShallNotPass;
            bool _mListenOnEffects;
            public ReceivablePriorityPair(IInputReceivable receivable, int priority, bool inputShallNotPass, bool listenOnEffects)
            {
                Receivable = receivable;
                Priority = priority;
                InputShallNotPass = inputShallNotPass;
                _mListenOnEffects = listenOnEffects;
            }

            public bool ListenOnEffects
            {
                get { return _mListenOnEffects; }
            }
        }

        /// <summary>
        /// Kept sorted by descending Priority, so index 0 is the top layer.
        /// </summary>
        List<ReceivablePriorityPair> mReceivablesList = new List<ReceivablePriorityPair>();
        public bool IsInputBlocked;
        /// <summary>
        /// The frame in which a layer last took input (its test returned true).
        /// </summary>
        public int InputTakenFrame = -1;

        public void RegisterInputReceivableOnTop(
            IInputReceivable receivable, bool inputShallNotPass, bool listenOnEffects = false)
        {
            // On top means one above the current first entry. Example: an empty list gives 0;
            // priorities 3 and 1 give 4, which is inserted at index 0.
            int priority = (mReceivablesList.Count <= 0) ? 
                0 : (mReceivablesList[0].Priority + 1);
            RegisterInputReceivable(receivable, inputShallNotPass, priority, listenOnEffects);
        }

        public void RegisterInputReceivable(
            IInputReceivable receivable, bool inputShallNotPass, int priority, bool listenOnEffects)
        {
            // Force a touch end when adding or removing an input receiver
            foreach (var otherReceivable in mReceivablesList
                .Select(receivablePriorityPair => receivablePriorityPair.Receivable))
            {
                // Ends any touch in progress on the existing layers, so none of them keeps a
                // finger or a pressed button across the change; the new layer is not reset.
                otherReceivable.ResetFingerId();
            }

            // Inserts before the first entry whose priority is at or below the new one, so among
            // equal priorities the newest comes first. Example: priorities 5, 3, 1 and a new 3: 3
            // >= 5 fails, then 3 >= 3 breaks, so it lands at index 1.
            int whereToInsert = 0;
            foreach (var receivablePair in mReceivablesList)
            {
                if (priority >= receivablePair.Priority)
                    break;
                ++whereToInsert;
            }
            mReceivablesList.Insert(whereToInsert, 
                new ReceivablePriorityPair(receivable, priority, inputShallNotPass, listenOnEffects));
        }

        public void UnregisterInputReceivable(IInputReceivable receivable)
        {
            // The predicate removes a pair whose layer Equals the given one and reports true;
            // unlike registering, this does not reset the other layers.
            mReceivablesList.RepeatUntil(
                (receivablePair) => {},
                (receivablePair) =>
                {
                    if (receivablePair.Receivable.Equals(receivable))
                    {
                        mReceivablesList.Remove(receivablePair);
                        return true;
                    }
                    return false;
                } );
        }

        public void Update(float ellapsed)
        {
            List<GaiaTouch> touchesToFireEvents = new List<GaiaTouch>();
            // Only Began, Moved and Ended are forwarded; Stationary and Canceled map to None and
            // are dropped. touch.position is a Vector2 and is widened with z = 0.
            Input.touches.ForEach( touch =>	{
                TouchPhases touchPhase = TouchPhases.None;
                switch (touch.phase) 
                {
                    case TouchPhase.Began:
                        touchPhase = TouchPhases.Began;
                        break;
                    case TouchPhase.Moved:
                        touchPhase = TouchPhases.Moved;
                        break;
                    case TouchPhase.Ended:
                        touchPhase = TouchPhases.Ended;
                        break;
                }
                if (touchPhase != TouchPhases.None)
                {
                    ProcessTouchPhase(touch.fingerId, touch.position, 
                        touchPhase, touchesToFireEvents);
                }
            });

            // Every touch is filtered before any layer sees one. Each kept touch then goes through
            // the whole stack on its own, in Unity's touch order.
            touchesToFireEvents.ForEach(gaiaTouch =>
            {
                Func<ReceivablePriorityPair, bool> testTouch = 
                        (receivablePriorityPair) => receivablePriorityPair.Receivable.OnTouch(
                            screenPosition : gaiaTouch.TouchPos, 
                            touchPhase : gaiaTouch.TouchPhase, 
                            fingerId : gaiaTouch.FingerID);
                TestInputOnPairs(testTouch);    
            }); 

            // Escape, and after it the generic test, run every frame after the touches, through
            // the same priority walk.
            if (Input.GetKeyDown (KeyCode.Escape)) {
                Func<ReceivablePriorityPair, bool> testEscape = 
                        (receivablePriorityPair) => receivablePriorityPair.Receivable.OnEscapeKeyDown();
                TestInputOnPairs(testEscape);
            }
            
            Func<ReceivablePriorityPair, bool> testGenericInput = 
                (receivablePriorityPair) => receivablePriorityPair.Receivable.OnTestGenericInput();
            TestInputOnPairs(testGenericInput);
        }

        //Testing orders and logic
        void TestInputOnPairs(Func<ReceivablePriorityPair, bool> testMethod)
        {
            // Example: priority 2 passes input through and returns false, priority 1 has
            // InputShallNotPass, and priority 0 sits below. 2 is tested, 1 is tested and ends the
            // walk whatever it returns, and 0 never sees the input.
            for (int i = 0; i < mReceivablesList.Count; ++i)
            {
                var receivablePair = mReceivablesList[i];

                if (receivablePair.InputShallNotPass)
                {
                    TestInputOnPair(receivablePair, testMethod);
                    break;
                }
                if (TestInputOnPair(receivablePair, testMethod))
                {
                    break;
                }

            }
        }
        private bool TestInputOnPair(ReceivablePriorityPair receivablePriorityPair, 
            Func<ReceivablePriorityPair, bool> testMethod)
        {
            // While IsInputBlocked is set, the test is not called at all for pairs without
            // ListenOnEffects, and they count as not taking the input.
            bool taken = (!IsInputBlocked || receivablePriorityPair.ListenOnEffects) && testMethod(receivablePriorityPair);
            if (taken)
            {
                // Comparing InputTakenFrame with Time.frameCount shows whether some layer took
                // input in the current frame.
                InputTakenFrame = Time.frameCount;
            }
            return taken;
        }

        void ProcessTouchPhase(int fingerId, 
                               Vector3 mousePosition, 
                               TouchPhases newTouchPhase,
                               List<GaiaTouch> listOfEventsToFire)
        {
           GaiaTouch currentFingerTouch = new GaiaTouch(newTouchPhase, fingerId, mousePosition);

            switch (newTouchPhase)
            {
                case TouchPhases.Began:
                    //Avoids objects mixing up their touches (received from PC remote apps)
                    listOfEventsToFire.Add(currentFingerTouch);
                    mTouchesByFingerId[fingerId] = currentFingerTouch;
                    break;
                case TouchPhases.Moved:
                    //Do not process if it hasn't moved since the
                    // last event registered from this finger.
                    bool shouldAdd = true;
                    // A Moved for a finger with no stored touch is forwarded. Only x and y are
                    // compared, exactly: a move from (10, 20) to (10, 20) is dropped, while one to
                    // (10, 21) is forwarded and becomes the new reference.
                    if (mTouchesByFingerId.ContainsKey(fingerId))
                    {
                        Vector3 previousTouchPos = mTouchesByFingerId[fingerId].TouchPos;
                        shouldAdd = previousTouchPos.x != mousePosition.x ||
                            previousTouchPos.y != mousePosition.y;
                    }
                    if (shouldAdd)
                    {
                        listOfEventsToFire.Add(currentFingerTouch);
                        mTouchesByFingerId[fingerId] = currentFingerTouch;
                    }
                    break;
                case TouchPhases.Ended:
                    listOfEventsToFire.Add(currentFingerTouch);
                    // Ended is always forwarded and the finger forgotten, so a reused finger id
                    // starts without a reference position on its next touch.
                    mTouchesByFingerId.Remove(fingerId);
                    break;
            }
        }
    }
}
