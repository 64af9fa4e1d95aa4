/*
 * Base class for bosses. It loads per-type life and attack settings lazily and holds the boss
 * frozen on the first presentation frame until StartFight. It raises events when the fight starts
 * and when the presentation or dying animations finish. Freeze disables the component and its
 * scene and combat colliders; StartFight re-enables them, runs the subclass start logic and then
 * fires FightStarted. The private OnFinished handlers are reached by name through SendMessage.
 * OnDeath reports a beat achievement, plus a second one when the default main character, rod and
 * hook skins are all selected.
 */
using peldador.Skyfish.Configurations;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Particles;
using UnityEngine;
using peldador.Skyfish.Inventory;
using peldador.Utils;

namespace peldador.Skyfish.Characters.Bosses
{
	public abstract class BaseBoss : Character 
	{		
		private const string FIRST_PRESENTATION_NAME = "FirstPresentation";
		private const string SECOND_PRESENTATION_NAME = "SecondPresentation";
		
		public event BaseBossHandler FightStarted;
		public event BaseBossHandler FinishedFirstPresentation;
		public event BaseBossHandler FinishedSecondPresentation;
		public event BaseBossHandler FinishedDyingAnimation;
		
		public delegate void BaseBossHandler(BaseBoss boss);
		
		private BossConfiguration mConfiguration;
		
		private BossConfiguration Configuration 
		{
			get 
			{
				// The result is cached after the first lookup and keyed by the concrete type from
				// GetType, so each boss subclass gets its own configuration.
				if(mConfiguration == null) 
				{
					mConfiguration = CharactersConfigurations.GetBossConfiguration<BossConfiguration>(GetType());
				}

				return mConfiguration;
			}
		}
		
		public bool IsFightStarted { get; private set; }
		
		public Vector3 CameraFocusOffset
		{ 
			// Reads the field directly, so it relies on Awake having already loaded the
			// configuration through Configuration.Life.
			get {return mConfiguration.CameraFocusOffset; }
		}

		protected override void Awake() 
		{
			base.Awake ();

			CurrentLife = Configuration.Life;
		}

		public int MaxLife 
		{
			get {return Configuration.Life;}
		}

		protected abstract Achievements BeatAchievement {get;}
		protected abstract Achievements BeatPrimaryEquipmentAchievement {get;}
	
		public void Freeze() {
			enabled = false;
			SetCollisions(false);
			SetInitialState();
		}
		
		public void StartFight() {
			IsFightStarted = true;
			enabled = true;
			SetCollisions(true);
			StartFightInternally();

			// The event fires only after StartFightInternally, so listeners run after the subclass
			// start logic.
			if(FightStarted != null) 
			{
				FightStarted(this);
			}
		}

		protected abstract void StartFightInternally();

		public virtual void PlayFirstPresentation()
		{
			// Resets the speed because SetInitialState leaves the Animator paused at speed 0.
			Animator.speed = 1.0f;
			Animator.Play(FIRST_PRESENTATION_NAME);
		}

		public virtual void PlaySecondPresentation()
		{
			Animator.Play(SECOND_PRESENTATION_NAME);
		}

		public virtual void SetCollisions(bool enabled)
		{
			SceneColliderContainer.Collider.enabled = enabled;
			CombatColliderContainer.Collider.enabled = enabled;
		}
		
		protected float GetDistanceFromMainCharacter()
		{
			return GetDifferenceVectorToMainCharacter().magnitude;
		}

		protected Vector3 GetDifferenceVectorToMainCharacter() 
		{
			Vector3 target = MainCharacter.Instance.Position;

			// Get Target in Boss height
			Vector3 directionVector = (target - Position);
			// Setting y to zero makes the distance horizontal: a target 3 units up and 4 across
			// gives 4, not 5.
			directionVector.y = 0;

			return directionVector;
		}
		
		protected virtual void SetInitialState()
		{
			// Go to first frame
			Animator.Play(FIRST_PRESENTATION_NAME, 0, 0.0f);
			Animator.speed = 0.0f;
		}
		
		protected virtual void OnCollisionEnter(Collision collision)
		{
			if(collision.gameObject.GetComponent<PropParticleEmitter>() != null) 
			{
				// Only the first contact point is used for the stone effect, even when the
				// collision reports several.
				ContactPoint point = collision.contacts.First();
				PropParticleEffectMaker.Emit(PropEffectType.Stone, point.point, point.normal);
			}
		}
		
		protected virtual void OnEndDying()
		{	
			FinishedDyingAnimation(this);
		}

		private void OnFinishedFirstPresentation()
		{
			// This method is private but still reachable, because SendMessage finds methods by
			// name regardless of access.
			FinishedFirstPresentation(this);
		}

		private void OnFinishedSecondPresentation()
		{
			FinishedSecondPresentation(this);
		}

		protected AttackConfiguration GetAttackConfiguration(object attackType)
		{
			return Configuration.GetAttackConfiguration<AttackConfiguration>(attackType);
		}

		protected T GetAttackConfiguration<T>(object attackType) where T : AttackConfiguration
		{
			return Configuration.GetAttackConfiguration<T>(attackType);
		}

		protected override void OnDeath()
		{
			SocialNetwork.ReportAchievement(BeatAchievement);
			
			if (InventoryManager.Datasource.SelectedMainCharacterSkin == MainCharacterSkins.Default &&
			    InventoryManager.Datasource.SelectedFishingRodSkin == FishingRodSkins.Default &&
			    InventoryManager.Datasource.SelectedHookSkin == HookSkins.Default)
			{
				SocialNetwork.ReportAchievement(BeatPrimaryEquipmentAchievement);
			}
			
			base.OnDeath();
		}
	}
}
