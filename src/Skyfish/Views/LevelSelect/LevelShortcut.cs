/*
 * Shows one level's button on the level select map and picks one of four sprites from two facts:
 * whether the level is beaten and whether it is selected. Initialize must run after Awake, because
 * it sets the sprite through the renderer that Awake caches. Prepare shrinks the object to zero
 * width and height. Animate then scales it up, raises FocusChanged with its own transform, and
 * calls the caller's hang-up action once the animation ends normally. The PausableBehaviour's
 * pause state is passed on to the running animation.
 */
using System;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using peldador.Skyfish.LevelManagement;
using UnityEngine;
using UnityEngine.UI;

namespace peldador.Skyfish.Views.LevelSelect
{
    [RequireComponent(typeof(PausableBehaviour))]
    public class LevelShortcut : MonoBehaviour, IAnimatableElement
    {
        /// <summary>
        /// Scale keyframes: zero at time 0, 1.2 at 0.3, then 1 at 0.4, so the shortcut overshoots
        /// before it rests at full size. z stays 1 throughout.
        /// </summary>
        private static readonly TimeAndVector3[] ANIMATION_TIME_AND_SCALES = new []
        {
            new TimeAndVector3(0f, new Vector3(0f, 0f, 1f)),
            new TimeAndVector3(0.3f, new Vector3(1.2f, 1.2f, 1f)),
            new TimeAndVector3(0.4f, new Vector3(1f, 1f, 1f))
        };

        public event Action<Transform> FocusChanged;
        
        #region Design Parameters
        [SerializeField] private Sprite _unfinishedSprite;
        
        [SerializeField] private Sprite _finishedSprite;
        
        [SerializeField] private Sprite _selectedUnfinishedSprite;
        
        [SerializeField] private Sprite _selectedFinishedSprite;
        
        [SerializeField] private int _levelIndex;
        
        public int LevelIndex
        {
            get
            {
                return _levelIndex;
            }
        }
        #endregion

        private SpriteRenderer mSpriteRenderer;
        
        private Button mButton;
        
        private bool mIsFinished;
        
        private GameobjectAbsoluteScaleAnimation mScaleAnimation;
        
        /// <summary>
        /// Animate sets this, and it is called once when the scale animation finishes without being
        /// stopped, so the caller waits for the pop-in.
        /// </summary>
        private Action mHangUpAction;
        
        public bool Visible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }
        
        public Transform StartFocusTransform
        {
            get
            {
                return transform;
            }
        }
        
        #region MonoBehaviour Methods
        private void Awake()
        {
            PausableBehaviour pausableBehaviour = GetComponent<PausableBehaviour>();
            pausableBehaviour.PauseStateChanged += OnPauseStateChanged;
            
            mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            
            mButton = GetComponent<Button>();
        }
        
        /// <summary>
        /// Acts only while an animation is running, because mScaleAnimation is cleared when that
        /// animation ends.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mScaleAnimation != null)
            {
                if (pausableBehaviour.IsPaused)
                {
                    CodeAnimationManager.Instance.PauseAnimation(mScaleAnimation);
                }
                else
                {
                    CodeAnimationManager.Instance.ResumeAnimation(mScaleAnimation);
                }
            }
        }
        
        private void OnValidate()
        {
            // Renames the object after its level index, for example LevelShortcut_3, whenever
            // inspector values change.
            name = GetType().Name + "_" + _levelIndex;
        }
        
        private void OnDestroy()
        {
            // Stops an animation that is still running, so it does not stay registered with the
            // manager after this object is gone.
            if (mScaleAnimation != null)
            {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleAnimation);
            }
        }
        #endregion
        
        private void OnScaleAnimationEnded(object sender,AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            // An abrupt stop, such as the one from OnDestroy, skips the hang-up action. In both
            // cases the reference is dropped, so the pause and destroy handlers ignore the
            // finished animation.
            if (!e.StoppedAbruptly)
            {
                mHangUpAction();
                
                mHangUpAction = null;
            }
            
            mScaleAnimation = null;
        }
        
        #region IAnimatableElement Methods
        
        public void Initialize(int campaignIndex)
        {
            LevelIdentification levelIdentification = new LevelIdentification(campaignIndex, _levelIndex);

            // The beaten flag is read only here, and Select and Unselect use this cached value
            // afterwards.
            mIsFinished = SaveManager.IsLevelBeaten(levelIdentification);
            
            Unselect();
        }
        
        public void Unselect()
        {
            mSpriteRenderer.sprite = mIsFinished ? _finishedSprite : _unfinishedSprite;
        }
        
        public void Select()
        {
            mSpriteRenderer.sprite = mIsFinished ? _selectedFinishedSprite : _selectedUnfinishedSprite;
        }
        
        public void Prepare()
        {
            Visible = true;

            transform.localScale = new Vector3(0.0f, 0.0f, transform.localScale.z);
        }
        
        /// <summary>
        /// The animation starts from the current local scale, which Prepare set to zero in x and y.
        /// The method always returns true.
        /// </summary>
        public bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast)
        {
            mHangUpAction = hangUpAction;
            
            mScaleAnimation = new GameobjectAbsoluteScaleAnimation(ANIMATION_TIME_AND_SCALES.GetTimes(), ANIMATION_TIME_AND_SCALES.GetValues(), transform.localScale, false);
            
            mScaleAnimation.AnimationEnded += OnScaleAnimationEnded;
            
            SoundManager.PlayLevelSelectNextLevelAppear();
            
            CodeAnimationManager.Instance.ActivateAnimation(mScaleAnimation, new object[] { gameObject }, false, 1f);
            
            FocusChanged(StartFocusTransform);
            
            return true;
        }
        
        #endregion
    }
}
