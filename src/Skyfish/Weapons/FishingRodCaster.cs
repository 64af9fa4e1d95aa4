/*
 * Animates the rod's cast as a timed arc around the owner and picks where the rod ends up when the
 * line is pulled back. Cast enters Casting mode, which Update advances on each unpaused frame;
 * near the end of the arc it turns on physical collision, then switches to Waiting and runs the
 * callback. CanPull must run before Pull, because it stores the angle that the Returning animation
 * moves toward. It tests candidate angles by moving the rod there for a moment. A collision during
 * Casting raises the base Finished event as canceled and spawns a hit marker.
 */
using peldador.Skyfish.HookPullable;
using peldador.Skyfish.Inventory.Skins.FishingRod;
using peldador.Skyfish.Particles;
using UnityEngine;
using peldador.Skyfish.AreaManagement;
using System;
using peldador.Utils.Pause;
using peldador.Utils;

namespace peldador.Skyfish.Weapons
{
	[RequireComponent(typeof(PausableBehaviour))]
	public class FishingRodCaster : FishingRodPart
    {
		/// <summary>
		/// Waiting is set both when a cast ends and when a return ends.
		/// </summary>
		public enum Mode
		{
			Casting,
			Waiting,
			Returning
		}

		/// <summary>
		/// Radii of the ellipse the rod moves on, applied to local x and local y.
		/// </summary>
		private static readonly Vector3 ELIPTIC_PATH_INSIDE_PLAYER = new Vector3(20.0f, 0.0f, 25.0f);
		/// <summary>
		/// 120 degrees of sweep during a cast.
		/// </summary>
		private const float TRAVEL_ANGLE_IN_RADIANS = 2.0943952f;
		/// <summary>
		/// 100 degrees past the cast angle, the first angle tried when pulling.
		/// </summary>
		private const float PULL_ANGLE_IN_RADIANS = 1.7453293f;
		/// <summary>
		/// Collision is enabled only in the last 35% of the cast animation.
		/// </summary>
		private const float CAST_TEST_ACTIVATED_MINIMUM_NORMALIZED_VALUE = 0.65f;
		private const float CASTING_ANIMATION_TIME_IN_SECONDS = 0.15f;
		private const float RETURN_ANIMATION_TIME_IN_SECONDS = 0.15f;
		/// <summary>
		/// Used for the overlap box when the pulled element supplies no pull-test collider.
		/// </summary>
		private const float PULL_TEST_COLLIDER_WIDTH = 30.0f;
		private const float PULL_TEST_COLLIDER_HEIGHT = 50.0f;
		/// <summary>
		/// 45-degree step for the fallback search of pull angles.
		/// </summary>
		private const float PULL_TEST_ANGLE_INCREMENT_IN_RADIANS = 0.7853982f;

		private SpriteRenderer mSpriteRenderer;
		private PausableBehaviour mPausableBehaviour;

		private float mStartingAngleInRadians;
		private float mDestinationAngleInRadians;
		private float mCurrentTime;
		private float mPullAngleInRadians;
		private int mSlashingDirection;

		private int mPullTestMask;

		private SchedulePayload mStopSchedule;
		private bool mIsStopped;

		private Action mOnCompleteAction;
		private Action mOnPulledAction;

		private FishingRodSkinReceiver mSkinReceiver;

		private Rigidbody mRigidbody;

		[SerializeField]
		private AnimationCurve _slashingCurve;

		[SerializeField]
		private AnimationCurve _returningCurve;

		[SerializeField]
		private Transform _exitPoint;

		[SerializeField]
		private BoxCollider _sceneCollider;

		public float PointingAngleInRadians
		{
			get
			{
				return _mPointingAngleInRadians;
			}
			// Every assignment moves and rotates the transform at once, so the exit point follows;
			// pull tests rely on this.
			set
			{
				_mPointingAngleInRadians = value;

				float angleInRadians = value.NormalizeAngleInRadians();

				Vector3 xzDirection = value.Build3DDirection();

				// x comes from the direction's x and y from its z, each scaled by its ellipse
				// radius; local z is kept.
				transform.localPosition = new Vector3(xzDirection.x * ELIPTIC_PATH_INSIDE_PLAYER.x, xzDirection.z * ELIPTIC_PATH_INSIDE_PLAYER.z, transform.localPosition.z);
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -90.0f + value.CompensateOrtographicAngle() * Mathf.Rad2Deg);
			}
		}
		private float _mPointingAngleInRadians;

		public bool IsCasting
		{
			get
			{
				return CurrentMode == Mode.Casting;
			}
		}

