using System;
using peldador.Skyfish;
using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Bosses;
using peldador.Skyfish.Characters.Bosses.AnimationBridges;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Inventory;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Traps;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;
using static Player.Prefabs;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Boss fights: a boss level's scene (the boss, its start trigger, its life bar and the bossfight level
    /// on LevelScene's level), the hero walking into the trigger, frames run, and the animation events
    /// sent to the boss's animation bridge as its animator would.
    /// </summary>
    public class BossTests
    {
        private static Rewired.Player Pad => Rewired.ReInput.players.GetPlayer(0);

        /// <summary>The trigger that starts the fight, a box the hero walks into right of the main spawn point.</summary>
        private static BossTrigger Trigger(Vector3 at)
        {
            var trigger = new GameObject("BossTrigger");
            GameObject box = Child(trigger, "Box", typeof(BoxCollider), typeof(ColliderBroadcaster));
            box.GetComponent<BoxCollider>().isTrigger = true;
            box.GetComponent<BoxCollider>().size = new Vector3(20f, 400f, 1000f);
            box.transform.position = at;
            return trigger.AddComponent<BossTrigger>();
        }

        /// <summary>A boss's body (the character's: its feet on the scene, its body twice as big for combat) with its animation bridge on the animated child.</summary>
        private static T Boss<T, TBridge>(string name, Vector3 at, Vector3 size) where T : BaseBoss where TBridge : BaseBossAnimationBridge
        {
            var root = new GameObject(name);
            T boss = BuildCharacter<T>(root);
            root.transform.position = at;
            root.transform.Find("SceneCollider").GetComponent<BoxCollider>().size = size;
            root.transform.Find("CombatCollider").GetComponent<BoxCollider>().size = size * 2f;
            root.transform.Find("Body").gameObject.AddComponent<TBridge>();
            return boss;
        }

        /// <summary>
        /// The Blowfish as its scene holds it: the weapon's points and collider, the charge collider, the area
        /// attack's target with the shockwave (animated, with its broadcasting collider), the arena's limits
        /// 1200 units round it, and the particles' exits.
        /// </summary>
        private static BlowfishBoss Blowfish(Vector3 at)
        {
            BlowfishBoss boss = Boss<BlowfishBoss, BlowfishBossAnimationBridge>("BlowfishBoss", at, new Vector3(200f, 200f, 100f));
            GameObject root = boss.gameObject;
            Transform Point(string name, Vector3 offset) { Transform t = Child(root, name).transform; t.position = at + offset; return t; }
            BoxCollider Box(string name, Vector3 size) { var box = Child(root, name, typeof(BoxCollider)).GetComponent<BoxCollider>(); box.size = size; box.transform.position = at; return box; }
            Wire(boss, "_weaponCollider", Box("Weapon", new Vector3(500f, 200f, 1f)));
            Wire(boss, "_chargeCollider", Box("Charge", new Vector3(220f, 200f, 120f)));
            foreach (var (field, offset) in new[] { ("_startPointWeapon", new Vector3(-250f, -125f, 0f)), ("_centerPointWeapon", new Vector3(-250f, 0f, 0f)), ("_endPointWeapon", new Vector3(-250f, 125f, 0f)),
                ("_xLeftLimit", new Vector3(-1200f, 0f, 0f)), ("_xRightLimit", new Vector3(1200f, 0f, 0f)), ("_zLowerLimit", new Vector3(0f, 0f, -1200f)), ("_zUpperLimit", new Vector3(0f, 0f, 1200f)),
                ("_projectileExit", new Vector3(-100f, 50f, 0f)), ("_morningStarHitParticleExit", Vector3.zero), ("_piecesExplodingParticleExit", Vector3.zero) })
                Wire(boss, field, Point(field.Trim('_'), offset));
            Wire(boss, "_preExplosionParticleExits", new[] { Point("PreExplosion", Vector3.zero) });
            Transform target = Point("AreaAttackTarget", new Vector3(-300f, 0f, 0f));
            GameObject shockwave = Child(target.gameObject, "Shockwave", typeof(Animator), typeof(SpriteRenderer), typeof(BlowfishBossShockwave));
            GameObject wave = Child(shockwave, "Wave", typeof(BoxCollider), typeof(ColliderBroadcaster));
            wave.GetComponent<BoxCollider>().isTrigger = true;
            wave.GetComponent<BoxCollider>().size = new Vector3(900f, 200f, 900f);
            wave.transform.position = target.position;
            Wire(boss, "_areaAttackTarget", target);
            Wire(boss, "_chargeCurve", Custom());
            return boss;
        }

        /// <summary>The Shaman as its scene holds it: its body on the lifted empty, its two shadows, its projectiles' exit; and its AI at the arena's centre.</summary>
        private static ShamanBoss Shaman(Vector3 centre)
        {
            ShamanBoss boss = Boss<ShamanBoss, ShamanBossAnimationBridge>("ShamanBoss", centre, new Vector3(120f, 200f, 80f));
            GameObject root = boss.gameObject;
            Wire(boss, "_emptyFix", Child(root, "EmptyFix").transform);
            Wire(boss, "_projectileExit", Child(root, "ProjectileExit").transform);
            Wire(boss, "_yShadow", Child(root, "YShadow", typeof(SpriteRenderer)).transform);
            Wire(boss, "_animationShadow", Child(root, "AnimationShadow", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            var ai = new GameObject("ShamanBossAI");
            ai.transform.position = centre;
            ShamanBossAI clock = ai.AddComponent<ShamanBossAI>();
            Wire(clock, "_startingQuadrantIndex", 1);
            Wire(clock, "_shamanBoss", boss);
            Wire(clock, "_quadrantTravelCurve", Custom());
            Wire(clock, "_multiplicationTravelCurve", Custom());
            return boss;
        }

        /// <summary>A group of the final arena's spikes: one spike (its box, its animated spikes, the area's lifetime) at each point.</summary>
        private static SkyfishTrapGroup TrapGroup(string name, params Vector3[] spikes)
        {
            var group = new GameObject(name);
            foreach (Vector3 at in spikes) {
                GameObject spike = Child(group, "Spike", typeof(PausableBehaviour), typeof(AreaObjectLifetimeController), typeof(BoxCollider));
                spike.GetComponent<BoxCollider>().isTrigger = true;
                spike.GetComponent<BoxCollider>().size = new Vector3(100f, 50f, 100f);
                spike.transform.position = at;
                Child(spike, "Spikes", typeof(Animator), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().bounds = new Bounds(at, new Vector3(100f, 0f, 100f));
                spike.AddComponent<SkyfishSpikedTrap>();
            }
            return group.AddComponent<SkyfishTrapGroup>();
        }

        /// <summary>
        /// The final boss as its scene holds it: the body on the lifted empty with the wings' animator, its shadow, the barrel of
        /// orbs, the death ray and its charging orb, the ping-pong orb's exit, the particles' exits, the curves; and the
        /// arena's trap groups (two on the sides, the centre one on `centre`).
        /// </summary>
        private static SkyfishBoss Skyfish(Vector3 at, Vector3 centre)
        {
            SkyfishBoss boss = Boss<SkyfishBoss, SkyfishBossAnimationBridge>("SkyfishBoss", at, new Vector3(300f, 200f, 150f));
            GameObject root = boss.gameObject;
            Clips(root.GetComponentInChildren<Animator>(), "PingPongFall", "PingPongRising");
            GameObject Part(GameObject parent, string name, params Type[] types) { GameObject part = Child(parent, name, types); part.transform.localPosition = Vector3.zero; return part; }
            GameObject empty = Part(root, "EmptyFix", typeof(SpriteRenderer));
            GameObject wings = Part(empty, "Wings", typeof(Animator), typeof(SpriteRenderer), typeof(WingsAnimationBridge));
            Clips(wings.GetComponent<Animator>(), "WingPingPongRising");
            Wire(boss, "_wingsAnimator", wings.GetComponent<Animator>());
            Wire(boss, "_emptyFix", empty.transform);
            GameObject shadow = Part(root, "Shadow", typeof(SkyfishShadow));
            Child(shadow, "Sprite", typeof(Animator), typeof(SpriteRenderer));
            Wire(boss, "_shadow", shadow.GetComponent<SkyfishShadow>());
            Child(root, "Barrel", typeof(SkyfishBarrel)).transform.position = at;
            GameObject ray = Child(root, "DeathRay", typeof(PausableBehaviour), typeof(BoxCollider), typeof(SpriteRenderer));
            ray.GetComponent<BoxCollider>().isTrigger = true;
            ray.GetComponent<BoxCollider>().size = new Vector3(60f, 100f, 2000f);
            ray.transform.position = at - new Vector3(0f, 0f, 1000f);
            Wire(ray.AddComponent<SkyfishDeathRay>(), "_sceneCollider", ray.GetComponent<BoxCollider>());
            Wire(boss, "_deathRay", ray.GetComponent<SkyfishDeathRay>());
            Wire(boss, "_deathRayOrbSprite", Part(empty, "DeathRayOrb", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            foreach (string field in new[] { "_pingPongExit", "_riseParticleExit", "_fallParticleExit" })
                Wire(boss, field, Part(root, field.Trim('_')).transform);
            boss.transform.Find("pingPongExit").position = at - new Vector3(100f, 0f, 0f);
            foreach (string field in new[] { "_fallCurve", "_riseCurve", "_zTravelCurve" }) Wire(boss, field, Custom());
            Wire(root.AddComponent<peldador.Skyfish.Sorting.ManualSorting>(), "_gameObjects", new[] { empty });
            Wire(boss, "_trapGroups", new System.Collections.Generic.List<SkyfishTrapGroup> {
                TrapGroup("LeftTraps", centre + new Vector3(-400f, 0f, -150f)), TrapGroup("RightTraps", centre + new Vector3(400f, 0f, -150f)) });
            Wire(boss, "_centerTrapGroup", TrapGroup("CentreTraps", centre));
            return boss;
        }

        /// <summary>Loads the boss level (the boss that `build` makes, the trigger, the life bar, the level of type TLevel) and lets its intro close.</summary>
        private static BaseBoss LoadBossLevel<TLevel>(string name, Func<BaseBoss> build) where TLevel : BossfightLevel
        {
            BaseBoss built = null;
            // A fresh hero on a save never played: no checkpoint, the default skins.
            World.Boot();
            World.UseFreshSave();
            LoadingManager.Checkpoint = null;
            InventoryManager.Datasource.SelectedMainCharacterSkin = MainCharacterSkins.Default;
            InventoryManager.Datasource.SelectedFishingRodSkin = FishingRodSkins.Default;
            InventoryManager.Datasource.SelectedHookSkin = HookSkins.Default;
            InventoryManager.SaveChanges();
            LevelScene.Load(name, scene => {
                built = build();
                var bar = new GameObject("BossLifeBar");
                GameObject fill = Child(bar, "Bar", typeof(RectTransform), typeof(SpriteRenderer));
                fill.SetActive(false);
                Wire(bar.AddComponent<BossLifeBar>(), "_bar", fill);
                var level = new GameObject("Level").AddComponent<TLevel>();
                Wire(level, "_boss", built);
                Wire(level, "_startTrigger", Trigger(LevelScene.MainSpawn + new Vector3(150f, 0f, 0f)));
                Wire(level, "_cameraFocusCurve", Custom());
            }, frames: 150);
            return built;
        }

        /// <summary>An animation event of the boss's clips, sent to the bridge that receives it by name.</summary>
        private static void Event<TBridge>(BaseBoss boss, string name) where TBridge : Component =>
            boss.GetComponentInChildren<TBridge>().SendMessage(name);

        /// <summary>
        /// Walks the hero right into the trigger, lets the camera reach the boss, plays both presentations
        /// (their end events) and lets the boss's name card close; returns the card.
        /// </summary>
        private static BossFightIntroView Present<TBridge>(BaseBoss boss) where TBridge : Component
        {
            Pad.SetAxis(0, 1f);
            for (int i = 0; i < 200 && Object.FindObjectOfType<BossTrigger>() != null; i++) Engine.Step();
            Pad.SetAxis(0, 0f);
            Engine.Run(60);
            Event<TBridge>(boss, "OnFinishedFirstPresentation");
            Engine.Step();
            BossFightIntroView card = Object.FindObjectOfType<BossFightIntroView>();
            Event<TBridge>(boss, "OnFinishedSecondPresentation");
            return card;
        }

        private static string State(Character character) => character.StateMachine.CurrentState.ToString();

        private static void Walk(float x, float z, int frames)
        {
            Pad.SetAxis(0, x);
            Pad.SetAxis(1, z);
            Engine.Run(frames);
            Pad.SetAxis(0, 0f);
            Pad.SetAxis(1, 0f);
        }

        [Fact]
        public void CrossingTheTriggerMovesTheCameraToTheBossPresentsItShowsItsNameAndStartsTheFight()
        {
            int exceptions = Debug.Exceptions.Count;
            BaseBoss boss = LoadBossLevel<BossfightLevel>("1_6", () => Blowfish(LevelScene.MainSpawn + new Vector3(500f, 0f, 0f)));
            Animator animator = boss.GetComponentInChildren<Animator>();
            Assert.False(boss.enabled);
            Assert.Equal(0f, animator.speed);

            BossFightIntroView card = Present<BlowfishBossAnimationBridge>(boss);
            Assert.Null(Object.FindObjectOfType<BossTrigger>());
            Assert.Equal(GameCamera.Instance.GetFocusedPosition(boss.transform.position + boss.CameraFocusOffset, false), GameCamera.Instance.transform.position);
            Assert.Equal(1f, animator.speed);
            Assert.NotNull(card);
            Assert.True(LayerManager.Instance.IsLayerAdded(card.gameObject));
            Assert.False(boss.IsFightStarted);

            Engine.Run(160);
            Assert.False(LayerManager.Instance.IsLayerAdded(card.gameObject));
            Assert.True(boss.IsFightStarted);
            Assert.True(boss.enabled);
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void TheBlowfishTakesSlashesOnItsLifeBarAndStrikesWithItsWeaponAndItsShockwave()
        {
            int exceptions = Debug.Exceptions.Count;
            Vector3 at = LevelScene.MainSpawn + new Vector3(500f, 0f, 0f);
            BaseBoss boss = LoadBossLevel<BossfightLevel>("1_6", () => Blowfish(at));
            Present<BlowfishBossAnimationBridge>(boss);
            Engine.Run(160);
            MainCharacter hero = MainCharacter.Instance;
            Transform bar = Object.FindObjectOfType<BossLifeBar>().transform.Find("Bar");
            Assert.True(bar.gameObject.activeSelf);

            // Beside it, the hero draws a melee attack; before the clip swings the weapon the hero walks up and slashes it.
            Assert.Equal("Attacking", State(boss));
            Walk(1f, 0f, 25);
            Pad.SetButton(4, true);
            Engine.Step();
            Pad.SetButton(4, false);
            Engine.Run(10);
            Assert.Equal(29, boss.CurrentLife);
            Assert.Equal(29f / 30f, bar.GetComponent<RectTransform>().localScale.x, 3);
            Event<BlowfishBossAnimationBridge>(boss, "OnMeleeAttackEnableCollision");
            Engine.Run(2);
            Assert.Equal(3, hero.CurrentLife);
            Event<BlowfishBossAnimationBridge>(boss, "OnMeleeAttackDisableCollision");

            // The area attack as configured (its chance set to always): a jump beside its target, then the shockwave.
            var area = CharactersConfigurations.GetBossConfiguration<BlowfishBossConfiguration>(typeof(BlowfishBoss)).GetAttackConfiguration<BlowfishBossConfiguration.AreaAttackConfiguration>(BlowfishBossAttackType.Area);
            float chance = area.Chance;
            area.Chance = 1f;
            Event<BlowfishBossAnimationBridge>(boss, "OnEndMeleeAttack");
            Assert.Equal("Idle", State(boss));
            Engine.Run(55);
            area.Chance = chance;
            Assert.Equal("Attacking", State(boss));
            Event<BlowfishBossAnimationBridge>(boss, "OnBeginAreaAttackJump");
            Engine.Run(30);
            Assert.Equal(at.x - 300f + area.WeaponOffset, boss.transform.position.x, 1);
            Event<BlowfishBossAnimationBridge>(boss, "OnAreaAttackHit");
            Engine.Run(2);
            Assert.Equal(2, hero.CurrentLife);
            boss.GetComponentInChildren<BlowfishBossShockwave>().AnimationEnded();
            Event<BlowfishBossAnimationBridge>(boss, "OnEndAreaAtack");
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void TheBlowfishShootsAtTheHeroOnTheIslandAndChargesThroughTheHeroOnTheMainland()
        {
            int exceptions = Debug.Exceptions.Count;
            Anchor island = null, mainland = null;
            Anchor Anchor(string name) {
                GameObject anchor = Child(Child(new GameObject(name), "Anchors"), "Anchor", typeof(BoxCollider), typeof(Anchor));
                anchor.transform.position = LevelScene.MainSpawn;
                return anchor.GetComponent<Anchor>();
            }
            BaseBoss boss = LoadBossLevel<BossfightLevel>("1_6", () => {
                BlowfishBoss blowfish = Blowfish(LevelScene.MainSpawn + new Vector3(250f, 0f, 450f));
                Wire(blowfish, "_islandsAnchors", new[] { island = Anchor("Island") });
                Wire(blowfish, "_mainLandAnchors", new[] { mainland = Anchor("Mainland") });
                return blowfish;
            });
            MainCharacter hero = MainCharacter.Instance;
            // The hero's hook takes it to an island (the hook uses the anchor): the boss shoots at the hero from its exit.
            island.Use(hero);
            Present<BlowfishBossAnimationBridge>(boss);
            Engine.Run(160);
            Assert.Equal("Attacking", State(boss));
            Event<BlowfishBossAnimationBridge>(boss, "OnShootProjectile");
            Assert.NotNull(Object.FindObjectOfType<peldador.Skyfish.Projectiles.BlowfishBossProjectile>());
            Engine.Run(80);
            Assert.Equal(3, hero.CurrentLife);
            Event<BlowfishBossAnimationBridge>(boss, "OnEndShooting");

            // Back on the mainland, as far from it in z as in x: a charge through the hero to the arena's edge.
            mainland.Use(hero);
            Engine.Step();
            Assert.Equal("Attacking", State(boss));
            Event<BlowfishBossAnimationBridge>(boss, "OnBeginChargePreparation");
            Event<BlowfishBossAnimationBridge>(boss, "OnSetChargeTargetPosition");
            Event<BlowfishBossAnimationBridge>(boss, "OnEndChargePreparation");
            Engine.Run(100);
            Assert.Equal(2, hero.CurrentLife);
            Assert.True(boss.transform.position.z < hero.Position.z);
            Event<BlowfishBossAnimationBridge>(boss, "OnEndChargeAttack");
            Assert.Equal("Idle", State(boss));
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void BeatingABossUnlocksTheNextCampaignReportsItsAchievementsAndLeavesForTheMap()
        {
            int exceptions = Debug.Exceptions.Count;
            var configuration = CharactersConfigurations.GetBossConfiguration<BlowfishBossConfiguration>(typeof(BlowfishBoss));
            int life = configuration.Life;
            configuration.Life = 1;
            BaseBoss boss = LoadBossLevel<BossfightLevel>("1_6", () => Blowfish(LevelScene.MainSpawn + new Vector3(500f, 0f, 0f)));
            configuration.Life = life;
            Present<BlowfishBossAnimationBridge>(boss);
            Engine.Run(160);
            var nextCampaign = new LevelIdentification(2, 1);
            Assert.False(SaveManager.IsLevelUnlocked(nextCampaign));
            using (var platform = RecordingPlatform.SignIn()) {
                // The last slash: the boss dies, the level is beaten and the next campaign's first level unlocked.
                Walk(1f, 0f, 25);
                Pad.SetButton(4, true);
                Engine.Step();
                Pad.SetButton(4, false);
                Engine.Run(10);
                Assert.True(boss.IsDead);
                Assert.Equal("Dead", State(boss));
                Assert.True(SaveManager.IsLevelBeaten(new LevelIdentification(1, 6)));
                Assert.True(SaveManager.IsLevelUnlocked(nextCampaign));
                Assert.Equal(new[] { "Achievement01", "Achievement04" }, platform.Reported);
            }
            // Its dying clip ends: the hero celebrates, then the white fade leads to the campaign's map.
            Event<BlowfishBossAnimationBridge>(boss, "OnEndDying");
            Engine.Run(400);
            Assert.Equal("LevelSelect_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void TheShamanWalksItsClockOfPlacesCastsItsShotsAndItsAreaAndMultiplies()
        {
            int exceptions = Debug.Exceptions.Count;
            var configuration = CharactersConfigurations.GetBossConfiguration<ShamanBossConfiguration>(typeof(ShamanBoss));
            var (ranged, areaChance, most) = (configuration.RangedAttackChance, configuration.AreaAttackChance, configuration.MaxAttacksBeforeMultiply);
            var (turn, quadrants) = (configuration.ChanceToChangeClockMovementWay, configuration.ChanceToMoveNQuadrants);
            BaseBoss boss = LoadBossLevel<ShamanBossfightLevel>("2_6", () => Shaman(LevelScene.MainSpawn + new Vector3(600f, 0f, 0f)));
            Present<ShamanBossAnimationBridge>(boss);
            ShamanBossAI clock = Object.FindObjectOfType<ShamanBossAI>();
            bool OnAPlace(ShamanBoss shaman) => Array.Exists(clock.PlacesPositions, place => (place - shaman.transform.position).magnitude < 0.1f);
            MainCharacter hero = MainCharacter.Instance;
            try {
                // As configured here: shots only, then areas only, and a multiplication after two attacks; each walk one place on,
                // turning back every time (a random walk could leave the hero, shot and knocked back, on a copy's way out to its place).
                (configuration.ChanceToChangeClockMovementWay, configuration.ChanceToMoveNQuadrants) = (1f, new System.Collections.Generic.Dictionary<int, float> { { 1, 1f }, { 2, 0f }, { 3, 0f }, { 4, 0f } });
                configuration.AreaAttackChance = 0f;
                configuration.MaxAttacksBeforeMultiply = 2;
                for (int i = 0; i < 900 && State(boss) != "Attacking"; i++) Engine.Step();
                Assert.Equal(peldador.Skyfish.Constants.SHAMAN_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE, GameCamera.Instance.OrtographicSize);
                Assert.True(OnAPlace((ShamanBoss)boss));
                Event<ShamanBossAnimationBridge>(boss, "OnFireProjectile");
                Assert.NotNull(Object.FindObjectOfType<peldador.Skyfish.Projectiles.ShamanBossProjectile>());
                Event<ShamanBossAnimationBridge>(boss, "OnEndFiringProjectile");
                Event<ShamanBossAnimationBridge>(boss, "OnEndFiringAllProjectiles");
                Assert.Equal("WalkingAround", State(boss));

                // The area appears under the hero, follows the hero and explodes on the hero.
                (configuration.RangedAttackChance, configuration.AreaAttackChance) = (0f, 1f);
                for (int i = 0; i < 900 && State(boss) != "Attacking"; i++) Engine.Step();
                Assert.True(OnAPlace((ShamanBoss)boss));
                int life = hero.CurrentLife;
                Event<ShamanBossAnimationBridge>(boss, "OnStartConjuring");
                ShamanBossAreaAttack area = Object.FindObjectOfType<ShamanBossAreaAttack>();
                Assert.Equal(hero.Position, area.transform.position);
                Walk(1f, 0f, 10);
                Engine.Run(30);
                Assert.Equal(hero.Position, area.transform.position);
                Event<ShamanBossAnimationBridge>(boss, "OnConjurationEffect");
                Engine.Run(2);
                Assert.Equal(life - 1, hero.CurrentLife);
                Event<ShamanBossAnimationBridge>(boss, "OnEndConjuring");

                // It climbs, goes to the centre, multiplies, and the four of them land on the four places.
                for (int i = 0; i < 900 && State(boss) != "Multiplying"; i++) Engine.Step();
                Engine.Run(80);
                Event<ShamanBossAnimationBridge>(boss, "OnEndMultiplying");
                Engine.Run(60);
                ShamanBoss[] shamans = Object.FindObjectsOfType<ShamanBoss>();
                Assert.Equal(4, shamans.Length);
                Assert.Equal(3, Array.FindAll(shamans, shaman => shaman.IsCopy).Length);
                Assert.All(shamans, shaman => Assert.True(OnAPlace(shaman)));
                Assert.Equal(4, new System.Collections.Generic.HashSet<Vector3>(Array.ConvertAll(shamans, shaman => shaman.transform.position)).Count);

                // The level left while an area explodes takes the area's removal with it.
                ShamanBoss caster = null;
                for (int i = 0; i < 900 && (caster = Array.Find(shamans, shaman => State(shaman) == "Attacking")) == null; i++) Engine.Step();
                Event<ShamanBossAnimationBridge>(caster, "OnStartConjuring");
                Event<ShamanBossAnimationBridge>(caster, "OnConjurationEffect");
                LoadingManager.LoadAnotherScene("Empty");
                for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Empty"; i++) Engine.Step();
                Engine.Run(30);
            } finally {
                (configuration.RangedAttackChance, configuration.AreaAttackChance, configuration.MaxAttacksBeforeMultiply) = (ranged, areaChance, most);
                (configuration.ChanceToChangeClockMovementWay, configuration.ChanceToMoveNQuadrants) = (turn, quadrants);
            }
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void TheShamanBeatenWithItsCopiesOutTakesThemAllAwayAndLeavesForTheMap()
        {
            int exceptions = Debug.Exceptions.Count;
            var configuration = CharactersConfigurations.GetBossConfiguration<ShamanBossConfiguration>(typeof(ShamanBoss));
            var (life, most) = (configuration.Life, configuration.MaxAttacksBeforeMultiply);
            // As configured here: one life, and a multiplication as its first action.
            (configuration.Life, configuration.MaxAttacksBeforeMultiply) = (1, 0);
            BaseBoss boss = LoadBossLevel<ShamanBossfightLevel>("2_6", () => Shaman(LevelScene.MainSpawn + new Vector3(600f, 0f, 0f)));
            configuration.Life = life;
            ShamanBoss[] shamans;
            try {
                Present<ShamanBossAnimationBridge>(boss);
                for (int i = 0; i < 900 && State(boss) != "Multiplying"; i++) Engine.Step();
                Engine.Run(80);
                Event<ShamanBossAnimationBridge>(boss, "OnEndMultiplying");
                shamans = Object.FindObjectsOfType<ShamanBoss>();
                Assert.Equal(4, shamans.Length);
                // The four walk the clock, then wait out their attacks' delay; meanwhile a hit, as the hero's slash gives it, ends the original.
                for (int i = 0; i < 900 && Array.TrueForAll(shamans, shaman => State(shaman) != "WalkingAround"); i++) Engine.Step();
                for (int i = 0; i < 900 && Array.Exists(shamans, shaman => State(shaman) == "WalkingAround"); i++) Engine.Step();
                Assert.True(boss.OnCharacterHit(MainCharacter.Instance.transform, null, 1, null, false, null));
            } finally {
                configuration.MaxAttacksBeforeMultiply = most;
            }
            Assert.Equal("Dead", State(boss));
            // The copies vanish and attack no more, past their attacks' delay.
            for (int i = 0; i < 300; i++) {
                Engine.Step();
                Assert.DoesNotContain(shamans, shaman => State(shaman) == "Attacking");
            }
            Event<ShamanBossAnimationBridge>(boss, "OnEndDying");
            MenuTests.RunUntilScene("LevelSelect_2", 600);
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void TheFinalBossRaisesItsSpikesMissesItsPingPongOrbSentBackBySlashesFallsRisesRaisesThemAgainDiesAndLeavesForTheFinalCinematic()
        {
            int exceptions = Debug.Exceptions.Count;
            var configuration = CharactersConfigurations.GetBossConfiguration<SkyfishBossConfiguration>(typeof(SkyfishBoss));
            var pingPong = configuration.GetAttackConfiguration<SkyfishBossConfiguration.PingPongAttack>(SkyfishBossAttackType.PingPong);
            var (chances, life, reflect) = (configuration.AttackChances, configuration.Life, pingPong.StartingChanceToReflect);
            // As configured here: the ping-pong attack only, two lives, and a boss that never bats the orb back.
            (configuration.AttackChances, configuration.Life, pingPong.StartingChanceToReflect) = (new System.Collections.Generic.Dictionary<SkyfishBossAttackType, int> { { SkyfishBossAttackType.PingPong, 1 } }, 2, 0f);
            Vector3 stand = LevelScene.MainSpawn + new Vector3(103f, 0f, 0f);
            BaseBoss boss = LoadBossLevel<SkyfishBossfightLevel>("3_6", () => Skyfish(stand + new Vector3(600f, 0f, 0f), stand));
            (configuration.AttackChances, configuration.Life) = (chances, life);
            MainCharacter hero = MainCharacter.Instance;
            try {
                // Its intro raises the centre spikes under the hero.
                Present<SkyfishBossAnimationBridge>(boss);
                Event<SkyfishBossAnimationBridge>(boss, "OnIntroActivateCentralTrapGroup");
                Engine.Run(60);
                Assert.Equal(3, hero.CurrentLife);
                Engine.Run(100);
                Assert.Equal("Attacking", State(boss));

                // The orb grows at its exit and flies at the hero, who strikes it back: the boss misses it.
                Event<SkyfishBossAnimationBridge>(boss, "OnPingPongProjectileCast");
                Engine.Run(50);
                Walk(1f, 0f, 2);
                Event<SkyfishBossAnimationBridge>(boss, "OnPingPongAttackEnd");
                var orb = Object.FindObjectOfType<peldador.Skyfish.Projectiles.SkyfishBossPingPongProjectile>();
                // The hero swings ahead of the orb by the slash's windup (0.1 s, 70 units at the orb's speed), so that the swing meets it before it reaches the hero.
                for (int i = 0; i < 100 && (orb.transform.position - hero.Position).RemoveY().magnitude > 200f; i++) Engine.Step();
                Pad.SetButton(4, true);
                Engine.Step();
                Pad.SetButton(4, false);
                Engine.Run(12);
                float struck = orb.transform.position.x;
                Engine.Step();
                Assert.True(orb.transform.position.x > struck);
                Engine.Run(30);
                Assert.False(orb.gameObject.activeSelf);
                Assert.Equal(3, hero.CurrentLife);

                // It falls to the ground, where the hero strikes it.
                Event<SkyfishBossAnimationBridge>(boss, "OnPingPongFailStart");
                Event<SkyfishBossAnimationBridge>(boss, "OnPingPongFallStart");
                Engine.Run(30);
                Assert.Equal(configuration.GroundYPosition, boss.transform.Find("EmptyFix").localPosition.y);
                void StrikeUntil(Func<bool> done) {
                    for (int i = 0; i < 100 && hero.Position.x + 60f < boss.CombatColliderContainer.Collider.bounds.min.x; i++) Walk(1f, 0f, 1);
                    for (int i = 0; i < 5 && !done(); i++) {
                        Pad.SetButton(4, true);
                        Engine.Step();
                        Pad.SetButton(4, false);
                        Engine.Run(20);
                    }
                }
                StrikeUntil(() => boss.CurrentLife == 1);
                Assert.Equal(1, boss.CurrentLife);

                // It rises and manages its traps: the centre spikes rise again under the hero, who went back there.
                Event<SkyfishBossAnimationBridge>(boss, "OnPingPongRiseStart");
                Engine.Run(50);
                Assert.Equal(configuration.FlyingYPosition, boss.transform.Find("EmptyFix").localPosition.y);
                Event<SkyfishBossAnimationBridge>(boss, "OnPingPongRiseEnd");
                Assert.Equal("Attacking", State(boss));
                for (int i = 0; i < 100 && hero.Position.x > stand.x; i++) Walk(-1f, 0f, 1);
                Event<SkyfishBossAnimationBridge>(boss, "OnDeactivateTrapGroup");
                Event<SkyfishBossAnimationBridge>(boss, "OnActivateTrapGroup");
                Engine.Run(5);
                Assert.Equal(2, hero.CurrentLife);
                Event<SkyfishBossAnimationBridge>(boss, "OnTrapManagementEnd");
                Assert.Equal("Idle", State(boss));

                // The hero's last strike ends it.
                using (var platform = RecordingPlatform.SignIn()) {
                    StrikeUntil(() => boss.IsDead);
                    Assert.Equal("Dead", State(boss));
                    Assert.Equal(new[] { "Achievement03", "Achievement06" }, platform.Reported);
                }
            } finally {
                pingPong.StartingChanceToReflect = reflect;
            }
            // It rises and flies off; the level goes to the final cinematic.
            Event<SkyfishBossAnimationBridge>(boss, "OnDeathRiseStart");
            Engine.Run(600);
            Assert.Equal("Cinematics", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(CutsceneType.Final, LoadingManager.CustomParameter);
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }

        [Fact]
        public void TheFinalBossPursuesWithItsDeathRayRecoversAndShootsItsBarrelsOrbsAtTheHero()
        {
            int exceptions = Debug.Exceptions.Count;
            var configuration = CharactersConfigurations.GetBossConfiguration<SkyfishBossConfiguration>(typeof(SkyfishBoss));
            var orbs = configuration.GetAttackConfiguration<SkyfishBossConfiguration.ExplosiveOrbAttack>(SkyfishBossAttackType.ExplosiveOrbs);
            var (chances, numberOfOrbs) = (configuration.AttackChances, orbs.NumberOfOrbs);
            // As configured here: the death ray and the barrel's orbs, in the order the boss draws them; two orbs.
            (configuration.AttackChances, orbs.NumberOfOrbs) = (new System.Collections.Generic.Dictionary<SkyfishBossAttackType, int> { { SkyfishBossAttackType.DeathRay, 1 }, { SkyfishBossAttackType.ExplosiveOrbs, 1 } }, 2);
            Vector3 at = LevelScene.MainSpawn + new Vector3(400f, 0f, 400f);
            BaseBoss boss = LoadBossLevel<SkyfishBossfightLevel>("3_6", () => Skyfish(at, LevelScene.MainSpawn + new Vector3(0f, 0f, -400f)));
            configuration.AttackChances = chances;
            MainCharacter hero = MainCharacter.Instance;
            SkyfishDeathRay ray = boss.GetComponentInChildren<SkyfishDeathRay>(true);
            try {
                Present<SkyfishBossAnimationBridge>(boss);
                Engine.Run(155);
                for (int attack = 0; attack < 2; attack++) {
                    int life = hero.CurrentLife;
                    if (State(boss) == "Aggressive") {
                        // The death ray: it pursues the hero on x within its z band, charges, fires down at the hero, then recovers to its place.
                        Engine.Run(150);
                        Assert.InRange(boss.transform.position.x - hero.Position.x, -25f, 25f);
                        Assert.InRange(boss.transform.position.z - hero.Position.z, 0f, 450f);
                        Event<SkyfishBossAnimationBridge>(boss, "OnSuperRayStartupEnd");
                        Engine.Run(110);
                        Assert.Equal("Attacking", State(boss));
                        Assert.True(ray.gameObject.activeSelf);
                        Assert.Equal(life - 1, hero.CurrentLife);
                        Engine.Run(170);
                        Assert.Equal("Recovering", State(boss));
                        Assert.False(ray.gameObject.activeSelf);
                        Event<SkyfishBossAnimationBridge>(boss, "OnSuperRayRecoveryEnd");
                        for (int i = 0; i < 400 && State(boss) == "Recovering"; i++) Engine.Step();
                        Assert.Equal((at.x, at.z), (boss.transform.position.x, boss.transform.position.z));
                    } else {
                        // The barrel's orbs: they spread round it, then each flies to where the hero stands and explodes there.
                        Assert.Equal("Attacking", State(boss));
                        Event<SkyfishBossAnimationBridge>(boss, "OnExplosiveOrbsConjuration");
                        Engine.Run(100);
                        var held = Object.FindObjectsOfType<peldador.Skyfish.Projectiles.SkyfishBossExplosiveProjectile>();
                        Assert.Equal(2, held.Length);
                        Assert.All(held, orb => Assert.Equal(orbs.BarrelRadius, (orb.transform.position - at).RemoveY().magnitude, 1));
                        Engine.Run(150);
                        Assert.Empty(Object.FindObjectsOfType<peldador.Skyfish.Projectiles.SkyfishBossExplosiveProjectile>());
                        Assert.Equal(life - 1, hero.CurrentLife);
                        Event<SkyfishBossAnimationBridge>(boss, "OnExplosiveOrbsAttackEnd");
                    }
                    Assert.Equal("Idle", State(boss));
                    Engine.Run(105);
                }
            } finally {
                orbs.NumberOfOrbs = numberOfOrbs;
            }
            Assert.Equal(exceptions, Debug.Exceptions.Count);
            LevelScene.Leave();
        }
    }
}