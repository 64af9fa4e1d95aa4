/*
 * Turns a distance and velocity into a time, or a distance and time into a velocity.
 */
namespace peldador.Skyfish
{
    /// <summary>
    /// Uniform motion: distance = velocity * time.
    /// </summary>
    public static class SimulatedPhysicsHelper
    {
        public static float CalculateUniformTime(float distance, float velocity)
        {
            // A zero velocity gives infinity by float division.
            return distance / velocity;
        }

        public static float CalculateUniformVelocity(float distance, float time)
        {
            return distance / time;
        }
    }
}
