/*
 * Positions the game camera over a flat x/z world, either by a timed scripted move or by following
 * an ICameraFollowable. MoveTo sets up state that Update advances with unscaled time. When
 * attached, FixedUpdate moves the camera toward the followed target. GetFocusedPosition turns a
 * world point into a camera position clamped to an area and converts its z with ToCameraZ. The
 * conversion helpers relate screen, world and camera coordinates.
 */
using UnityEngine;
using System;
using peldador.Utils;
using System.Linq;
using peldador.Skyfish.AreaManagement;

namespace peldador.Skyfish.CameraManagement {	
	public class GameCamera : MonoBehaviour {
		private ICameraFollowable _mAttachedFollowable;
		private CameraShaker _mCameraShaker;
		private Camera _mCameraBehaviour;

		private bool mIsAttached;

		private bool mIsMoving;
		private Action mOnArrive;
		private Vector3 mMoveToInitialPosition;
		private Vector3 mMoveToNormalizedVector;
		private CustomCurve mMoveToCurve;
		private float mMoveToTime;
		private float mMoveToCurrentTime;
		private float mMoveToTotalDistance;

		private Vector3 mFollowCurrentVelocity;

		private Vector3 mFocusOffset;

		/// <summary>
		/// Attached only while the flag is set and a followable exists, so Attach with null keeps
		/// following off.
		/// </summary>
		public bool IsAttached { get { return mIsAttached && AttachedFollowable != null; } }
		public ICameraFollowable AttachedFollowable { get { return _mAttachedFollowable; } private set { _mAttachedFollowable = value; } }
		/// <summary>
		/// Reads x and y through the Vector2 conversion; writes set z to 0 and are ignored while
		/// attached.
		/// </summary>
		public Vector2 Position { get { return transform.position; } set { if (!IsAttached) transform.position = value; }  }
		public float OrtographicSize { get { return CameraBehaviour.orthographicSize; } set { CameraBehaviour.orthographicSize = value; } }
		public CameraShaker CameraShaker { get { return _mCameraShaker ; } }
		public Camera CameraBehaviour { get { return _mCameraBehaviour; } }
		/// <summary>
		/// Set in Awake; the last camera to wake becomes the instance.
		/// </summary>
		public static GameCamera Instance { get; private set; }

		void Awake () {
			Instance = this;
			_mCameraBehaviour = GetComponent<Camera> ();
			_mCameraShaker = GetComponent<CameraShaker> ();

			mIsMoving = false;

			Destroy (GetComponent<UnityStandardAssets.ImageEffects.ContrastEnhance>());
			Destroy (GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>());
			Destroy (GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>());
		}

		public void MoveTo(Vector3 position, float time, CustomCurve curve, Action onArrive) {
			CameraShaker.Stop ();

			mIsMoving = true;
			mOnArrive = onArrive;
			mMoveToCurve = curve;
			mMoveToCurve.Initialize ();
			mMoveToCurrentTime = 0;
			mMoveToTime = time;
			mMoveToInitialPosition = transform.position;
			// Only the x/z displacement is used, so the camera keeps its starting y during the
			// move.
			Vector3 vector = (position - mMoveToInitialPosition).RemoveY ();
			mMoveToNormalizedVector = vector.NormalizedIgnoringY ();
			mMoveToTotalDistance = vector.magnitude;
		}

		#region Logic Methods

		public void Attach(bool attachInstantly) {
			Attach (AttachedFollowable, attachInstantly);
		}

		public void Attach(ICameraFollowable cameraFollowable, bool attachInstantly) {			
			mIsAttached = true;
			AttachedFollowable = cameraFollowable;
			if (attachInstantly && AttachedFollowable != null) {			
				transform.position = GetFocusedPosition (AttachedFollowable.Position);
			}
		}

		public void Detach() {
			mIsAttached = false;
		}

		#endregion

		void Update() {
			//Scripted moving
			if (mIsMoving) {
				// Unscaled time keeps the move running when the time scale is changed or is zero.
				mMoveToCurrentTime += Time.unscaledDeltaTime;
				float lPercentual = mMoveToCurrentTime / mMoveToTime;
				// The curve maps the elapsed fraction of time to the fraction of the distance
				// covered.
				float lSpace = mMoveToCurve.GetSpace (lPercentual);

				float lDistance = mMoveToTotalDistance * lSpace;
				Vector3 lVector = mMoveToInitialPosition + (mMoveToNormalizedVector * lDistance);
				transform.position = lVector;

				// onArrive runs once, on the first frame the elapsed time reaches the duration.
				if (mMoveToCurrentTime >= mMoveToTime) {
					mIsMoving = false;
					if (mOnArrive != null) {
						mOnArrive ();
					}
				}
			}
		}

