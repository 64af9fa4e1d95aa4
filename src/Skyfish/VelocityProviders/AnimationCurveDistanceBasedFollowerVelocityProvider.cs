/*
 * Supplies a speed for an object travelling towards a fixed point or a moving transform. The speed
 * comes from an animation curve keyed by how much of the start-to-destination distance has been
 * covered. Each Update recomputes the curve value from current positions, and AbsoluteVelocity
 * scales it by the multiplier.
 */
using UnityEngine;

namespace peldador.Skyfish.VelocityProviders
{
    public class AnimationCurveDistanceBasedFollowerVelocityProvider : IMoveToProvider, IVelocityProvider
    {
        #region Nested classes
        private enum Mode
        {
            FixedDestination,
            DynamicDestination
        }
        #endregion

        #region Fields
        Vector3 mInitialPosition;
        Vector3 mDestinationPosition;
        Transform mTravellingTransform;
        Transform mDestinationTransform;
        AnimationCurve mAnimationCurve;
        float mVelocityMultiplier;
        Mode mMode;

        float _mAbsoluteVelocity;
        #endregion

        #region Constructors
        public AnimationCurveDistanceBasedFollowerVelocityProvider(AnimationCurve animationCurve, Transform travellingTransform, Vector3 destinationPosition, float velocityMultiplier)
        {
            mAnimationCurve = animationCurve;
            // The start point is captured once here; progress is always measured from it, even if
            // the destination later moves.
            mInitialPosition = travellingTransform.position;
            mTravellingTransform = travellingTransform;
            mDestinationPosition = destinationPosition;
            mVelocityMultiplier = velocityMultiplier;

            mMode = Mode.FixedDestination;

            CalculateVelocity();
        }

        public AnimationCurveDistanceBasedFollowerVelocityProvider(AnimationCurve animationCurve, Transform travellingTransform, Transform destinationTransform, float velocityMultiplier)
        {
            mAnimationCurve = animationCurve;
            mInitialPosition = travellingTransform.position;
            mTravellingTransform = travellingTransform;
            mDestinationTransform = destinationTransform;
            mVelocityMultiplier = velocityMultiplier;

            mMode = Mode.DynamicDestination;

            CalculateVelocity();
        }
        #endregion

        #region Methods
        private void CalculateVelocity()
        {
            // Obtemos la posición de destino
            Vector3 destinationPosition = (mMode == Mode.FixedDestination) ? mDestinationPosition : mDestinationTransform.position;

            // Obtenemos la distancia entre posición inicial y destino
            float distanceBaseModule = (destinationPosition - mInitialPosition).magnitude;

            // Calculamos la distancia actual a la posición inicial
            float distanceActual = (mTravellingTransform.position - mInitialPosition).magnitude;

            // Obtenemos el porcentaje de distancia
            float distance = Mathf.Clamp01(distanceActual / distanceBaseModule);

            // Actualizamos la velocidad evaluando la curva
            _mAbsoluteVelocity = mAnimationCurve.Evaluate(distance);
        }

        /// <summary>
        /// The elapsed time argument is ignored; the speed depends only on positions.
        /// </summary>
        public void Update(float time) 
        {
            CalculateVelocity();
        }
        #endregion

        #region Properties
        public float AbsoluteVelocity
        {
            // The multiplier is applied on every read, not stored in the cached value.
            get { return _mAbsoluteVelocity * mVelocityMultiplier; }
        }

        public Vector3 DestinationPosition
        {
            get
            {
                if (mMode == Mode.FixedDestination)
                {
                    return mDestinationPosition;
                }
                else
                {
                    // In dynamic mode the destination is read live from the transform.
                    return mDestinationTransform.position;
                }
            }
        }
        #endregion
    }
}
