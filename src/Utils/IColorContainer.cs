using UnityEngine;

namespace peldador.Utils
{
	/// <summary>
	/// Colour of something that can be tinted (a renderer, a text mesh, a whole object), so that
	/// fades and touch effects need not know what it is.
	/// </summary>
	public interface IColorContainer
	{
		Color Color { get; set; }
	}
}
