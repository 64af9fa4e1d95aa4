using UnityEngine;

namespace peldador.Skyfish.VelocityProviders
{
    /// <summary>
    /// Es un IMoveToProvider que calcula una velocidad uniforme para recorrer la distancia 
    /// hasta la posición de destino en un tiempo establecido.
    /// </summary>
    public class FixedTimeProvider : IMoveToProvider, ITimeStoppableVelocityProvider, IVelocityProvider
    {
        #region Fields
        private Vector3 mDestinationPosition;
        private float mTime;
        private float mVelocity;
        #endregion

        #region Constructors
        public FixedTimeProvider(float time, Vector3 currentPosition, Vector3 destinationPosition)
        {
            // Guardamos variables
            mTime = time;
            mDestinationPosition = destinationPosition;

            // Calculamos la distancia de la trayectoria que 
            // nos queda por recorrer: 
            Vector3 distanceVector = destinationPosition - currentPosition;

            // Calculamos la velocidad necesaria para el MRU que nos 
            // lleve a lo largo de esa distancia en el tiempo establecido:
            mVelocity = SimulatedPhysicsHelper.CalculateUniformVelocity(distanceVector.magnitude, mTime);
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
            get { return mDestinationPosition; }
        }

        public float Time
        {
            get { return mTime; }
        }

        public void Update(float time) { }
        #endregion
    }
}
