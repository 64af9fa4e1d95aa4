using System;
using UnityEngine;

namespace peldador.Skyfish.Views.LevelSelect
{
    /// <summary>
    /// Element of the level-select map that appears in an animated sequence, one after another.
    /// </summary>
    public interface IAnimatableElement
    {
        /// <summary>
        /// Raised with the transform the camera should move to while the element animates.
        /// </summary>
        event Action<Transform> FocusChanged;

        Transform StartFocusTransform { get; }

        /// <summary>
        /// Puts the element in its state before the animation.
        /// </summary>
        void Prepare();

        /// <summary>
        /// Starts the animation and calls hangUpAction once the next element may start; the
        /// elements of the map always return true.
        /// </summary>
        bool Animate(Action hangUpAction, float intervalBetweenElements, bool isLast);
    }
}
