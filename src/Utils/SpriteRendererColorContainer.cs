/*
 * Adapts a SpriteRenderer to IColorContainer by reading and writing its color property.
 */
using UnityEngine;

namespace peldador.Utils
{
	public class SpriteRendererColorContainer : IColorContainer
	{
		private SpriteRenderer mSpriteRenderer;

		public SpriteRendererColorContainer (SpriteRenderer spriteRenderer)
		{
			mSpriteRenderer = spriteRenderer;
		}

		public Color Color {
			get {
				return mSpriteRenderer.color;
			}
			set {
				mSpriteRenderer.color = value;
			}
		}
	}	
}