		public Transform ExitPoint
		{
			get
			{
				return _exitPoint;
			}
		}

		public Mode CurrentMode
		{
			get
			{
				return _mCurrentMode;
			}
			private set
			{
				_mCurrentMode = value;
			}
		}
		private Mode _mCurrentMode;

		private void Awake()
		{
			mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
			mPausableBehaviour = GetComponent<PausableBehaviour>();

			mRigidbody = GetComponent<Rigidbody>();
			
			// Pull tests only look at the tilemap and scene layers.
			mPullTestMask = (1 << Constants.LayerNumbers.TILEMAP) | (1 << Constants.LayerNumbers.SCENE);
		}

		private void Update()
		{
			if (!mPausableBehaviour.IsPaused)
			{
				if (CurrentMode == Mode.Casting)
				{
					float normalizedAnimationTime = mCurrentTime / CASTING_ANIMATION_TIME_IN_SECONDS;

					// Recomputed every frame, so collision turns on once normalized time reaches
					// 0.65.
					SetCollisionTestActivation(normalizedAnimationTime >= CAST_TEST_ACTIVATED_MINIMUM_NORMALIZED_VALUE);

					float angleInRadians = TRAVEL_ANGLE_IN_RADIANS * _slashingCurve.Evaluate(normalizedAnimationTime);

					// Starting at mStartingAngleInRadians, the rod turns back toward the cast
					// angle by the curve's fraction of the travel angle.
					PointingAngleInRadians = mStartingAngleInRadians - angleInRadians * mSlashingDirection;

					mCurrentTime += Time.deltaTime;

					// The last frame is drawn with time just below the limit, so the final pose is
					// whatever the curve gave on that frame.
					if (mCurrentTime >= CASTING_ANIMATION_TIME_IN_SECONDS)
					{
						SetCollisionTestActivation(false);

						CurrentMode = Mode.Waiting;

						if (mOnCompleteAction != null)
						{
							mOnCompleteAction();
						}
					}
				}
				else if (CurrentMode == Mode.Returning)
				{
					float normalizedAnimationTime = mCurrentTime / RETURN_ANIMATION_TIME_IN_SECONDS;

					// Returning interpolates from the cast angle (curve 0) toward
					// mPullAngleInRadians (curve 1).
					float angleInRadians = mPullAngleInRadians - mDestinationAngleInRadians;

					angleInRadians *= _returningCurve.Evaluate(normalizedAnimationTime);
					
					PointingAngleInRadians = mDestinationAngleInRadians + angleInRadians;

					mCurrentTime += Time.deltaTime;

					if (mCurrentTime >= RETURN_ANIMATION_TIME_IN_SECONDS)
					{
						CurrentMode = Mode.Waiting;

						if (mOnPulledAction != null)
						{
							mOnPulledAction();
						}
					}
				}
			}
		}

		public void Configure(FishingRodSkinReceiver skinReceiver)
		{
			mSkinReceiver = skinReceiver;
		}

		/// <summary>
		/// Collision stays off until Update passes the activation threshold.
		/// </summary>
		public void Cast(float pointingAngleInRadians, Action onCompleteAction)
		{
			SetCollisionTestActivation(false);

			CurrentMode = Mode.Casting;

			float angleInRadians = pointingAngleInRadians.NormalizeAngleInRadians();
			// Angles strictly between 90 and 270 degrees count as the left side and swing the
			// other way.
			if (angleInRadians > CustomMath.HALF_PI_IN_RADIANS && angleInRadians < CustomMath.THREE_HALF_PI_IN_RADIANS)
			{
				mSlashingDirection = -1;
			}
			else
			{
				mSlashingDirection = 1;
			}

			// Example: pointing 0 gives direction 1 and a start of 2.094; pointing π gives
			// direction -1 and a start of π - 2.094 ≈ 1.047.
			mStartingAngleInRadians = pointingAngleInRadians + TRAVEL_ANGLE_IN_RADIANS * mSlashingDirection;
			mDestinationAngleInRadians = pointingAngleInRadians;

			PointingAngleInRadians = mStartingAngleInRadians;

			mCurrentTime = 0.0f;

			// The side sprite matches the swing direction; mSkinReceiver must be set through
			// Configure first.
			mSpriteRenderer.sprite = mSlashingDirection == 1 ? mSkinReceiver.RightSprite : mSkinReceiver.LeftSprite;

			mOnCompleteAction = onCompleteAction;
		}

