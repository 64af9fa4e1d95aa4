/*
 * Confines a 3D rigidbody to the XY plane by freezing Z movement and X/Y rotation while leaving Z
 * rotation free.
 */
using UnityEngine;

namespace peldador.Utils
{
	public static class RigidbodyExtensions
	{
		public static void Set2DMode (this Rigidbody rigidBody)
		{
            // Assigning the property replaces all earlier constraints.
            rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}
	}
}
