/*
 * Relays a collider-bearing button's press and release. Each call gathers the ITouchableEffects on
 * this object and its children anew, notifies them, then raises TouchBegan or TouchEnded.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    [RequireComponent(typeof(Collider))]
    public class ITouchable : MonoBehaviour {
        public delegate void ITouchableHandler(ITouchable touchable);
        
        public event ITouchableHandler TouchBegan;
        public event ITouchableHandler TouchEnded;

        public void OnTouchBegan()
        {
            // GetComponentsInChildren includes this object and by default skips inactive ones, so
            // effects added or enabled later are picked up on the next call.
            var effectsArray = new System.Collections.Generic.List<ITouchableEffects>(
                GetComponentsInChildren<ITouchableEffects>()
            );
            effectsArray.ForEach(effect => effect.OnTouchBegan());
            if(TouchBegan != null)
            {
                TouchBegan(this);
            }
        }

        public void OnTouchEnded()
        {
            var effectsArray = new System.Collections.Generic.List<ITouchableEffects>(
                GetComponentsInChildren<ITouchableEffects>()
            );
            effectsArray.ForEach(effect => effect.OnTouchEnded());
            if(TouchEnded != null)
            {
                TouchEnded(this);
            }
        }
    }
}
