/*
 * Measures GameObjects by merging per-transform bounds into one box, finds the camera above an
 * object, and toggles the renderers under it. GetBounds gathers either the object's own transform
 * or every transform below it and gets a bounds for each through a transform-sequence helper. It
 * then grows the first bounds to hold the rest, and GetSize reads the size of the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils 
{
    public static class GameObjectExtensions 
    {
        public static Bounds GetBounds(this GameObject obj, bool recursive, bool includeInactive) 
        {
            IEnumerable<Transform> transforms;
            if(recursive) 
                transforms = obj.GetComponentsInChildren<Transform>(includeInactive);
            else 
                transforms = obj.transform.AsEnumerable();

            // When no bounds are found, a zero-sized Bounds at the origin is returned.
            if(transforms != null && transforms.Count() > 0) 
            {
                Bounds[] childrenBounds = transforms.GetBounds().ToArray();
                if(childrenBounds.Length > 0) 
                {
                    // Starting from the first bounds instead of an empty one keeps the origin out
                    // of the merged box unless some bounds contains it.
                    Bounds bounds = childrenBounds[0];
                    for(int i = 1; i < childrenBounds.Length; i++) 
                    {
                        bounds.Encapsulate(childrenBounds[i]);
                    }
                    return bounds;
                }
            }
            return new Bounds();
        }

        public static Vector3 GetSize(this GameObject obj, bool recursive, bool includeInactive) 
        {
            return GetBounds(obj, recursive, includeInactive).size;
        }

        public static Camera GetParentCamera(this GameObject obj, bool includeInactive = false)
        {
            // The nearest camera on this object or its parents wins, and otherwise Camera.main is
            // returned, which may be null.
            Camera[] componentCameras = obj.GetComponentsInParent<Camera>(includeInactive);
            if(componentCameras.Length > 0) 
                return componentCameras[0];
            return Camera.main;
        }

        public static void SetVisibility(this GameObject gameObject, bool visible) 
        {
            // This call skips inactive children, so their renderers keep their current state.
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach(Renderer renderer in renderers) 
            {
                renderer.enabled = visible;
            }
        }

    }
}
