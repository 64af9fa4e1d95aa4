/*
 * Plays an Animator state named by the subclass on layer 0, starting at a random normalized time
 * so instances start out of phase.
 */
using UnityEngine;

public abstract class AbstractWaveAnimBehaviour : MonoBehaviour
{
    protected Animator mAnimator;

    protected abstract string GetWaveAnimationName();

    void Start()
    {
        mAnimator = GetComponent<Animator>();
        mAnimator.Play(GetWaveAnimationName(), 0, Random.Range(0f, 1f));
    }

    protected virtual void OnAnimationEnded()
    {

    }
}
