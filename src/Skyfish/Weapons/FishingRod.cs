using peldador.Skyfish.Characters;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Inventory.Skins.FishingRod;
using UnityEngine;

namespace peldador.Skyfish.Weapons
{
	/// <summary>
	/// The hero's weapon: joins the caster (the cast swing), the hook it throws, the slasher (the
	/// melee swing), the aiming pointer and lines, and reports aiming and fishing to the owner.
	/// </summary>
	public class FishingRod : MonoBehaviour
	{
		public delegate void FishingRodHandler(FishingRod fishingRod);
		public delegate void FishingReturningHandler(FishingRod fishingRod, HookReturnType returnType);
		public delegate void FishingFinishedHandler(FishingRod fishingRod, bool canceled, bool gotSomething);
		public delegate void HookCreatedHandler(Hook hook);

		public event FishingRodHandler AimingStarted;
		public event FishingRodHandler AimingEnded;
		public event FishingReturningHandler OnFishingReturning;
		public event FishingFinishedHandler OnFishingFinished;
		public event HookCreatedHandler HookCreated;

		[SerializeField]
		private FishingRodCaster _caster;
		[SerializeField]
		private FishingRodSlasher _slasher;
		[SerializeField]
		private FishingRodIndicator _indicator;
		[SerializeField]
		private HookAimRenderer _aimRenderer;
		[SerializeField]
		private HookLineRenderer _lineRenderer;

		[SerializeField]
		private AnimationCurve _castingCurve;
		[SerializeField]
		private AnimationCurve _returningEmptyCurve;
		[SerializeField]
		private AnimationCurve _returningWithSomethingCurve;
		[SerializeField]
		private AnimationCurve _hatchPullCurve;

		private MainCharacter mOwner;
		private Hook mHookAwaited;
		private Vector3 mHookTarget;
		private float mPointingAngleInRadians;

		public FishingRodSlasher Slasher
		{
			get { return _slasher; }
		}

		/// <summary>
		/// The hook out now; null before it leaves the rod and once it is back in the pool.
		/// </summary>
		public Hook CurrentWorkingHook { get; private set; }

		/// <summary>
		/// True from the cast until the hook has finished (returned, been cancelled or carried the
		/// owner to an anchor).
		/// </summary>
		public bool IsFishing { get; private set; }

		public bool IsAiming { get; private set; }

		/// <summary>
		/// Height of the rod on the owner, which the tilted view shows as depth (z).
		/// </summary>
		public float FishingCasterYPosition
		{
			get { return transform.localPosition.y; }
		}

		/// <summary>
		/// The pointer always follows; the caster only while no cast is running, so a swing is not
		/// bent by new aim.
		/// </summary>
		public float PointingAngleInRadians
		{
			get { return mPointingAngleInRadians; }
			set
			{
				mPointingAngleInRadians = value;
				_indicator.PointingAngleInRadians = value;

				if (!IsFishing)
				{
					_caster.PointingAngleInRadians = value;
				}
			}
		}

		private HookConfiguration HookConfiguration
		{
			get { return mOwner.Configuration.HookConfiguration; }
		}

		public void Configure(MainCharacter owner)
		{
			mOwner = owner;

			FishingRodSkinReceiver skinReceiver = GetComponentInChildren<FishingRodSkinReceiver>();
			_caster.Configure(skinReceiver);
			_slasher.Configure(owner, skinReceiver);
			_caster.Finished += OnCasterFinished;

			_aimRenderer.Enabled = false;
			_lineRenderer.Clear();
		}

		/// <summary>
		/// One slash at a time; the slasher reports its own start and end.
		/// </summary>
		public void Attack()
		{
			if (!_slasher.IsSlashing)
			{
				_slasher.Attack(PointingAngleInRadians);
			}
		}

		/// <summary>
		/// Swings the caster toward the aim; the hook leaves when the swing completes and flies
		/// HookDistance along the given ground direction.
		/// </summary>
		public void Fish(Vector3 direction)
		{
			if (IsFishing)
			{
				return;
			}

			IsFishing = true;
			mHookTarget = _caster.ExitPoint.position + direction * HookConfiguration.HookDistance;
			_caster.Cast(PointingAngleInRadians, OnCastCompleted);
		}

		/// <summary>
		/// Pulls a flying hook back at once; a cast still swinging ends without a hook.
		/// </summary>
		public void CancelFishing()
		{
			if (CurrentWorkingHook != null)
			{
				CurrentWorkingHook.Cancel();
			}
			else if (IsFishing)
			{
				// A hook already back in the pool (the owner still travelling to an anchor) is
				// no longer waited for.
				if (mHookAwaited != null)
				{
					mHookAwaited.OnFinishTraveling -= OnHookFinishedTravelling;
					mHookAwaited = null;
				}

				FinishFishing(true, false);
			}
		}

