/*
 * Builds the pools listed in PoolManager's database, then ParticleRetriever's particle and trail
 * pools, so both exist before anything pops from them.
 */
using peldador.Skyfish.Particles;
using peldador.Utils;

namespace peldador.Skyfish
{
    public static class PoolInitializer
    {
        public static void Initialize()
        {
            PoolManager.Instance.CreatePoolsUsingDatabase();
            ParticleRetriever.CreatePools();
        }
    }
}
