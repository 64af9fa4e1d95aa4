/*
 * Lets the player pick one skin from a single category (character outfit, fishing rod or hook)
 * among four cards, with a live character preview. OnDataPackReceived takes the category enum type
 * from ItemsViewDatapack and sets the title. FillCards then maps each enum value to the card at
 * that index, marks the equipped item as selected and disables locked cards. Clicking a card
 * writes the choice straight into InventoryManager.Datasource and refreshes the model. When the
 * removal effect starts, the datapack callback runs only if the final selection differs from the
 * one recorded at fill time, and ClosedAnimationEnded fires once the effect has ended.
 */
using System;

using UnityEngine;

using peldador.Skyfish.Controllers;
using peldador.Skyfish.Inventory;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class ItemsView : SelectableItemContainerView
	{
		public delegate void ItemsViewHandler(ItemsView view);

		/// <summary>
		/// Raised from OnLayerEffectFinished after the closing effect has completed, whereas the
		/// selection-change callback runs when that effect starts.
		/// </summary>
		public event ItemsViewHandler ClosedAnimationEnded;

		//-------------------------------------
		// Fields
		//-------------------------------------
		// UI.
		[SerializeField]
		private GameObject _closeButton;
		[SerializeField]
		private tk2dSlicedSprite _selector;
		[SerializeField]
		private tk2dTextMesh _categoryTextMesh;
		[SerializeField]
		private LockableItemCard _item1;
		[SerializeField]
		private LockableItemCard _item2;
		[SerializeField]
		private LockableItemCard _item3;
		[SerializeField]
		private LockableItemCard _item4;

		// 3D models.
		[SerializeField]
		private MainCharacterModel _model;

		// Datafields.
		[SerializeField]
		private DetailsContainer _recipeContainer;

		// Logic.
		private Tk2dTextMeshContainer mCategoryTextContainer;
		private TextMeshFormatTemplate mCategoryTextTemplate;
		private ItemsViewDatapack mDatapack;
		private LockableItemCard mSelectedItemCard;
		/// <summary>
		/// Value of the item that was equipped when the cards were filled. OnLayerEffectStarted
		/// compares it with the final card to decide whether the selection changed.
		/// </summary>
		private object mInitialySelectedItemValue;
		private System.Type mItemsType;
		/// <summary>
		/// Cards in enum order: the enum value n is shown on mItemCards[n]. A category enum with
		/// values outside 0 to 3 makes the lookup in FillCards throw.
		/// </summary>
		private LockableItemCard[] mItemCards;
		private RewiredController mRewiredController;

		//-------------------------------------
		// Implementations and overrides.
		//-------------------------------------
		protected override void Awake()
		{
			base.Awake();
			mAutoClickUponSelection = true;

			mRewiredController = ControllerManager.GetController<RewiredController>();

			// Every button here acts on release only, and its press handler is empty.
			RegisterButtonAction(_closeButton.name, (gameobject) => { }, (gameobject) => { Close(); });

			RegisterButtonAction(_item1.name, (gameobject) => { }, (gameobject) => { OnClickItem1(); });
			RegisterButtonAction(_item2.name, (gameobject) => { }, (gameobject) => { OnClickItem2(); });
			RegisterButtonAction(_item3.name, (gameobject) => { }, (gameobject) => { OnClickItem3(); });
			RegisterButtonAction(_item4.name, (gameobject) => { }, (gameobject) => { OnClickItem4(); });

			mItemCards = new LockableItemCard[] { _item1, _item2, _item3, _item4 };

			// Category text construction.
			mCategoryTextContainer = new Tk2dTextMeshContainer(_categoryTextMesh);
			mCategoryTextTemplate = TextMeshFormatter.GetTemplate(mCategoryTextContainer);

			// The recipe container must reach the model before OnStart calls Refresh, because
			// Refresh looks its sprites up in that container.
			_model.Initialize(_recipeContainer);
		}

		public override void OnStart()
		{
			_model.Refresh();
		}

		public override bool OnEscapeKeyDown()
		{
			Close();
			return true;
		}

		public override bool OnTestGenericInput()
		{
			// BACK, COMMIT and PAUSE all close the view on release by reusing the escape path. Any
			// other input falls through to the base class.
			if (ControllerManager.TestCommandUp("BACK") || ControllerManager.TestCommandUp("COMMIT") || ControllerManager.TestCommandUp("PAUSE")) {
				OnEscapeKeyDown();
				return true;
			}

			return base.OnTestGenericInput();
		}

		public override void OnDataPackReceived(object dataPack)
		{
			mDatapack = (ItemsViewDatapack)dataPack;
			mItemsType = mDatapack.ItemsCategory;

			string localizedCategoryNameKey = null;

			// Only the three skin enum types set a title key and play an opening sound. For any
			// other type the key is still null when it is passed to SetCategoryTitle.
			if (mItemsType.IsType<MainCharacterSkins>()) {
				localizedCategoryNameKey = ItemMetadataRetriever.MainCharacterSkinsItemDataRetriever.GetCategoryLocalizedNameKey();
				SoundManager.PlayOutfitSelectionWindowOpened();
			} else if (mItemsType.IsType<FishingRodSkins>()) {
				localizedCategoryNameKey = ItemMetadataRetriever.FishingRodSkinsItemDataRetriever.GetCategoryLocalizedNameKey();
				SoundManager.PlayRodSelectionWindowOpened();
			} else if (mItemsType.IsType<HookSkins>()) {
				localizedCategoryNameKey = ItemMetadataRetriever.HookSkinsItemDataRetriever.GetCategoryLocalizedNameKey();
				SoundManager.PlayHookSelectionWindowOpened();
			}
			SetCategoryTitle(localizedCategoryNameKey);

			FillCards(mItemsType);

			// Setting inputs.
			bool hasJoystickAssigned = mRewiredController.HasJoystickAssigned;
			_closeButton.SetActive(!hasJoystickAssigned);
			SetInputStateOnComponent(_closeButton.name, !hasJoystickAssigned);
		}

		public override void OnLayerEffectStarted(bool removing)
		{
			base.OnLayerEffectStarted(removing);
			if (removing) {
				// object.Equals compares the boxed enum values by value. Example: the equipped
				// value is 2, and the player picks 1 and then 2 again; the values are equal, so no
				// callback runs.
				if (!object.Equals(mSelectedItemCard.ItemValue, mInitialySelectedItemValue)) {
					mDatapack.SelectedItemChangedAction();
				}

				if (mItemsType.IsType<MainCharacterSkins>()) {
					SoundManager.PlayOutfitSelectionWindowClosed();
				} else if (mItemsType.IsType<FishingRodSkins>()) {
					SoundManager.PlayRodSelectionWindowClosed();
				} else if (mItemsType.IsType<HookSkins>()) {
					SoundManager.PlayHookSelectionWindowClosed();
				}

				// Cards are told the view is leaving at the start of the removal effect.
				// OnViewReady is their counterpart once the opening effect has finished.
				foreach (LockableItemCard itemCard in mItemCards) {
					itemCard.OnViewExiting();
				}
			}
		}

		public override void OnLayerEffectFinished(bool removing)
		{
			base.OnLayerEffectFinished(removing);
			if (removing) {
				if (ClosedAnimationEnded != null) {
					ClosedAnimationEnded(this);
				}
			} else {
				foreach (LockableItemCard itemCard in mItemCards) {
					itemCard.OnViewReady();
				}
			}
		}

		//-------------------------------------
		// Logic.
		//-------------------------------------
		private void FillCards(Type itemsType)
		{
			Array array = Enum.GetValues(itemsType);
			foreach (object o in array) {
				// Unboxing to int works because the enum values come boxed from Enum.GetValues. An
				// enum whose underlying type is not int would throw here.
				int index = (int)o;

				LockableItemCard itemCard = mItemCards[index];
				bool foundEquipedItem = false;

				// Filling card, checking against equipped item and setting input state.
				if (mItemsType.IsType<MainCharacterSkins>()) {
					MainCharacterSkins mainCharacterSkin = (MainCharacterSkins)o;
					itemCard.SetItem(mainCharacterSkin);

					if (InventoryManager.Datasource.SelectedMainCharacterSkin.Equals(mainCharacterSkin)) {
						foundEquipedItem = true;
					}
				} else if (mItemsType.IsType<FishingRodSkins>()) {
					FishingRodSkins fishingRodSkin = (FishingRodSkins)o;
					itemCard.SetItem(fishingRodSkin);

					if (InventoryManager.Datasource.SelectedFishingRodSkin.Equals(fishingRodSkin)) {
						foundEquipedItem = true;
					}
				} else if (mItemsType.IsType<HookSkins>()) {
					HookSkins hookSkin = (HookSkins)o;
					itemCard.SetItem(hookSkin);

					if (InventoryManager.Datasource.SelectedHookSkin.Equals(hookSkin)) {
						foundEquipedItem = true;
					}
				}

				// The equipped card is selected without writing to the inventory, which already
				// holds this value. StartingIndex is one past the card index: an equipped value of
				// 2 (the third card) gives 3.
				if (foundEquipedItem) {
					SelectItem(itemCard, false);
					mInitialySelectedItemValue = itemCard.ItemValue;
					StartingIndex = index + 1;
				}

				// Locked cards stay visible but are taken out of input handling.
				SetInputStateOnComponent(itemCard.name, itemCard.IsUnlocked);
			}
		}

		private void SetCategoryTitle(string localizedTitleKey)
		{
			string title = LocalizationManager.GetText("ITEMS", localizedTitleKey);

			TextMeshFormatter.FormatTextMeshFollowingTemplate(mCategoryTextContainer, title, mCategoryTextTemplate);
		}

		private void SelectItem(LockableItemCard itemCard, bool setInInventory = true)
		{
			mSelectedItemCard = itemCard;
			// The selector moves to the card's x and y but keeps its own z.
			_selector.transform.position
					 = new Vector3(mSelectedItemCard.transform.position.x, mSelectedItemCard.transform.position.y, _selector.transform.position.z);

			// This is false only during FillCards, and every click passes true. The choice is then
			// written to InventoryManager.Datasource. The first time an item is chosen it is
			// marked as visualized and its card's new-item icon is removed. The preview is
			// refreshed afterwards.
			if (setInInventory) {
				object item = itemCard.ItemValue;

				if (mItemsType.IsType<MainCharacterSkins>()) {
					var selectedItem = (MainCharacterSkins)item;
					InventoryManager.Datasource.SelectedMainCharacterSkin = selectedItem;
					if (!SaveManager.IsMainCharacterSkinVisualized(selectedItem)) {
						SaveManager.SetIsMainCharacterSkinVisualized(selectedItem, true);
						mSelectedItemCard.RemoveIcon();
					}

					SoundManager.PlayOutfitSelected();
				} else if (mItemsType.IsType<FishingRodSkins>()) {
					var selectedItem = (FishingRodSkins)item;
					InventoryManager.Datasource.SelectedFishingRodSkin = selectedItem;
					if (!SaveManager.IsFishingRodSkinVisualized(selectedItem)) {
						SaveManager.SetIsFishingRodSkinVisualized(selectedItem, true);
						mSelectedItemCard.RemoveIcon();
					}

					SoundManager.PlayRodSelected();
				} else if (mItemsType.IsType<HookSkins>()) {
					var selectedItem = (HookSkins)item;
					InventoryManager.Datasource.SelectedHookSkin = selectedItem;
					if (!SaveManager.IsHookSkinVisualized(selectedItem)) {
						SaveManager.SetIsHookSkinVisualized(selectedItem, true);
						mSelectedItemCard.RemoveIcon();
					}

					SoundManager.PlayHookSelected();
				}

				_model.Refresh();
			}
		}

		private void OnClickItem1()
		{
			SelectItem(_item1);
		}

		private void OnClickItem2()
		{
			SelectItem(_item2);
		}

		private void OnClickItem3()
		{
			SelectItem(_item3);
		}

		private void OnClickItem4()
		{
			SelectItem(_item4);
		}

		private void Close()
		{
			// Unlike ItemUnlockedView, this calls RemoveLayer without the removeAndDestroy
			// argument.
			LayerManager.Instance.RemoveLayer(gameObject);
		}
	}
}
