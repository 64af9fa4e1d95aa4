// Stand-in for Unity's physics (no forces, no solver): what queries and contact messages hand back.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    /// <summary>Only the value src/ asks for (GameObject.CreatePrimitive(PrimitiveType.Sphere)).</summary>
    public enum PrimitiveType { Sphere = 0 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider;
        }

        public Vector3 point { get; }
        /// <summary>Points from the other collider towards this one.</summary>
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
    }

    /// <summary>Handed to OnCollisionEnter/Exit: the other collider, and one contact.</summary>
    public class Collision
    {
        readonly Rigidbody body;

        internal Collision(Collider collider, Rigidbody body, ContactPoint[] contacts)
        {
            this.collider = collider; this.body = body; this.contacts = contacts;
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
        /// <summary>As in Unity: the other rigidbody's object when it has one, else the other collider's.</summary>
        public GameObject gameObject => body != null ? body.gameObject : collider.gameObject;
    }
}
