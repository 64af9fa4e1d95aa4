/*
 * A breakable chest that grants one skin. On Awake it reads the skin from inspector fields and
 * checks the save data. It then shows the skin's sprite and plays either the closed or the opened
 * animation. Slash hits take damage off the chest's life. When the life runs out, the chest runs
 * the stored unlock action, hides the on-screen controls, plays a sound and a particle, and raises
 * ChestOpened. Animation events relayed from a child schedule the item-unlocked view. Closing that
 * view restores the controls and leaves the chest in its opened pose. The pending schedule follows
 * the pause state and is stopped on destroy.
 */
using peldador.Skyfish.Effects;
using peldador.Skyfish.Inventory;
using peldador.Skyfish.Inventory.Skins;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using System;
using UnityEngine;

namespace peldador.Skyfish.Objects
{
	[DisallowMultipleComponent, RequireComponent(typeof(HitTintApply))]
	[RequireComponent(typeof(SlashReceiver))]
	[RequireComponent(typeof(PausableBehaviour))]
	public class Chest : MonoBehaviour
	{
		private enum Animations
		{
			OpenedChest,
			OpeningChest,
			LoopOpenedChest,
			ClosedChest,
			Damage
		}
		public delegate void ChestOpenedDelegate (Chest chest);
		
		private const int CHEST_LIFE = 3;
		private const float TIME_TO_SHOW_ITEM_UNLOCKED_VIEW = 1f;

		public event ChestOpenedDelegate ChestOpened;

		[Header("Deixar em Default se não for o item a ser desbloqueado!"),
		SerializeField] private MainCharacterSkins _mainCharacterSkin;
		[Header("Deixar em Default se não for o item a ser desbloqueado!"),
		SerializeField] private FishingRodSkins _fishingRodSkin;
		[Header("Deixar em Default se não for o item a ser desbloqueado!"),
		SerializeField] private HookSkins _hookSkin;
        
		[SerializeField] private SpriteRenderer _itemSpriteRenderer;
		[SerializeField] private Transform _chestOpeningExit;

		private HitTintApply mHitTintApplier;
		private Animator mAnimator;
		/// <summary>
		/// Holds a boxed value of one of the three skin enums, or null, as returned by
		/// GetItemToUnlock.
		/// </summary>
		private object mItemToUnlock;
		private bool mIsUnlocked;
		private int mCurrentLife;
		/// <summary>
		/// A closure built in Fill around the chosen skin value, so the hit handler can unlock the
		/// skin without knowing its type.
		/// </summary>
		private Action mUnlockAction;
		private SchedulePayload mShowItemUnlockedViewSchedule;

		private void Awake ()
		{
			var pausableBehaviour = GetComponent<PausableBehaviour > ();
			pausableBehaviour.PauseStateChanged += OnPauseStateChanged;
			var slashReceiver = GetComponent<SlashReceiver> ();
			slashReceiver.ReceiveWithOnCollisionEnter += OnReceiveWithOnCollisionEnter;
			mHitTintApplier = GetComponent<HitTintApply> ();
			mAnimator = GetComponentInChildren<Animator> ();
			mItemToUnlock = GetItemToUnlock ();
			mCurrentLife = CHEST_LIFE;
			Fill ();
		}

		private void Fill ()
		{
			mIsUnlocked = false;
			BaseSkin skin = null;
			// The runtime type of the boxed enum selects which save check, sprite lookup and
			// unlock call are used.
			if (mItemToUnlock is MainCharacterSkins) {
				var characterSkin = (MainCharacterSkins)mItemToUnlock;
				mIsUnlocked = SaveManager.IsMainCharacterSkinUnlocked (characterSkin);
				skin = SkinRetriever.GetMainCharacterSkin (characterSkin);
				mUnlockAction = delegate {
					ItemUnlockCentral.UnlockMainCharacterSkin (characterSkin);
				};
			} else if (mItemToUnlock is FishingRodSkins) {
				var fishingRodSkin = (FishingRodSkins)mItemToUnlock;
				mIsUnlocked = SaveManager.IsFishingRodSkinUnlocked (fishingRodSkin);
				skin = SkinRetriever.GetFishingRodSkin (fishingRodSkin);
				mUnlockAction = delegate {
					ItemUnlockCentral.UnlockFishingRodSkin (fishingRodSkin);
				};
			} else if (mItemToUnlock is HookSkins) {
				var hookSkin = (HookSkins)mItemToUnlock;
				mIsUnlocked = SaveManager.IsHookSkinUnlocked (hookSkin);
				skin = SkinRetriever.GetHookSkin (hookSkin);
				mUnlockAction = delegate {
					ItemUnlockCentral.UnlockHookSkin (hookSkin);
				};
			}
			_itemSpriteRenderer.sprite = skin.ChestSprite;
			mAnimator.Play ((!mIsUnlocked ? Animations.ClosedChest : Animations.OpenedChest).ToString ());
			if (mIsUnlocked) {
				GetComponent<TinyFishHighlightable_Chest> ().OnChestIsAlreadyUnlocked ();
			}
		}

