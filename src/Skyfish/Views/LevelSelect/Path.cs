/*
 * Draws the dotted route between two level shortcuts and reveals its dots one after another with a
 * pop-in scale animation. Initialize resolves the origin and destination shortcuts from the
 * database. GetTransforms then yields the origin, every dot and the destination as the waypoints
 * the whale follows. Animate schedules each dot's animation on the game-time scheduler at growing
 * delays, raises FocusChanged as each dot starts, and calls the hang-up action when the last dot
 * starts. Running animations and pending delays are tracked so that pausing and destroying reach
 * them.
 */
using System;
using System.Collections.Generic;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    [RequireComponent(typeof(PausableBehaviour))]
    public class Path : MonoBehaviour, IAnimatableElement
    {
        private const string NAME_FORMAT = "{0}_{1}";
        
        /// <summary>
        /// Same keyframes as the shortcut pop-in: scale rises to 1.2 by 0.3, then settles to 1 at
        /// 0.4.
        /// </summary>
        private static readonly TimeAndVector3[] ANIMATION_TIME_AND_SCALES = new []
        {
            new TimeAndVector3(0f, new Vector3(0f, 0f, 1f)),
            new TimeAndVector3(0.3f, new Vector3(1.2f, 1.2f, 1f)),
            new TimeAndVector3(0.4f, new Vector3(1f, 1f, 1f))
        };
        
        public event Action<Transform> FocusChanged;
        
        #region Design Parameters
        [SerializeField] private int _originLevelIndex;
        
        [SerializeField] private int _destinationLevelIndex;
        
        public int OriginLevelIndex
        {
            get
            {
                return _originLevelIndex;
            }
        }
        
        public int DestinationLevelIndex
        {
            get
            {
                return _destinationLevelIndex;
            }
        }
        #endregion
        
        /// <summary>
        /// Animations currently playing. Each one is removed in OnDotScaleAnimationEnded when it
        /// ends.
        /// </summary>
        private List<GameobjectAbsoluteScaleAnimation> mScaleAnimations = new List<GameobjectAbsoluteScaleAnimation>();
        
        /// <summary>
        /// Scheduled dot starts with a non-zero delay. The first dot is scheduled at zero delay and
        /// is not kept here.
        /// </summary>
        private List<SchedulePayload> mScaleAnimationDelays = new List<SchedulePayload>();
        
        private PathDot[] mDots;
        
        private Transform mOriginTransform;
        
        private Transform mDestinationTransform;
        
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
                // Returns the first dot, so focus begins at the start of the route.
                return mDots.First().transform;
            }
        }
        
        #region MonoBehaviour Methods
        private void Awake()
        {
            PausableBehaviour pausableBehaviour = GetComponent<PausableBehaviour>();
            pausableBehaviour.PauseStateChanged += OnPauseStateChanged;
            
            // Includes inactive dots, so dots that are hidden are still found. The order of this
            // array is the order that the route and the reveal follow.
            mDots = GetComponentsInChildren<PathDot>(true);
        }
        
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            mScaleAnimations.ForEach(animation =>
            {
                if (pausableBehaviour.IsPaused)
                {
                    CodeAnimationManager.Instance.PauseAnimation(animation);
                }
                else
                {
                    CodeAnimationManager.Instance.ResumeAnimation(animation);
                }
            });
            
            mScaleAnimationDelays.ForEach(schedulePayload =>
            {
                // Pending delays get the same pause flag as the running animations.
                schedulePayload.Paused = pausableBehaviour.IsPaused;
            });
        }
        
        private void OnValidate()
        {
            name = string.Format(NAME_FORMAT, _originLevelIndex, _destinationLevelIndex);
        }
        
        private void OnDestroy()
        {
            mScaleAnimations.ForEach(animation =>
            {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(animation);
            });
            
            mScaleAnimationDelays.ForEach(schedulePayload =>
            {
                schedulePayload.Stop();
            });
        }
        #endregion
        
        private void OnDotScaleAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            GameobjectAbsoluteScaleAnimation animation = (GameobjectAbsoluteScaleAnimation)e.Animation;
            
            mScaleAnimations.Remove(animation);
        }
        
        #region IAnimatableOject methods
        public void Initialize(LevelShortcutDatabase database)
        {
            // Throws KeyNotFoundException if either index has no shortcut in the database.
            mOriginTransform = database[_originLevelIndex].transform;
            
            mDestinationTransform = database[_destinationLevelIndex].transform;
        }
        
        public void SetActivated(bool activated)
        {
            foreach (PathDot pathDot in mDots)
            {
                pathDot.gameObject.SetActive(activated);
            }
        }
        
        /// <summary>
        /// Yields waypoints from the origin through the dots to the destination. Travel toward the
        /// origin must walk this sequence in reverse.
        /// </summary>
        public IEnumerable<Transform> GetTransforms()
        {
            yield return mOriginTransform;
            
            foreach (PathDot pathDot in mDots)
            {
                yield return pathDot.transform;
            }
            
            yield return mDestinationTransform;
        }
        
        public void Prepare()
        {
            SetActivated(true);
            
            mDots.ForEach(dot =>
            {
                // Dots start with zero width and height so the animation scales them up from
                // nothing.
                dot.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            });
        }
        
        public bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast)
        {
            mHangUpAction = hangUpAction;
            
            float delay = 0.0f;
            
            // Delays grow by intervalBetweenElements per dot. For example, four dots with an
            // interval of 0.1 start at 0, 0.1, 0.2 and 0.3.
            for (int dotIndex = 0, dotsCount = mDots.Length; dotIndex < dotsCount; dotIndex++)
            {
                PathDot pathDot = mDots[dotIndex];
                
                // The closure captures pathDot, which is declared inside the loop body, so each
                // scheduled call animates its own dot.
                SchedulePayload delayedAnimation = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
                {
                    GameobjectAbsoluteScaleAnimation animation = new GameobjectAbsoluteScaleAnimation(ANIMATION_TIME_AND_SCALES.GetTimes(), ANIMATION_TIME_AND_SCALES.GetValues(), pathDot.transform.localScale, false);
                    
                    animation.AnimationEnded += OnDotScaleAnimationEnded;
                    
                    mScaleAnimations.Add(animation);
                    
                    CodeAnimationManager.Instance.ActivateAnimation(animation, new object[] { pathDot.gameObject }, false, 1f);
                    
                    pathDot.OnScalingAnimationBegan();
                    
                    FocusChanged(pathDot.transform);

                    // The hang-up action runs when the last dot starts scaling, not when it
                    // finishes, so the next element can begin while this dot is still growing.
                    if (mDots.Last().Equals(pathDot))
                    {
                        mHangUpAction();
                    }
                }, 1u, delay);
                
                if (delay > 0.0f)
                {
                    mScaleAnimationDelays.Add(delayedAnimation);
                }
                
                delay += intervalBetweenElements;
            }
            
            return true;
        }
        #endregion
    }
}
