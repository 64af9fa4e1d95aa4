/*
 * Holds a fixed speed and a destination, and works out once, in the constructor, how long a
 * uniform move at that speed takes over the straight-line distance; nothing changes afterwards
 * because Update is empty.
 */
using UnityEngine;

namespace peldador.Skyfish.VelocityProviders
{
    /// <summary>
    /// Es un IMoveToProvider que mantiene una velocidad fija y calcula el tiempo 
    /// necesario para llegar a la posición de destino con esa velocidad.
    /// </summary>
    public class FixedFollowerVelocityProvider : IMoveToProvider, ITimeStoppableVelocityProvider, IVelocityProvider
    {
        #region Fields
        private float mVelocity;
        
        private float _mTime;
        private Vector3 _mDestinationPosition;
        #endregion

        #region Constructors
        public FixedFollowerVelocityProvider(float velocity, Vector3 initialPosition, Vector3 destinationPosition)
        {
            mVelocity = velocity;

            Vector3 distanceVector = destinationPosition - initialPosition;
            // The full 3D magnitude is used, so a vertical offset adds to the distance and the
            // time; from (0,0,0) to (3,4,0) the distance is 5.
            float distance = distanceVector.magnitude;
            _mTime = SimulatedPhysicsHelper.CalculateUniformTime(distance, velocity);
            _mDestinationPosition = destinationPosition;
        }
        #endregion

        #region Implementation of ITimeStoppableVelocityProvider
        public float AbsoluteVelocity
        {
            get { return mVelocity; }
        }
        #endregion

        #region Implementation of IVelocityProvider
        public Vector3 DestinationPosition
        {
            get { return _mDestinationPosition; }
        }

        public float Time
        {
            get { return _mTime; }
        }
        /// <summary>
        /// Empty, so Time keeps the constructor's value however much time passes.
        /// </summary>
        public void Update(float time) { }
        #endregion
    }
}
