namespace peldador.Utils.LayerSystem
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A drag-to-scroll area that moves its own transform between mMinPosition and mMaxPosition.
    /// Touch callbacks must be fed in order: began, moved, ended.
    /// </summary>
    public abstract class BaseScrollingArea : MonoBehaviour
    {
        private const float ATENUATOR_BEGINNING_VALUE = 0.8f;
        private const float ATENUATOR_MIN_VALUE = 0.4f;
        private const float OVERFLOW_DIVISOR = 2.0f;
        private const float DEFAULT_ABS_DECELERATION = 600.0f;
        /// <summary>
        /// The age in seconds beyond which touch samples stop counting toward the release speed.
        /// </summary>
        private const float KEEP_HISTORY_TIME = 0.15f;
        private const float UPDATE_ARRAY_TIME = 1.0f;
        /// <summary>
        /// The distance, in normalized units, a finger must travel before a touch becomes a scroll.
        /// </summary>
        private const float MIN_MOVEMENT = 15.0f;
        private const int MIN_ARRAY_VALUE_QTT = 2;

        // Defines whether horizontal scrolling will be enabled.
        [SerializeField]
        private bool HorizontalScrollEnabled = true;

        // Defines whether vertical scrolling will be enable.
        [SerializeField]
        private bool VerticalScrollEnabled = true;

        // Defines whether the scrolling has or not a spring effect.
        [SerializeField]
        private bool SpringEffectEnabled = true;

        [SerializeField]
        private GameObject ScrollAreaBottomLeft;

        [SerializeField]
        private GameObject ScrollAreaTopRight;

        // The absolute deceleration of the list. It's useful when the list hoves over its limits and needs to decelerate to stop and bounce back.
        [SerializeField]
        private float AbsoluteDeceleration = DEFAULT_ABS_DECELERATION;

        // The current absolute deceleration, in some scenarios, need to be altered so the list can stop precisely on the limits expected.
        private float mCurrentVerticalAbsDeceleration = 200.0f;

        // The current absolute horizontal deceleration, in some scenarios, need to be altered so the list can stop precisely on the limits expected.
        private float mCurrentHorizontalAbsDeceleration = 200.0f;

        // The higher position (absolutely) the list can have on the constrained area.
        private Vector3 mMaxPosition;

        // The lower position (absolutely) the list can have on the constrained area.
        private Vector3 mMinPosition;

        // Keeps the vertical speed.
        private float mVerticalSpeed;

        // Keeps the horizontal speed.
        private float mHorizontalSpeed;

        // Keeps the vertical speed sign, so it's possible to decelerate its value being always above zero.
        private float mSpeedVerticalSign;

        // Keeps the horizontal speed sign, so it's possible to decelerate its value being always paove zero.
        private float mSpeedHorizontalSign;

        private Vector3? mTouchBeganPosition;
        private Vector3 mTransfLocalPositionOnTouchBegan;
        private bool mMovementBegan;
        private float mElapsed;
        private float mAuxiliarElapsed;
        private float mLastOverflowValue_Vertical;
        private float mLastOverflowValue_Horizontal;
        private bool mAlreadyRecalculatedVerticalDeceleration = false;
        private bool mAlreadyRecalculatedHorizontalDeceleration = false;
        private bool mIsTouching;
        private bool mIsInitialized;

        private Bounds _mBounds;
        // Returns the box area where items can be placed.

        public Bounds Bounds
        {
            get
            {
                return _mBounds;
            }
        }

        private Bounds _mViewBounds;
        // Returns the box area in which the useris seeing.

        public Bounds ViewBounds
        {
            get
            {
                return _mViewBounds;
            }
        }

        // Keeps an history with time positions (in time)
        private List<KeyValuePair<float, Vector3>> mTimePositionArray = new List<KeyValuePair<float, Vector3>>();

        // Control the array recalculation so it can do only one time.
        private bool mAlreadyRecalculatedVerticalSpeed = true;
        private bool mAlreadyRecalculatedHorizontalSpeed = true;

        protected abstract Vector3 GetTopRightAreaBorder();

        protected abstract Vector3 GetBottomLeftAreaBorder();

        private void Start()
        {

            if (!mIsInitialized)
            {
                Initialize();
            }
        }

        // Returns the maximum atenuated overflow above the constrained area.
        // The following values are based on tests on several devices and are the values that fit better.
        private float GetAbsMaxAtenuatedOverflow()
        {
            return 0.32000002f;
        }

        // Calculates the movement limits, the collider and the bounds of the scrolling area.
        public void Initialize()
        {
            Vector3 topRightAreaBorder = GetTopRightAreaBorder();
            Vector3 bottomLeftAreaBorder = GetBottomLeftAreaBorder();

            Vector3 restrictedMovementArea = (topRightAreaBorder - bottomLeftAreaBorder);
            restrictedMovementArea.z = 1;

            Vector3 scrollList = new Vector3(Mathf.Abs(this.ScrollAreaTopRight.transform.localPosition.x - this.ScrollAreaBottomLeft.transform.localPosition.x),
                                             Mathf.Abs(this.ScrollAreaTopRight.transform.localPosition.y - this.ScrollAreaBottomLeft.transform.localPosition.y),
                                             0.0f);

            Vector3 valueToCompare = new Vector3(Mathf.Min(restrictedMovementArea.x, scrollList.x),
                                                 Mathf.Min(restrictedMovementArea.y, scrollList.y),
                                                 0.0f);

            // Overflow is how much larger the movement area is than the visible list. It is
            // positive only when there is something to scroll, and the range stays zero otherwise.
            Vector3 overflow = restrictedMovementArea - scrollList;

            this.mMinPosition = this.ScrollAreaTopRight.transform.localPosition - GetTopRightAreaBorder();
            // mMaxPosition = mMinPosition plus the overflow where it is above about 0.001,
            // otherwise plus zero. This keeps min <= max for Mathf.Clamp.
            this.mMaxPosition = this.mMinPosition + new Vector3() { x = (overflow.x.Compare(0.0f, 0.001f) == 1) ? overflow.x : 0, y = (overflow.y.Compare(0.0f, 0.001f) == 1) ? overflow.y : 0, z = 0 };

            BoxCollider dynamicBoxCollider = gameObject.AddComponent<BoxCollider>();
            dynamicBoxCollider.size = new Vector3(restrictedMovementArea.x, restrictedMovementArea.y, 1);
            dynamicBoxCollider.center = new Vector3(GetTopRightAreaBorder().x - restrictedMovementArea.x / 2, GetTopRightAreaBorder().y - restrictedMovementArea.y / 2, 0);

            this._mBounds = new Bounds(new Vector2() { x = dynamicBoxCollider.center.x, y = dynamicBoxCollider.center.y }, new Vector2() { x = dynamicBoxCollider.size.x, y = dynamicBoxCollider.size.y });
            this._mViewBounds = new Bounds(new Vector2() { x = ScrollAreaBottomLeft.transform.localPosition.x + scrollList.x / 2.0f, y = ScrollAreaBottomLeft.transform.localPosition.y + scrollList.y / 2.0f }, scrollList);

            this.mIsInitialized = true;
        }

        // Stops scrolling abruptly.
        public void StopScroll()
        {
            this.mHorizontalSpeed = 0.0f;
            this.mVerticalSpeed = 0.0f;
        }

        // Scrolls to the given internPosition.
        public void ScrollTo(Vector2 internPosition)
        {
            Vector2 tempInternPosition = internPosition;

            if (HorizontalScrollEnabled)
            {
                if ((tempInternPosition.x + this.ViewBounds.extents.x) > this.Bounds.max.x)
                {
                    //Centers to the left border
                    tempInternPosition.x = this.Bounds.max.x - this.ViewBounds.extents.x;
                }
                else if ((tempInternPosition.x - this.ViewBounds.extents.x) < Bounds.min.x)
                {
                    //Centers to the right border
                    tempInternPosition.x = this.Bounds.min.x + this.ViewBounds.extents.x;
                }
            }

            if (VerticalScrollEnabled)
            {
                if ((tempInternPosition.y + this.ViewBounds.extents.y) > this.Bounds.max.y)
                {
                    //Scroll till up (top)
                    tempInternPosition.y = this.Bounds.max.y - this.ViewBounds.extents.y;
                }
                else if ((tempInternPosition.y - this.ViewBounds.extents.y) < Bounds.min.y)
                {
                    //Scroll till down (bottom)
                    tempInternPosition.y = this.Bounds.min.y + this.ViewBounds.extents.y;
                }
            }

            this.transform.localPosition = new Vector3() { x = (HorizontalScrollEnabled) ? -tempInternPosition.x : this.transform.localPosition.x, y = (VerticalScrollEnabled) ? -tempInternPosition.y : this.transform.localPosition.y, z = this.transform.localPosition.z };
        }

        // Callback that needs to be called whenever a touch begins.
        public void OnTouchBegan(Vector3 position, Vector3 hitPosition, bool isAnyButtonPressed)
        {
            this.mTouchBeganPosition = position; // Where the touch occurred
            this.mTransfLocalPositionOnTouchBegan = this.transform.localPosition; // Where, exactly, the transform is positioned when touch begins.

            this.mVerticalSpeed = 0.0f;
            this.mHorizontalSpeed = 0.0f;
            this.mCurrentVerticalAbsDeceleration = this.mCurrentHorizontalAbsDeceleration = this.AbsoluteDeceleration;
            this.mAlreadyRecalculatedVerticalDeceleration = this.mAlreadyRecalculatedHorizontalDeceleration = false;
            this.mAlreadyRecalculatedVerticalSpeed = mAlreadyRecalculatedHorizontalSpeed = true;
            this.mIsTouching = true;
            this.mElapsed = 0;
            this.mAuxiliarElapsed = 0;
            this.mTimePositionArray.Clear();
            this.mTimePositionArray.Add(new KeyValuePair<float, Vector3>(this.mElapsed, position));
            // If a button was pressed at touch-began, scrolling waits for the MIN_MOVEMENT
            // threshold.
            this.mMovementBegan = !isAnyButtonPressed;
        }

        // Callback that needs to be called whenever a touch moves.
        public bool OnTouchMoved(Vector3 position)
        {
            Vector3 deltaDistance = this.CalculateDistance(position, (Vector3)mTouchBeganPosition);

            if (!this.mMovementBegan)
            {
                bool shouldBeginMovementX = Mathf.Abs(deltaDistance.x).Compare(MIN_MOVEMENT, 0.001f) >= 0 && HorizontalScrollEnabled;
                bool shouldBeginMovementY = Mathf.Abs(deltaDistance.y).Compare(MIN_MOVEMENT, 0.001f) >= 0 && VerticalScrollEnabled;

                if (shouldBeginMovementX || shouldBeginMovementY)
                {
                    this.mMovementBegan = true;

                    // Starting a drag only once the finger has moved at least MIN_MOVEMENT (after
                    // normalizing) on an enabled axis keeps a tap on a button from also scrolling
                    // the list. The return of true tells the caller this call turned the touch
                    // into a scroll.
                    this.transform.localPosition = new Vector3() { x = (HorizontalScrollEnabled) ? Mathf.Clamp(this.transform.localPosition.x + deltaDistance.x, this.mMinPosition.x, this.mMaxPosition.x) : this.transform.localPosition.x, y = (VerticalScrollEnabled) ? Mathf.Clamp(this.transform.localPosition.y + deltaDistance.y, this.mMinPosition.y, this.mMaxPosition.y) : this.transform.localPosition.y, z = this.transform.localPosition.z };

                    return true;
                }
            }
            else if (this.mMovementBegan)
            {
                // During a drag the position is rebuilt from the position at touch-began plus the
                // total finger delta, not by adding per-frame deltas, so rounding does not build
                // up over a long drag.
                Vector3 newPosition = this.mTransfLocalPositionOnTouchBegan + deltaDistance;

                float overflowHorizontal = 0.0f;
                float atenuatorHorizontal = 0.0f;
                float atenuatedOverflowHorizontal = 0.0f;

                // The overflow past a limit is damped by a factor that shrinks as the
                // overflow grows. For example, an overflow of 0.2 gives 0.8 - 0.1 = 0.7, so the
                // list shows 0.14 past the limit.
                if (newPosition.x.Compare(this.mMaxPosition.x, 0.001f) > 0)
                {
                    overflowHorizontal = newPosition.x - this.mMaxPosition.x; // overflow
                    newPosition.x = newPosition.x - overflowHorizontal;

                    atenuatorHorizontal = ATENUATOR_BEGINNING_VALUE - (overflowHorizontal / OVERFLOW_DIVISOR); // atenuator
                    atenuatedOverflowHorizontal = overflowHorizontal * atenuatorHorizontal; // atenuated overflow

                    // Once the factor falls to ATENUATOR_MIN_VALUE, which happens at an overflow
                    // of 0.8 (0.8 - 0.8/2 = 0.4), the shown overflow is pinned at
                    // GetAbsMaxAtenuatedOverflow. That value is 0.8 * 0.4 = 0.32, which matches
                    // the curve at that point, so the pull does not jump.
                    if (atenuatorHorizontal <= ATENUATOR_MIN_VALUE)
                    {
                        atenuatedOverflowHorizontal = this.GetAbsMaxAtenuatedOverflow();
                    }
                }
                else if (newPosition.x.Compare(this.mMinPosition.x, 0.001f) < 0)
                {
                    overflowHorizontal = newPosition.x - this.mMinPosition.x; // overflow
                    newPosition.x = newPosition.x - overflowHorizontal;

                    // Here the overflow is negative, so it is added rather than subtracted, giving
                    // the same damping curve mirrored below the minimum.
                    atenuatorHorizontal = ATENUATOR_BEGINNING_VALUE + (overflowHorizontal / OVERFLOW_DIVISOR); // atenuator
                    atenuatedOverflowHorizontal = overflowHorizontal * atenuatorHorizontal; // atenuated overflow

                    if (atenuatorHorizontal <= ATENUATOR_MIN_VALUE)
                    {
                        atenuatedOverflowHorizontal = -GetAbsMaxAtenuatedOverflow();
                    }
                }

                float overflowVertical = 0.0f;
                float atenuatorVertical = 0.0f;
                float atenuatedOverflowVertical = 0.0f;

                if (newPosition.y.Compare(this.mMaxPosition.y, 0.001f) > 0)
                {
                    overflowVertical = newPosition.y - this.mMaxPosition.y; // overflow
                    newPosition.y = newPosition.y - overflowVertical;

                    atenuatorVertical = ATENUATOR_BEGINNING_VALUE - (overflowVertical / OVERFLOW_DIVISOR); // atenuator
                    atenuatedOverflowVertical = overflowVertical * atenuatorVertical; // atenuated overflow

                    if (atenuatorVertical <= ATENUATOR_MIN_VALUE)
                    {
                        atenuatedOverflowVertical = this.GetAbsMaxAtenuatedOverflow();
                    }
                }
                else if (newPosition.y.Compare(this.mMinPosition.y, 0.001f) < 0)
                {
                    overflowVertical = newPosition.y - this.mMinPosition.y; // overflow
                    newPosition.y = newPosition.y - overflowVertical;

                    atenuatorVertical = ATENUATOR_BEGINNING_VALUE + (overflowVertical / OVERFLOW_DIVISOR); // atenuator
                    atenuatedOverflowVertical = overflowVertical * atenuatorVertical; // atenuated overflow

                    if (atenuatorVertical <= ATENUATOR_MIN_VALUE)
                    {
                        atenuatedOverflowVertical = -GetAbsMaxAtenuatedOverflow();
                    }
                }

                if (SpringEffectEnabled == false)
                {
                    atenuatedOverflowHorizontal = atenuatedOverflowVertical = 0;
                }

                this.transform.localPosition = new Vector3() { x = (HorizontalScrollEnabled) ? newPosition.x + atenuatedOverflowHorizontal : this.transform.localPosition.x, y = (VerticalScrollEnabled) ? newPosition.y + atenuatedOverflowVertical : this.transform.localPosition.y, z = this.transform.localPosition.z };
            }

            if (this.mTimePositionArray.Count > 0)
            {
                // A sample is recorded only when the finger has moved on an enabled axis. Because
                // the first timestamp stays fixed while repeated positions are skipped, a held
                // finger does not dilute the release speed. The Count == 0 test cannot be true
                // inside this branch.
                if ((VerticalScrollEnabled && !this.mTimePositionArray[this.mTimePositionArray.Count - 1].Value.y.Aproximate(position.y, 0.001f)) || this.mTimePositionArray.Count == 0 || (HorizontalScrollEnabled && (!this.mTimePositionArray[this.mTimePositionArray.Count - 1].Value.x.Aproximate(position.x, 0.001f))))
                {
                    this.mTimePositionArray.Add(new KeyValuePair<float, Vector3>(this.mElapsed, position));
                }
            }

            return false;
        }

        // Callback that needs to be called whenever a touch finishes.
        public void OnTouchEnded(Vector3 position)
        {
            this.mIsTouching = false;

            this.mTouchBeganPosition = null;
            this.mMovementBegan = false;

            // Old samples are pruned before the speed is computed, so the fling speed comes from
            // at most the last KEEP_HISTORY_TIME seconds of a single direction.
            this.UpdateTimePositionsArray();

            // VERTICAL START
            if (this.VerticalScrollEnabled)
            {
                if (this.transform.localPosition.y.Compare(this.mMaxPosition.y, 0.001f) > 0) // HAS TO DECELERATE BECAUSE IS OVER (MAX) LIMIT 
                {
                    // When released past a limit, the speed is chosen so that constant
                    // deceleration brings it to rest exactly on the limit, from v = sqrt(2 a d).
                    // For example, with a = 600 and d = 0.5 normalized units, v = sqrt(600), about
                    // 24.5. The sign points back toward the limit.
                    float distanceToDecelerateV = (this.mMaxPosition.y - this.transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    this.mVerticalSpeed = -Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentVerticalAbsDeceleration * distanceToDecelerateV));
                }
                else if (this.transform.localPosition.y.Compare(this.mMinPosition.y, 0.001f) < 0) // HAS TO DECELERATE BECAUSE IS OVER (MIN) LIMIT
                {
                    float distanceToDecelerateV = (this.mMinPosition.y - this.transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    this.mVerticalSpeed = Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentVerticalAbsDeceleration * distanceToDecelerateV));
                }
                else if (this.mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT) // JUST DO STAFF BECAUSE IT'S POSSIBLE TO CALCULATE SPEED
                {
                    // This is the average speed from the oldest kept sample up to now. The divisor
                    // uses mElapsed, not the last sample's time, so a pause before release lowers
                    // the fling speed. If mElapsed equals the first key, the division gives an
                    // infinity or NaN.
                    this.mVerticalSpeed = (this.mTimePositionArray[this.mTimePositionArray.Count - 1].Value.y - this.mTimePositionArray[0].Value.y) / (this.mElapsed - this.mTimePositionArray[0].Key);
                }
                else
                {
                    this.mVerticalSpeed = 0;
                }

                // The sign is stored because the deceleration steps clamp the speed toward zero
                // from the side this sign names.
                this.mSpeedVerticalSign = Mathf.Sign(this.mVerticalSpeed);
            }
            // VERTICAL END

            // HORIZONTAL START
            if (this.HorizontalScrollEnabled)
            {

                if (this.transform.localPosition.x.Compare(this.mMaxPosition.x, 0.001f) > 0) // HAS TO DECELERATE BECAUSE IS OVER (MAX) LIMIT 
                {
                    float distanceToDecelerateH = (this.mMaxPosition.x - this.transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    this.mHorizontalSpeed = -Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentHorizontalAbsDeceleration * distanceToDecelerateH));
                }
                else if (this.transform.localPosition.x.Compare(this.mMinPosition.x, 0.001f) < 0) // HAS TO DECELERATE BECAUSE IS OVER (MIN) LIMIT
                {
                    float distanceToDecelerateH = (this.mMinPosition.x - this.transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    this.mHorizontalSpeed = Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentHorizontalAbsDeceleration * distanceToDecelerateH));
                }
                else if (this.mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT) // JUST DO STAFF BECAUSE IT'S POSSIBLE TO CALCULATE SPEEDC
                {
                    this.mHorizontalSpeed = (this.mTimePositionArray[this.mTimePositionArray.Count - 1].Value.x - this.mTimePositionArray[0].Value.x) / (this.mElapsed - this.mTimePositionArray[0].Key);
                }
                else
                {
                    this.mHorizontalSpeed = 0;
                }

                this.mSpeedHorizontalSign = Mathf.Sign(this.mHorizontalSpeed);
            }
            // HORIZNTAL END            

            // Clears the array, so other values can be set if one need.
            this.mTimePositionArray.Clear();
            this.mAlreadyRecalculatedVerticalSpeed = mAlreadyRecalculatedHorizontalSpeed = false;
        }

        /// <summary>
        /// The finger delta is scaled per axis by the screen normalizers. Update divides by the
        /// same normalizers when turning distance into speed, so speeds are in normalized units.
        /// </summary>
        private Vector3 CalculateDistance(Vector3 to, Vector3 from)
        {
            float normX = (to.x - from.x) * LayerManager.ScreenWidthNormalizer;
            float normY = (to.y - from.y) * LayerManager.ScreenHeightNormalizer;

            return new Vector3(normX, normY, 0);
        }

        private void Update()
        {
            if (mIsTouching)
            {
                this.mElapsed += Time.deltaTime;
                this.mAuxiliarElapsed += Time.deltaTime;

                // Only while touching, roughly once per second, the history is pruned so a long
                // hold does not grow the sample list without bound. One second is subtracted
                // rather than resetting to zero, which keeps any overshoot.
                if (this.mAuxiliarElapsed.Compare(UPDATE_ARRAY_TIME, 0.001f) >= 0)
                {
                    this.mAuxiliarElapsed -= UPDATE_ARRAY_TIME;
                    this.UpdateTimePositionsArray();
                }
            }
            // While a drag is in progress the finger alone sets the position, so momentum and
            // spring steps are skipped.
            if (mMovementBegan) return;

            if (this.SpringEffectEnabled)
            {
                this.transform.localPosition = new Vector3() { x = ((mHorizontalSpeed.Aproximate(0, 0.001f)) || !HorizontalScrollEnabled) ? this.transform.localPosition.x : this.transform.localPosition.x + (this.mHorizontalSpeed * Time.deltaTime * LayerManager.ScreenWidthNormalizer), y = ((mVerticalSpeed.Aproximate(0, 0.001f)) || !VerticalScrollEnabled) ? this.transform.localPosition.y : this.transform.localPosition.y + (this.mVerticalSpeed * Time.deltaTime * LayerManager.ScreenHeightNormalizer), z = this.transform.localPosition.z };
            }
            else
            {
                // With the spring off, every momentum step is clamped to the limits, so the list
                // never shows overflow.
                this.transform.localPosition = new Vector3() { x = Mathf.Clamp((mHorizontalSpeed.Aproximate(0, 0.001f)) || !HorizontalScrollEnabled ? this.transform.localPosition.x : this.transform.localPosition.x + (this.mHorizontalSpeed * Time.deltaTime * LayerManager.ScreenWidthNormalizer), mMinPosition.x, mMaxPosition.x), y = Mathf.Clamp((mVerticalSpeed.Aproximate(0, 0.001f)) || !VerticalScrollEnabled ? this.transform.localPosition.y : this.transform.localPosition.y + (this.mVerticalSpeed * Time.deltaTime * LayerManager.ScreenHeightNormalizer), mMinPosition.y, mMaxPosition.y), z = this.transform.localPosition.z };
            }

            // HORIZONTAL DECELERATION AND SPEED CALCULATION BEGIN
            if (!this.mHorizontalSpeed.Aproximate(0, 0.001f) && HorizontalScrollEnabled) // POSSIBLE TO DECELERATE
            {
                if (this.mSpeedHorizontalSign.Aproximate(1, 0.001f)) // POSITIVE SPEED
                {
                    // The first time the list passes its max while still moving outward,
                    // deceleration is raised so it stops at the max plus the largest shown
                    // overflow, with a floor of 5000 so it stops quickly. This happens only once
                    // per touch, so the value is not recomputed every frame.
                    if (!this.mAlreadyRecalculatedHorizontalDeceleration) // DOES ONLY ONCE
                    {
                        if (this.transform.localPosition.x.Compare(this.mMaxPosition.x, 0.001f) > 0)
                        {
                            mAlreadyRecalculatedHorizontalDeceleration = true; // Do not do this recalculation anymore.
                            float newDecelerationHorizontal = this.mHorizontalSpeed * this.mHorizontalSpeed / (2.0f * Mathf.Abs(this.transform.localPosition.x - (mMaxPosition.x + GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenWidthNormalizer);
                            this.mCurrentHorizontalAbsDeceleration = Mathf.Max(this.mCurrentHorizontalAbsDeceleration, newDecelerationHorizontal);
                            this.mCurrentHorizontalAbsDeceleration = Mathf.Max(this.mCurrentHorizontalAbsDeceleration, 5000.0f);
                        }
                    }
                    // Clamping at zero means deceleration can never flip the direction of travel.
                    // The move back is started separately, once the speed reaches zero.
                    this.mHorizontalSpeed = Mathf.Clamp(this.mHorizontalSpeed - (this.mSpeedHorizontalSign * Time.deltaTime * this.mCurrentHorizontalAbsDeceleration), 0, Mathf.Infinity);
                }
                else // NEGATIVE SPEED
                {
                    if (!this.mAlreadyRecalculatedHorizontalDeceleration) // DOES ONLY ONCE
                    {
                        if (this.transform.localPosition.x.Compare(this.mMinPosition.x, 0.001f) < 0)
                        {
                            mAlreadyRecalculatedHorizontalDeceleration = true;
                            float newDecelerationHorizontal = this.mHorizontalSpeed * this.mHorizontalSpeed / (2.0f * Mathf.Abs(this.transform.localPosition.x - (mMinPosition.x - GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenWidthNormalizer);
                            this.mCurrentHorizontalAbsDeceleration = Mathf.Max(this.mCurrentHorizontalAbsDeceleration, newDecelerationHorizontal);
                            this.mCurrentHorizontalAbsDeceleration = Mathf.Max(this.mCurrentHorizontalAbsDeceleration, 5000.0f);
                        }
                    }
                    this.mHorizontalSpeed = Mathf.Clamp(this.mHorizontalSpeed - (this.mSpeedHorizontalSign * Time.deltaTime * this.mCurrentHorizontalAbsDeceleration), Mathf.NegativeInfinity, 0);
                }
            }
            else if (!mAlreadyRecalculatedHorizontalSpeed) // CAN'T DECELERATE BECAUSE WILL REACH ITS LIMITS, THEN, CONTROLL VELOCITY.
            {
                this.mAlreadyRecalculatedHorizontalSpeed = true; // Do not do this recalculation anymore.

                if (this.transform.localPosition.x.Compare(this.mMaxPosition.x, 0.001f) > 0)
                {
                    this.mCurrentHorizontalAbsDeceleration = this.AbsoluteDeceleration;
                    float absPositionDifferenceH = Mathf.Abs(mMaxPosition.x - this.transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    this.mHorizontalSpeed = -Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentHorizontalAbsDeceleration * absPositionDifferenceH));
                    this.mSpeedHorizontalSign = Mathf.Sign(this.mHorizontalSpeed);
                }
                else if (this.transform.localPosition.x.Compare(this.mMinPosition.x, 0.001f) < 0)
                {
                    this.mCurrentHorizontalAbsDeceleration = this.AbsoluteDeceleration;
                    float absPositionDifferenceH = Mathf.Abs(mMinPosition.x - this.transform.localPosition.x) / LayerManager.ScreenWidthNormalizer;
                    this.mHorizontalSpeed = Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentHorizontalAbsDeceleration * absPositionDifferenceH));
                    this.mSpeedHorizontalSign = Mathf.Sign(this.mHorizontalSpeed);
                }
            }
            // HORIZONTAL DECELERATION AND SPEED CALCULATION END

            // VERTICAL DECELERATION AND SPEED CALCULATION BEGIN
            if (!this.mVerticalSpeed.Aproximate(0, 0.001f) && VerticalScrollEnabled) // POSSIBLE TO DECELERATE
            {
                if (this.mSpeedVerticalSign.Aproximate(1, 0.001f)) // POSITIVE SPEED
                {
                    if (!this.mAlreadyRecalculatedVerticalDeceleration) // DOES ONLY ONCE
                    {
                        if (this.transform.localPosition.y.Compare(this.mMaxPosition.y, 0.001f) > 0)
                        {
                            mAlreadyRecalculatedVerticalDeceleration = true; // Do not do this recalculation anymore.
                            float newDecelerationVertical = this.mVerticalSpeed * this.mVerticalSpeed / (2.0f * Mathf.Abs(this.transform.localPosition.y - (mMaxPosition.y + GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenHeightNormalizer);
                            this.mCurrentVerticalAbsDeceleration = Mathf.Max(this.mCurrentVerticalAbsDeceleration, newDecelerationVertical);
                            this.mCurrentVerticalAbsDeceleration = Mathf.Max(this.mCurrentVerticalAbsDeceleration, 5000.0f);
                        }
                    }
                    this.mVerticalSpeed = Mathf.Clamp(this.mVerticalSpeed - (this.mSpeedVerticalSign * Time.deltaTime * this.mCurrentVerticalAbsDeceleration), 0, Mathf.Infinity);
                }
                else // NEGATIVE SPEED
                {
                    if (!this.mAlreadyRecalculatedVerticalDeceleration) // DOES ONLY ONCE
                    {
                        if (this.transform.localPosition.y.Compare(this.mMinPosition.y, 0.001f) < 0)
                        {
                            mAlreadyRecalculatedVerticalDeceleration = true;
                            float newDecelerationVertical = this.mVerticalSpeed * this.mVerticalSpeed / (2.0f * Mathf.Abs(this.transform.localPosition.y - (mMinPosition.y - GetAbsMaxAtenuatedOverflow())) / LayerManager.ScreenHeightNormalizer);
                            this.mCurrentVerticalAbsDeceleration = Mathf.Max(this.mCurrentVerticalAbsDeceleration, newDecelerationVertical);
                            this.mCurrentVerticalAbsDeceleration = Mathf.Max(this.mCurrentVerticalAbsDeceleration, 5000.0f);
                        }
                    }
                    this.mVerticalSpeed = Mathf.Clamp(this.mVerticalSpeed - (this.mSpeedVerticalSign * Time.deltaTime * this.mCurrentVerticalAbsDeceleration), Mathf.NegativeInfinity, 0);
                }
            }
            else if (!this.mAlreadyRecalculatedVerticalSpeed) // CAN'T DECELERATE BECAUSE WILL REACH ITS LIMITS, THEN, CONTROLL VELOCITY.
            {
                this.mAlreadyRecalculatedVerticalSpeed = true; // Do not do this recalculation anymore.

                if (this.transform.localPosition.y.Compare(this.mMaxPosition.y, 0.001f) > 0)
                {
                    this.mCurrentVerticalAbsDeceleration = this.AbsoluteDeceleration;
                    float absPositionDifferenceV = Mathf.Abs(mMaxPosition.y - this.transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    this.mVerticalSpeed = -Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentVerticalAbsDeceleration * absPositionDifferenceV));
                    this.mSpeedVerticalSign = Mathf.Sign(this.mVerticalSpeed);
                }
                else if (this.transform.localPosition.y.Compare(this.mMinPosition.y, 0.001f) < 0)
                {
                    this.mCurrentVerticalAbsDeceleration = this.AbsoluteDeceleration;
                    float absPositionDifferenceV = Mathf.Abs(mMinPosition.y - this.transform.localPosition.y) / LayerManager.ScreenHeightNormalizer;
                    this.mVerticalSpeed = Mathf.Sqrt(Mathf.Abs(2.0f * this.mCurrentVerticalAbsDeceleration * absPositionDifferenceV));
                    this.mSpeedVerticalSign = Mathf.Sign(this.mVerticalSpeed);
                }
            }
            // VERTICAL DECELERATION AND SPEED CALCULATION END
        }

        // Updates the array the holds the time/position values.
        // One time per second, all values on this array that are older than the kept history time will be deleted.
        // Then, it clears all values on the array that the position of its Y value is increasing until it fina a Y that has decreased.
        void UpdateTimePositionsArray()
        {
            // Fewer than two samples are left untouched so OnTouchEnded can still tell it has no
            // speed to compute.
            if (this.mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT)
            {
                int index;

                // We loop through the array, from the newest to the oldest, comparing the elapsed time of each with the current elapsed time, thus, knowing which
                // values are older than the kept history time.

                for (index = this.mTimePositionArray.Count - 1; index >= 0; index--)
                {
                    if ((this.mElapsed - (this.mTimePositionArray[index]).Key).Compare(KEEP_HISTORY_TIME, 0.001f) >= 0)
                    {
                        break;
                    }
                }

                for (int auxIndex = index; auxIndex >= 0; auxIndex--)
                {
                    this.mTimePositionArray.RemoveAt(auxIndex);
                }

                if (this.mTimePositionArray.Count >= MIN_ARRAY_VALUE_QTT)
                {
                    // This keeps only the newest run of samples whose y moves in one direction. A
                    // drag that reversed would otherwise average to a near-zero fling. x is not
                    // considered.
                    int lastDirectionY;

                    if (this.mTimePositionArray[this.mTimePositionArray.Count - 1].Value.y >= this.mTimePositionArray[this.mTimePositionArray.Count - 2].Value.y)
                    {
                        lastDirectionY = 1;
                    }
                    else
                    {
                        lastDirectionY = -1;
                    }

                    for (index = this.mTimePositionArray.Count - 2; index > 0; index--)
                    {
                        int directionY = 0;

                        if (this.mTimePositionArray[index].Value.y >= this.mTimePositionArray[index - 1].Value.y)
                        {
                            directionY = 1;
                        }
                        else
                        {
                            directionY = -1;
                        }

                        if (directionY != lastDirectionY)
                        {
                            break;
                        }
                    }

                    // Index stops at the first sample of the direction change, or at 0. Everything
                    // before index - 1 is dropped, keeping one point from before the reversal.
                    for (int auxIndex = index - 1; auxIndex >= 0; auxIndex--)
                    {
                        this.mTimePositionArray.RemoveAt(auxIndex);
                    }
                }
            }
        }
    }
}
