/*
 * Pairs a TrailRenderer_Base with the PoolElement on the same object. The PoolElement is fetched
 * once in the constructor, and both are exposed read-only; ParticleRetriever builds this wrapper
 * when it hands out an improved trail.
 */
using UnityEngine;
using peldador.Utils;
using PigeonCoopToolkit.Effects.Trails;

namespace peldador.Skyfish.Particles
{
    public class ImprovedTrailPayload : MonoBehaviour
    {
        private TrailRenderer_Base _mTrailRenderer;
        private PoolElement _mPoolElement;

        public ImprovedTrailPayload(TrailRenderer_Base trailRenderer)
        {
            _mTrailRenderer = trailRenderer;
            _mPoolElement = trailRenderer.GetComponent<PoolElement>();
        }

        public TrailRenderer_Base TrailRenderer { get { return _mTrailRenderer; } }
        public PoolElement PoolElement { get { return _mPoolElement; } }
    }
}
