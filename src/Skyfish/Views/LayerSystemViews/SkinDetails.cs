/*
 * Inspector-set sprites for one character outfit, which TargetSkin identifies.
 * MainCharacterModel.Refresh receives one of these from the DetailsContainer for the selected
 * outfit and copies Body, Cape and Head onto its renderers.
 */
using peldador.Skyfish.Inventory;

using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class SkinDetails : MonoBehaviour
	{
		//-------------------------------------
		// Fields.
		//-------------------------------------
		[SerializeField]
		private MainCharacterSkins _targetSkin;
		[SerializeField]
		private Sprite _body;
		[SerializeField]
		private Sprite _cape;
		[SerializeField]
		private Sprite _head;

		//-------------------------------------
		// Properties.
		//-------------------------------------
		public MainCharacterSkins TargetSkin
		{
			get
			{
				return _targetSkin;
			}
		}

		public Sprite Body
		{
			get
			{
				return _body;
			}
		}

		public Sprite Cape
		{
			get
			{
				return _cape;
			}
		}

		public Sprite Head
		{
			get
			{
				return _head;
			}
		}
	}
}
