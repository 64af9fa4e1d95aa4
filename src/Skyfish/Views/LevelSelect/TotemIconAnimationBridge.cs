/*
 * Forwards a call from the child object to the parent TotemIcon by name with SendMessage, which
 * also reaches that class's private OnBrokenAnimationFinished.
 */
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    public class TotemIconAnimationBridge : MonoBehaviour
    {
        private TotemIcon mTotemIcon;
        
        #region MonoBehaviour methods
        private void Awake()
        {
            mTotemIcon = GetComponentInParent<TotemIcon>();
        }
        #endregion
        
        public void OnBrokenAnimationFinished()
        {
            mTotemIcon.SendMessage("OnBrokenAnimationFinished");
        }
    }
}
