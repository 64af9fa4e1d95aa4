using peldador.Skyfish.AreaManagement;
using peldador.Utils.Collisions;
using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Probes along a direction for the first thing that an object of the given layer would
    /// collide with, within the given distance and inside the area: the area's edge (on x and z)
    /// stops a probe as a hit with no collider.
    /// </summary>
    public static class CollisionTester
    {
        /// <summary>
        /// Moves the whole width of the bounds along the direction: rays leave from the origin and
        /// from both sides of the bounds, parallel to each other, and the nearest hit counts. The
        /// point is where the origin stops.
        /// </summary>
        public static CollisionTestResult TestParallelCollisionWithLayer(Vector3 origin, Vector3 direction, float distance, int layer, Bounds bounds, Area area)
        {
            Vector3 normalizedDirection = direction.NormalizedIgnoringY();
            Vector3 side = new Vector3(-normalizedDirection.z, 0f, normalizedDirection.x);
            float halfWidth = Mathf.Abs(side.x) * bounds.extents.x + Mathf.Abs(side.z) * bounds.extents.z;

            CollisionTestResult nearest = TestCollisionWithLayer(origin, direction, distance, layer, QueryTriggerInteraction.Ignore, bounds, area);

            foreach (Vector3 offset in new Vector3[] { side * halfWidth, side * -halfWidth })
            {
                CollisionTestResult result = TestCollisionWithLayer(origin + offset, direction, distance, layer, QueryTriggerInteraction.Ignore, bounds, area);

                if (result.Hit && (!nearest.Hit || result.Distance < nearest.Distance))
                {
                    nearest = new CollisionTestResult(true, result.Distance, origin + normalizedDirection * result.Distance, result.Collider);
                }
            }

            return nearest;
        }

        public static CollisionTestResult TestCollisionWithLayer(Vector3 origin, Vector3 direction, float distance, int layer, Bounds bounds, Area area)
        {
            return TestCollisionWithLayer(origin, direction, distance, layer, QueryTriggerInteraction.Ignore, bounds, area);
        }

        /// <summary>
        /// One ray from the origin on the ground plane; colliders whose box lies within the given
        /// bounds (the prober's own) are not hits.
        /// </summary>
        public static CollisionTestResult TestCollisionWithLayer(Vector3 origin, Vector3 direction, float distance, int layer, QueryTriggerInteraction queryTriggerInteraction, Bounds bounds, Area area)
        {
            Vector3 normalizedDirection = direction.NormalizedIgnoringY();
            int mask = CollisionMaskRetriever.GetCollidingMask(layer);

            CollisionTestResult nearest = new CollisionTestResult(false, distance, origin + normalizedDirection * distance, null);

            if (normalizedDirection.IsEmpty())
            {
                return nearest;
            }

            foreach (RaycastHit hit in Physics.RaycastAll(new Ray(origin, normalizedDirection)))
            {
                Collider collider = hit.collider;
                bool selected = ((1 << collider.gameObject.layer) & mask) != 0
                    && !(collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                    && !(bounds.size != Vector3.zero && bounds.Contains(collider.bounds.min) && bounds.Contains(collider.bounds.max));

                if (selected && hit.distance <= nearest.Distance)
                {
                    nearest = new CollisionTestResult(true, hit.distance, hit.point, collider);
                }
            }

            if (area != null)
            {
                float areaDistance = DistanceToAreaEdge(origin, normalizedDirection, area.Bounds);

                if (areaDistance < nearest.Distance)
                {
                    nearest = new CollisionTestResult(true, areaDistance, origin + normalizedDirection * areaDistance, null);
                }
            }

            return nearest;
        }

        /// <summary>
        /// How far the origin can go along the direction before it leaves the area on x or z.
        /// </summary>
        private static float DistanceToAreaEdge(Vector3 origin, Vector3 direction, Bounds areaBounds)
        {
            float result = float.PositiveInfinity;

            if (direction.x > 0f) result = Mathf.Min(result, (areaBounds.max.x - origin.x) / direction.x);
            else if (direction.x < 0f) result = Mathf.Min(result, (areaBounds.min.x - origin.x) / direction.x);

            if (direction.z > 0f) result = Mathf.Min(result, (areaBounds.max.z - origin.z) / direction.z);
            else if (direction.z < 0f) result = Mathf.Min(result, (areaBounds.min.z - origin.z) / direction.z);

            return Mathf.Max(result, 0f);
        }
    }
}
