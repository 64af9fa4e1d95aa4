/*
 * Builds and caches, for each layer, a bit mask of the layers it collides with under the physics
 * layer collision settings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Collisions 
{
    public static class CollisionMaskRetriever 
    {
        private const int NUMBER_OF_LAYERS = 32;
        /// <summary>
        /// Entries are never removed, so changes to the ignore settings after a layer's first
        /// lookup are not reflected for that layer.
        /// </summary>
        private static Dictionary<int, int> sCollidingMasks = new Dictionary<int, int>();
        
        public static int GetCollidingMask(int layer) 
        {
            if(!sCollidingMasks.ContainsKey(layer)) 
            {
                bool isFirst = true;
                int completeMask = 0;
                for(int i = 0; i < CollisionMaskRetriever.NUMBER_OF_LAYERS; i++) 
                {
                    if(!Physics.GetIgnoreLayerCollision(layer, i)) 
                    {
                        // Bit i stands for layer i, so a layer colliding only with layers 0 and 3
                        // gives 1 | 8 = 9. The isFirst branch gives the same result as or-ing into
                        // zero.
                        int mask = 1<<i;
                        if(isFirst) 
                        {
                            isFirst = false;
                            completeMask = mask;
                        }
                        else 
                        {
                            completeMask |= mask;    
                        }
                    }
                }
                sCollidingMasks[layer] = completeMask;
            }

            return sCollidingMasks[layer];
        }

    }
}
