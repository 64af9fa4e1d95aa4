/*
 * Fills an item card from one of three skin categories. Each SetItem overload passes its
 * category's metadata retriever and value to the generic SetData, which stores the value, resolves
 * the title and description keys in the ITEMS table, and lays both out with the templates built in
 * Awake. It then sets the icon sprite. Subclasses decide through ShouldShowNewItem whether the
 * new-item icon shows, and the owning view drives its pulsing through OnViewReady and
 * OnViewExiting. Awake must run before any SetItem, since SetData needs the containers and
 * templates.
 */
using peldador.Skyfish.Inventory;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.Text;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	/// <summary>
	/// Card of one item of a category: its icon, localized title and description, and the new-item
	/// icon while the item has not been seen.
	/// </summary>
	public abstract class BaseItemCard : MonoBehaviour
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		[SerializeField]
		private tk2dBaseSprite _iconSprite;
		[SerializeField]
		private tk2dTextMesh _titleTextMesh;
		[SerializeField]
		private tk2dTextMesh _descriptionTextMesh;
		[SerializeField]
		private NewAdviseIcon _newAdviseIcon;

		/// <summary>
		/// Boxed value from the last SetItem, held as object so one field serves all three skin
		/// enums; null until SetItem runs.
		/// </summary>
		private object mItemValue;
		private Tk2dTextMeshContainer mTitleContainer;
		private Tk2dTextMeshContainer mDescriptionContainer;
		private TextMeshFormatTemplate mTitleTemplate;
		private TextMeshFormatTemplate mDescriptionTemplate;

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public object ItemValue
		{
			get
			{
				return mItemValue;
			}
		}

		protected tk2dTextMesh TitleTextMesh
		{
			get
			{
				return _titleTextMesh;
			}
		}

		protected tk2dTextMesh DescriptionTextMesh
		{
			get
			{
				return _descriptionTextMesh;
			}
		}

		//-------------------------------------
		// MonoBehaviour methods.
		//-------------------------------------
		private void Awake()
		{
			mTitleContainer = new Tk2dTextMeshContainer(_titleTextMesh);
			mDescriptionContainer = new Tk2dTextMeshContainer(_descriptionTextMesh);
			// Templates are captured from the text meshes before any text is written, so each
			// later SetData formats into the meshes' starting layout.
			mTitleTemplate = TextMeshFormatter.GetTemplate(mTitleContainer);
			mDescriptionTemplate = TextMeshFormatter.GetTemplate(mDescriptionContainer);
		}

		//-------------------------------------
		// API methods.
		//-------------------------------------
		public void SetItem(MainCharacterSkins mainCharacterSkin)
		{
			SetData(ItemMetadataRetriever.MainCharacterSkinsItemDataRetriever, mainCharacterSkin);
			// This only switches the icon on or off; its pulsing starts later in OnViewReady.
			_newAdviseIcon.gameObject.SetActive(ShouldShowNewItem(mainCharacterSkin));
		}

		public void SetItem(FishingRodSkins fishingRodSkin)
		{
			SetData(ItemMetadataRetriever.FishingRodSkinsItemDataRetriever, fishingRodSkin);
			_newAdviseIcon.gameObject.SetActive(ShouldShowNewItem(fishingRodSkin));
		}

		public void SetItem(HookSkins hookSkin)
		{
			SetData(ItemMetadataRetriever.HookSkinsItemDataRetriever, hookSkin);
			_newAdviseIcon.gameObject.SetActive(ShouldShowNewItem(hookSkin));
		}

		public void RemoveIcon()
		{
			// Stops any pulsing first, then hides the icon; once it is inactive, OnViewReady will
			// not restart it.
			_newAdviseIcon.StopAnimating();
			_newAdviseIcon.gameObject.SetActive(false);
		}

		/// <summary>
		/// The new-item icon pulses only while the view is on screen.
		/// </summary>
		public void OnViewReady()
		{
			// activeSelf reflects the last SetItem or RemoveIcon, so cards without the new-item
			// icon never start pulsing.
			if (_newAdviseIcon.gameObject.activeSelf) {
				_newAdviseIcon.StartAnimating();
			}
		}

		public void OnViewExiting()
		{
			_newAdviseIcon.StopAnimating();
		}

		//-------------------------------------
		// Overridables.
		//-------------------------------------
		protected virtual void SetData<T>(CategoryItemDataRetriever<T> categoryItemDataRetriever, T value)
		{
			mItemValue = value;

			string title = LocalizationManager.GetText("ITEMS", categoryItemDataRetriever.GetLocalizedNameKey(value));
			string description = LocalizationManager.GetText("ITEMS", categoryItemDataRetriever.GetLocalizedDescriptionKey(value));
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mTitleContainer, title, mTitleTemplate);
			TextMeshFormatter.FormatTextMeshFollowingTemplate(mDescriptionContainer, description, mDescriptionTemplate);

			SetSprite(_iconSprite, categoryItemDataRetriever, value);
		}

		/// <summary>
		/// Virtual so subclasses can set the icon another way; the base uses the retriever's icon
		/// sprite name as is.
		/// </summary>
		protected virtual void SetSprite<T>(tk2dBaseSprite sprite, CategoryItemDataRetriever<T> categoryItemDataRetriever, T value)
		{
			sprite.SetSprite(categoryItemDataRetriever.GetIconSpriteName(value));
		}

		protected abstract bool ShouldShowNewItem(MainCharacterSkins mainCharacterSkin);

		protected abstract bool ShouldShowNewItem(FishingRodSkins fishingRodSkin);

		protected abstract bool ShouldShowNewItem(HookSkins hookSkin);
	}
}
