/*
 * Drives one enemy at a time through a loaded level and checks its state machine's state, its
 * position and the hero's life. Every test calls Place, which loads level "1_2" with the enemy
 * built inside the scene builder and records the hero's starting life in sLife. Hurt and the
 * damage checks compare against that value, so Place must run before them. Animation events are
 * sent by name to the enemy's "Body" child, and frames advance through Engine.Step, Engine.Run or
 * RunUntil. Dispose leaves the level after each test, and each test ends with NoScriptThrew.
 */
using System;
using System.Linq;
using peldador.Skyfish;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Characters.Enemies.IdleScripts;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Projectiles;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using static Player.Prefabs;

namespace Tests
{
    /// <summary>The enemies in a level: patrol, chase and attack, each kind's own move, death.</summary>
    public class EnemyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this count is taken per test.
        /// NoScriptThrew therefore sees only the exceptions logged since this test began.
        /// </summary>
        private readonly int mExceptions = Debug.Exceptions.Count;

        /// <summary>Leaves the level, so the next test starts on its own.</summary>
        public void Dispose() => LevelScene.Leave();

        /// <summary>
        /// Loads a level whose scene holds the hero and one enemy of the kind (with the parts a test adds),
        /// placed at an offset from the hero's spawn point; its object is built inactive, as a scene's objects
        /// all awake together when it loads.
        /// </summary>
        private static T Place<T>(Vector3 offset, Action<GameObject> parts = null) where T : BaseEnemy => (T)Place(typeof(T), offset, parts);

        /// <summary>
        /// Non-generic form, used by the theories that receive the enemy kind as a Type. The cast
        /// in Place&lt;T&gt; throws unless the returned enemy is of type T.
        /// </summary>
        private static BaseEnemy Place(Type kind, Vector3 offset, Action<GameObject> parts = null)
        {
            // Set from inside the scene builder that the load invokes. The returned reference
            // depends on that callback having run.
            BaseEnemy enemy = null;
            // Entered afresh, as the game's loading of another scene clears a checkpoint.
            LoadingManager.Checkpoint = null;
            // The offset is added to MainSpawn, where the hero appears. For example, an offset of
            // (400,0,0) puts the enemy 400 units along x from the hero.
            LevelScene.Load("1_2", scene => {
                var gameObject = new GameObject(kind.Name);
                // Kept inactive while components are added, so the enemy's Awake sees every part
                // and the final position, as a scene object does when its scene loads.
                gameObject.SetActive(false);
                enemy = Player.EnemyPrefabs.Enemy(gameObject, kind);
                // Optional extra components, such as a patrol script with its fields wired.
                parts?.Invoke(gameObject);
                gameObject.transform.position = LevelScene.MainSpawn + offset;
                gameObject.SetActive(true);
            });
            // Captured after the load, so it holds this level's starting life. If sLife were read
            // before Place, it would hold the previous test's value.
            sLife = Hero.CurrentLife;
            return enemy;
        }

        private static MainCharacter Hero => MainCharacter.Instance;

        /// <summary>The hero's life when the level started.</summary>
        private static int sLife;

        /// <summary>
        /// Compares with the life captured in Place, not with the life at the previous frame.
        /// </summary>
        private static bool Hurt() => Hero.CurrentLife < sLife;

        /// <summary>An animation event of the enemy's clip, as the animator sends it to the animated child.</summary>
        private static void Event(Component enemy, string name) => enemy.transform.Find("Body").gameObject.SendMessage(name);

        /// <summary>
        /// Full 3D distance, so a difference in y also counts.
        /// </summary>
        private static float Distance(Component a, Component b) => (a.transform.position - b.transform.position).magnitude;

        /// <summary>Runs frames until the condition holds (at most the given number); returns whether it did.</summary>
        private static bool RunUntil(Func<bool> condition, int frames = 300)
        {
            // The condition is checked before each step, so a condition that already holds costs
            // no frame. With the default, at most 300 steps run.
            for (int i = 0; i < frames && !condition(); i++) Engine.Step();
            // Evaluated once more after the loop, so a condition that becomes true on the last
            // step still counts.
            return condition();
        }

        /// <summary>A hit of the hero's slash, as the slasher deals it.</summary>
        private static bool Slash(Character enemy) => enemy.OnCharacterHit(Hero.transform, Hero.FishingRod.Slasher.GetComponent<Collider>(), 1, null, true, null);

