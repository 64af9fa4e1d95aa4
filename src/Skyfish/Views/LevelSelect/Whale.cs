/*
 * Moves the whale across the level select map to a target level, stopping at every level in
 * between. GoTo turns the target into a queue of level indices. When the whale is at rest, GoTo
 * first plays a start animation; the bridge forwards that animation's end, which lifts the
 * movement lock. FixedUpdate then walks each path's waypoints at a fixed speed, raises Arrived at
 * every level reached and plays an end animation at the last one. LevelShortcuts and PathDatabase
 * must be assigned before GoTo or ForceLevelPosition is called.
 */
using System.Collections.Generic;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class Whale : MonoBehaviour
    {
        public delegate void WhaleArrivedHandler(Whale whale, int currentIndex);
        
        public event WhaleArrivedHandler Arrived;
        
        private const string IDLE_ANIMATION = "Idle";
        
        private const string MOVING_BEGIN_ANIMATION = "MovingBegin";
        
        private const string MOVING_END_ANIMATION = "MovingEnd";
        
        private const float WHALE_VELOCITY = 300f;
        
        private const float WHALE_FAST_TRAVEL_VELOCITY = 9000f;
        
        private int _mCurrentLevelIndex;
        
        /// <summary>
        /// Levels still to visit, in order. The head is dequeued into mDestinationIndex when the
        /// next path begins.
        /// </summary>
        private Queue<int> mLevelShortcutPath;

        private int mCurrentDirection;
        
        /// <summary>
        /// True from the start animation until OnShouldBeginMoving runs. FixedUpdate does not move
        /// the whale while this is set.
        /// </summary>
        private bool mIsInAnimationLock;
        
        /// <summary>
        /// Waypoints of the path being travelled. It is null between paths, which tells
        /// AcquireDestination to build a new enumerator.
        /// </summary>
        private BidirecionalEnumerator<Transform> mTransformsEnumerator;
        
        /// <summary>
        /// Level index at the end of the current path. Having a value means the whale is
        /// travelling.
        /// </summary>
        private int? mDestinationIndex;
        
        private Animator mAnimator;
        
        private float mCurrentWhaleVelocity = WHALE_VELOCITY;
        
        protected Vector2 Position
        {
            get
            {
                return transform.position;
            }
            set
            {
                transform.position = new Vector3(value.x, value.y, transform.position.z);
            }
        }
        
        public LevelShortcutDatabase LevelShortcuts
        {
            get;
            set;
        }
        
        public PathDatabase PathDatabase
        {
            get;
            set;
        }
        
        public int CurrentLevelIndex
        {
            get
            {
                return _mCurrentLevelIndex;
            }
            
            private set
            {    
                _mCurrentLevelIndex = value;
            }
        }
        
        public bool IsTravelling
        {
            get
            {
                return mDestinationIndex.HasValue;
            }
        }
        
        /// <summary>
        /// Places the whale on a shortcut at once, with no animation or event. Throws
        /// KeyNotFoundException for an unknown index.
        /// </summary>
        public void ForceLevelPosition(int levelIndex)
        {
            LevelShortcut levelShortcut = LevelShortcuts[levelIndex];
            
            Position = levelShortcut.transform.position;

            CurrentLevelIndex = levelIndex;
        }
        
        public void GoTo(int levelIndex, bool isFastTravel)
        {
            int difference = Mathf.Abs(CurrentLevelIndex - levelIndex);
            
            // Normal speed grows with distance. From 2 to 8, the distance is 6, and 6 / 2 = 3
            // gives 3 times 300 = 900 per second. One level away gives max(1, 0.5) = 1, so 300 per
            // second.
            mCurrentWhaleVelocity = isFastTravel ? WHALE_FAST_TRAVEL_VELOCITY : Mathf.Max(1.0f, (float)difference / 2.0f) * WHALE_VELOCITY;
            
            mLevelShortcutPath = new Queue<int>();
            
            // Mathf.Sign returns 1 for zero, so a target equal to the current index counts as
            // upward here.
            int newDirection = (int)Mathf.Sign(levelIndex - CurrentLevelIndex);
            
            //  INFO  Changing travel direction.
            if (mCurrentDirection != 0)
            {
                // When the whale is moving and the target lies the other way, or is the level it
                // last reached, that level is queued first so the whale turns back along the same
                // path. For example, moving from 3 toward 4 and asked for 1 gives the queue 3, 2,
                // 1. Asked for 3, the queue is just 3 and the direction flips.
                if (mCurrentDirection != newDirection || levelIndex == CurrentLevelIndex)
                {
                    mLevelShortcutPath.Enqueue(CurrentLevelIndex);

                    if (levelIndex == CurrentLevelIndex)
                    {
                        newDirection = mCurrentDirection * -1;
                    }
                }
            }
            
            // Queues every index after the start up to and including the target. For example,
            // current 3 and target 6 going up gives 4, 5, 6.
            int currentIndex = CurrentLevelIndex + newDirection;
            
            while (true)
            {
                if (newDirection > 0 && currentIndex > levelIndex)
                {
                    break;
                }
                
                if (newDirection < 0 && currentIndex < levelIndex)
                {
                    break;
                }
                
                mLevelShortcutPath.Enqueue(currentIndex);
                
                currentIndex += newDirection;
            }

            // The start animation plays only from rest and not while it is already playing. A
            // change of target mid-travel keeps the whale moving.
            if (!IsTravelling && !mIsInAnimationLock)
            {
                mIsInAnimationLock = true;
                
                mAnimator.Play(MOVING_BEGIN_ANIMATION, 0, 0.0f);
            }
            
            AcquireDestination(newDirection);

            mCurrentDirection = newDirection;
            
            // Mirrors the whale horizontally for travel toward lower indices.
            transform.localScale = new Vector3(mCurrentDirection >= 0 ? 1 : -1, transform.localScale.y, transform.localScale.z);
        }
        
        #region MonoBehaviour methods
        private void Awake()
        {
            mAnimator = GetComponentInChildren<Animator>();
        }
        #endregion
        
        /// <summary>
        /// The lookup orders the two indices, so each path is requested as lower to higher. The
        /// enumerator is then reset and stepped with a flag that is true for travel toward higher
        /// indices.
        /// </summary>
        private void AcquireDestination(int newDirection)
        {
            if (mLevelShortcutPath.Count > 0)
            {
                mDestinationIndex = mLevelShortcutPath.Dequeue();
                
                if (mTransformsEnumerator == null)
                {
                    int from = Mathf.Min(mDestinationIndex.Value, CurrentLevelIndex);
                    int to = Mathf.Max(mDestinationIndex.Value, CurrentLevelIndex);
                    
                    mTransformsEnumerator = new BidirecionalEnumerator<Transform>(PathDatabase.GetPath(from, to).GetTransforms());
                    
                    mTransformsEnumerator.Reset(newDirection == 1);
                    
                    mTransformsEnumerator.Move(newDirection == 1);
                }
                else if (mCurrentDirection != newDirection)
                {
                    // A mid-path reversal keeps the same waypoints and steps the existing
                    // enumerator in the new direction.
                    mTransformsEnumerator.Move(newDirection == 1);
                }
            }
        }
        
        private void OnShouldBeginMoving()
        {
            mIsInAnimationLock = false;
            
            SoundManager.PlayLevelSelectWhaleMoveStarted();
        }
        
        private void FixedUpdate()
        {
            if (IsTravelling && !mIsInAnimationLock)
            {
                Transform destinationTransform = mTransformsEnumerator.Current;
                
                Vector2 destinationPosition = destinationTransform.position;
                
                Vector2 currentPosition = Position;
                
                Vector2 direction = (destinationPosition - currentPosition).normalized;
                
                float deltaX = direction.x * mCurrentWhaleVelocity * Time.fixedDeltaTime;
                
                float deltaY = direction.y * mCurrentWhaleVelocity * Time.fixedDeltaTime;
                
                Vector2 newPosition = currentPosition;
                
                // Each axis is clamped at the target so that a large step, such as at the
                // fast-travel speed of 9000, does not overshoot. Mathf.Sign gives 1 for a zero
                // component, which then takes the Min branch.
                if (Mathf.Sign(direction.x) >= 1.0f)
                {
                    newPosition.x = Mathf.Min(newPosition.x + deltaX, destinationPosition.x);
                }
                else
                {
                    newPosition.x = Mathf.Max(newPosition.x + deltaX, destinationPosition.x);
                }
                
                if (Mathf.Sign(direction.y) >= 1.0f)
                {
                    newPosition.y = Mathf.Min(newPosition.y + deltaY, destinationPosition.y);
                }
                else
                {
                    newPosition.y = Mathf.Max(newPosition.y + deltaY, destinationPosition.y);
                }
                
                Position = newPosition;
                
                if (newPosition.Approximately(destinationPosition))
                {
                    // A false result means the path has no more waypoints in this direction, so
                    // the whale is at the destination level.
                    if (!mTransformsEnumerator.Move(mCurrentDirection == 1))
                    {
                        CurrentLevelIndex = mDestinationIndex.Value;
                        
                        mDestinationIndex = null;
                        
                        mTransformsEnumerator = null;

                        // With more levels queued, the next path starts at once and skips the end
                        // animation. Arrived still fires for each level reached along the way.
                        if (mLevelShortcutPath.Count > 0)
                        {
                            AcquireDestination(mCurrentDirection);
                        }
                        else
                        {
                            mCurrentDirection = 0;
                            
                            mAnimator.Play(MOVING_END_ANIMATION, 0, 0.0f);
                            
                            SoundManager.PlayLevelSelectWhaleMoveEnded();
                        }
                        
                        if (Arrived != null)
                        {
                            Arrived(this, CurrentLevelIndex);
                        }
                    }
                }
            }
        }
    }
}
