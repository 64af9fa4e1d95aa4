/*
 * Shows a level's totem on the map: idle while the level is unbeaten, broken once it is beaten.
 * Animate plays the breaking animation and sound and stores the hang-up action.
 * OnBrokenAnimationFinished is reached through the child's animation bridge; it calls that action
 * and switches to the static broken state. Prepare does nothing.
 */
using System;
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class TotemIcon : MonoBehaviour, IAnimatableElement
    {
        private const string IDLE_ANIMATION = "Idle";
        
        private const string BROKEN_ANIMATION = "Broken";
        
        private const string BROKEN_STATIC_ANIMATION = "BrokenStatic";
        
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event Action<Transform> FocusChanged = delegate {};
        
        #region Design Parameters
        [SerializeField]
        private int _levelIndex;
        
        public int LevelIndex
        {
            get
            {
                return _levelIndex;
            }
        }
        #endregion
        
        private Animator mAnimator;
        
        private Action mHangUpAction;
        
        public Transform StartFocusTransform
        {
            get
            {
                return transform;
            }
        }
        
        private bool _mIsBeaten;
        
        public bool Beaten
        {
            get
            {
                return _mIsBeaten;
            }
            set
            {
                _mIsBeaten = value;
                
                // Restarts the chosen state from its beginning on layer 0. This requires the
                // Animator that Awake caches.
                mAnimator.Play(value ? BROKEN_STATIC_ANIMATION : IDLE_ANIMATION, 0, 0.0f);
            }
        }
        
        #region MonoBehaviour Methods
        private void Awake()
        {
            mAnimator = GetComponentInChildren<Animator>();
        }
        
        private void OnValidate()
        {
            name = GetType().Name + "_" + _levelIndex;
        }
        #endregion
        
        /// <summary>
        /// Reached only by name through SendMessage. It relies on Animate having stored a hang-up
        /// action first.
        /// </summary>
        private void OnBrokenAnimationFinished()
        {
            mHangUpAction();
            
            mHangUpAction = null;
            
            Beaten = true;
        }
        
        #region IAnimatableElement methods
        public void Prepare()
        {
            
        }
        
        public bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast)
        {
            mAnimator.Play(BROKEN_ANIMATION, 0, 0.0f);
            
            SoundManager.PlayLevelSelectMiniTotemBroken();
            
            mHangUpAction = hangUpAction;
            
            return true;
        }
        #endregion
    }
}