        /// <summary>
        /// Fails when any exception was logged during the test, even if every asserted behaviour
        /// held.
        /// </summary>
        private void NoScriptThrew() => Assert.Equal(mExceptions, Debug.Exceptions.Count);

        // Patrol while the hero is away (the enemy is placed 700 from him).
        private static readonly Vector3 AWAY = new Vector3(560f, 0f, -420f);

        /// <summary>
        /// The fish starts Idle and is Patrolling by frame 30. It returns to Idle once it stands on
        /// its single point.
        /// </summary>
        [Fact]
        public void AFixedPatrolWaitsThenWalksToItsPointsAndWaitsThere()
        {
            var fish = Place<SimpleFishEnemy>(AWAY, p => {
                var patrol = p.AddComponent<FixedPatrolScript>();
                // The patrol point is an offset from the fish's start. The position assert below
                // adds (-200,0,0) to the start.
                Wire(patrol, "_positions", new[] { new Vector3(-200f, 0f, 0f) });
                Wire(patrol, "_stayTime", 0.5f);
            });
            Vector3 start = fish.transform.position;
            Assert.Equal("Idle", fish.StateMachine.CurrentState);
            Engine.Run(30);
            Assert.Equal("Patrolling", fish.StateMachine.CurrentState);
            Assert.True(RunUntil(() => fish.StateMachine.CurrentState.Equals("Idle")));
            // Exact equality, so the fish must stop on the point itself rather than merely near
            // it.
            Assert.Equal(start + new Vector3(-200f, 0f, 0f), fish.transform.position);
            NoScriptThrew();
        }

        [Fact]
        public void ARandomPatrolWalksToPointsInsideItsBox()
        {
            // Unlike the fixed patrol, this fish is already Patrolling when Place returns.
            var fish = Place<SimpleFishEnemy>(AWAY, p => {
                var patrol = p.AddComponent<RandomPatrolScript>();
                // The box spans x from -100 to -50 and z from -40 to 40 relative to the start,
                // which is what the InRange checks below mirror.
                Wire(patrol, "_bottomLeftPatrolLocalPosition", new Vector3(-100f, 0f, -40f));
                Wire(patrol, "_topRightPatrolLocalPosition", new Vector3(-50f, 0f, 40f));
                Wire(patrol, "_movementPercentChance", 1f);
            });
            // Computed from the placement rather than read from the fish, because the fish may
            // already have left its start.
            Vector3 start = LevelScene.MainSpawn + AWAY;
            Assert.Equal("Patrolling", fish.StateMachine.CurrentState);
            Engine.Run(250);
            Vector3 offset = fish.transform.position - start;
            // Both bounds are inclusive, so a fish standing exactly on the box's edge passes.
            Assert.InRange(offset.x, -100f, -50f);
            Assert.InRange(offset.z, -40f, 40f);
            NoScriptThrew();
        }

        [Fact]
        public void AStandingEnemyStaysChasesTheHeroNearAndWalksBackWhenHeLeaves()
        {
            var fish = Place<SimpleFishEnemy>(AWAY);
            Vector3 start = fish.transform.position;
            Engine.Run(60);
            // With no patrol script and the hero 700 units away, the fish does not move at all
            // over 60 frames.
            Assert.Equal(start, fish.transform.position);
            Assert.Equal("Idle", fish.StateMachine.CurrentState);

            // Moves the hero 400 units left of the fish, nearer than the 700 at placement. Within
            // 30 frames the fish turns Aggressive and covers more than 50 units toward him.
            Hero.Position = start + new Vector3(-400f, 0f, 0f);
            Engine.Run(30);
            Assert.Equal("Aggressive", fish.StateMachine.CurrentState);
            Assert.True(fish.transform.position.x < start.x - 50f);

            // (100,0,900) is far from both the fish and its start, so the chase ends. Up to 400
            // frames are allowed for the walk back, which must end exactly on the start.
            Hero.Position = new Vector3(100f, 0f, 900f);
            Assert.True(RunUntil(() => fish.transform.position == start, 400));
            Assert.Equal("Idle", fish.StateMachine.CurrentState);
            NoScriptThrew();
        }

