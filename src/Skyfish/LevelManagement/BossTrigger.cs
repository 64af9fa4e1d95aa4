/*
 * Raises Activated once, the first time any child ColliderBroadcaster reports a trigger enter, and
 * then deactivates its own GameObject.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.LevelManagement
{
    public class BossTrigger : MonoBehaviour
    {
        public delegate void BossTriggerHandler(BossTrigger bossTrigger);
        public event BossTriggerHandler Activated;

        private bool mWasUsed;

        private void Awake()
        {
            ColliderBroadcaster[] colliderBroadcasters = GetComponentsInChildren<ColliderBroadcaster>();
            colliderBroadcasters.ForEach((colliderBroadcaster) =>
            {
                colliderBroadcaster.TriggerEnter += HandleTriggerEnter;
            });
        }

        private void HandleTriggerEnter(Collider collider)
        {
            // mWasUsed stops several child colliders, or repeated enters, from raising Activated
            // more than once before the object is disabled.
            if (!mWasUsed)
            {
                mWasUsed = true;
                if (Activated != null)
                {
                    Activated(this);
                }
                gameObject.SetActive(false);
            }
        }
    }
}
