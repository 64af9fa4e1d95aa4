/*
 * Forwards OnShouldBeginMoving from the child object to the parent Whale by name with SendMessage,
 * which lifts the whale's start-of-movement lock.
 */
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class WhaleAnimationBridge : MonoBehaviour
    {
        private Whale mWhale;
        
        #region MonoBehaviour methods
        private void Awake()
        {
            mWhale = GetComponentInParent<Whale>();
        }
        #endregion
        
        public void OnShouldBeginMoving()
        {
            mWhale.SendMessage("OnShouldBeginMoving");
        }
    }
}
