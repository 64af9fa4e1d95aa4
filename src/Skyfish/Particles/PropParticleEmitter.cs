/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Particles;

namespace peldador.Skyfish.Particles
{
    public class PropParticleEmitter : MonoBehaviour
    {
    }
}
