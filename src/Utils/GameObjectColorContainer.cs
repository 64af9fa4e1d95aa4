/*
 * Exposes a GameObject's renderer material color through IColorContainer, looking up the Renderer
 * on each get and set.
 */
using UnityEngine;

namespace peldador.Utils 
{
    public class GameObjectColorContainer : IColorContainer 
    {
        private GameObject mGameObject;

        public GameObjectColorContainer(GameObject gameObject) 
        {
            this.mGameObject = gameObject;
        }

        public Color Color 
        {
            get 
            {
                // Renderer.material gives this renderer its own material instance, so changes do
                // not reach other objects sharing the original material.
                return this.mGameObject.GetComponent<Renderer>().material.color;
            }
            set 
            {
                this.mGameObject.GetComponent<Renderer>().material.color = value;
            }
        }
    }
}
