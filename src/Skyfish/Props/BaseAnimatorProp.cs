using peldador.Skyfish.Snapshots;
using UnityEngine;

namespace peldador.Skyfish.Props
{
    /// <summary>
    /// A level prop played by an Animator under it: the animator runs while the prop's area is
    /// active and halts while it sleeps.
    /// </summary>
    public abstract class BaseAnimatorProp : MonoBehaviourWithLifetime
    {
        protected Animator Animator { get; private set; }

        protected override Snapshot InternalAwake()
        {
            Animator = GetComponentInChildren<Animator>();

            return base.InternalAwake();
        }

        protected override void OnActivate()
        {
            Animator.enabled = true;
        }

        protected override void OnSleep()
        {
            Animator.enabled = false;
        }
    }
}
