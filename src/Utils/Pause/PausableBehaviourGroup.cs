using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// <para>Pausa todos os componentes que são filhos 
	/// do objeto que recebe esse componente.</para>
	/// </summary>
	public class PausableBehaviourGroup : BasePausableBehaviourGroup
	{
		protected override IEnumerable<Component> SearchComponentsToPause()
		{
			// The search includes this object's own components as well as those of its children.
			return GetComponentsInChildren<Component>();
		}
	}
}
