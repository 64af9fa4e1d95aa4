/*
 * Abstract source of the level's overall bounds and of the ground type at a position, both used by
 * AreaManager.
 */
using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	public abstract class BaseAreaContainer : MonoBehaviour
	{
		public abstract Bounds CalculateBounds();
		
		public abstract GroundType GetGroundType(Vector3 position);
	}
}
