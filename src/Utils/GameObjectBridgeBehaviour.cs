/*
 * Forwards a MonoBehaviour's per-frame, physics-step and destroy callbacks to delegates given in
 * Initialize, so plain classes can receive them. Until Initialize runs, each callback does
 * nothing. The update handlers receive the frame or fixed time step.
 */
using System;
using UnityEngine;

namespace peldador.Utils 
{
    public class GameObjectBridgeBehaviour : MonoBehaviour 
    {
        private Action<float> mUpdateHandler = null;
        private Action<float> mFixedUpdateHandler = null;
        private Action mDestroyHandler = null;

        public GameObjectBridgeBehaviour()
        {
        }

        /// <summary>
        /// Calling again replaces all three handlers, and passing null turns that callback off.
        /// </summary>
        public void Initialize(Action<float> updateHandler, Action<float> fixedUpdateHandler, Action destroyHandler) 
        {
            this.mUpdateHandler = updateHandler;
            this.mFixedUpdateHandler = fixedUpdateHandler;
            this.mDestroyHandler = destroyHandler;
        }

		private void Update()
		{
            if(this.mUpdateHandler != null) 
            	this.mUpdateHandler(Time.deltaTime);
		}
		
		private void FixedUpdate()
		{
            if(this.mFixedUpdateHandler != null) 
            	this.mFixedUpdateHandler(Time.fixedDeltaTime);
		}

		private void OnDestroy()
		{
            if(this.mDestroyHandler != null) 
            	this.mDestroyHandler();
		}
    }
}
