/*
 * Lifetime controller for an area-sized object that can report a world-space box around its
 * visible renderers.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish {
    [DisallowMultipleComponent]
    public class AreaObjectLifetimeController : BaseObjectLifetimeController
    {
        private Bounds mBounds;

        /// <summary>
        /// Recomputed on every read.
        /// </summary>
        public Bounds Bounds { get {
            return FindBounds ();
        }}

        private Bounds FindBounds() {
            // Particle and trail renderers are left out so that effects do not stretch the box;
            // the remaining boxes are merged, starting from the first one.
            Renderer[] lRenderers = GetComponentsInChildren<Renderer> ()
                .Where(lRenderer => !(lRenderer is ParticleSystemRenderer) && !(lRenderer is TrailRenderer))
                .ToArray();
            Bounds lBounds = lRenderers.First().bounds;
            if(lRenderers.Length > 1) {
                for(int i = 1; i < lRenderers.Length; i ++) {
                    lBounds.Encapsulate(lRenderers[i].bounds);
                }
            }

            Vector3 lSize = lBounds.size;
            Vector3 lCenter = lBounds.center;
            Bounds lBoundsInWorldCoords = new Bounds(lCenter, lSize);
            return lBoundsInWorldCoords;
        }

        private Collider FindCollider(){
            // Prefers the first collider whose object is on the layer named Scene, falls back to
            // the first collider found, and returns null when there are none.
            Collider[] lColliders = GetComponentsInChildren<Collider> ();
            if (lColliders.Length == 0)
                return null;
            else {
                foreach(Collider lCollider in lColliders) {
                    string mLayerName = LayerMask.LayerToName (lCollider.gameObject.layer);
                    if (mLayerName.Equals ("Scene")) {
                        return lCollider;
                    }
                }
            }
            return lColliders[0];
        }
    }
}
