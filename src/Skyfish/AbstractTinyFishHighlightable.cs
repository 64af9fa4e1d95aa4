/*
 * Base for objects that a tiny flying fish points the player to. When the main character enters
 * the optional trigger, the subclass is told, the trigger object is destroyed and the character is
 * handed this object. Awake caches the fish offset and the balloon icon before the OnDidAwake hook
 * runs, and Update passes the frame time to OnDidUpdate. Subclasses call
 * OnHighlightableObjectiveCompleted when their goal is met and OnIconChanged when the icon must be
 * worked out again.
 */
using System;
using peldador.Skyfish.Characters;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish
{
	public abstract class AbstractTinyFishHighlightable : MonoBehaviour
	{
		#region Inspector Veriables
		
		[SerializeField]
		private GameObject _highlightTriggerObject;
		
		#endregion

		#region Private Veriables
		
		private Collider mHighlightTrigger;
		
		#endregion

		#region Public variables

        public event EventHandler<EventArgs> HighlightableObjectiveCompleted;

		public Vector3	FishPositioningOffset {get; private set;}
		
		public TinyFlyingFish.eBalloonIconTypes BalloonIconType {get; private set;}

		#endregion

		#region MonoBehaviour
		
		private void Awake() {
            if (GetNeedsATrigger()) {
                // Uses the first collider under the trigger object, which must carry a
                // ColliderBroadcaster on the same GameObject for the subscription to be made.
                mHighlightTrigger = _highlightTriggerObject.GetComponentInChildren<Collider>();
                var vColliderBroadcaster = mHighlightTrigger.GetComponent<ColliderBroadcaster>();
                vColliderBroadcaster.TriggerEnter += HandleTriggerEnter;
            }
			// Both values are cached before OnDidAwake, so a subclass whose icon depends on state
			// set later must call OnIconChanged to refresh it.
			FishPositioningOffset = GetFishPositioningOffset();
			BalloonIconType = GetBalloonIconType();
			
			OnDidAwake();
		}

		private void Update() {
			OnDidUpdate(Time.deltaTime);
		}

        #endregion
		
		#region Public methods

        public event EventHandler<EventArgs> IconChanged;
		
		#endregion
		
		#region Protected methods

        protected virtual void OnDidUpdate(float deltaTime) {
			
		}

		protected abstract Vector3 GetFishPositioningOffset();

		protected abstract TinyFlyingFish.eBalloonIconTypes GetBalloonIconType();

        protected virtual bool GetNeedsATrigger() {
            return true;
        }

        protected void OnIconChanged() {
            BalloonIconType = GetBalloonIconType();

            if (IconChanged != null) {
                IconChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDidAwake() {
		}

        protected virtual void OnPlayerEnteredTrigger() {
        }
		
		public virtual void OnTinyFishActivatedHeyListen() {
			
		}

		#endregion
		#region Private Methods

        private void HandleTriggerEnter(Collider collider) {
            var vColliderContainer = collider.GetComponent<ColliderContainer>();
            if (vColliderContainer != null && vColliderContainer.Owner is MainCharacter) {
                OnPlayerEnteredTrigger();
                // Removing the trigger object stops further enter events, so later entries do not
                // repeat this.
                DestroyHighlightableTriggerObject();
                (vColliderContainer.Owner as MainCharacter).OnCollidedWithTinyFishHighlightable(this);
            }
        }

        protected void DestroyHighlightableTriggerObject() {
            Destroy(this._highlightTriggerObject);
        }
		
        protected void OnHighlightableObjectiveCompleted() {
            if (HighlightableObjectiveCompleted != null) {
                HighlightableObjectiveCompleted(this, EventArgs.Empty);
            }
        }

		#endregion
	}
}
