/*
 * Carries two things that are fixed at construction: the enum type of the item category that
 * ItemsView should list, and a callback. ItemsView invokes the callback on closing only when the
 * player ends on a different item from the one equipped when the view opened.
 */
using System;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class ItemsViewDatapack
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		private Type _mItemsCategory;
		private Action _mSelectedItemChangedAction;

		//-------------------------------------
		// Constructor(s).
		//-------------------------------------
		public ItemsViewDatapack(Type itemsCategory, Action selectedItemChangedAction)
		{
			_mItemsCategory = itemsCategory;
			_mSelectedItemChangedAction = selectedItemChangedAction;
		}

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public Type ItemsCategory
		{
			get
			{
				return _mItemsCategory;
			}
		}

		public Action SelectedItemChangedAction
		{
			get
			{
				return _mSelectedItemChangedAction;
			}
		}
	}
}
