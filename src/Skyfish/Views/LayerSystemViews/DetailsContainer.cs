using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	/// <summary>
	/// Holds, as children, the sprite details of every outfit, hook and rod, and finds the one of a
	/// given skin; null when no child is for that skin.
	/// </summary>
	public class DetailsContainer : MonoBehaviour
	{
		public SkinDetails GetSkinRecipe(MainCharacterSkins skin)
		{
			return GetComponentsInChildren<SkinDetails>(true).First(details => details.TargetSkin == skin);
		}

		public HookDetails GetHookRecipe(HookSkins skin)
		{
			return GetComponentsInChildren<HookDetails>(true).First(details => details.TargetSkin == skin);
		}

		public FishingRodDetails GetFishingRodRecipe(FishingRodSkins skin)
		{
			return GetComponentsInChildren<FishingRodDetails>(true).First(details => details.TargetSkin == skin);
		}
	}
}