        // Chase and attack.
        [Theory]
        [InlineData(typeof(SimpleFishEnemy), 1)]
        [InlineData(typeof(PiranhaEnemy), 2)]
        [InlineData(typeof(ZombieFishEnemy), 1)]
        public void AMeleeFishChasesTheHeroAndItsStrikeHurtsHim(Type kind, int damage)
        {
            // At 400 units in front of the hero, the fish turns Aggressive within 10 frames and
            // has already closed some distance.
            BaseEnemy fish = Place(kind, new Vector3(400f, 0f, 0f));
            float start = Distance(fish, Hero);
            Engine.Run(10);
            Assert.Equal("Aggressive", fish.StateMachine.CurrentState);
            Assert.True(Distance(fish, Hero) < start);
            // Waits up to 300 frames for the fish to close the gap and enter Attacking.
            Assert.True(RunUntil(() => fish.StateMachine.CurrentState.Equals("Attacking")));
            // Sends the strike's hit moment by hand. The expected life is the recorded start minus
            // the kind's damage, for example minus 2 for the piranha.
            Event(fish, "OnAttack");
            Assert.Equal(sLife - damage, Hero.CurrentLife);
            // The end-of-attack event puts the fish back in Idle at once, with no frame stepped in
            // between.
            Event(fish, "OnEndAttack");
            Assert.Equal("Idle", fish.StateMachine.CurrentState);
            NoScriptThrew();
        }

        [Theory]
        [InlineData(typeof(SeaHorseEnemy))]
        [InlineData(typeof(RangedShieldedEnemy))]
        public void ARangedEnemyShootsTheHeroWithAProjectileFromItsPoolThatGoesBack(Type kind)
        {
            // At 450 units the shooter is already Attacking right after placement, with no chase
            // first.
            BaseEnemy shooter = Place(kind, new Vector3(450f, 0f, 0f));
            Assert.Equal("Attacking", shooter.StateMachine.CurrentState);
            Event(shooter, "OnAttack");
            // Single throws unless exactly one projectile exists, so OnAttack must spawn exactly
            // one.
            BaseEnemyProjectile shot = UnityEngine.Object.FindObjectsOfType<BaseEnemyProjectile>().Single();
            // The parent's name shows that the projectile came from a prefab pool.
            Assert.StartsWith("PrefabPool_", shot.transform.parent.name);
            Event(shooter, "OnEndAttack");
            // Allows up to 80 frames for the shot to reach the hero, about 450 units away.
            Assert.True(RunUntil(Hurt, 80));
            // One more frame after the hit before the projectile is expected to be inactive.
            Engine.Step();
            Assert.False(shot.gameObject.activeSelf);
            NoScriptThrew();
        }

        [Fact]
        public void ABigSlimeJumpsAtTheHeroAndHurtsHimWhereItLands()
        {
            // At 300 units the slime is Attacking at once. For the first 10 frames nothing hurts
            // the hero.
            var slime = Place<BigSlimeEnemy>(new Vector3(300f, 0f, 0f));
            Assert.Equal("Attacking", slime.StateMachine.CurrentState);
            Engine.Run(10);
            Assert.False(Hurt());
            // Only after OnPreAttackEnd does the jump land. The hero is hurt within 30 frames, and
            // the slime ends within 200 units of him.
            Event(slime, "OnPreAttackEnd");
            Assert.True(RunUntil(Hurt, 30));
            Assert.True(Distance(slime, Hero) < 200f);
            // This enemy's finishing event is OnAttackEnd, unlike the OnEndAttack the fish
            // receive. SendMessage matches method names exactly.
            Event(slime, "OnAttackEnd");
            Assert.Equal("Idle", slime.StateMachine.CurrentState);
            NoScriptThrew();
        }

        // Each kind's own move.
        [Fact]
        public void AJellyfishPoisonsTheHeroThenFleesFromHim()
        {
            var jellyfish = Place<JellyfishEnemy>(new Vector3(450f, 0f, 0f));
            Assert.True(RunUntil(() => jellyfish.StateMachine.CurrentState.Equals("Attacking")));
            // OnSummonAttack starts the attack without touching the hero's life.
            Event(jellyfish, "OnSummonAttack");
            // The attack's clip enables the poison's reach.
            jellyfish.transform.Find("Body/Poison").gameObject.SetActive(true);
            // One step lets the enabled poison reach the hero. He becomes poisoned but loses no
            // life in that frame.
            Engine.Step();
            Assert.True(Hero.IsPoisoned);
            Assert.False(Hurt());
            Event(jellyfish, "OnEndAttack");
            // After the attack the jellyfish flees. Twenty frames later it must be more than 100
            // units farther from the hero than when the flight began.
            Assert.Equal("Fleeing", jellyfish.StateMachine.CurrentState);
            float near = Distance(jellyfish, Hero);
            Engine.Run(20);
            Assert.True(Distance(jellyfish, Hero) > near + 100f);
            NoScriptThrew();
        }

