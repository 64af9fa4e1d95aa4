using UnityEngine;
using System.Collections.Generic;
using peldador.Utils;
using System;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// Pauses a set of components picked by SearchComponentsToPause, caching their state on pause
	/// and putting it back on resume. The caches are only valid between one pause and the matching
	/// resume.
	/// </summary>
	public abstract class BasePausableBehaviourGroup : MonoBehaviour
	{
		private bool _mIsPaused;

		/// <summary>
		/// Shared by every group. Maps a component type to the plugin that pauses components of
		/// that type.
		/// </summary>
		private static Dictionary<Type, BasePausableBehaviourGroupPlugin> sPlugins =
			new Dictionary<Type, BasePausableBehaviourGroupPlugin>();

		protected abstract IEnumerable<Component> SearchComponentsToPause();

		private Dictionary<Rigidbody, Vector3> mRigidBodyVelocityCache = new Dictionary<Rigidbody, Vector3>();
		private Dictionary<Rigidbody, bool> mRigidBodyKinematicCache = new Dictionary<Rigidbody, bool>();
		private Dictionary<Rigidbody2D, Vector2> mRigidBody2DVelocityCache = new Dictionary<Rigidbody2D, Vector2>();
		private Dictionary<Rigidbody2D, bool> mRigidBody2DKinematicCache = new Dictionary<Rigidbody2D, bool>();
		private Dictionary<TrailRenderer, float> mTrailRendererTimeCache = new Dictionary<TrailRenderer, float>();
		private Dictionary<Animator, bool> mAnimatorEnabledCache = new Dictionary<Animator, bool>();
		private Dictionary<ParticleSystem, bool> mParticleSystemPlayingCache = new Dictionary<ParticleSystem, bool>();

		private List<Rigidbody> mPausedRigidBodies = new List<Rigidbody>();
		private List<Rigidbody2D> mPausedRigidBodies2D = new List<Rigidbody2D>();
		private List<TrailRenderer> mTrailRenderers = new List<TrailRenderer>();
		private List<Animator> mPausedAnimators = new List<Animator>();
		private List<PausableBehaviour> mPausableBehaviours = new List<PausableBehaviour>();
		private List<ParticleSystem> mPausedParticleSystems = new List<ParticleSystem>();
		private Dictionary<Type, List<Component>> mPausedGenericComponents = new Dictionary<Type, List<Component>>();

		/// <summary>
		/// Adiciona um plugin para modificar o estado de um componente
		/// na hora de pausar ou despausar.
		/// </summary>
		/// <param name="plugin">Objeto que sabe como pausar e despausar o componente.</param>
		/// <typeparam name="T">Componente que deve ser pausado e despausado.</typeparam>
		public static void AddPlugin<T>(BasePausableBehaviourGroupPlugin plugin)
		{
			Type componentType = typeof(T);
			// Dictionary.Add throws if a plugin is already registered for T, so each type can be
			// registered only once.
			sPlugins.Add(componentType, plugin);
		}

		public bool IsPaused
		{
			get
			{
				return _mIsPaused;
			}
		}

		/// <summary>
		/// Coloca o estado de pausa de todos os filhos deste objeto.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> if the object is paused.</param>
		public void SetPauseState(bool isPaused)
		{
			// No guard on repeated calls. Pausing twice in a row makes the cache Add calls below
			// throw on duplicate keys.
			_mIsPaused = isPaused;

			if (isPaused == true)
			{
				// A fresh list for each plugin type, so the lookup by type further down never
				// misses a key.
				foreach (Type type in sPlugins.Keys)
				{
					mPausedGenericComponents[type] = new List<Component>();
				}

				// The chain is exclusive. A component goes to the first matching branch and
				// reaches the plugin loop only if no built-in type matched.
				foreach (Component component in SearchComponentsToPause())
				{
					if (component is Rigidbody)
					{
						mPausedRigidBodies.Add(component as Rigidbody);
					}
					else if (component is Rigidbody2D)
					{
						mPausedRigidBodies2D.Add(component as Rigidbody2D);
					}
					else if (component is TrailRenderer && component.GetComponent<ImNotAPausable>() == null)
					{
						mTrailRenderers.Add(component as TrailRenderer);
					}
					else if (component is Animator)
					{
						mPausedAnimators.Add(component as Animator);
					}
					else if (component is PausableBehaviour)
					{
						mPausableBehaviours.Add(component as PausableBehaviour);
					}
					else if (component is ParticleSystem)
					{
						mPausedParticleSystems.Add(component as ParticleSystem);
					}
					else
					{
						foreach (Type type in sPlugins.Keys)
						{
							Type componentType = component.GetType();

							// The check asks whether the component's runtime type is assignable
							// to the plugin type.
							if (type.IsAssignableFrom(componentType))
							{
								mPausedGenericComponents[type].Add(component);
							}
						}
					}
				}
			}

			// The lists are filled only on pause. On resume these calls walk the lists kept from
			// the last pause, which is why clearing waits until after them.
			SetPauseStateOnRigidbodies(isPaused);
			SetPauseStateOnRigidbodies2D(isPaused);
			SetPauseStateOnTrailRenderers(isPaused);
			SetPauseStateOnAnimators(isPaused);
			SetPauseStateOnPausableBehaviours(isPaused);
			SetPauseStateOnParticleSystems(isPaused);
			SetPauseStateOnGenericComponents(isPaused);

			// Clearing happens only after a resume, so the next pause starts from empty lists and
			// caches.
			if (isPaused == false)
			{
				mPausedRigidBodies.Clear();
				mPausedRigidBodies2D.Clear();
				mRigidBodyVelocityCache.Clear();
				mRigidBodyKinematicCache.Clear();
				mRigidBody2DVelocityCache.Clear();
				mRigidBody2DKinematicCache.Clear();
				mTrailRenderers.Clear();
				mTrailRendererTimeCache.Clear();
				mPausedAnimators.Clear();
				mAnimatorEnabledCache.Clear();
				mPausableBehaviours.Clear();
				mPausedParticleSystems.Clear();
				mParticleSystemPlayingCache.Clear();
				mPausedGenericComponents.Clear();
			}
		}

		/// <summary>
		/// Pausa a simulação do Unity. Simula uma força infinita sendo aplicada ao 
		/// RigidBody, que não pode ser movido, girado ou afetado por forças externas.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> pausa; <c>false</c> despausa.</param>
		private void SetPauseStateOnRigidbodies(bool isPaused)
		{
			foreach (Rigidbody rigidBody in mPausedRigidBodies)
			{
				if (isPaused == true)
				{
					// Dictionary.Add throws if the body is already cached, which happens when
					// pause runs twice with no resume in between.
					mRigidBodyVelocityCache.Add(rigidBody, rigidBody.velocity);
					mRigidBodyKinematicCache.Add(rigidBody, rigidBody.isKinematic);
				}

				if (isPaused == true)
				{
					rigidBody.isKinematic = isPaused;
				}
				else if (rigidBody != null)
				{
					rigidBody.isKinematic = mRigidBodyKinematicCache[rigidBody];
					// Velocity is restored only on a non-kinematic body, because a body that was
					// kinematic before the pause has no velocity to give back.
					if (rigidBody.isKinematic == false)
					{
						rigidBody.velocity = mRigidBodyVelocityCache[rigidBody];
					}
				}
			}
		}

		/// <summary>
		/// Pausa a simulação do Unity. Simula uma força infinita sendo aplicada ao 
		/// RigidBody2D, que não pode ser movido, girado ou afetado por forças externas.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> pausa; <c>false</c> despausa.</param>
		private void SetPauseStateOnRigidbodies2D(bool isPaused)
		{
			foreach (Rigidbody2D rigidBody2D in mPausedRigidBodies2D)
			{
				if (isPaused == true)
				{
					mRigidBody2DVelocityCache.Add(rigidBody2D, rigidBody2D.velocity);
					mRigidBody2DKinematicCache.Add(rigidBody2D, rigidBody2D.isKinematic);
				}

				if (isPaused == true)
				{
					rigidBody2D.isKinematic = isPaused;
				}
				else if (rigidBody2D != null)
				{
					rigidBody2D.isKinematic = mRigidBody2DKinematicCache[rigidBody2D];
					if (rigidBody2D.isKinematic == false)
					{
						rigidBody2D.velocity = mRigidBody2DVelocityCache[rigidBody2D];
					}
				}
			}
		}

		/// <summary>
		/// Pausa a simulação do Unity. Simula um rastro com tempo infinito, 
		/// sendo, assim, impossível que ele suma enquanto estiver pausado.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> pausa; <c>false</c> despausa.</param>
		private void SetPauseStateOnTrailRenderers(bool isPaused)
		{
			foreach (TrailRenderer trail in mTrailRenderers)
			{
				if (isPaused == true)
				{
					mTrailRendererTimeCache.Add(trail, trail.time);
					// An infinite lifetime stops the trail from fading out while paused. The real
					// time comes back from the cache on resume.
					trail.time = float.PositiveInfinity;
				}

				if (isPaused == false && trail != null)
				{
					trail.time = mTrailRendererTimeCache[trail];
				}
			}
		}

		/// <summary>
		/// Pausa a simulação do Unity. Desliga os animadores, para que 
		/// a animação seja pausada.
		/// </summary>
		/// <param name="isPaused">If set to <c>true</c> pausa; <c>false</c> despausa.</param>
		private void SetPauseStateOnAnimators(bool isPaused)
		{
			foreach (Animator animator in mPausedAnimators)
			{
				if (isPaused == true)
				{
					mAnimatorEnabledCache.Add(animator, animator.enabled);
					animator.enabled = false;
				}
				else if (animator != null)
				{
					animator.enabled = mAnimatorEnabledCache[animator];
				}
			}
		}

		private void SetPauseStateOnPausableBehaviours(bool isPaused)
		{
			foreach (PausableBehaviour pausableBehaviour in mPausableBehaviours)
			{
				// No null check here, so a PausableBehaviour destroyed while paused is still
				// called on resume.
				pausableBehaviour.Pause(isPaused);
			}
		}

		private void SetPauseStateOnParticleSystems(bool isPaused)
		{
			foreach (ParticleSystem particleSystem in mPausedParticleSystems)
			{
				if (isPaused == true)
				{
					mParticleSystemPlayingCache.Add(particleSystem, particleSystem.isPlaying);
					particleSystem.Pause();
				}
				else if (particleSystem != null && mParticleSystemPlayingCache[particleSystem])
				{
					// Play is called on resume only for a system that was playing before the
					// pause.
					particleSystem.Play();
				}
			}
		}

		private void SetPauseStateOnGenericComponents(bool isPaused)
		{
			foreach (Type componentType in mPausedGenericComponents.Keys)
			{
				// Keys were filled from sPlugins at pause time. A plugin added later is not part
				// of this pass.
				BasePausableBehaviourGroupPlugin plugin = sPlugins[componentType];

				foreach (Component component in mPausedGenericComponents[componentType])
				{
					if (component != null)
					{
						plugin.SetPauseState(component, isPaused);
					}
				}
			}
		}
	}
}
