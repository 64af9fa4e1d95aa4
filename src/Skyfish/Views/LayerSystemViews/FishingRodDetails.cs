using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	/// <summary>
	/// Sprite for one fishing rod, matched to its skin value through TargetSkin.
	/// </summary>
	public class FishingRodDetails : MonoBehaviour
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		[SerializeField]
		private FishingRodSkins _targetSkin;
		[SerializeField]
		private Sprite _fishingRod;

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public FishingRodSkins TargetSkin
		{
			get
			{
				return _targetSkin;
			}
		}

		public Sprite FishingRod
		{
			get
			{
				return _fishingRod;
			}
		}
	}
}
