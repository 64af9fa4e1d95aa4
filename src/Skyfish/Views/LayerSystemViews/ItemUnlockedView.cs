/*
 * Shows a popup for one newly unlocked item and lets the player equip it or skip it.
 * OnDataPackReceived reads the ItemUnlockedDatapack, picks the metadata retriever that matches the
 * item's runtime type, and fills in the name, description and icon. EquipOnClick reads the same
 * stored datapack, so a datapack must arrive before the equip button is released. The equip
 * button, the skip button and the escape key all end in Close. Listeners learn of the closing
 * through Closed when the removal effect starts.
 */
using peldador.Skyfish.Inventory;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class ItemUnlockedView : SelectableItemContainerView
	{
		public delegate void ItemUnlockedViewHandler(ItemUnlockedView view);

		/// <summary>
		/// Raised from OnLayerEffectStarted at the start of the removal effect, not when the effect
		/// finishes.
		/// </summary>
		public event ItemUnlockedViewHandler Closed;
		[SerializeField]
		private tk2dBaseSprite _itemIconSprite;
		[SerializeField]
		private tk2dTextMesh _itemNameTextMesh;
		[SerializeField]
		private tk2dTextMesh _itemDescriptionTextMesh;
		[SerializeField]
		private GameObject _equipButton;

		[SerializeField]
		private GameObject _skipButton;
		private TextMeshFormatTemplate mItemNameTemplate;
		private TextMeshFormatTemplate mItemDescriptionTemplate;
		private Tk2dTextMeshContainer mItemNameContainer;
		private Tk2dTextMeshContainer mItemDescriptionContainer;

		private ItemUnlockedDatapack mItemUnlockedDatapack;

		protected override void Awake()
		{
			base.Awake();
			// The equip button has no press feedback, and its release action equips and closes.
			// The skip button plays the generic down and up sounds around closing.
			RegisterButtonAction(_equipButton.name,(gameobject) => { }, (gameobject) => { EquipOnClick(); });
			RegisterButtonAction(_skipButton.name, (gameobject) =>
			{
				SoundManager.PlayGenericButtonDown();
			}, (gameobject) =>
			{
				SkipOnClick();
				SoundManager.PlayGenericButtonUp();
			});

			// The text containers and templates are built here, before any datapack arrives,
			// because FillData formats its text through them.
			mItemNameContainer = new Tk2dTextMeshContainer(_itemNameTextMesh);
			mItemDescriptionContainer = new Tk2dTextMeshContainer(_itemDescriptionTextMesh);
			mItemNameTemplate = TextMeshFormatter.GetTemplate(mItemNameContainer);
			mItemDescriptionTemplate = TextMeshFormatter.GetTemplate(mItemDescriptionContainer);
		}

		private void EquipOnClick()
		{
			// Only the three skin enums are handled, and any other alias type goes straight to
			// saving and closing. For each skin enum, the item becomes the current selection and
			// is marked as visualized, so LockableItemCard no longer reports it as new.
			object itemAlias = mItemUnlockedDatapack.UnlockedItemAlias;

			if (itemAlias is MainCharacterSkins) {
				MainCharacterSkins mainCharacterSkin = (MainCharacterSkins)itemAlias;
				InventoryManager.Datasource.SelectedMainCharacterSkin = mainCharacterSkin;
				if (!SaveManager.IsMainCharacterSkinVisualized(mainCharacterSkin)) {
					SaveManager.SetIsMainCharacterSkinVisualized(mainCharacterSkin, true);
				}
				SoundManager.PlayOutfitSelected();
			} else if (itemAlias is FishingRodSkins) {
				FishingRodSkins fishingRodSkin = (FishingRodSkins)itemAlias;
				InventoryManager.Datasource.SelectedFishingRodSkin = fishingRodSkin;
				if (!SaveManager.IsFishingRodSkinVisualized(fishingRodSkin)) {
					SaveManager.SetIsFishingRodSkinVisualized(fishingRodSkin, true);
				}
				SoundManager.PlayRodSelected();
			} else if (itemAlias is HookSkins) {
				HookSkins hookSkin = (HookSkins)itemAlias;
				InventoryManager.Datasource.SelectedHookSkin = hookSkin;
				if (!SaveManager.IsHookSkinVisualized(hookSkin)) {
					SaveManager.SetIsHookSkinVisualized(hookSkin, true);
				}
				SoundManager.PlayHookSelected();
			}

			// Saving happens after the selection has been written, so the new equipment is kept.
			// The layer is then removed and destroyed.
			InventoryManager.SaveChanges();
			Close();
		}

		private void SkipOnClick()
		{
			Close();
		}

		private void Close()
		{
			// removeAndDestroy is true, so the popup is not kept around for reuse.
			LayerManager.Instance.RemoveLayer(gameObject, removeAndDestroy: true);
		}

		private void FillData<T>(CategoryItemDataRetriever<T> categoryItemDataRetriever)
		{
			// T comes from the retriever chosen in OnDataPackReceived by the alias's runtime type,
			// so this cast matches. Both texts are looked up in the ITEMS localization table.
			T itemValue = (T)mItemUnlockedDatapack.UnlockedItemAlias;
			string nameText = LocalizationManager.GetText("ITEMS", categoryItemDataRetriever.GetLocalizedNameKey(itemValue));
			string descriptionText = LocalizationManager.GetText("ITEMS", categoryItemDataRetriever.GetLocalizedDescriptionKey(itemValue));

			TextMeshFormatter.FormatTextMeshFollowingTemplate(mItemNameContainer, nameText, mItemNameTemplate);
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mItemDescriptionContainer, descriptionText, mItemDescriptionTemplate);
			_itemIconSprite.SetSprite(categoryItemDataRetriever.GetIconSpriteName(itemValue));
		}

		public override bool OnEscapeKeyDown()
		{
			SkipOnClick();
			// Returning true reports the escape key as handled by this view.
			return true;
		}

		public override void OnLayerEffectStarted(bool removing)
		{
			base.OnLayerEffectStarted(removing);
			if (removing) {
				if (Closed != null) {
					Closed(this);
				}
			}
		}

		public override void OnDataPackReceived(object dataPack)
		{
			mItemUnlockedDatapack = (ItemUnlockedDatapack)dataPack;

			// If the alias is none of the three enums, the text meshes and the icon keep whatever
			// they showed before.
			object itemAlias = mItemUnlockedDatapack.UnlockedItemAlias;
			if (itemAlias is MainCharacterSkins) {
				FillData(ItemMetadataRetriever.MainCharacterSkinsItemDataRetriever);
			} else if (itemAlias is FishingRodSkins) {
				FillData(ItemMetadataRetriever.FishingRodSkinsItemDataRetriever);
			} else if (itemAlias is HookSkins) {
				FillData(ItemMetadataRetriever.HookSkinsItemDataRetriever);
			}
		}

		public override void OnStart()
		{
		}
	}
}