		void FixedUpdate() {
			//Follower behaviour
			if (IsAttached) {
				Vector3 focusPoint = AttachedFollowable.Position;
				// The focus offset eases toward Offset times NormalizedOffset at OffsetVelocity
				// units per second and is clamped per sign so that it stops at that target; with
				// an empty NormalizedOffset it keeps its last value. Example: target x 2, velocity
				// 4 and a 0.02 s step move it at most 0.08 per step.
				Vector3 focusNormalizedOffset = AttachedFollowable.NormalizedOffset;
				if (!focusNormalizedOffset.IsEmpty()) {
					//Unity Warning: the following is not executed property
					float focusOffsetX = focusNormalizedOffset.x * AttachedFollowable.Offset;
					float focusOffsetZ = focusNormalizedOffset.z * AttachedFollowable.Offset;
					Vector3 focusOffset = new Vector3 (focusOffsetX, 0, focusOffsetZ);
					Vector3 normalizedVector = (focusOffset - this.mFocusOffset).NormalizedIgnoringY ();
					float offsetXDelta = normalizedVector.x * AttachedFollowable.OffsetVelocity * Time.fixedDeltaTime;
					float offsetZDelta = normalizedVector.z * AttachedFollowable.OffsetVelocity * Time.fixedDeltaTime;
					if (Mathf.Sign (focusNormalizedOffset.x) >= 0) {
						this.mFocusOffset.x = Mathf.Min (this.mFocusOffset.x + offsetXDelta, focusOffsetX);
					} else {
						this.mFocusOffset.x = Mathf.Max (this.mFocusOffset.x + offsetXDelta, focusOffsetX);
					}
					if (Mathf.Sign (focusNormalizedOffset.z) >= 0) {
						this.mFocusOffset.z = Mathf.Min (this.mFocusOffset.z + offsetZDelta, focusOffsetZ);
					} else {
						this.mFocusOffset.z = Mathf.Max (this.mFocusOffset.z + offsetZDelta, focusOffsetZ);
					}
				}

				Vector3 focusPointWithFocusOffset = focusPoint + this.mFocusOffset;
				Vector3 basePosition = GetFocusedPosition (focusPointWithFocusOffset);

				// With a follow time, SmoothDamp smooths the move and keeps its velocity between
				// steps; without one, the camera jumps straight to the target.
				if (AttachedFollowable.FollowTime != null) {
					transform.position = Vector3.SmoothDamp (transform.position, basePosition, ref this.mFollowCurrentVelocity, AttachedFollowable.FollowTime.Value);
				} else {
					transform.position = basePosition;
				}
			}
		}

		public Vector3 GetFocusedPosition(Vector3 positionToTarget, bool clampCurrentArea = true) {
			// Passing false, or having no current area, skips clamping.
			return GetFocusedPosition (positionToTarget, !clampCurrentArea ? null : AreaManager.Instance.CurrentArea);
		}

		public Vector3 GetFocusedPosition(Vector3 positionToTarget, Area area) {
			Vector2 camSize = CameraBehaviour.GetImprovedSize();
			Vector2 camSizeHalf = camSize / 2;
			float focusedPositionX = positionToTarget.x;
			float focusedPositionZ = positionToTarget.z;
			if (area != null) {
				//Unity Warning: the following mechanism of clamping is not 100% correct
				Bounds levelBounds = area.Bounds;
				// Keeps half the camera's view inside the area so the view's edges stay within the
				// area bounds.
				focusedPositionX = Mathf.Clamp (focusedPositionX, levelBounds.min.x + camSizeHalf.x, levelBounds.max.x - camSizeHalf.x);
				focusedPositionZ = Mathf.Clamp (focusedPositionZ, levelBounds.min.z + camSizeHalf.y, levelBounds.max.z - camSizeHalf.y);
			}
			// The camera's own y is kept and z goes through ToCameraZ, so with camera y 10 a world
			// z of 5 becomes -5.
			Vector3 focusedPositionWithY = new Vector3 (focusedPositionX, transform.position.y, ToCameraZ(focusedPositionZ));
			return focusedPositionWithY;
		}

		public Vector3 ScreenToWorldPoint(Vector2 screenPoint) {
			Vector3 lScreenPoint = CameraBehaviour.ScreenToWorldPoint (screenPoint);
			// Folds the returned y into z and flattens the point onto y = 0.
			lScreenPoint.z = lScreenPoint.z + lScreenPoint.y;
			lScreenPoint.y = 0;
			return lScreenPoint;
		}

		public Vector2 WorldToScreenPoint(Vector3 worldPoint) {
			// The Vector2 conversion drops the depth in z.
			Vector3 lScreenPoint = CameraBehaviour.WorldToScreenPoint (worldPoint);
			return lScreenPoint;
		}

		public Ray ScreenPointToRay(Vector2 screenPoint) {
			return CameraBehaviour.ScreenPointToRay (screenPoint);
		}

		public float ToWorldZ(float z) {
			//Unity Warning: Z formula is not correct - values doesn't precisely link up
			return (z + transform.position.y);
		}
	
		/// <summary>
		/// Inverse of ToWorldZ: ToCameraZ(ToWorldZ(z)) returns z.
		/// </summary>
		public float ToCameraZ(float z) {
			//Unity Warning: Z formula is not correct - values doesn't precisely link up
			return (-transform.position.y + z);
		}
	}
}
