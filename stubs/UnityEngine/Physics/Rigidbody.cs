// Stand-in for Unity's physics (no forces, no solver): rigid bodies hold their values; a
// non-kinematic one is moved by its velocity each fixed step (Physics.Step), nothing else.
namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// The transform moves at once here, while Unity's MovePosition applies the move during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        internal void Advance(float dt)
        {
            if (isKinematic) return;
            Vector3 d = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) d.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) d.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) d.z = 0f;
            if (d != Vector3.zero) transform.position = transform.position + d;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        internal void Advance(float dt)
        {
            if (!isKinematic && (velocity.x != 0f || velocity.y != 0f))
                transform.position = transform.position + new Vector3(velocity.x * dt, velocity.y * dt, 0f);
        }
    }
}