		/// <summary>
		/// Sets mPullAngleInRadians for Pull. With nothing caught it always succeeds using the
		/// default pull angle.
		/// </summary>
		public bool CanPull(bool catchedSomething, IHookPullable elementToPull)
		{
			float destinationAngleInRadians = GetPullAngle(PULL_ANGLE_IN_RADIANS);

			if (catchedSomething)
			{
				float originalPointingAngleInRadians = PointingAngleInRadians;

				bool idealAngleFound = false;
				// Tests the default angle first, then falls back to a sweep from zero.
				if (IsAngleIdealForPulling(destinationAngleInRadians, elementToPull))
				{
					mPullAngleInRadians = destinationAngleInRadians;
					idealAngleFound = true;
				}
				else
				{
					// The sweep uses absolute angles from zero, not offsets from the cast angle,
					// and the first angle that passes wins.
					for (float angleInRadians = 0.0f; angleInRadians < CustomMath.TWO_PI_IN_RADIANS; angleInRadians += PULL_TEST_ANGLE_INCREMENT_IN_RADIANS)
					{
						if (IsAngleIdealForPulling(angleInRadians, elementToPull))
						{
							mPullAngleInRadians = angleInRadians;
							idealAngleFound = true;

							break;
						}
					}
				}

				// Testing moved the rod, so its visible pose is put back.
				PointingAngleInRadians = originalPointingAngleInRadians;
				
				if (!idealAngleFound)
				{
					// When no angle passes, the rod returns to the cast angle and the caller gets
					// false.
					mPullAngleInRadians = mDestinationAngleInRadians;
				}

				return idealAngleFound;
			}
			else
			{
				mPullAngleInRadians = destinationAngleInRadians;

				return true;
			}
		}

		/// <summary>
		/// Uses the angle stored by the latest CanPull. The animation restarts from time zero.
		/// </summary>
		public void Pull(bool catchedSomething, Action onPulledAction)
		{
			mOnPulledAction = onPulledAction;
			
			CurrentMode = Mode.Returning;
			mCurrentTime = 0.0f;
		}
		
		/// <summary>
		/// Offsets from the cast angle on the same side as the swing.
		/// </summary>
		private float GetPullAngle(float angleInRadians)
		{
			return mDestinationAngleInRadians + angleInRadians * mSlashingDirection;
		}

		/// <summary>
		/// Moves the rod to the angle, then rejects it if the exit point is over water, if the
		/// element's camera bounds would leave the current area in x or z, or if a box there
		/// overlaps tilemap or scene geometry.
		/// </summary>
		private bool IsAngleIdealForPulling(float angleInRadians, IHookPullable elementToPull)
		{
			PointingAngleInRadians = angleInRadians;

			Vector3 position = ExitPoint.position;

			if (AreaManager.Instance.GetGroundType(position) == GroundType.Water)
			{
				return false;
			}

			// The element keeps its own height and takes the exit point's x and z.
			Vector3 startPosition = new Vector3(position.x, elementToPull.GetHookPullableTransform().position.y, position.z);

			Bounds cameraBounds = elementToPull.GetCameraBounds().Teletransport(startPosition);
			if (!AreaManager.Instance.CurrentArea.Bounds.ContainsXAndZOnly(cameraBounds))
			{
				return false;
			}

			Collider pullTestCollider = null;
			Vector3 size;
			if (elementToPull.TryGetPullTestCollider(ref pullTestCollider))
			{
				size = pullTestCollider.bounds.size;

				position = new Vector3(position.x, pullTestCollider.transform.position.y, position.z);

				// Shifts the box by the collider's bounds-centre offset from its transform, so the
				// box stands where the collider's volume would be.
				position += pullTestCollider.bounds.center - pullTestCollider.transform.position;
			}
			else
			{
				size = new Vector3(PULL_TEST_COLLIDER_WIDTH, PULL_TEST_COLLIDER_HEIGHT, 42.42f);
			}

			// OverlapBox takes half extents.
			Collider[] collidersFound = Physics.OverlapBox(position, size * 0.5f, Quaternion.identity, mPullTestMask, QueryTriggerInteraction.Ignore);
			// Trigger colliders are ignored, so only a solid overlap blocks the angle.
			if (collidersFound.Length > 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// When off, the rigidbody is kinematic and the scene collider is disabled, so the rod gets
		/// no physics contacts.
		/// </summary>
		private void SetCollisionTestActivation(bool isActivated)
		{
			mRigidbody.isKinematic = !isActivated;
			_sceneCollider.enabled = isActivated;
		}

		private void OnCollisionEnter(Collision collision)
		{
			if (CurrentMode == Mode.Casting)
			{
				// Raises Finished as canceled; the marker goes at the first contact point.
				Finish(true);

				CombatHitMaker.Create(collision.contacts.First().point);
			}
		}
	}
}
