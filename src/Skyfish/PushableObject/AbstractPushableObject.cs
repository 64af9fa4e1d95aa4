using System;
using UnityEngine;

namespace peldador.Skyfish.PushableObject
{
    /// <summary>
    /// An object that a body (a character, with its rigidbody) can push by walking into it: it
    /// reports when the first body starts touching it and when the last one stops.
    /// </summary>
    public abstract class AbstractPushableObject : MonoBehaviour
    {
        private int mPushersTouching;

        public event EventHandler<EventArgs> StartedPushing;
        public event EventHandler<EventArgs> StoppedPushing;

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.GetComponent<Rigidbody>() != null && ++mPushersTouching == 1 && StartedPushing != null)
            {
                StartedPushing(this, EventArgs.Empty);
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (collision.gameObject.GetComponent<Rigidbody>() != null && mPushersTouching > 0 && --mPushersTouching == 0 && StoppedPushing != null)
            {
                StoppedPushing(this, EventArgs.Empty);
            }
        }
    }
}
