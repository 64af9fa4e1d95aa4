/*
 * Approximates a contact point as the point on this collider's bounds closest to the other
 * collider's bounds center.
 */
using UnityEngine;

namespace peldador.Utils 
{
    public static class ColliderExtensions 
    {
        public static Vector3 GetCollisionPoint(this Collider collider, Collider otherCollider) 
        {
            return collider.ClosestPointOnBounds(otherCollider.bounds.center);
        }

    }
}
