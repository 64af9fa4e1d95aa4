using System;
using peldador.Skyfish.Characters;
using UnityEngine;

namespace peldador.Skyfish.Weapons
{
	/// <summary>
	/// The walk of a character: Run speeds it up from the starting velocity to MaxVelocity over
	/// the acceleration time, BeginBreaking slows it to a halt over the deceleration time, and Stop
	/// halts it at once. The speed is handed to the character as its velocity every physics step.
	/// </summary>
	[RequireComponent(typeof(Character))]
	public class Runner : MonoBehaviour
	{
		private Character mCharacter;

		private float mStartingVelocity;
		private float mAccelerationTime;
		private float mDecelerationTime;
		private Action mOnStop;

		private Vector3 mDirection;
		private bool mIsRunning;
		private bool mIsBreaking;

		/// <summary>
		/// Lowering it below the current speed caps the speed at the next step.
		/// </summary>
		public float MaxVelocity { get; set; }

		public float CurrentAbsoluteVelocity { get; private set; }

		private void Awake()
		{
			mCharacter = GetComponent<Character>();
		}

		public void Configure(float startingVelocity, float maxVelocity, float accelerationTime, float decelerationTime, Action onStop)
		{
			mStartingVelocity = startingVelocity;
			MaxVelocity = maxVelocity;
			mAccelerationTime = accelerationTime;
			mDecelerationTime = decelerationTime;
			mOnStop = onStop;
		}

		/// <summary>
		/// A walk that starts from rest begins at the starting velocity; the direction is taken at
		/// once, with the speed reached so far.
		/// </summary>
		public void Run(Vector3 normalizedDirection)
		{
			if (!mIsRunning && !mIsBreaking)
			{
				CurrentAbsoluteVelocity = Mathf.Min(mStartingVelocity, MaxVelocity);
			}

			mIsRunning = true;
			mIsBreaking = false;
			mDirection = normalizedDirection;

			mCharacter.SetAbsoluteVelocity(CurrentAbsoluteVelocity, mDirection);
		}

		public void BeginBreaking()
		{
			if (mIsRunning)
			{
				mIsRunning = false;
				mIsBreaking = true;
			}
		}

		public void Stop()
		{
			bool wasMoving = mIsRunning || mIsBreaking;

			mIsRunning = false;
			mIsBreaking = false;
			CurrentAbsoluteVelocity = 0f;
			mCharacter.Stop();

			if (wasMoving && mOnStop != null)
			{
				mOnStop();
			}
		}

		/// <summary>
		/// Speeds change at a constant rate: MaxVelocity less the starting velocity over the
		/// acceleration time, and MaxVelocity over the deceleration time. A time of zero changes the
		/// speed in one step.
		/// </summary>
		private void FixedUpdate()
		{
			if ((!mIsRunning && !mIsBreaking) || mCharacter.PausableBehaviour.IsPaused)
			{
				return;
			}

			float deltaTime = Time.fixedDeltaTime;

			if (mIsRunning)
			{
				float acceleration = mAccelerationTime > 0f ? (MaxVelocity - mStartingVelocity) / mAccelerationTime : float.PositiveInfinity;
				CurrentAbsoluteVelocity = Mathf.Min(CurrentAbsoluteVelocity + acceleration * deltaTime, MaxVelocity);
				mCharacter.SetAbsoluteVelocity(CurrentAbsoluteVelocity, mDirection);
			}
			else
			{
				float deceleration = mDecelerationTime > 0f ? MaxVelocity / mDecelerationTime : float.PositiveInfinity;
				CurrentAbsoluteVelocity = Mathf.Max(CurrentAbsoluteVelocity - deceleration * deltaTime, 0f);

				if (CurrentAbsoluteVelocity > 0f)
				{
					mCharacter.SetAbsoluteVelocity(CurrentAbsoluteVelocity, mDirection);
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