        [Fact]
        public void APufferfishInflatesNearTheHeroShrugsOffBlowsAndHurtsHimOnContact()
        {
            var puffer = Place<PufferfishEnemy>(new Vector3(400f, 0f, 0f));
            // Inflation starts only once the puffer is within 250 units of the hero, the bound
            // asserted next.
            Assert.True(RunUntil(() => puffer.StateMachine.CurrentState.Equals("Inflating")));
            Assert.True(Distance(puffer, Hero) <= 250f);
            // OnChangePoint and then OnEndInflatying complete the inflation by hand. SendMessage
            // needs the names exactly as spelled here.
            Event(puffer, "OnChangePoint");
            Event(puffer, "OnEndInflatying");
            // While inflated the slash is refused, so Slash returns false and life stays at 2. The
            // fat combat collider is what hurts the hero later.
            Assert.False(Slash(puffer));
            Assert.Equal(2, puffer.CurrentLife);
            Assert.True(puffer.transform.Find("CombatColliderFat").gameObject.activeSelf);
            Assert.True(RunUntil(Hurt));
            NoScriptThrew();
        }

        [Fact]
        public void WhenTheHeroDiesAnInflatedPufferfishEmptiesAndWalksBackToItsPost()
        {
            var puffer = Place<PufferfishEnemy>(new Vector3(400f, 0f, 0f));
            // The puffer's post is where it was placed, recomputed from the same offset.
            Vector3 post = LevelScene.MainSpawn + new Vector3(400f, 0f, 0f);
            Assert.True(RunUntil(() => puffer.StateMachine.CurrentState.Equals("Inflating")));
            Event(puffer, "OnChangePoint");
            Event(puffer, "OnEndInflatying");
            // Deals damage equal to the hero's full recorded life, which kills him in one hit.
            Hero.OnCharacterHit(puffer.transform, puffer.CombatColliderContainer.Collider, sLife);
            Assert.True(Hero.IsDead);
            // One frame is enough for the puffer to react to the death and start Emptying.
            Engine.Step();
            Assert.Equal("Emptying", puffer.StateMachine.CurrentState);
            Event(puffer, "OnChangePoint");
            // OnStartInflatying closes the emptying. The thin CombatCollider is active again, and
            // on the next frame the puffer patrols back, reaching its exact post within 300
            // frames.
            Event(puffer, "OnStartInflatying");
            Assert.True(puffer.transform.Find("CombatCollider").gameObject.activeSelf);
            Engine.Step();
            Assert.Equal("Patrolling", puffer.StateMachine.CurrentState);
            Assert.True(RunUntil(() => puffer.transform.position == post));
            NoScriptThrew();
        }

        [Fact]
        public void ASpikerShootsItsSpikesFromTheirPoolWhileInflating()
        {
            var spiker = Place<SpikerPufferfishEnemy>(new Vector3(400f, 0f, 0f));
            Assert.True(RunUntil(() => spiker.StateMachine.CurrentState.Equals("Inflating")));
            // OnFireSpikes launches four spikes at once, all parented under the
            // SpikerPufferfishProjectile pool. One of them hurts the hero within 30 frames, and 60
            // frames later all four are inactive.
            Event(spiker, "OnFireSpikes");
            PowerBlowfishProjectile[] spikes = UnityEngine.Object.FindObjectsOfType<PowerBlowfishProjectile>();
            Assert.Equal(4, spikes.Length);
            Assert.All(spikes, spike => Assert.Equal("PrefabPool_Prefabs/Enemies/SpikerPufferfishProjectile", spike.transform.parent.name));
            Assert.True(RunUntil(Hurt, 30));
            Engine.Run(60);
            Assert.All(spikes, spike => Assert.False(spike.gameObject.activeSelf));
            NoScriptThrew();
        }

