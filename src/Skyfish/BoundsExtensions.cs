/*
 * Bounds helpers for a ground plane laid out on x and z, where y is either ignored or moved onto
 * z.
 */
using UnityEngine;

namespace peldador.Skyfish {
	public static class BoundsExtensions
	{
		public static Bounds ConvertYToZ(this Bounds bounds, float bottomZPosition)
		{
			// Example: centre (0,2,5), size (4,2,6) and bottom 10 give centre (0,2,11) and size
			// (4,2,2); x and y stay as they were.
			Vector3 center = new Vector3(bounds.center.x, bounds.center.y, bottomZPosition + bounds.extents.y);
			Vector3 size = new Vector3(bounds.size.x, bounds.size.y, bounds.size.y);
			return new Bounds(center, size);
		}

		public static bool ContainsXAndZOnly(this Bounds bounds, Vector3 point)
		{
			return point.x >= bounds.min.x && point.x <= bounds.max.x && point.z >= bounds.min.z && point.z <= bounds.max.z;
		}

		public static bool ContainsXAndZOnly(this Bounds bounds, Bounds other)
		{
			// Compares the distance from this centre to the other box's far edge with this
			// half-size; centre x 0, extent 5 and an other box spanning 1 to 4 give 4 < 5.
			float extentX = bounds.extents.x;
			float extentZ = bounds.extents.z;
			float distanceX = 0f;
			float distanceZ = 0f;
			if (bounds.center.x > other.center.x)
			{
				distanceX = bounds.center.x - other.min.x;
			}
			else if (bounds.center.x < other.center.x)
			{
				distanceX = other.max.x - bounds.center.x;
			}
			if (bounds.center.z > other.center.z)
			{
				distanceZ = bounds.center.z - other.min.z;
			}
			else if (bounds.center.z < other.center.z)
			{
				distanceZ = other.max.z - bounds.center.z;
			}
			return distanceX < extentX && distanceZ < extentZ;
		}

		public static bool IntersectsXAndZOnly(this Bounds bounds, Bounds other)
		{
			// Overlap test on x and z; the strict comparison means boxes that only touch do not
			// count.
			float maxDistanceX = bounds.extents.x + other.extents.x;
			float maxDistanceZ = bounds.extents.z + other.extents.z;
			float distanceX = Mathf.Abs(bounds.center.x - other.center.x);
			float distanceZ = Mathf.Abs(bounds.center.z - other.center.z);
			return distanceX < maxDistanceX && distanceZ < maxDistanceZ;
		}
	}
}
