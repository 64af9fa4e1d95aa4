/*
 * Pause group whose scope is every Component that FindObjectsOfType returns across the loaded
 * scenes, not just the children of one object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Pause
{
	/// <summary>
	/// <para>Pausa todos os componentes de um grupo de objetos.</para>
	/// </summary>
	public class OverallPausableBehaviourGroup : BasePausableBehaviourGroup
	{
		protected override IEnumerable<Component> SearchComponentsToPause()
		{
			return FindObjectsOfType<Component>();
		}

		/// <summary>
		/// Builds the group on a new GameObject that is kept across scene loads, so the group
		/// outlives scene changes.
		/// </summary>
		public static OverallPausableBehaviourGroup Create()
		{
			GameObject gameObject = new GameObject(typeof(OverallPausableBehaviourGroup).Name);
			DontDestroyOnLoad(gameObject);
			return gameObject.AddComponent<OverallPausableBehaviourGroup>();
		}
	}
}
