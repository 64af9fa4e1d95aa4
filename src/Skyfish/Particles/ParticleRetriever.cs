/*
 * Keeps static tables that give each particle alias a pool size and a one-shot flag, and each
 * trail alias a pool size. The static constructor fills these tables. CreatePools walks the tables
 * and asks PoolManager for one pool per alias, keyed by a path of the form Particles/<alias name>.
 * GetParticle and the GetTrailPayload overloads rebuild the same path to pop an instance, so
 * creation and retrieval must agree on that format. One-shot particles get an
 * OneShotParticleDestroyer on retrieval; looping particles and trails get no such component.
 */
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Particles
{
	public static class ParticleRetriever
	{
		/// <summary>
		/// Per-alias settings for a particle prefab, one instance per entry in sParticleData.
		/// </summary>
		private class ParticleData
		{
			/// <summary>
			/// When true, GetParticle makes sure the popped instance carries an
			/// OneShotParticleDestroyer; when false it adds nothing.
			/// </summary>
			public bool IsOneShot;
			/// <summary>
			/// How many instances CreatePools asks PoolManager to create for this alias.
			/// </summary>
			public int NumberOfElements;
		}

		/// <summary>
		/// Per-alias trail settings, shared by the plain and the improved trail tables.
		/// </summary>
		private class TrailData
		{
			public int NumberOfElements;
		}

		/// <summary>
		/// Root prefix of every pool path; GetPath joins it to the alias name with a slash.
		/// </summary>
		private const string FOLDER_PATH = "Particles";
		/// <summary>
		/// Particle alias to settings, filled only in the static constructor. GetParticle indexes
		/// it directly, so an alias missing here throws KeyNotFoundException.
		/// </summary>
		private static Dictionary<ParticleAlias, ParticleData> sParticleData;
		/// <summary>
		/// Read only by CreatePools; GetTrailPayload builds its path without looking here.
		/// </summary>
		private static Dictionary<TrailAlias, TrailData> sTrailsData;
		/// <summary>
		/// Has no entries, so CreatePools creates no improved-trail pools.
		/// </summary>
		private static Dictionary<ImprovedTrailAlias, TrailData> sImprovedTrailsData;

		/// <summary>
		/// As a static constructor it runs before any static member is first used, so the tables
		/// are filled before CreatePools or GetParticle reads them.
		/// </summary>
		static ParticleRetriever()
		{
			// Each entry pairs an alias with its pool size and one-shot flag. For example,
			// CombatHit gets 6 instances and a destroyer on retrieval, while DustWalkingCharacter
			// gets 10 and none. A ParticleAlias value needs an entry here, or CreatePools builds
			// no pool for it and GetParticle fails on the lookup.
			sParticleData = new Dictionary<ParticleAlias, ParticleData>
				{
					{ ParticleAlias.DustWalkingCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 10 } },
					{ ParticleAlias.DustWalkAnyEntity, new ParticleData { IsOneShot = false, NumberOfElements = 10 } },
					{ ParticleAlias.DustWalkBird, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
					{ ParticleAlias.DustDashBird, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
					{ ParticleAlias.BushHit, new ParticleData { IsOneShot = true, NumberOfElements = 30 } },
					{ ParticleAlias.DustDashCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 12 } },
					{ ParticleAlias.DustWalkGoose, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
					{ ParticleAlias.DustDashGoose, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
					{ ParticleAlias.ItemAcquired, new ParticleData { IsOneShot = true, NumberOfElements = 15 } },
					{ ParticleAlias.ArrivedAtTargetPosition, new ParticleData { IsOneShot = true, NumberOfElements = 15 } },
					{ ParticleAlias.NpcItemRewardInTheSkyEnter, new ParticleData { IsOneShot = true, NumberOfElements = 15 } },
					{ ParticleAlias.UI_ItemAcquired, new ParticleData { IsOneShot = true, NumberOfElements = 22 } },
					{ ParticleAlias.UI_PurpleItemAcquired, new ParticleData { IsOneShot = true, NumberOfElements = 15 } },
					{ ParticleAlias.NpcItemRewardInTheSkyExit, new ParticleData { IsOneShot = true, NumberOfElements = 8 } },
					{ ParticleAlias.NpcItemRewardInTheSkyExit2, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.StoneHit, new ParticleData { IsOneShot = true, NumberOfElements = 10 } },
                    { ParticleAlias.CyanBushHit, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.PurpleBushHit, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.DustEncounterWolf, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.DustEncounterGolem, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.DustEncounterElemental, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.DelayedCombatText, new ParticleData { IsOneShot = true, NumberOfElements = 8 } },
                    { ParticleAlias.FallingConsumableText, new ParticleData { IsOneShot = true, NumberOfElements = 15 } },
                    { ParticleAlias.FallingLootText, new ParticleData { IsOneShot = true, NumberOfElements = 15 } },
                    { ParticleAlias.WalkingDustMainCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
					{ ParticleAlias.RunningDustMainCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
                    { ParticleAlias.DashRechargedMainCharacter, new ParticleData { IsOneShot = true, NumberOfElements = 3 } },
                    { ParticleAlias.DashRechargedConsumed, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.DashCanceledMainCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
                    { ParticleAlias.DashCanceledConsumed, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.LifeBarConsumer, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.LifeBarConsumerAttached, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.DashBarConsumer, new ParticleData { IsOneShot = true, NumberOfElements = 6 } },
                    { ParticleAlias.DashBarConsumerAttached, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.DashCooldownConsumer, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.DashCooldownConsumerAttached, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.DashConsumer, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.UI_BottomUpText, new ParticleData { IsOneShot = true, NumberOfElements = 6 } },
                    { ParticleAlias.DashConsumerAttached, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.MaxLifeConsumer, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.CoinGetObjectFeedback, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.UseMeatOnTotem, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.WalkingDustMainCharacterSnow, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
                    { ParticleAlias.ItemAbsorption, new ParticleData { IsOneShot = false, NumberOfElements = 6 } },
                    { ParticleAlias.GroundDrop, new ParticleData { IsOneShot = true, NumberOfElements = 10 } },
                    { ParticleAlias.TotemHit, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.BlowfishBossMorningStarHit, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.BlowfishBossSmoke, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.ChestOpening, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.CombatHit, new ParticleData { IsOneShot = true, NumberOfElements = 6 } },
                    { ParticleAlias.DeathArmorFish, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathBlowFish, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathBlowfishBoss, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.DeathJellyfish, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathPiranhaSoldier, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathPowerBlowfish, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathRangedShielded, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathSeaHorse, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.DeathSlime, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.DeathZombieFish, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.HeadFallBlowfishBoss, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.HeartCollected, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.HookCorrectHit, new ParticleData { IsOneShot = true, NumberOfElements = 2 } },
                    { ParticleAlias.PiecesExplodingBlowfishBoss, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.PreExplosionBlowfishBoss, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.ShamanBossDeathExplosion, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.ShamanBossProjectileHit, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.SkyfishBossFall, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.SkyfishBossProjectileExplosion, new ParticleData { IsOneShot = true, NumberOfElements = 3 } },
                    { ParticleAlias.SkyfishBossRise, new ParticleData { IsOneShot = true, NumberOfElements = 1 } },
                    { ParticleAlias.SlimeDamage, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.TurretShotSmoke, new ParticleData { IsOneShot = true, NumberOfElements = 4 } },
                    { ParticleAlias.FootprintsBlowfishBoss, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
                    { ParticleAlias.FootprintsMainCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 10 } },
                    { ParticleAlias.RunningDustBlowfishBoss, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
                    { ParticleAlias.WalkingDustBlowfishBoss, new ParticleData { IsOneShot = false, NumberOfElements = 1 } },
                    { ParticleAlias.WalkingSlimyGroundMainCharacter, new ParticleData { IsOneShot = false, NumberOfElements = 1 } }
				};

			// Pool sizes for plain trails; DashProjectile and UI_PlayerDashes reserve 30 each, the
			// most in this table.
			sTrailsData = new Dictionary<TrailAlias, TrailData>
				{
					{ TrailAlias.DashProjectile, new TrailData { NumberOfElements = 30 } },
					{ TrailAlias.MeteorProjectile, new TrailData { NumberOfElements = 4 } },
					{ TrailAlias.ExplosiveProjectile, new TrailData { NumberOfElements = 3 } },
					{ TrailAlias.UI_PlayerDashes, new TrailData { NumberOfElements = 30 } },
					{ TrailAlias.SpikeTrail, new TrailData { NumberOfElements = 20 } },
					{ TrailAlias.BlowfishBossSpikeTrail, new TrailData { NumberOfElements = 3 } },
					{ TrailAlias.PowerBlowfishSpikeTrail, new TrailData { NumberOfElements = 4 } }
				};

			// Left empty, so the third loop in CreatePools does nothing until an entry is added
			// here.
			sImprovedTrailsData = new Dictionary<ImprovedTrailAlias, TrailData>
			{
			};
		}

		/// <summary>
		/// Concatenating an enum into a string yields its member name, so CombatHit gives
		/// Particles/CombatHit.
		/// </summary>
		private static string GetPath(ParticleAlias particleAlias)
		{
			var path = FOLDER_PATH + "/" + particleAlias;

			return path;
		}

		/// <summary>
		/// Same rule for trail aliases: DashProjectile gives Particles/DashProjectile. The three
		/// overloads must stay in step, because CreatePools and the Get methods each rebuild the
		/// path to reach the same pool.
		/// </summary>
		private static string GetPath(TrailAlias trailAlias)
		{
			var path = FOLDER_PATH + "/" + trailAlias;

			return path;
		}

		/// <summary>
		/// Same rule again, so an improved-trail value that shares a member name with another alias
		/// enum maps to the same path.
		/// </summary>
		private static string GetPath(ImprovedTrailAlias trailAlias)
		{
			var path = FOLDER_PATH + "/" + trailAlias;

			return path;
		}

		/// <summary>
		/// Creates pools in three passes: particles, plain trails, then improved trails.
		/// PoolInitializer.Initialize calls it after the database pools are created.
		/// </summary>
		public static void CreatePools()
		{
			// Iterates the keys and indexes back in for the settings; Dictionary enumeration order
			// is not guaranteed, so pools may be created in any order.
			foreach (var particleAlias in sParticleData.Keys)
			{
				var properties = sParticleData[particleAlias];
				var path = GetPath(particleAlias);

				// The size comes from the table: BushHit, for example, gets a pool of 30.
				PoolManager.Instance.CreatePool(path, properties.NumberOfElements);
			}

			foreach (var trailAlias in sTrailsData.Keys)
			{
				var properties = sTrailsData[trailAlias];
				var path = GetPath(trailAlias);

				// For example, SpikeTrail gets a pool at Particles/SpikeTrail with 20 elements.
				PoolManager.Instance.CreatePool(path, properties.NumberOfElements);
			}

			foreach (var trailAlias in sImprovedTrailsData.Keys)
			{
				var properties = sImprovedTrailsData[trailAlias];
				var path = GetPath(trailAlias);

				PoolManager.Instance.CreatePool(path, properties.NumberOfElements);
			}
		}

		/// <summary>
		/// Pops a pooled ParticleSystem for the alias, and for one-shot aliases makes sure it has a
		/// destroyer. The caller positions and restarts it, as CombatHitMaker and
		/// PropParticleEffectMaker do.
		/// </summary>
		public static ParticleSystem GetParticle(ParticleAlias particleAlias)
		{
			var path = GetPath(particleAlias);
			// Uses the same path CreatePools used, so CreatePools must already have run for this
			// alias.
			var particle = PoolManager.Instance.PopWithoutPoolElementOutsideDatabase<ParticleSystem>(path);
			// This lookup happens after the pop, so an alias absent from sParticleData throws with
			// an instance already taken from its pool.
			var particleData = sParticleData[particleAlias];

			// Pooled instances come back for reuse, so the check keeps a reused object from
			// collecting a second destroyer. Looping aliases such as FootprintsMainCharacter never
			// get one.
			if (particleData.IsOneShot && particle.GetComponent<OneShotParticleDestroyer>() == null)
				particle.gameObject.AddComponent<OneShotParticleDestroyer>();
			

			return particle;
		}

		/// <summary>
		/// Pops a plain TrailRenderer and wraps it, with its PoolElement, in a TrailPayload; unlike
		/// GetParticle, this never reads a settings table.
		/// </summary>
		public static TrailPayload GetTrailPayload(TrailAlias trailAlias)
		{
			var path = GetPath(trailAlias);
			var trail = PoolManager.Instance.PopWithoutPoolElementOutsideDatabase<TrailRenderer>(path);

			return new TrailPayload(trail);
		}

		/// <summary>
		/// Pops a TrailRenderer_Base from the improved-trail path and wraps it in an
		/// ImprovedTrailPayload. CreatePools makes no pool for this path while sImprovedTrailsData
		/// is empty.
		/// </summary>
		public static ImprovedTrailPayload GetTrailPayload(ImprovedTrailAlias trailAlias)
		{
			var path = GetPath(trailAlias);
			var trail = PoolManager.Instance.PopWithoutPoolElementOutsideDatabase<PigeonCoopToolkit.Effects.Trails.TrailRenderer_Base>(path);
			
			return new ImprovedTrailPayload(trail);
		}
	}
}
