using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Sits on a child collider and passes its collision and trigger entries on as events, so that
    /// the object above it can react to what touches that collider.
    /// </summary>
    public class ColliderBroadcaster : MonoBehaviour
    {
        public delegate void OnCollisionEnterHandler(Collision collision);
        public delegate void OnTriggerEnterHandler(Collider collider);

        public event OnCollisionEnterHandler CollisionEnter;
        public event OnTriggerEnterHandler TriggerEnter;

        private void OnCollisionEnter(Collision collision)
        {
            if (CollisionEnter != null)
            {
                CollisionEnter(collision);
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (TriggerEnter != null)
            {
                TriggerEnter(collider);
            }
        }
    }
}
