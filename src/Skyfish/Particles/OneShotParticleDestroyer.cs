/*
 * Watches the ParticleSystems on its object and children, and calls OnPoolElementActionFinished on
 * the object's PoolElement in any LateUpdate where the search for a live system yields null.
 * ParticleRetriever attaches it to one-shot particles.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Particles
{
    public class OneShotParticleDestroyer : MonoBehaviour
    {
        private ParticleSystem[] mParticleSystems;
        private PoolElement mPoolElement;

        /* Life-cycle */
			void Awake()
            {
                // Cached once in Awake, so a system added to the hierarchy later is not watched.
                mParticleSystems = GetComponentsInChildren<ParticleSystem>();
                mPoolElement = GetComponent<PoolElement>();
            }
            void LateUpdate()
            {
                bool shouldBeAlive = false;

                if (mParticleSystems != null)
                    shouldBeAlive = mParticleSystems.First(particleSystem => particleSystem.IsAlive()) != null;
                
				if (!shouldBeAlive)
					mPoolElement.OnPoolElementActionFinished();
            }
        /* Life-cycle */
    }
}