		public void StartAiming()
		{
			if (!IsAiming)
			{
				IsAiming = true;
				_indicator.StartAiming();
				_aimRenderer.Enabled = true;

				if (AimingStarted != null)
				{
					AimingStarted(this);
				}
			}
		}

		public void EndAiming()
		{
			if (IsAiming)
			{
				IsAiming = false;
				_indicator.EndAiming();
				_aimRenderer.Clear();
				_aimRenderer.Enabled = false;

				if (AimingEnded != null)
				{
					AimingEnded(this);
				}
			}
		}

		private void Update()
		{
			if (mOwner == null)
			{
				return;
			}

			Vector3 exitPosition = _caster.ExitPoint.position;

			if (IsAiming)
			{
				Vector3 direction = VectorExtensions.Create3DAngularPosition(PointingAngleInRadians).NormalizedIgnoringY();
				_aimRenderer.UpdateTrajectory(exitPosition, exitPosition + direction * HookConfiguration.HookDistance);
			}

			if (CurrentWorkingHook != null)
			{
				// The line draws a hook going out as flying.
				_lineRenderer.CurrentMode = CurrentWorkingHook.CurrentMode == HookMode.Going ? HookMode.Flying : CurrentWorkingHook.CurrentMode;
				_lineRenderer.TargetPosition = mHookTarget;
				_lineRenderer.SetPositions(exitPosition, CurrentWorkingHook.transform.position);
			}
		}

		/// <summary>
		/// A cast cancelled meanwhile (by CancelFishing or a hit mid-swing) throws no hook.
		/// </summary>
		private void OnCastCompleted()
		{
			if (!IsFishing)
			{
				return;
			}

			HookConfiguration hookConfiguration = HookConfiguration;

			Hook hook = Hook.Create();
			hook.transform.position = _caster.ExitPoint.position;
			hook.Configure(mOwner, _caster.ExitPoint, PointingAngleInRadians, hookConfiguration.HookVelocity, hookConfiguration.StunningTime,
				_castingCurve, _returningEmptyCurve, _returningWithSomethingCurve, _hatchPullCurve);
			hook.OnFinishTraveling += OnHookFinishedTravelling;
			hook.OnRemoved += OnHookRemoved;

			CurrentWorkingHook = hook;
			mHookAwaited = hook;

			if (HookCreated != null)
			{
				HookCreated(hook);
			}

			hook.GoTo(mHookTarget, OnHookArrivedOnTarget);
		}

		private void OnCasterFinished(FishingRodPart caster, bool canceled)
		{
			if (IsFishing && CurrentWorkingHook == null)
			{
				FinishFishing(canceled, false);
			}
		}

		/// <summary>
		/// Decides how the hook comes back: with what it caught when the caster finds room to pull
		/// it in, empty otherwise; an anchor keeps the hook while the owner travels.
		/// </summary>
		private HookReturnType OnHookArrivedOnTarget(Hook hook, HookReturnType returnType)
		{
			HookReturnType result;

			if (returnType == HookReturnType.Travelling)
			{
				result = HookReturnType.Travelling;
			}
			else if (returnType == HookReturnType.Pulling && _caster.CanPull(true, hook.PulledElement))
			{
				result = HookReturnType.GotSomething;
			}
			else
			{
				_caster.CanPull(false, hook.PulledElement);
				result = HookReturnType.Empty;
			}

			if (result != HookReturnType.Travelling)
			{
				bool catchedSomething = result == HookReturnType.GotSomething;

				_caster.Pull(catchedSomething, () =>
				{
					if (CurrentWorkingHook == hook)
					{
						hook.Return(catchedSomething);
					}
				});
			}

			if (OnFishingReturning != null)
			{
				OnFishingReturning(this, result == HookReturnType.GotSomething ? HookReturnType.Default : result);
			}

			return result;
		}

		private void OnHookFinishedTravelling(Hook hook, bool canceled, bool gotSomething)
		{
			hook.OnFinishTraveling -= OnHookFinishedTravelling;
			mHookAwaited = null;
			FinishFishing(canceled, gotSomething);
		}

		private void OnHookRemoved(Hook hook)
		{
			hook.OnRemoved -= OnHookRemoved;

			if (CurrentWorkingHook == hook)
			{
				CurrentWorkingHook = null;
				_lineRenderer.Clear();
			}
		}

		private void FinishFishing(bool canceled, bool gotSomething)
		{
			IsFishing = false;
			_caster.PointingAngleInRadians = PointingAngleInRadians;

			if (OnFishingFinished != null)
			{
				OnFishingFinished(this, canceled, gotSomething);
			}
		}

		private void OnDestroy()
		{
			if (_caster != null)
			{
				_caster.Finished -= OnCasterFinished;
			}
		}
	}
}
