using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	/// <summary>
	/// Sprites for one hook, matched to its skin value through TargetSkin.
	/// </summary>
	public class HookDetails : MonoBehaviour
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		[SerializeField]
		private HookSkins _targetSkin;
		[SerializeField]
		private Sprite _line;
		[SerializeField]
		private Sprite _lure;

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public HookSkins TargetSkin
		{
			get
			{
				return _targetSkin;
			}
		}

		public Sprite Line
		{
			get
			{
				return _line;
			}
		}

		public Sprite Lure
		{
			get
			{
				return _lure;
			}
		}
	}
}
