/*
 * Tracks an object's lifetime state and switches its renderers and behaviours on or off to match.
 * Awake records each component's enabled flag. Waking restores those flags, sleeping turns every
 * recorded component off, and each transition raises its event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace peldador.Skyfish {
	public abstract class BaseObjectLifetimeController : MonoBehaviour {
		public event Action OnAwake;
		public event Action OnActivate;
		public event Action OnSleep;

		public ObjectLifetimeState CurrentState { get { return _mCurrentState; } }
		private ObjectLifetimeState _mCurrentState;

		/// <summary>
		/// Only components present at Awake are tracked; components added later are never restored
		/// or disabled.
		/// </summary>
		private Dictionary<Renderer, bool> mOriginalStateOfRenderers = new Dictionary<Renderer, bool> ();
		private Dictionary<Behaviour, bool> mOriginalStateOfBehaviours = new Dictionary<Behaviour, bool> ();

		protected virtual void Awake() {
			foreach (Renderer lRenderer in gameObject.GetComponentsInChildren<Renderer>()) {
				mOriginalStateOfRenderers [lRenderer] = lRenderer.enabled;
			}
			// This controller is itself a Behaviour, so it is recorded too, and sleeping disables
			// it as well.
			foreach (Behaviour lBehaviour in gameObject.GetComponentsInChildren<Behaviour> ()) {
				mOriginalStateOfBehaviours [lBehaviour] = lBehaviour.enabled;
			}
		}

		public void InvokeOnAwake() {
			// The ordering relies on the enum order, with NotInitializedYet lowest and Activated
			// highest; a slept object is woken again by this call.
			if (_mCurrentState <= ObjectLifetimeState.Awoken) {
				foreach (Renderer lRenderer in mOriginalStateOfRenderers.Keys) {
					lRenderer.enabled = mOriginalStateOfRenderers [lRenderer];
				}
				foreach (Behaviour lBehaviour in mOriginalStateOfBehaviours.Keys) {
					lBehaviour.enabled = mOriginalStateOfBehaviours [lBehaviour];
				}
				_mCurrentState = ObjectLifetimeState.Awoken;
				// Skipped when no handler is subscribed; the same holds for
				// OnActivate and OnSleep.
				if (OnAwake != null) OnAwake ();
			}
		}

		public void InvokeOnActivate() {
			// Activating from a lower state first runs the wake step, so OnAwake fires before
			// OnActivate; calling again once Activated does nothing.
			if (_mCurrentState < ObjectLifetimeState.Activated) {
				InvokeOnAwake ();
			}
			if (_mCurrentState == ObjectLifetimeState.Awoken) {
				_mCurrentState = ObjectLifetimeState.Activated;
				if (OnActivate != null) OnActivate ();
			}
		}

		public void InvokeOnSleep() {
			// An object that is Awoken but not yet Activated is not put to sleep. OnSleep runs
			// before the components are turned off.
			if (_mCurrentState >= ObjectLifetimeState.Activated || _mCurrentState == ObjectLifetimeState.NotInitializedYet) {
				_mCurrentState = ObjectLifetimeState.Slept;
				if (OnSleep != null) OnSleep ();
				foreach (Renderer lRenderer in mOriginalStateOfRenderers.Keys) {
					lRenderer.enabled = false;
				}
				foreach (Behaviour lBehaviour in mOriginalStateOfBehaviours.Keys) {
					lBehaviour.enabled = false;
				}
			}
		}
	}
}
