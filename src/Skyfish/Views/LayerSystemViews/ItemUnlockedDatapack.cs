/*
 * Carries one unlocked item value from whoever opens ItemUnlockedView to that view. The view casts
 * the value back to a skin enum in OnDataPackReceived, and the value is fixed at construction.
 */
namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class ItemUnlockedDatapack
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		private object _mUnlockedItemAlias;

		//-------------------------------------
		// Constructor(s).
		//-------------------------------------
		public ItemUnlockedDatapack(object unlockedItemAlias)
		{
			_mUnlockedItemAlias = unlockedItemAlias;
		}

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public object UnlockedItemAlias
		{
			get
			{
				return _mUnlockedItemAlias;
			}
		}
	}
}
