using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Gives an object the rigidbody a walking character needs: moved by its own code, never
    /// turned or lifted by physics, but still reporting its collisions.
    /// </summary>
    public static class RigidbodyFabric
    {
        /// <summary>
        /// Reuses a rigidbody the object already has.
        /// </summary>
        public static Rigidbody Create(GameObject gameObject)
        {
            Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();

            if (rigidbody == null)
            {
                rigidbody = gameObject.AddComponent<Rigidbody>();
            }

            rigidbody.isKinematic = false;
            rigidbody.velocity = Vector3.zero;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

            return rigidbody;
        }
    }
}
