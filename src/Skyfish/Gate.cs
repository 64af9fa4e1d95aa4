using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Characters;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish
{
	/// <summary>
	/// Gate opened by its Warnable: it opens when the warnable's elements (switches, a timed lever,
	/// enemies, an energy turret) are cleared and closes again when they are not. The first opening
	/// may take the camera to the gate and back. Subclasses (RedYellowGate) change how the clear
	/// state is read through the virtual members.
	/// </summary>
	public class Gate : MonoBehaviour
	{
		#region Types
		/// <summary>
		/// What opens the gate, as the Warnable reads it off its first element.
		/// </summary>
		public enum eGateOpeningMode
		{
			None,
			Button,
			TimedLever,
			EnemyKill,
			ColoredLever,
			EnergyTurretDestruction
		}

		private enum eAnimations
		{
			Opened,
			Closed,
			Open,
			Close
		}
		#endregion

		#region Constants
		private const float CAMERA_TRAVEL_TIME = 1f;
		private const float CAMERA_WAIT_TIME = 1f;
		#endregion

		#region SerializedFields
		/// <summary>
		/// The solid collider that stops characters while the gate is closed.
		/// </summary>
		[SerializeField]
		private Collider _blockingCollider;
		[SerializeField]
		private bool _initiallyOpened;
		[SerializeField]
		private bool _hasCameraAnimation = true;
		[SerializeField]
		private CustomCurve _cameraCurve;
		#endregion

		#region Attributes
		private Animator mAnimator;
		private Warnable mWarnable;
		private bool mIsOpened;
		private bool mCameraAnimationPlayed;
		private SchedulePayload mCameraReturnSchedule;
		#endregion

		#region MonoBehaviour
		private void Awake()
		{
			this.mAnimator = this.GetComponentInChildren<Animator>();
			this.mWarnable = this.GetComponent<Warnable>();

			GateBase gateBase = this.GetComponentInChildren<GateBase>();
			if (null != gateBase)
			{
				this.OnWillConfigGateOpeningMode(gateBase);
				gateBase.ConfigGateOpeningMode(this.GetGateOpeningMode());
			}

			this.AssertAndListenWarnable(this.mWarnable);
			// Floor switches that open the gate show the gate's sprites.
			if (this.GetGateOpeningMode() == eGateOpeningMode.Button)
			{
				this.mWarnable.SetSwitchActivationTarget(Objects.Switch.eSwitchActivationTargets.Gate);
			}

			this.SetOpened(this.TryOverrideGetOpened(this.TryOverrideInitiallyOpenedValue()), false);
		}

		private void OnDestroy()
		{
			if (null != this.mCameraReturnSchedule)
			{
				this.mCameraReturnSchedule.Stop();
			}
		}

		private void OnTriggerEnter(Collider collider)
		{
			this.HandleTriggerEnter(collider);
		}
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Turns the warnable's clear state into "opened"; a plain gate opens when cleared.
		/// </summary>
		protected virtual bool ConvertClearState(bool clearState)
		{
			return (clearState);
		}

		protected virtual bool TryOverrideInitiallyOpenedValue()
		{
			return (this._initiallyOpened);
		}

		protected virtual bool TryOverrideHasCameraAnimationValue()
		{
			return (this._hasCameraAnimation);
		}

		protected virtual bool TryOverrideGetOpened(bool opened)
		{
			return (opened);
		}

		/// <summary>
		/// The hero walking through an opened gate tells the warnable, which freezes a timed lever
		/// so the gate stays open behind the hero.
		/// </summary>
		protected virtual void HandleTriggerEnter(Collider collider)
		{
			ColliderContainer colliderContainer = collider.GetComponent<ColliderContainer>();
			if (this.mIsOpened && (null != this.mWarnable) && (null != colliderContainer) && (colliderContainer.Owner is MainCharacter))
			{
				this.mWarnable.OnGateTrespassed();
			}
		}

		protected virtual void OnWillConfigGateOpeningMode(GateBase gateBaseScript)
		{
		}

		/// <summary>
		/// A plain gate needs a Warnable and follows each change of its clear state.
		/// </summary>
		protected virtual void AssertAndListenWarnable(Warnable warnableScript)
		{
			if (null == warnableScript)
			{
				Debug.LogError("Gate '" + this.name + "' has no Warnable: nothing can open it.");
				return;
			}

			warnableScript.WarnableClearStateChanged += (sender, e) => this.CheckGateOpen(e.ClearState);
		}

		protected virtual eGateOpeningMode GetGateOpeningMode()
		{
			return ((null != this.mWarnable) ? this.mWarnable.GetGateOpeningMode() : eGateOpeningMode.None);
		}
		#endregion

		#region Methods
		public void CheckGateOpen(bool clearState)
		{
			this.SetOpened(this.TryOverrideGetOpened(this.ConvertClearState(clearState)), true);
		}

		/// <summary>
		/// Without animation the gate snaps to its state (at Awake); with it, only a change plays
		/// the open or close animation, the first opening after the camera has reached the gate.
		/// </summary>
		private void SetOpened(bool opened, bool animate)
		{
			if (animate && (opened == this.mIsOpened))
			{
				return;
			}

			this.mIsOpened = opened;
			this._blockingCollider.enabled = !opened;

			if (!animate)
			{
				this.mAnimator.Play((opened ? eAnimations.Opened : eAnimations.Closed).ToString());
			}
			else if (opened && !this.mCameraAnimationPlayed && this.TryOverrideHasCameraAnimationValue())
			{
				this.mCameraAnimationPlayed = true;
				this.PlayCameraAnimation();
			}
			else
			{
				this.mAnimator.Play((opened ? eAnimations.Open : eAnimations.Close).ToString());
			}
		}

		/// <summary>
		/// Takes the camera to the gate, plays the opening there, waits, and brings the camera back
		/// to what it followed.
		/// </summary>
		private void PlayCameraAnimation()
		{
			GameCamera gameCamera = GameCamera.Instance;
			gameCamera.Detach();
			gameCamera.MoveTo(gameCamera.GetFocusedPosition(this.transform.position), CAMERA_TRAVEL_TIME, this._cameraCurve, () =>
			{
				this.mAnimator.Play(eAnimations.Open.ToString());
				this.mCameraReturnSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
				{
					this.mCameraReturnSchedule = null;
					gameCamera.MoveTo(gameCamera.GetFocusedPosition(gameCamera.AttachedFollowable.Position), CAMERA_TRAVEL_TIME, this._cameraCurve,
						() => gameCamera.Attach(false));
				}, 1, CAMERA_WAIT_TIME);
			});
		}
		#endregion
	}
}
