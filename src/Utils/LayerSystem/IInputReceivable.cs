/*
 * Base component for a layer that owns a Camera: it claims one finger at a time, raycasts from
 * that camera into the scene and turns the hits into button and scroll-area events. OnTouch sends
 * each phase to OnTouchBegan, OnTouchMoved or OnTouchEnded. These share the pressed-button,
 * previously-pressed-button and pressed-scroll-area fields, so a touch is expected to arrive as
 * Began, then Moved, then Ended. Button actions are looked up by the hit GameObject's name and
 * phase once RegisterButtonAction has stored them. The boolean results tell InputManager whether
 * this layer took the input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.Utils.LayerSystem
{
    public abstract class IInputReceivable : MonoBehaviour
    {
        bool _removeAndDestroy;
        public virtual bool ShouldRemoveOnClean
        {
            get { return true; }
        }

        public bool RemoveAndDestroy 
        { 
            get { return _removeAndDestroy; } 
            set { _removeAndDestroy = value; } 
        }	

        /// <summary>
        /// Keyed first by the button GameObject's name, then by phase, so buttons that share a name
        /// share actions.
        /// </summary>
        Dictionary<string, Dictionary<InputManager.TouchPhases, System.Action<GameObject>>> mButtonActions =
                new Dictionary<string, Dictionary<InputManager.TouchPhases, System.Action<GameObject>>>();

        const int NO_FINGER_ID = -1;
        /// <summary>
        /// The finger that owns this layer's current touch, or NO_FINGER_ID when there is none;
        /// only that finger's Moved and Ended events are handled.
        /// </summary>
        protected int mCurrentFingerId = NO_FINGER_ID;

        protected bool HasFingerPressed
        {
            get { return mCurrentFingerId != NO_FINGER_ID; }
        }

        /// <summary>
        /// mCurrentlyPressedBtn is the button that got OnTouchBegan under the finger.
        /// mPreviouslyPressedBtn is a button the finger was dragged off, kept so that moving back
        /// onto it presses it again.
        /// </summary>
        ITouchable mCurrentlyPressedBtn;
        ITouchable mPreviouslyPressedBtn;
        ITouchable mCurrentlyMouseOveredBtn;

        ScrollingArea mCurrentlyPressedScrollingArea;
        /// <summary>
        /// The last Began or Moved position, which ResetFingerId uses to end a scroll where the
        /// finger was last seen.
        /// </summary>
        Vector3 mLastScreenPosition;
        bool _mHasStarted;

        public bool HasStarted
        {
            get { return _mHasStarted; }
        }

        protected void RemoveFingerId()
        {
            mCurrentFingerId = NO_FINGER_ID;
        }

        /// <summary>
        /// Returns whether this layer took the event; on true, InputManager stops offering it to
        /// lower layers. The finger is claimed on Began even when OnTouchBegan returns false, so a
        /// second finger's Began is refused until the first finger's Ended arrives or ResetFingerId
        /// runs.
        /// </summary>
        public virtual bool OnTouch(
            Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            switch (touchPhase)
            {
                case InputManager.TouchPhases.Began:
                    if(!HasFingerPressed)
                    {
                        mCurrentFingerId = fingerId;
                        return OnTouchBegan(screenPosition);
                    }
                    return false;
                case InputManager.TouchPhases.Moved:
                    if(fingerId == mCurrentFingerId)
                        return OnTouchMoved (screenPosition);
                    return false;
                case InputManager.TouchPhases.Ended:
                    if (fingerId == mCurrentFingerId)
                    {
                        RemoveFingerId();
                        return OnTouchEnded(screenPosition);
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Forgets the finger, releases the pressed button's visual state without firing its
        /// Ended action and ends a scroll in progress. A later Moved or Ended event from the old
        /// finger is then ignored.
        /// </summary>
        public virtual void ResetFingerId()
        {
            RemoveFingerId();
            if (mCurrentlyPressedBtn != null)
            {
                mCurrentlyPressedBtn.OnTouchEnded();
            }
            if (mCurrentlyPressedScrollingArea != null)
            {
                mCurrentlyPressedScrollingArea.OnTouchEnded(mLastScreenPosition);
                mCurrentlyPressedScrollingArea = null;
            }
            mCurrentlyPressedBtn = null;
            mPreviouslyPressedBtn = null;
        }

        //-----------------------------------------
        //	Button handling methods:
        //-----------------------------------------
        void RaycastAndGetData(Vector3 position, 
                               out RaycastHit[] hitInfo, 
                               out GameObject buttonObj, out ITouchable buttonScript,
                               out GameObject scrollObj, out ScrollingArea scrollScript)
        {
            // Needs a Camera on the same GameObject; the ray runs from that camera through the
            // screen point.
            var camera = GetComponent<Camera>();
            var mouseRay = camera.ScreenPointToRay(position);
            hitInfo = Physics.RaycastAll(mouseRay);
            
            // Takes the first hit, in the order Physics.RaycastAll returned them (which is not
            // sorted by distance), whose object carries an ITouchable. The scroll area is picked
            // the same way, so one object can be both.
            buttonObj = hitInfo.Select(
                info => info.collider.gameObject ).First( 
                    gameObj => gameObj.GetComponent<ITouchable>() != null );
            buttonScript = ( buttonObj != null ? buttonObj.GetComponent<ITouchable>() : null );

            scrollObj = hitInfo.Select(
                    info => info.collider.gameObject ).First(
                    gameObj => gameObj.GetComponent<ScrollingArea>() != null );
            scrollScript = (scrollObj != null ? scrollObj.GetComponent<ScrollingArea>() : null);
        }

        public void InvokeButtonAction(
            string name, InputManager.TouchPhases touchPhase, GameObject buttonObject)
        {
            // Expects an action registered for this exact name and phase; otherwise the Dictionary
            // indexer throws KeyNotFoundException.
            mButtonActions[name][touchPhase].Invoke(buttonObject);
        }

        //----------------
        //	Touch phases:
        //----------------
        bool OnTouchBegan (Vector3 screenPosition)
        {
            mLastScreenPosition = screenPosition;
            bool returnValue = false;
            GameObject buttonObj, scrollObj;
            ITouchable buttonScript;
            ScrollingArea scrollScript;

            RaycastHit[] hitInfos;
            RaycastAndGetData(screenPosition, out hitInfos, out buttonObj, out buttonScript, out scrollObj, out scrollScript);
            {
                if (hitInfos.Length > 0)
                {
                    //HitButton:
                    if (buttonScript != null)
                    {

                        // Runs the visual press first, then the registered Began action. The
                        // button becomes the one that OnTouchMoved and OnTouchEnded compare
                        // against.
                        buttonScript.OnTouchBegan();
                        InvokeButtonAction(buttonObj.name, InputManager.TouchPhases.Began, buttonObj);
                        returnValue = true;
                        mCurrentlyPressedBtn = buttonScript;
                    }

                    //Hit scrollingArea?
                    if (scrollScript != null)
                    {
                        var hitInfo = hitInfos.Where(info => info.collider.gameObject == scrollObj).First();
                        // The last argument tells the area whether a button is currently pressed;
                        // the hit point is the world-space point on the area's own collider.
                        scrollScript.OnTouchBegan(screenPosition, hitInfo.point, mCurrentlyPressedBtn != null);
                        mCurrentlyPressedScrollingArea = scrollScript;
                    }
                }
            }

            // True only when a button was hit. A touch that lands only on a scroll area returns
            // false, even though the area is now tracked.
            return returnValue;
        }

        bool OnTouchMoved (Vector3 screenPosition)
        {
            mLastScreenPosition = screenPosition;
            GameObject buttonObj, scollObj;
            ITouchable buttonScript;
            ScrollingArea scrollScript;
            RaycastHit[] hitInfo;
            bool returnValue = false;

            RaycastAndGetData(screenPosition, out hitInfo, out buttonObj, out buttonScript, out scollObj, out scrollScript);
            {
                //Fires buttons events when you stop hovering it
                if (mCurrentlyPressedBtn != null && mCurrentlyPressedBtn != buttonScript)
                {
                    // Example: press button A and drag off it. A gets only its visual
                    // OnTouchEnded, with no Ended action, and is kept as previous. Drag back onto
                    // A and the branch below runs its visual OnTouchBegan again without firing the
                    // Began action a second time.
                    mCurrentlyPressedBtn.OnTouchEnded();

                    //Store the button (Test its validity in case you just move a bit then go back to center)
                    mPreviouslyPressedBtn = mCurrentlyPressedBtn;
                    mCurrentlyPressedBtn = null;
                }
                else if (mPreviouslyPressedBtn != null && mPreviouslyPressedBtn == buttonScript)
                {
                    mPreviouslyPressedBtn.OnTouchBegan();
                    mCurrentlyPressedBtn = mPreviouslyPressedBtn;
                    mPreviouslyPressedBtn = null;
                }

                // When the area reports true for this move, any button this touch held is released
                // visually and forgotten, so the later Ended fires no button action.
                if (mCurrentlyPressedScrollingArea != null && mCurrentlyPressedScrollingArea.OnTouchMoved(screenPosition))
                {
                    if (mCurrentlyPressedBtn != null)
                        mCurrentlyPressedBtn.OnTouchEnded();
                    else if (mPreviouslyPressedBtn != null)
                        mPreviouslyPressedBtn.OnTouchEnded();

                    mCurrentlyPressedBtn = mPreviouslyPressedBtn = null;
                }

                // Keeps the touch claimed while a button or scroll area is still tracked, even if
                // the finger is now over nothing.
                returnValue = mCurrentlyPressedBtn != null ||
                              mPreviouslyPressedBtn != null ||
                              mCurrentlyPressedScrollingArea != null;
                    
            }
            return returnValue;
        }
        bool OnTouchEnded(Vector3 screenPosition)
        {
            bool returnValue = false;
            GameObject buttonObj, scollObj;
            ITouchable buttonScript;
            ScrollingArea scrollScript;
            RaycastHit[] hitInfo;
            RaycastAndGetData(screenPosition, out hitInfo, out buttonObj, out buttonScript, out scollObj, out scrollScript);
            {
                //Fires buttons events
                //              ABTN has been found        &&   it's the currently pressed btn.
                if (hitInfo.Length > 0)
                {
                    // The Ended action fires only when the finger is released over the same button
                    // it is still pressing. Released anywhere else, the pressed button gets only
                    // its visual end.
                    if (buttonScript != null && buttonScript == mCurrentlyPressedBtn)
                    {
                        //Found!
                        buttonScript.OnTouchEnded();
                        InvokeButtonAction(buttonObj.name, InputManager.TouchPhases.Ended, buttonObj);
                    }
                    else if (mCurrentlyPressedBtn != null)
                    {
                        mCurrentlyPressedBtn.OnTouchEnded();
                    }
                }
                else if (mCurrentlyPressedBtn != null)
                {
                    mCurrentlyPressedBtn.OnTouchEnded();
                }

                //Could be directly out of the buttons, dragging the scrolling area
                if (mCurrentlyPressedScrollingArea != null)
                {
                    // A tracked scroll area always makes this return true and clears both button
                    // fields.
                    mCurrentlyPressedScrollingArea.OnTouchEnded(screenPosition);
                    mCurrentlyPressedScrollingArea = null;
                    mCurrentlyPressedBtn = null;
                    mPreviouslyPressedBtn = null;
                    return true;
                }	
                //If we were pressing a button in the previous frame, return true
                returnValue = mCurrentlyPressedBtn != null || mPreviouslyPressedBtn != null;          
            }
            mCurrentlyPressedBtn = null;
            mPreviouslyPressedBtn = null;

            return returnValue;
        }

        /// <summary>
        /// Reports the enabled state of the first Collider on the transform that
        /// FindChild(buttonName, true) returns, or false when that transform has no Collider.
        /// </summary>
        public bool GetInputStateOnComponent(string buttonName)
        {
            Transform childTransform = gameObject.transform.FindChild(buttonName, true);
            Collider[] colliders = childTransform.GetComponents<Collider>();
            foreach (var col in colliders)
            {
                return col.enabled;
            }
            return false;
        }
        /// <summary>
        /// Sets every Collider on that transform, so the raycasts above stop or start hitting it.
        /// </summary>
        public void SetInputStateOnComponent(string buttonName, bool shouldEnable)
        {
            Transform childTransform = gameObject.transform.FindChild(buttonName, true);
            Collider[] colliders = childTransform.GetComponents<Collider>();
            foreach (var col in colliders)
            {
                col.enabled = shouldEnable;
            }
        }


        /// <summary>
        /// actionDown fires from OnTouchBegan and actionUp from OnTouchEnded for GameObjects with
        /// this name; calling again replaces both.
        /// </summary>
        public void RegisterButtonAction(
            string buttonName, System.Action<GameObject> actionDown, System.Action<GameObject> actionUp)
        {
            RegisterPhasedButtonAction(buttonName, actionDown, InputManager.TouchPhases.Began);
            RegisterPhasedButtonAction(buttonName, actionUp, InputManager.TouchPhases.Ended);
        }

        public void UnregisterButtonAction(string buttonName)
        {
            UnregisterPhasedButtonAction(buttonName, InputManager.TouchPhases.Began);
            UnregisterPhasedButtonAction(buttonName, InputManager.TouchPhases.Ended);
        }

        void RegisterPhasedButtonAction(
            string buttonName, System.Action<GameObject> action, InputManager.TouchPhases touchPhase)
        {
            if (!mButtonActions.ContainsKey(buttonName))
                mButtonActions[buttonName] = new Dictionary<InputManager.TouchPhases, System.Action<GameObject>>();
            mButtonActions[buttonName][touchPhase] = action;
        }

        /// <summary>
        /// The name must have been registered before, or the outer indexer throws
        /// KeyNotFoundException. The inner dictionary stays behind, empty, once both phases are
        /// removed.
        /// </summary>
        void UnregisterPhasedButtonAction(string buttonName, InputManager.TouchPhases touchPhase)
        {
            mButtonActions[buttonName].Remove(touchPhase);
        }

        public virtual void OnLayerEffectFinished(bool removing) { }
        public virtual void OnLayerEffectStarted(bool removing) { }
        public virtual void OnDataPackReceived(object dataPack) { }
        public virtual void OnBeforeLayerDestroyed() { }
        /// <summary>
        /// The default of true consumes the escape key, so lower layers never see it;
        /// OnTestGenericInput defaults to false and passes the input on.
        /// </summary>
        public virtual bool OnEscapeKeyDown() { return true; }
        public virtual bool OnTestGenericInput() { return false; }
        public abstract void OnStart();

        /// <summary>
        /// Unity calls Start once before the first Update, and HasStarted is already true while
        /// OnStart runs.
        /// </summary>
        void Start()
        {
            _mHasStarted = true;
            OnStart();
        }

        public virtual float GetOrthographicSizeMultiplier()
        {
            return 1.0f;
        }
    }
}
