/*
 * Draws the character preview from the current inventory selections. Initialize stores the
 * DetailsContainer and must run before Refresh. Refresh looks up the recipe component for the
 * selected outfit, hook and fishing rod and copies their sprites onto six renderers: body, cape
 * and head from the outfit, line and lure from the hook, and the rod itself. Refresh has to be
 * called again whenever a selection changes, because nothing here watches the inventory.
 */
using System;

using peldador.Skyfish.Inventory;

using UnityEngine;

using Random = UnityEngine.Random;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class MainCharacterModel : MonoBehaviour
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		[SerializeField]
		private SpriteRenderer _body;
		[SerializeField]
		private SpriteRenderer _cape;
		[SerializeField]
		private SpriteRenderer _head;
		[SerializeField]
		private SpriteRenderer _line;
		[SerializeField]
		private SpriteRenderer _lure;
		[SerializeField]
		private SpriteRenderer _fishingRod;

		private DetailsContainer mRecipeContainer;

		//-------------------------------------
		// API methods.
		//-------------------------------------
		public void Initialize(DetailsContainer recipeContainer)
		{
			mRecipeContainer = recipeContainer;
		}

		public void Refresh()
		{
			SkinDetails skinDetails = mRecipeContainer.GetSkinRecipe(InventoryManager.Datasource.SelectedMainCharacterSkin);
			_body.sprite = skinDetails.Body;
			_cape.sprite = skinDetails.Cape;
			_head.sprite = skinDetails.Head;

			HookDetails hookDetails = mRecipeContainer.GetHookRecipe(InventoryManager.Datasource.SelectedHookSkin);
			_line.sprite = hookDetails.Line;
			_lure.sprite = hookDetails.Lure;

			FishingRodDetails fishingRodDetails = mRecipeContainer.GetFishingRodRecipe(InventoryManager.Datasource.SelectedFishingRodSkin);
			_fishingRod.sprite = fishingRodDetails.FishingRod;
		}
	}
}
