/*
 * Builds new Bounds from existing ones. Teletransport keeps the size at a new center, and Multiply
 * scales both center and size per axis.
 */
using UnityEngine;

namespace peldador.Utils 
{
    public static class BoundsExtensions 
    {
        public static Bounds Teletransport(this Bounds bounds, Vector3 position) 
        {
            Vector3 size = bounds.size;
            return new Bounds(position, size);
        }

        public static Bounds Multiply(this Bounds bounds, Vector3 scale) 
        {
            // The center is scaled too. For example, center (1,0,0) and size (2,2,2) times (2,1,1)
            // gives center (2,0,0) and size (4,2,2).
            Vector3 center = new Vector3(bounds.center.x*scale.x, bounds.center.y*scale.y, bounds.center.z*scale.z);
            Vector3 size = new Vector3(bounds.size.x*scale.x, bounds.size.y*scale.y, bounds.size.z*scale.z);
            return new Bounds(center, size);
        }
    }

}
