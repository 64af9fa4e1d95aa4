using peldador.Skyfish.Weapons;
using UnityEngine;

namespace peldador.Skyfish.HookPullable
{
    /// <summary>
    /// Anything the hook can attach to and pull back toward the rod.
    /// </summary>
    public interface IHookPullable
    {
        bool CanAttach(Hook hook);

        Collider GetParticleCollider();

        void OnBeganPulling();

        void OnEndedPulling(float stunDuration);

        Transform GetHookPullableTransform();

        Transform GetHookPullableParent();

        void SetHookPullableParent(Transform parent);

        void TryStunBecauseCouldNotPull(float stunDuration);

        Bounds GetCameraBounds();

        /// <summary>
        /// Returns true and sets collider when the pull test must use that collider instead of
        /// the camera bounds.
        /// </summary>
        bool TryGetPullTestCollider(ref Collider collider);

        /// <summary>
        /// Positions the hook passes through on its way back, or null for a straight return.
        /// </summary>
        Vector3[] IntermediatePositions { get; }

        void ArrivedOnIntermediatePosition(int index);
    }
}
