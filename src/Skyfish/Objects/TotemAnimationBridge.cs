/*
 * Lets a child object reach the Totem in its parents: OnDestroyedAnimationEnded calls the Totem's
 * private method of the same name through SendMessage.
 */
namespace peldador.Skyfish.Objects
{
    using UnityEngine;

    public class TotemAnimationBridge : MonoBehaviour
    {
        private Totem mTotem;

        private void Awake()
        {
            this.mTotem = base.GetComponentInParent<Totem>();
        }

        public void OnDestroyedAnimationEnded()
        {
            this.mTotem.SendMessage("OnDestroyedAnimationEnded");
        }
    }
}