		/// <summary>
		/// The first non-Default field wins, in the order character skin, fishing rod, hook. For
		/// example, if both the character and hook fields are set, the hook is ignored.
		/// </summary>
		private object GetItemToUnlock ()
		{
			if (_mainCharacterSkin != MainCharacterSkins.Default) {
				return _mainCharacterSkin;
			}
			if (_fishingRodSkin != FishingRodSkins.Default) {
				return _fishingRodSkin;
			}
			if (_hookSkin != HookSkins.Default) {
				return _hookSkin;
			}
			return null;
		}

		private void OnReceiveWithOnCollisionEnter (Collision collision, int damage)
		{
			// Hits are ignored once the chest is open, including a chest that the save data
			// already marks as unlocked.
			if (!mIsUnlocked) {
				mCurrentLife -= damage;
				// With integer life this amounts to life <= 0. Starting at 3, hits of 1 open the
				// chest on the third hit. Hits of 2 open it on the second hit (3 → 1 → -1).
				if (mCurrentLife <= Mathf.Epsilon) {
					mIsUnlocked = true;
					mAnimator.Play (Animations.OpeningChest.ToString ());
					mUnlockAction ();
					OnScreenController.Hide ();
					SoundManager.PlayChestDestroyed (transform.position);
					var particle = ParticleRetriever.GetParticle (ParticleAlias.ChestOpening);
					particle.transform.position = _chestOpeningExit.position;
					particle.Restart ();
					if (ChestOpened != null) {
						ChestOpened (this);
					}
				} else {
					// Passing layer 0 and time 0 restarts the damage clip even if it is already
					// playing.
					mAnimator.Play(Animations.Damage.ToString(), 0, 0);
					SoundManager.PlayChestHit(transform.position);
				}
			}
		}

		/// <summary>
		/// Reached through SendMessage from ChestAnimationBridge. The returned payload is kept so
		/// that pause and destroy can reach it.
		/// </summary>
		private void OnOpeningAnimationEnded ()
		{
			mShowItemUnlockedViewSchedule = GameTimeScheduler.Schedule (GameTimeScheduler.ScheduleType.Normal, ShowItemUnlockedView, 1, TIME_TO_SHOW_ITEM_UNLOCKED_VIEW);
		}

		private void ShowItemUnlockedView ()
		{
			// The boxed skin value is handed to the view through the layer system.
			var data = new ItemUnlockedDatapack (mItemToUnlock);
			var view = ViewLoader.Instance.LoadView (ViewsNames.ItemUnlockedView).GetComponent<ItemUnlockedView> ();
			view.Closed += OnItemUnlockedViewClosed;
			LayerManager.Instance.AddLayerOnTop (view.gameObject, true, data);
		}

		/// <summary>
		/// Undoes the OnScreenController.Hide done when the chest broke, and sets the final opened
		/// pose.
		/// </summary>
		private void OnItemUnlockedViewClosed (ItemUnlockedView view)
		{
			OnScreenController.Show ();
			mAnimator.Play(Animations.OpenedChest.ToString());
			OnGlowFinished();
		}

		private void OnGlowFinished ()
		{

		}

		/// <summary>
		/// The schedule is null until the opening animation ends, so earlier pause changes have
		/// nothing to forward.
		/// </summary>
		private void OnPauseStateChanged (PausableBehaviour pausableBehaviour)
		{
			if (mShowItemUnlockedViewSchedule != null) {
				mShowItemUnlockedViewSchedule.Paused = pausableBehaviour.IsPaused;
			}
		}

		/// <summary>
		/// Stops a pending schedule so that ShowItemUnlockedView does not run after the chest is
		/// gone.
		/// </summary>
		private void OnDestroy ()
		{
			if (mShowItemUnlockedViewSchedule != null) {
				mShowItemUnlockedViewSchedule.Stop ();
			}
		}

		#region Animations Messages Handler
		/// <summary>
		/// Invoked by name from ChestAnimationBridge when the glow part of the animation starts.
		/// </summary>
		private void OnGlowStarted ()
		{
			SoundManager.PlayChestGlow (transform.position);
		}
		#endregion
	}
}
