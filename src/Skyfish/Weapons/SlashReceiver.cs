using UnityEngine;

namespace peldador.Skyfish.Weapons
{
    /// <summary>
    /// Marks an object that the rod's slash can hit; the slasher hands each hit, with its damage,
    /// to the object through these events.
    /// </summary>
    public class SlashReceiver : MonoBehaviour
    {
        public delegate void OnCollisionEnterSlash(Collision collision, int damage);
        public delegate void OnTriggerEnterSlash(Collider other, int damage);

        public event OnCollisionEnterSlash ReceiveWithOnCollisionEnter;
        public event OnTriggerEnterSlash ReceiveWithOnTriggerEnter;

        public void OnReceiveWithOnCollisionEnter(Collision collision, int damage)
        {
            if (ReceiveWithOnCollisionEnter != null)
            {
                ReceiveWithOnCollisionEnter(collision, damage);
            }
        }

        public void OnReceiveWithOnTriggerEnter(Collider other, int damage)
        {
            if (ReceiveWithOnTriggerEnter != null)
            {
                ReceiveWithOnTriggerEnter(other, damage);
            }
        }
    }
}
