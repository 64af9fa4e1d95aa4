/*
 * Places an aiming indicator sprite on a small ellipse around the owner from the pointing angle,
 * and mirrors and tilts it by side. StartAiming and EndAiming change only the tilt, and only when
 * the angle is next assigned.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Weapons
{
	public class FishingRodIndicator : MonoBehaviour
	{
		/// <summary>
		/// Radii applied to local x and local z; local y is kept.
		/// </summary>
		private static readonly Vector3 ELIPTIC_PATH_INSIDE_PLAYER = new Vector3(15.0f, 0.0f, 10.0f);
		private const float RIGHT_ANGLE_IN_DEGREES = 25.0f;
		private const float LEFT_ANGLE_IN_DEGREES = -25.0f;
		/// <summary>
		/// Steeper tilt used while aiming.
		/// </summary>
		private const float RIGHT_ANGLE_WHEN_AIMING_IN_DEGREES = 45.0f;
		private const float LEFT_ANGLE_WHEN_AIMING_IN_DEGREES = -45.0f;

		private SpriteRenderer mSpriteRenderer;
		
		private bool mIsAiming;

		public float PointingAngleInRadians
		{
			get
			{
				return _mPointingAngleInRadians;
			}
			set
			{
				_mPointingAngleInRadians = value;

				float angleInRadians = value.NormalizeAngleInRadians();

				Vector3 direction = value.Build3DDirection();
				// The indicator moves in the local x/z plane.
				transform.localPosition = new Vector3(direction.x * ELIPTIC_PATH_INSIDE_PLAYER.x, transform.localPosition.y, direction.z * ELIPTIC_PATH_INSIDE_PLAYER.z);

				// The left side here is above 90 degrees and up to and including 270 degrees.
				if (angleInRadians > CustomMath.HALF_PI_IN_RADIANS && angleInRadians <= CustomMath.THREE_HALF_PI_IN_RADIANS)
				{
					mSpriteRenderer.flipX = true;
				}
				else
				{
					mSpriteRenderer.flipX = false;
				}

				float pointingAngleInDegrees;

				if (angleInRadians > CustomMath.HALF_PI_IN_RADIANS && angleInRadians <= CustomMath.THREE_HALF_PI_IN_RADIANS)
				{
					// Example: angle π while aiming gives flipX true and a tilt of -45 degrees;
					// without aiming, -25.
					pointingAngleInDegrees = mIsAiming ? LEFT_ANGLE_WHEN_AIMING_IN_DEGREES : LEFT_ANGLE_IN_DEGREES;
				}
				else
				{
					pointingAngleInDegrees = mIsAiming ? RIGHT_ANGLE_WHEN_AIMING_IN_DEGREES : RIGHT_ANGLE_IN_DEGREES;
				}
				


                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, pointingAngleInDegrees);

			}
		}
		private float _mPointingAngleInRadians;

		/// <summary>
		/// The tilt does not change until PointingAngleInRadians is set again.
		/// </summary>
		public void StartAiming()
		{
			mIsAiming = true;
		}

		public void EndAiming()
		{
			mIsAiming = false;
		}

		private void Awake()
		{
			mSpriteRenderer = GetComponent<SpriteRenderer>();
		}
	}
}
