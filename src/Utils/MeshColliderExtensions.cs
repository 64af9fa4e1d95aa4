/*
 * Gives a mesh collider its own copy of its shared mesh by cloning the mesh and assigning the
 * clone back.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class MeshColliderExtensions
    {
        public static void FixMeshLoss(this MeshCollider meshCollider)
        {
            meshCollider.sharedMesh = Object.Instantiate(meshCollider.sharedMesh) as Mesh;
        }
    }
}
