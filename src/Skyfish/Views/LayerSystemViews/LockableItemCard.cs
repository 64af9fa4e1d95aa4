/*
 * An item card that also tracks whether its item is unlocked, according to the save data. When it
 * is given an item, it looks up the unlock flag for the matching skin enum. Locked items have
 * their title and description hidden, and their icon is replaced by a generic locked sprite. An
 * item is reported as new until the save data marks it as visualized, which ItemsView and
 * ItemUnlockedView do when the item is chosen.
 */
using System;

using peldador.Skyfish.Inventory;

using Type = System.Type;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class LockableItemCard : BaseItemCard
	{
		private const string LOCKED_SPRITE_NAME = "ItemLocked";

		//-------------------------------------
		// Fields.
		//-------------------------------------
		private bool _mIsUnlocked;

		//-------------------------------------
		// Constructor(s).
		//-------------------------------------
		public LockableItemCard()
		{
		}

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public bool IsUnlocked
		{
			get
			{
				return _mIsUnlocked;
			}
		}

		//-------------------------------------
		// Implementations and overrides.
		//-------------------------------------
		protected override void SetData<T>(CategoryItemDataRetriever<T> categoryItemDataRetriever, T value)
		{
			Type categoryType = typeof(T);
			object valueAsObject = value;

			if (categoryType.IsType<MainCharacterSkins>()) {
				_mIsUnlocked = SaveManager.IsMainCharacterSkinUnlocked((MainCharacterSkins)valueAsObject);
			} else if (categoryType.IsType<FishingRodSkins>()) {
				_mIsUnlocked = SaveManager.IsFishingRodSkinUnlocked((FishingRodSkins)valueAsObject);
			} else if (categoryType.IsType<HookSkins>()) {
				_mIsUnlocked = SaveManager.IsHookSkinUnlocked((HookSkins)valueAsObject);
			}

			TitleTextMesh.gameObject.SetActive(_mIsUnlocked);
			DescriptionTextMesh.gameObject.SetActive(_mIsUnlocked);

			base.SetData<T>(categoryItemDataRetriever, value);
		}

		protected override void SetSprite<T>(tk2dBaseSprite sprite, CategoryItemDataRetriever<T> categoryItemDataRetriever, T value)
		{
			if (IsUnlocked) {
				base.SetSprite(sprite, categoryItemDataRetriever, value);
			} else {
				sprite.SetSprite(LOCKED_SPRITE_NAME);
			}
		}

		protected override bool ShouldShowNewItem(MainCharacterSkins mainCharacterSkin)
		{
			return !SaveManager.IsMainCharacterSkinVisualized(mainCharacterSkin);
		}

		protected override bool ShouldShowNewItem(FishingRodSkins fishingRodSkin)
		{
			return !SaveManager.IsFishingRodSkinVisualized(fishingRodSkin);
		}

		protected override bool ShouldShowNewItem(HookSkins hookSkin)
		{
			return !SaveManager.IsHookSkinVisualized(hookSkin);
		}
	}
}
