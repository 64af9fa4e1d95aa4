/*
 * Adds projectile attacks to BaseEnemy. OnAttack stores the continuation and returns true, so the
 * attack cycle waits until the subclass calls FinishAttack. In between, the subclass fires with
 * FireProjectile. Each fired projectile is tracked until its Removed event, and hits, trap hits
 * and hook attaches remove all tracked projectiles before the base handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Projectiles;
using peldador.Skyfish.Weapons;
using peldador.Skyfish.Traps;

namespace peldador.Skyfish.Characters.Enemies
{
	public abstract class BaseRangedEnemy : BaseEnemy
    {
        /// <summary>
        /// Projectiles fired by this enemy that have not yet reported removal.
        /// </summary>
        private List<BaseProjectile> mProjectiles = new List<BaseProjectile>();

        protected BaseRangedEnemy() { }
        /// <summary>
        /// Hides BaseEnemy.Configuration within this class and its subclasses; code in BaseEnemy
        /// still reads the base property.
        /// </summary>
        protected RangedEnemyConfiguration Configuration { get {
			return CharactersConfigurations.GetCharacterConfiguration<RangedEnemyConfiguration>(GetType());
		} }

        private void ClearProjectiles()
        {
            // Iterates a copy because removal can reach OnProjectileRemoved, which edits the list.
            foreach (var projectile in mProjectiles.ToArray())
            {
                projectile.Remove();
            }
        }

        private void OnProjectileRemoved(BaseProjectile projectile) {
			projectile.Removed -= OnProjectileRemoved;
			mProjectiles.Remove(projectile);
		}
        
        /// <summary>
        /// Faces the player, moves the exit point to the height of the player's collider center and
        /// aims along the horizontal offset. The projectile then ignores collisions with this enemy
        /// and is tracked until removed.
        /// </summary>
        protected void FireProjectile() {
            var mainCharacter = MainCharacter.Instance;
            CurrentLookingDirection = (mainCharacter.Position - Position).GetDirectionFromOffset();
            var exitPosition = ProjectileExitPosition;
            var characterColliderContainer = mainCharacter.SceneColliderContainer;
            var characterColliderBounds = characterColliderContainer.Collider.bounds;
            var correctYCharacterCenter = characterColliderBounds.center.y;
            var correctedExitPosition = exitPosition.GetMaskedZPosition(correctYCharacterCenter);
            var vector = mainCharacter.Position - correctedExitPosition;
            vector = vector.RemoveY();
            var projectile = CreateProjectile(correctedExitPosition,
                Configuration.ShotVelocity, Configuration.Damage, vector.NormalizedIgnoringY(), AreaManager.Instance.CurrentArea, gameObject);
            Physics.IgnoreCollision(projectile.SceneCollider, SceneColliderContainer.Collider);
            mProjectiles.Add(projectile);
            projectile.Removed += OnProjectileRemoved;
        }

        /// <summary>
        /// Resumes the attack cycle. Must follow OnAttack; a second call before the next OnAttack
        /// throws because the stored action was cleared.
        /// </summary>
        protected void FinishAttack() {
			mHangUpAttackAction();
			mHangUpAttackAction = null;
		}
        
		protected abstract Vector3 ProjectileExitPosition { get; }
        
		protected abstract BaseEnemyProjectile CreateProjectile(Vector3 exitPosition, float velocity, int damage, Vector3 normalizedDirection, Area area,
                        GameObject creator);

        private Action mHangUpAttackAction;
        /// <summary>
        /// Always takes over the attack step: turns toward the player and waits for FinishAttack.
        /// </summary>
        protected override bool OnAttack(Action hangUpAction) {
            mHangUpAttackAction = hangUpAction;
            var vector = MainCharacter.Instance.Position - Position;
            CurrentLookingDirection = vector.GetDirectionFromOffset();
            return true;
        }

		public override bool OnHookAttach(Hook hook) {
            ClearProjectiles();
            return base.OnHookAttach(hook);
		}

		public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction) {
            ClearProjectiles();
            return base.OnCharacterHit(referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}

		public override bool OnTrapHit(Trap trap, Collider referenceCollider) {
            ClearProjectiles();
            return base.OnTrapHit(trap, referenceCollider);
		}
	}
}
