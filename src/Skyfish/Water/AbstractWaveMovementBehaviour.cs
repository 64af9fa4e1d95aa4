/*
 * Prop base that adds a module to the base awake snapshot, playing the subclass's animation from a
 * random start between 0 and 1. It does no per-frame update.
 */
using peldador.Skyfish.Props;
using peldador.Skyfish.Snapshots;
using UnityEngine;

namespace peldador.Skyfish.Water
{
    public abstract class AbstractWaveMovementBehaviour : BaseAnimatorProp
    {
        protected abstract string GetAnimationName();

        protected override Snapshot InternalAwake()
        {
            Snapshot snapshot = base.InternalAwake();

            snapshot.AddModules(
                new PlayAnimationSnapshot(Animator, GetAnimationName(), Random.Range(0f, 1f)));

            return snapshot;
        }

        protected override void InternalUpdate()
        {
        }
    }
}
