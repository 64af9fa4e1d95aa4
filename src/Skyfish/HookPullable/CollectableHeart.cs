/*
 * Heart pickup that any hook can attach to and pull. While it is pulled its collider is disabled
 * and HeartPulled fires; when the pull ends the collider is re-enabled. A trigger contact with a
 * collider whose ColliderContainer belongs to a MainCharacter tells that character, plays a
 * particle and a sound, fires HeartCollected and destroys the heart. The remaining pull members
 * return fixed values or do nothing.
 */
using peldador.Skyfish.Weapons;
using System;
using UnityEngine;

using peldador.Skyfish.Characters;
using peldador.Skyfish.Particles;
using peldador.Utils;

namespace peldador.Skyfish.HookPullable
{
	public class CollectableHeart : MonoBehaviour, IHookPullable
	{

		private Collider mCollider;

        #region IHookPullable

        public event EventHandler<EventArgs> HeartCollected;
        public event EventHandler<EventArgs> HeartPulled;

        private void Awake()
		{
			mCollider = GetComponent<Collider>();

            // Needs an Animator on this object or a child that has an "Idle" state.
            GetComponentInChildren<Animator>().Play("Idle");
		}

		public bool CanAttach(Hook hook)
		{
			return(true);
		}

		public Collider GetParticleCollider()
		{
			return (mCollider);
		}

		public void OnBeganPulling()
		{
            // With the collider off, no trigger contact can collect the heart in the middle of a
            // pull.
            this.mCollider.enabled = false;
			if (null != this.HeartPulled)
			{
				this.HeartPulled(this, EventArgs.Empty);
			}
		}

		public void OnEndedPulling(float stunDuration)
		{
			this.mCollider.enabled = true;
		}

		public Transform GetHookPullableTransform()
		{
			return (this.transform);
		}

		public Transform GetHookPullableParent()
		{
			return(this.transform.parent);
		}

		public void SetHookPullableParent(Transform parent)
		{
			this.transform.parent = parent;
		}

		public void TryStunBecauseCouldNotPull(float stunDuration)
		{
			
		}

		public Bounds GetCameraBounds()
		{
			var convertedBounds = this.mCollider.bounds.ConvertYToZ(this.transform.position.z);
			return (convertedBounds);
		}

		/// <summary>
		/// Returning false reports no pull-test collider and leaves the ref argument as it was.
		/// </summary>
		public bool TryGetPullTestCollider(ref Collider collider)
		{
			return (false);
		}

        public Vector3[] IntermediatePositions
        {
            get { return (null); }
        }

        public void ArrivedOnIntermediatePosition(int index)
        {
            
        }
        #endregion

        #region MonoBehaviour

        private void OnTriggerEnter(Collider other)
		{
			ColliderContainer cc = other.GetComponent<ColliderContainer>();
			if ((null != cc) && (cc.Owner is MainCharacter))
			{
				(cc.Owner as MainCharacter).OnHeartCollected();
				this.PlayHeartParticle();
				SoundManager.PlayHeartCollected();

				if (null != this.HeartCollected)
				{
					this.HeartCollected(this, EventArgs.Empty);
				}

				// Events and effects run first; Unity removes the object at the end of the frame.
				Destroy(this.gameObject);
			}
		}

		private void PlayHeartParticle()
		{
			var particle = ParticleRetriever.GetParticle(ParticleAlias.HeartCollected);
			particle.transform.position = this.transform.position + Vector3.up * 80;
			particle.Restart();
		}
		#endregion
	}
}
