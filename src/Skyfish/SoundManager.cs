/*
 * Every public member ends in one of three private paths, each building its instance in Create
 * from "event:/" plus the event name, with the parameter pairs set before start. OneShot starts
 * and releases at once and keeps nothing. Loop keeps its instance in mLoops under the event name,
 * or the name plus an id, until asked to stop. Music keeps the one track in mMusic and, when the
 * same event is asked for again, only updates its parameters. Volumes are cached in nullable
 * fields filled lazily from SaveManager; Initialize empties those caches and mBanks, so later
 * reads and bank requests start over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using peldador.Skyfish.AreaManagement;
using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Static audio service over FMOD Studio. It keeps its own state: the banks asked for (loading
    /// or loaded), the two volumes (saved through SaveManager and set on the music and sound effect
    /// buses that the events play through), the one music track playing and the
    /// looping sounds playing. Every game sound is an FMOD event named after the member that plays
    /// it ("event:/" + the member's name without its "Play" prefix). One-shots are fire and forget,
    /// loops are kept by name until stopped, and music is one track that a new track replaces.
    /// </summary>
    public static class SoundManager
    {
        #region Enums
        /// <summary>The banks, loaded under their names. LoadAllBanks loads them all.</summary>
        public enum eBankIDs
        {
            /// <summary>
            /// Each bank is loaded by its member's name through ToString, so renaming a member
            /// changes the bank file that LoadBank asks for.
            /// </summary>
            SharedGameplay,
            LevelSelect,
            Chapter1,
            Chapter2,
            Chapter3
        }
        #endregion

        #region Constants
        /// <summary>
        /// Create and Music both use this prefix, so the path Music compares against mMusic.path
        /// matches the path the instance was created with.
        /// </summary>
        private const string EVENT_PATH_PREFIX = "event:/";
        /// <summary>
        /// Both the MusicVolume setter and Initialize set this bus, so a track playing when the
        /// volume changes follows it at once.
        /// </summary>
        private const string MUSIC_BUS_PATH = "bus:/Music";
        /// <summary>
        /// Bus of every non-music event, including the one-shots and loops.
        /// </summary>
        private const string SOUND_EFFECT_BUS_PATH = "bus:/SFX";
        #endregion

        #region Private Variables
        /// <summary>
        /// A bank stays here from the moment it is asked for, whether still loading or loaded,
        /// which is what lets LoadBank ignore repeated requests; Initialize unloads and clears it.
        /// </summary>
        private static readonly Dictionary<eBankIDs, Bank> mBanks = new Dictionary<eBankIDs, Bank>();
        /// <summary>
        /// Keyed by event name, or by "name#id" for loops that can play several at once, so one key
        /// stands for one playing instance.
        /// </summary>
        private static readonly Dictionary<string, EventInstance> mLoops = new Dictionary<string, EventInstance>();
        /// <summary>
        /// Null when no track plays: StopAllMusic sets it back to null, and Music and
        /// PlayingEventPaths test for null.
        /// </summary>
        private static EventInstance mMusic;

        /// <summary>Read from SaveManager on first use (null until then, and again after Initialize).</summary>
        private static float? mMusicVolume;
        /// <summary>
        /// Cached like mMusicVolume: null until first read and again after Initialize.
        /// </summary>
        private static float? mSoundEffectVolume;
        #endregion

        #region Volumes
        /// <summary>
        /// 0 (muted) to 1; a value set is clamped to that range, saved and set on its bus, so what
        /// plays through it, and what starts later, takes it.
        /// </summary>
        public static float MusicVolume
        {
            // On the first read the null cache is filled from SaveManager and that value returned;
            // later reads return the cache without touching the save.
            get { return mMusicVolume ?? (mMusicVolume = SaveManager.GetMusicVolume()).Value; }
            // The value is clamped before it is stored, saved and pushed to the bus: 1.5 becomes 1
            // and -0.2 becomes 0, so the save never holds an out-of-range volume.
            set { mMusicVolume = Mathf.Clamp01(value); SaveManager.SetMusicVolume(mMusicVolume.Value); StudioSystem.getBus(MUSIC_BUS_PATH).setVolume(mMusicVolume.Value); }
        }

        /// <summary>
        /// Same lazy read, clamp, save and bus update as MusicVolume, on the sound effect bus.
        /// </summary>
        public static float SoundEffectVolume
        {
            // First read loads from SaveManager; later reads use the cache.
            get { return mSoundEffectVolume ?? (mSoundEffectVolume = SaveManager.GetSoundEffectVolume()).Value; }
            // Order matters only in that the clamped value is the one saved and the one set on the
            // bus.
            set { mSoundEffectVolume = Mathf.Clamp01(value); SaveManager.SetSoundEffectVolume(mSoundEffectVolume.Value); StudioSystem.getBus(SOUND_EFFECT_BUS_PATH).setVolume(mSoundEffectVolume.Value); }
        }
        #endregion

        #region Service
        /// <summary>
        /// Starts the service from scratch: whatever a previous start left (music, loops, banks) is
        /// stopped and released, and the volumes are read again from the save and set on their buses.
        /// </summary>
        public static void Initialize()
        {
            // Stopped immediately rather than faded, because the instance is released and
            // forgotten here.
            StopAllMusic(STOP_MODE.IMMEDIATE);
            // Loops go the same way, immediately, and mLoops is emptied.
            StopAllLoopingSounds();
            // Every bank asked for before is unloaded, whatever its loading state.
            foreach (Bank bank in mBanks.Values)
            {
                bank.unload();
            }
            // With the dictionary empty, LoadBank will request each bank again.
            mBanks.Clear();
            // Nulling the caches makes the next reads go back to SaveManager.
            mMusicVolume = null;
            mSoundEffectVolume = null;
            // Reading the properties here refills the caches from the save and pushes them to the
            // buses without saving them again, as the setters would.
            StudioSystem.getBus(MUSIC_BUS_PATH).setVolume(MusicVolume);
            StudioSystem.getBus(SOUND_EFFECT_BUS_PATH).setVolume(SoundEffectVolume);
        }

        /// <summary>
        /// Starts loading a bank asynchronously; asking again for a bank already asked for does
        /// nothing. The bank is loaded from the frame after the one it was asked for.
        /// </summary>
        public static void LoadBank(eBankIDs bank)
        {
            // The key alone decides: a bank still loading counts as asked for, so a second call
            // does not start a second load.
            if (!mBanks.ContainsKey(bank))
            {
                // The handle is stored at once, while loading goes on; for example
                // eBankIDs.Chapter1 loads the bank named "Chapter1".
                mBanks[bank] = StudioSystem.loadBank(bank.ToString());
            }
        }

        public static void LoadAllBanks()
        {
            // Every member of the enum is requested; banks already asked for are skipped by
            // LoadBank's guard.
            foreach (eBankIDs bank in Enum.GetValues(typeof(eBankIDs)))
            {
                LoadBank(bank);
            }
        }

        /// <summary>True while a bank asked for is still loading; loading screens wait on it.</summary>
        public static bool IsThereAnyLoadingPending()
        {
            // False when no bank was asked for; a bank in any state other than LOADING, loaded or
            // failed, no longer holds the wait.
            return mBanks.Values.Any(bank => bank.getLoadingState() == LOADING_STATE.LOADING);
        }

        /// <summary>The paths of the music track and the looping sounds playing now.</summary>
        public static IEnumerable<string> PlayingEventPaths
        {
            get
            {
                // mMusic is appended even when null, so the filter drops nulls and stopped
                // instances; ToArray takes a copy, so a caller enumerating it is not affected by
                // loops starting or stopping meanwhile.
                return mLoops.Values.Concat(new[] { mMusic })
                    .Where(instance => instance != null && instance.getPlaybackState() == PLAYBACK_STATE.PLAYING)
                    .Select(instance => instance.path).ToArray();
            }
        }

        /// <summary>
        /// Does nothing when no track plays.
        /// </summary>
        public static void StopAllMusic(STOP_MODE stopMode)
        {
            if (mMusic != null)
            {
                // Released right after stop, so the instance is freed once it has stopped, after
                // any fadeout the stop mode allows.
                mMusic.stop(stopMode);
                mMusic.release();
                // Cleared so the next Music call creates a new track instead of updating this one.
                mMusic = null;
            }
        }

        /// <summary>
        /// Stops every loop at once, with no fadeout.
        /// </summary>
        public static void StopAllLoopingSounds()
        {
            foreach (EventInstance loop in mLoops.Values)
            {
                // Each instance is released after its stop, so its handle must not be used again.
                loop.stop(STOP_MODE.IMMEDIATE);
                loop.release();
            }
            // Cleared after the foreach, since removing entries while iterating the dictionary
            // would throw.
            mLoops.Clear();
        }
        #endregion

        #region Music
        /// <summary>
        /// Calling this again while LevelBGM plays keeps the track and only sets LevelId: level 2
        /// then level 3 sets LevelId to 3 without restarting.
        /// </summary>
        public static void PlayLevelBGM(int levelId) => Music("LevelBGM", ("LevelId", levelId));
        /// <summary>
        /// Any other track playing, such as LevelBGM, fades out while this one starts.
        /// </summary>
        public static void PlayBossBGM() => Music("BossBGM");
        /// <summary>
        /// Has no parameters, so asking for it again while it plays changes nothing.
        /// </summary>
        public static void PlayAmbient() => Music("Ambient");
        #endregion

        #region Loops
        /// <summary>
        /// The same call starts (true) or stops (false) the hook loop, playing in 2D.
        /// </summary>
        public static void PlayHookLoop(bool play) => Loop("HookLoop", play);
        /// <summary>
        /// A 2D loop; calling it again while it plays does nothing.
        /// </summary>
        public static void PlayPetLoop() => Loop("PetLoop", true);
        public static void StopPetLoop() => Loop("PetLoop", false);
        /// <summary>
        /// Calling this while the loop plays leaves it running without a restart.
        /// </summary>
        public static void PlayTimedSwitchLoop() => Loop("TimedSwitchLoop", true);
        public static void StopTimedSwitchLoop() => Loop("TimedSwitchLoop", false);
        /// <summary>
        /// The position goes to the loop's 3D attributes whether the loop is new or already
        /// playing.
        /// </summary>
        public static void BlwIdle(Vector3 position) => Loop("BlwIdle", true, position);
        /// <summary>
        /// Stopping passes no position; the loop fades out and its key is freed.
        /// </summary>
        public static void BlwIdleStop() => Loop("BlwIdle", false);
        /// <summary>
        /// A second call while it plays only moves it.
        /// </summary>
        public static void BlwAttack03Run(Vector3 position) => Loop("BlwAttack03Run", true, position);
        public static void BlwAttack03RunStop() => Loop("BlwAttack03Run", false);
        /// <summary>
        /// Shares the key "ShmMoveLoop" with ShmUpdateMovePosition, which moves the same instance.
        /// </summary>
        public static void ShmMoveLoopPlay(Vector3 position) => Loop("ShmMoveLoop", true, position);
        public static void ShmMoveLoopStop() => Loop("ShmMoveLoop", false);
        /// <summary>Moves the shaman's move loop, if it is playing.</summary>
        public static void ShmUpdateMovePosition(Vector3 position) => Loop("ShmMoveLoop", null, position);
        /// <summary>
        /// A separate key from the move loop, so both can play together.
        /// </summary>
        public static void ShmSfxLoopPlay(Vector3 position) => Loop("ShmSfxLoop", true, position);
        public static void ShmSfxLoopStop() => Loop("ShmSfxLoop", false);
        /// <summary>One loop per moving block, told apart by the block's id.</summary>
        public static void MovingBlockLoopPlay(int id, Vector3 position) => Loop("MovingBlockLoop", true, position, id);
        /// <summary>
        /// Only the block with this id stops: id 4 removes "MovingBlockLoop#4" and leaves other
        /// blocks' loops playing.
        /// </summary>
        public static void MovingBlockLoopStop(int id) => Loop("MovingBlockLoop", false, null, id);
        /// <summary>
        /// Does nothing for an id whose loop is not playing, since no instance is created when play
        /// is null.
        /// </summary>
        public static void MovingBlockUpdatePosition(int id, Vector3 position) => Loop("MovingBlockLoop", null, position, id);
        #endregion

        #region Main Character
        /// <summary>
        /// Main character one-shots without a position play in 2D.
        /// </summary>
        public static void PlayAttackHit() => OneShot("AttackHit");
        public static void PlayAttackShout() => OneShot("AttackShout");
        public static void PlayAttackSwing() => OneShot("AttackSwing");
        public static void PlayCharacterDamageTakenShout() => OneShot("CharacterDamageTakenShout");
        /// <summary>
        /// These two carry a position and so play in 3D, unlike the rest of this group.
        /// </summary>
        public static void PlayCharacterDeath(Vector3 position) => OneShot("CharacterDeath", position);
        public static void PlayCharacterLevelEndCelebration(Vector3 position) => OneShot("CharacterLevelEndCelebration", position);
        /// <summary>
        /// Position is passed as null so the parameters can follow; the ground type goes as its int
        /// value and the poisoned flag as 1 or 0, since FMOD parameters are floats.
        /// </summary>
        public static void PlayGroundWalk(GroundType groundType, bool poisonedInCampaign3) =>
            OneShot("GroundWalk", null, ("GroundType", (int)groundType), ("Poisoned", poisonedInCampaign3 ? 1 : 0));
        /// <summary>
        /// Heart and hook sounds play in 2D, with no position.
        /// </summary>
        public static void PlayHeartCollected() => OneShot("HeartCollected");
        public static void PlayHookBlock() => OneShot("HookBlock");
        public static void PlayHookConnect() => OneShot("HookConnect");
        public static void PlayHookPull() => OneShot("HookPull");
        public static void PlayHookPullShout() => OneShot("HookPullShout");
        #endregion

        #region Interface
        /// <summary>
        /// Interface sounds carry no position, so they play in 2D.
        /// </summary>
        public static void PlayGenericButtonDown() => OneShot("GenericButtonDown");
        public static void PlayGenericButtonUp() => OneShot("GenericButtonUp");
        public static void PlaySettingsOpen() => OneShot("SettingsOpen");
        public static void PlaySettingsClose() => OneShot("SettingsClose");
        public static void PlayHookSelected() => OneShot("HookSelected");
        public static void PlayHookSelectionWindowOpened() => OneShot("HookSelectionWindowOpened");
        public static void PlayHookSelectionWindowClosed() => OneShot("HookSelectionWindowClosed");
        public static void PlayOutfitSelected() => OneShot("OutfitSelected");
        public static void PlayOutfitSelectionWindowOpened() => OneShot("OutfitSelectionWindowOpened");
        public static void PlayOutfitSelectionWindowClosed() => OneShot("OutfitSelectionWindowClosed");
        public static void PlayRodSelected() => OneShot("RodSelected");
        public static void PlayRodSelectionWindowOpened() => OneShot("RodSelectionWindowOpened");
        public static void PlayRodSelectionWindowClosed() => OneShot("RodSelectionWindowClosed");
        /// <summary>
        /// Open, close and text-begin are separate one-shots; nothing here stops one when another
        /// starts.
        /// </summary>
        public static void PlayWhaleSpeechOpen() => OneShot("WhaleSpeechOpen");
        public static void PlayWhaleSpeechClose() => OneShot("WhaleSpeechClose");
        public static void PlayWhaleSpeechTextBegin() => OneShot("WhaleSpeechTextBegin");
        public static void PlayLevelEndJingle() => OneShot("LevelEndJingle");
        public static void PlayLevelEndWhiteFadeIn() => OneShot("LevelEndWhiteFadeIn");
        public static void PlayLevelEndWhiteFadeOut() => OneShot("LevelEndWhiteFadeOut");
        #endregion

        #region Level Select
        /// <summary>
        /// Level select sounds also play in 2D.
        /// </summary>
        public static void PlayLevelSelectLevelSelected() => OneShot("LevelSelectLevelSelected");
        public static void PlayLevelSelectMiniTotemBroken() => OneShot("LevelSelectMiniTotemBroken");
        public static void PlayLevelSelectNextLevelAppear() => OneShot("LevelSelectNextLevelAppear");
        public static void PlayLevelSelectPathDotAppear() => OneShot("LevelSelectPathDotAppear");
        public static void PlayLevelSelectWhaleMoveStarted() => OneShot("LevelSelectWhaleMoveStarted");
        public static void PlayLevelSelectWhaleMoveEnded() => OneShot("LevelSelectWhaleMoveEnded");
        #endregion

        #region Objects
        /// <summary>
        /// Object sounds mostly play at the object's position in 3D.
        /// </summary>
        public static void PlayButtonDown(Vector3 position) => OneShot("ButtonDown", position);
        public static void PlayButtonUp(Vector3 position) => OneShot("ButtonUp", position);
        public static void PlayColoredSwitchPressed(Vector3 position) => OneShot("ColoredSwitchPressed", position);
        public static void PlayTimedSwitchPressed(Vector3 position) => OneShot("TimedSwitchPressed", position);
        /// <summary>
        /// Unlike the other switch sounds, this one has no position and plays in 2D.
        /// </summary>
        public static void PlayDoubleTimeSwitch() => OneShot("DoubleTimeSwitch");
        public static void PlayChestHit(Vector3 position) => OneShot("ChestHit", position);
        public static void PlayChestGlow(Vector3 position) => OneShot("ChestGlow", position);
        public static void PlayChestDestroyed(Vector3 position) => OneShot("ChestDestroyed", position);
        public static void PlayTotemHit(Vector3 position) => OneShot("TotemHit", position);
        public static void PlayTotemDestroyed(Vector3 position) => OneShot("TotemDestroyed", position);
        public static void PlayStoneHit(Vector3 position) => OneShot("StoneHit", position);
        /// <summary>
        /// Pet sounds play in 2D, while the pet loop is a separate keyed loop.
        /// </summary>
        public static void PlayPetFound() => OneShot("PetFound");
        public static void PlayPetCompleted() => OneShot("PetCompleted");
        #endregion

        #region Traps
        /// <summary>
        /// Trap sounds play at the trap's position.
        /// </summary>
        public static void PlayFireballTurretShot(Vector3 position) => OneShot("FireballTurretShot", position);
        public static void PlaySpikeTurretShot(Vector3 position) => OneShot("SpikeTurretShot", position);
        public static void PlaySpikeShotHit(Vector3 position) => OneShot("SpikeShotHit", position);
        public static void PlaySpikesUp(Vector3 position) => OneShot("SpikesUp", position);
        public static void PlaySpikesDown(Vector3 position) => OneShot("SpikesDown", position);
        #endregion

        #region Enemies
        /// <summary>
        /// Enemy sounds play in 3D at the position given.
        /// </summary>
        public static void PlayEnemyGenericDeath(Vector3 position) => OneShot("EnemyGenericDeath", position);

        /// <summary>
        /// The aggro state goes in one event as Aggressive, 1 or 0, instead of two events.
        /// </summary>
        public static void PlayArmoredFishAggroChanged(Vector3 position, bool aggressive) => OneShot("ArmoredFishAggroChanged", position, ("Aggressive", aggressive ? 1 : 0));
        public static void PlayArmoredFishAttackShout(Vector3 position) => OneShot("ArmoredFishAttackShout", position);
        public static void PlayArmoredFishAttackSwing(Vector3 position) => OneShot("ArmoredFishAttackSwing", position);
        public static void PlayArmoredFishAttackHit(Vector3 position) => OneShot("ArmoredFishAttackHit", position);
        public static void PlayArmoredFishDamageTaken(Vector3 position) => OneShot("ArmoredFishDamageTaken", position);
        public static void PlayArmoredFishPull(Vector3 position) => OneShot("ArmoredFishPull", position);
        public static void PlayArmoredFishDeath(Vector3 position) => OneShot("ArmoredFishDeath", position);
        public static void PlayArmoredFishWalk(Vector3 position) => OneShot("ArmoredFishWalk", position);

        /// <summary>
        /// Same Aggressive parameter scheme as the armored fish.
        /// </summary>
        public static void PlayPiranhaFishAggroChanged(Vector3 position, bool aggressive) => OneShot("PiranhaFishAggroChanged", position, ("Aggressive", aggressive ? 1 : 0));
        public static void PlayPiranhaFishAttackShout(Vector3 position) => OneShot("PiranhaFishAttackShout", position);
        public static void PlayPiranhaFishAttackSwing(Vector3 position) => OneShot("PiranhaFishAttackSwing", position);
        public static void PlayPiranhaFishAttackHit(Vector3 position) => OneShot("PiranhaFishAttackHit", position);
        public static void PlayPiranhaFishDamageTaken(Vector3 position) => OneShot("PiranhaFishDamageTaken", position);
        public static void PlayPiranhaFishPull(Vector3 position) => OneShot("PiranhaFishPull", position);
        public static void PlayPiranhaFishDeath(Vector3 position) => OneShot("PiranhaFishDeath", position);

        /// <summary>
        /// Same Aggressive parameter scheme.
        /// </summary>
        public static void PlayZombieFishAggroChanged(Vector3 position, bool aggressive) => OneShot("ZombieFishAggroChanged", position, ("Aggressive", aggressive ? 1 : 0));
        public static void PlayZombieFishAttackShout(Vector3 position) => OneShot("ZombieFishAttackShout", position);
        public static void PlayZombieFishAttackSwing(Vector3 position) => OneShot("ZombieFishAttackSwing", position);
        public static void PlayZombieFishAttackHit(Vector3 position) => OneShot("ZombieFishAttackHit", position);
        public static void PlayZombieFishDamageTaken(Vector3 position) => OneShot("ZombieFishDamageTaken", position);
        public static void PlayZombieFishPull(Vector3 position) => OneShot("ZombieFishPull", position);
        public static void PlayZombieFishDeath(Vector3 position) => OneShot("ZombieFishDeath", position);

        /// <summary>
        /// The blowfish has a separate aggro-on event with no parameter.
        /// </summary>
        public static void PlayBlowfishAggroOn(Vector3 position) => OneShot("BlowfishAggroOn", position);
        /// <summary>
        /// One event for both ways, told apart by Inflate, 1 or 0.
        /// </summary>
        public static void PlayBlowfishDimensionChange(Vector3 position, bool inflate) => OneShot("BlowfishDimensionChange", position, ("Inflate", inflate ? 1 : 0));
        public static void PlayBlowfishDeflect(Vector3 position) => OneShot("BlowfishDeflect", position);
        public static void PlayBlowfishDamageTaken(Vector3 position) => OneShot("BlowfishDamageTaken", position);
        public static void PlayBlowfishPull(Vector3 position) => OneShot("BlowfishPull", position);
        public static void PlayBlowfishDeath(Vector3 position) => OneShot("BlowfishDeath", position);

        /// <summary>
        /// Same Aggressive parameter scheme.
        /// </summary>
        public static void PlayJellyAggroChanged(Vector3 position, bool aggressive) => OneShot("JellyAggroChanged", position, ("Aggressive", aggressive ? 1 : 0));
        public static void PlayJellyWalk(Vector3 position) => OneShot("JellyWalk", position);
        public static void PlayJellyPreAttack(Vector3 position) => OneShot("JellyPreAttack", position);
        public static void PlayJellyAttack(Vector3 position) => OneShot("JellyAttack", position);
        public static void PlayJellyDmgTakenShout(Vector3 position) => OneShot("JellyDmgTakenShout", position);
        public static void PlayJellySelfPull(Vector3 position) => OneShot("JellySelfPull", position);
        public static void PlayJellyDeath(Vector3 position) => OneShot("JellyDeath", position);

        /// <summary>
        /// Slime events take no parameters.
        /// </summary>
        public static void PlaySlimeWalk(Vector3 position) => OneShot("SlimeWalk", position);
        public static void PlaySlimePreAttack(Vector3 position) => OneShot("SlimePreAttack", position);
        public static void PlaySlimeAttack(Vector3 position) => OneShot("SlimeAttack", position);
        public static void PlaySlimeHit(Vector3 position) => OneShot("SlimeHit", position);
        public static void PlaySlimeDamageTaken(Vector3 position) => OneShot("SlimeDamageTaken", position);
        public static void PlaySlimeDivide(Vector3 position) => OneShot("SlimeDivide", position);
        public static void PlaySlimeSelfPull(Vector3 position) => OneShot("SlimeSelfPull", position);
        public static void PlaySlimeDeath(Vector3 position) => OneShot("SlimeDeath", position);

        /// <summary>
        /// Ranged enemy events take no parameters.
        /// </summary>
        public static void PlayRangedShot(Vector3 position) => OneShot("RangedShot", position);
        public static void PlayRangedDamageTaken(Vector3 position) => OneShot("RangedDamageTaken", position);
        public static void PlayRangedSelfPull(Vector3 position) => OneShot("RangedSelfPull", position);
        public static void PlayRangedDeath(Vector3 position) => OneShot("RangedDeath", position);

        /// <summary>
        /// Shield on and off are two events, not one with a parameter.
        /// </summary>
        public static void PlayRangedShieldAggroOn(Vector3 position) => OneShot("RangedShieldAggroOn", position);
        public static void PlayRangedShieldShieldOn(Vector3 position) => OneShot("RangedShieldShieldOn", position);
        public static void PlayRangedShieldShieldOff(Vector3 position) => OneShot("RangedShieldShieldOff", position);
        public static void PlayRangedShieldShoot(Vector3 position) => OneShot("RangedShieldShoot", position);
        public static void PlayRangedShieldDamageTaken(Vector3 position) => OneShot("RangedShieldDamageTaken", position);
        public static void PlayRangedShieldSelfPull(Vector3 position) => OneShot("RangedShieldSelfPull", position);
        public static void PlayRangedShieldDeath(Vector3 position) => OneShot("RangedShieldDeath", position);
        #endregion

        #region Blowfish Boss
        /// <summary>
        /// Blowfish boss one-shots play at the position given; its idle and attack 3 run are loops
        /// in the Loops group.
        /// </summary>
        public static void BlwIntro01(Vector3 position) => OneShot("BlwIntro01", position);
        public static void BlwIntro02(Vector3 position) => OneShot("BlwIntro02", position);
        public static void BlwWalk(Vector3 position) => OneShot("BlwWalk", position);
        public static void BlwAttack01(Vector3 position) => OneShot("BlwAttack01", position);
        public static void BlwAttack02Pre(Vector3 position) => OneShot("BlwAttack02Pre", position);
        public static void BlwAttack02Charge(Vector3 position) => OneShot("BlwAttack02Charge", position);
        public static void BlwAttack02Jump(Vector3 position) => OneShot("BlwAttack02Jump", position);
        public static void BlwAttack02Strike(Vector3 position) => OneShot("BlwAttack02Strike", position);
        public static void BlwAttack03Charge(Vector3 position) => OneShot("BlwAttack03Charge", position);
        /// <summary>
        /// Ends the charge sound by sound only; the BlwAttack03Run loop has its own stop.
        /// </summary>
        public static void BlwAttack03End(Vector3 position) => OneShot("BlwAttack03End", position);
        public static void BlwAttack05(Vector3 position) => OneShot("BlwAttack05", position);
        public static void BlwDamage(Vector3 position) => OneShot("BlwDamage", position);
        public static void BlwDying(Vector3 position) => OneShot("BlwDying", position);
        #endregion

        #region Shaman Boss
        /// <summary>
        /// Shaman boss one-shots; its move and effect sounds are loops.
        /// </summary>
        public static void ShmIntro(Vector3 position) => OneShot("ShmIntro", position);
        public static void ShmIdle(Vector3 position) => OneShot("ShmIdle", position);
        public static void ShmMoveEnd(Vector3 position) => OneShot("ShmMoveEnd", position);
        public static void ShmConjuration(Vector3 position) => OneShot("ShmConjuration", position);
        public static void ShmRanged1(Vector3 position) => OneShot("ShmRanged1", position);
        public static void ShmRanged2(Vector3 position) => OneShot("ShmRanged2", position);
        public static void ShmRanged3(Vector3 position) => OneShot("ShmRanged3", position);
        public static void ShmMultiply(Vector3 position) => OneShot("ShmMultiply", position);
        /// <summary>
        /// The event name is built from this string, so it must match the event's name in FMOD
        /// exactly as spelled.
        /// </summary>
        public static void ShmDisapear(Vector3 position) => OneShot("ShmDisapear", position);
        public static void ShmOnHitTook(Vector3 position) => OneShot("ShmOnHitTook", position);
        public static void ShmDying(Vector3 position) => OneShot("ShmDying", position);
        #endregion

        #region Skyfish Boss
        /// <summary>
        /// Skyfish boss sounds play in 2D, except the wing flap.
        /// </summary>
        public static void SkyIntro01() => OneShot("SkyIntro01");
        public static void SkyIdle() => OneShot("SkyIdle");
        /// <summary>
        /// The only Skyfish boss sound with a position.
        /// </summary>
        public static void SkyWingFlap(Vector3 position) => OneShot("SkyWingFlap", position);
        public static void SkyDamageTaken() => OneShot("SkyDamageTaken");
        public static void SkyDeath() => OneShot("SkyDeath");
        public static void SkySpikeChange() => OneShot("SkySpikeChange");
        public static void SkyShotCast() => OneShot("SkyShotCast");
        public static void SkyShotFire() => OneShot("SkyShotFire");
        public static void SkyShotImpact() => OneShot("SkyShotImpact");
        public static void SkyRayCharge() => OneShot("SkyRayCharge");
        public static void SkyRayFire() => OneShot("SkyRayFire");
        /// <summary>
        /// The ping-pong sounds are separate one-shots; nothing here ties them to the orb's state.
        /// </summary>
        public static void SkyPongCast() => OneShot("SkyPongCast");
        public static void SkyPongBallHit() => OneShot("SkyPongBallHit");
        public static void SkyPongReflected() => OneShot("SkyPongReflected");
        public static void SkyPongDamageEnergy() => OneShot("SkyPongDamageEnergy");
        public static void SkyPongDamagePlayerLaugh() => OneShot("SkyPongDamagePlayerLaugh");
        public static void SkyPongDmgTaken() => OneShot("SkyPongDmgTaken");
        public static void SkyPongBossStunned() => OneShot("SkyPongBossStunned");
        public static void SkyPongBossFall() => OneShot("SkyPongBossFall");
        public static void SkyPongRise() => OneShot("SkyPongRise");
        #endregion

        #region Private Methods
        /// <summary>
        /// Plays an event once and releases it, so it frees itself when it ends. With no position
        /// it plays in 2D.
        /// </summary>
        private static void OneShot(string name, Vector3? position = null, params (string name, float value)[] parameters)
        {
            // Parameters are set in Create before start, so the event starts with them.
            EventInstance instance = Create(name, parameters);
            // Without a position the event keeps whatever default 3D attributes it was created
            // with.
            if (position.HasValue)
            {
                instance.set3DAttributes(position.Value);
            }
            // Started before release so the event plays to its end.
            instance.start();
            // Released at once, so the instance is freed when it stops and no handle is kept; a
            // one-shot cannot be stopped later.
            instance.release();
        }

        /// <summary>
        /// Starts (true) or stops (false) the looping event of that name (and id, where several play
        /// at once); null only moves it. Starting a loop already playing moves it and does not
        /// restart it.
        /// </summary>
        private static void Loop(string name, bool? play, Vector3? position = null, int? id = null)
        {
            // For example, id 4 gives the key "MovingBlockLoop#4"; without an id the key is the
            // bare name.
            string key = id == null ? name : name + "#" + id;
            // When the key is absent, loop is left null, the default for the instance.
            mLoops.TryGetValue(key, out EventInstance loop);
            // A loop already under this key is not created or restarted again.
            if (play == true && loop == null)
            {
                // The instance is stored before it starts, so later calls with the same key find
                // it.
                mLoops[key] = loop = Create(name);
                loop.start();
            }
            // Applies to a loop just created and to one already playing; with play null this move
            // is the only step taken.
            if (loop != null && position.HasValue)
            {
                loop.set3DAttributes(position.Value);
            }
            // Stopping a key not playing does nothing.
            if (play == false && loop != null)
            {
                // Allowed to fade out; the release frees it after the fade.
                loop.stop(STOP_MODE.ALLOWFADEOUT);
                loop.release();
                // Removed so the next start creates a fresh instance.
                mLoops.Remove(key);
            }
        }

        /// <summary>
        /// Makes the event of that name the music track: the track playing is kept (with the new
        /// parameters) if it is the same event, and replaced otherwise.
        /// </summary>
        private static void Music(string name, params (string name, float value)[] parameters)
        {
            // The same event is recognized by its full path: after PlayLevelBGM(1),
            // PlayLevelBGM(2) finds "event:/LevelBGM" and takes this branch.
            if (mMusic != null && mMusic.path == EVENT_PATH_PREFIX + name)
            {
                // Only the parameters passed are set; with none, as in PlayBossBGM, the track is
                // left as it is.
                Array.ForEach(parameters, parameter => mMusic.setParameterValue(parameter.name, parameter.value));
                return;
            }
            // A different event: the old track fades out and is released while the new one starts.
            StopAllMusic(STOP_MODE.ALLOWFADEOUT);
            // The new instance gets its parameters before start.
            mMusic = Create(name, parameters);
            mMusic.start();
        }

        private static EventInstance Create(string name, params (string name, float value)[] parameters)
        {
            // Every event in the service is created from the prefix plus the bare name.
            EventInstance instance = StudioSystem.createInstance(EVENT_PATH_PREFIX + name);
            // Parameters are set before the caller starts the instance.
            Array.ForEach(parameters, parameter => instance.setParameterValue(parameter.name, parameter.value));
            return instance;
        }
        #endregion
    }
}