        [Fact]
        public void ARangedShieldedEnemyShieldsNearTheHeroBlocksBlowsAndOpensWhenHeLeaves()
        {
            var shielded = Place<RangedShieldedEnemy>(new Vector3(450f, 0f, 0f));
            // Puts the hero 200 units from the enemy so that it starts Shielding on the next
            // frame.
            Hero.Position = shielded.transform.position + new Vector3(-200f, 0f, 0f);
            Engine.Step();
            Assert.Equal("Shielding", shielded.StateMachine.CurrentState);
            Event(shielded, "OnChangePoint");
            Event(shielded, "OnFinishShielding");
            // With the shield closed the slash is refused and life stays at 2.
            Assert.False(Slash(shielded));
            Assert.Equal(2, shielded.CurrentLife);

            // At 500 units away the enemy unshields. After that the same slash lands and takes
            // life from 2 to 1.
            Hero.Position = shielded.transform.position + new Vector3(-500f, 0f, 0f);
            Engine.Step();
            Assert.Equal("Unshielding", shielded.StateMachine.CurrentState);
            Event(shielded, "OnChangePoint");
            Event(shielded, "OnStartShielding");
            Assert.True(Slash(shielded));
            Assert.Equal(1, shielded.CurrentLife);
            NoScriptThrew();
        }

        [Fact]
        public void ABigSlimeSplitsIntoMediumsAndAMediumIntoSmallsFromTheirPoolsAndASmallDies()
        {
            var big = Place<BigSlimeEnemy>(new Vector3(150f, 0f, 0f));
            // One slash deactivates the big slime and brings out two mediums from the SlimeMedium
            // pool.
            Assert.True(Slash(big));
            Assert.False(big.gameObject.activeSelf);
            MediumSlimeEnemy[] mediums = UnityEngine.Object.FindObjectsOfType<MediumSlimeEnemy>();
            Assert.Equal(2, mediums.Length);
            Assert.All(mediums, medium => Assert.Equal("PrefabPool_Prefabs/Enemies/SlimeMedium", medium.transform.parent.name));

            // Runs 30 frames before each further slash. A medium splits into two smalls the same
            // way.
            Engine.Run(30);
            Assert.True(Slash(mediums[0]));
            Assert.False(mediums[0].gameObject.activeSelf);
            SmallSlimeEnemy[] smalls = UnityEngine.Object.FindObjectsOfType<SmallSlimeEnemy>();
            Assert.Equal(2, smalls.Length);

            Engine.Run(30);
            // A small does not split: the slash kills it and shows a DeathSlime particle. It is
            // deactivated only after OnEndDying.
            Assert.True(Slash(smalls[0]));
            Assert.True(smalls[0].IsDead);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), particle => particle.name.StartsWith("DeathSlime"));
            Event(smalls[0], "OnEndDying");
            Assert.False(smalls[0].gameObject.activeSelf);
            NoScriptThrew();
        }

        // Death.
        [Fact]
        public void ASlashedFishLosesLifeIsKnockedBackAndStunnedThenDiesWithItsParticleAndTheKillIsCounted()
        {
            using RecordingPlatform platform = RecordingPlatform.SignIn();
            // Campaign 1's kill count is read before the fight so it can be compared with the
            // count after the killing slash.
            EnemiesKillsAccounter.Initialize();
            int kills = SaveManager.GetNumberOfKilledEnemiesInCampaign(1, 0);
            var fish = Place<SimpleFishEnemy>(new Vector3(300f, 0f, 0f));
            // Waits for Attacking, so the knockback is measured from the distance the fish attacks
            // from.
            Assert.True(RunUntil(() => fish.StateMachine.CurrentState.Equals("Attacking")));
            float start = Distance(fish, Hero);

            // The first slash takes life from 2 to 1 and puts the fish in Damaged. Within 16
            // frames it is more than 100 units farther away, and it cannot update again for up to
            // 40 frames.
            Assert.True(Slash(fish));
            Assert.Equal(1, fish.CurrentLife);
            Assert.Equal("Damaged", fish.StateMachine.CurrentState);
            Engine.Run(16);
            Assert.True(Distance(fish, Hero) > start + 100f);
            Assert.False(fish.CanUpdateInternally);
            Assert.True(RunUntil(() => fish.CanUpdateInternally, 40));

            Assert.True(Slash(fish));
            Assert.True(fish.IsDead);
            // The death particle must sit exactly at the fish's position.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), particle => particle.name.StartsWith("DeathArmorFish") && particle.transform.position == fish.transform.position);
            Assert.Equal(kills + 1, SaveManager.GetNumberOfKilledEnemiesInCampaign(1, 0));
            // The kill must also have been reported to the platform under an id ending in 16.
            Assert.Contains(platform.Reported, id => id.EndsWith("16"));
            NoScriptThrew();
        }
    }
}
