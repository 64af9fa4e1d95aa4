using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// What a CollisionTester probe found: whether it hit, how far along the probe, where, and
    /// which collider (null when the edge of the area stopped the probe).
    /// </summary>
    public struct CollisionTestResult
    {
        public CollisionTestResult(bool hit, float distance, Vector3 point, Collider collider)
        {
            Hit = hit;
            Distance = distance;
            Point = point;
            Collider = collider;
        }

        public bool Hit { get; private set; }

        public float Distance { get; private set; }

        public Vector3 Point { get; private set; }

        public Collider Collider { get; private set; }
    }
}
