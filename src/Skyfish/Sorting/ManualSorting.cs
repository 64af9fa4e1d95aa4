/*
 * Gives the SpriteRenderers of _gameObjects consecutive sortingOrder values in array order. The
 * values start at _initialValue and step by _step upward or downward. Sorting runs at Start and
 * again whenever ChangeInitialValue is called.
 */
namespace peldador.Skyfish.Sorting
{
    using peldador.Utils;
    using System;
    using UnityEngine;

    public class ManualSorting : MonoBehaviour
    {
        [SerializeField, Range(1f, 1000f)]
        private int _step = 1;
        [SerializeField]
        private short _initialValue;
        [SerializeField]
        private eSortingDirections _sortingDirection = eSortingDirections.Crescent;
        [SerializeField]
        private GameObject[] _gameObjects;

        public void ChangeInitialValue(short newValue)
        {
            this._initialValue = newValue;
            this.Sort();
        }

        private void Sort()
        {
            // Example: an initial value of 10, a step of 5 and Decrescent give 10, 5, 0 and -5 for
            // four objects.
            int sortIndex = this._initialValue;
            (from gameObj in this._gameObjects select gameObj.GetComponent<SpriteRenderer>()).ForEach(delegate (SpriteRenderer renderer) {
                renderer.sortingOrder = sortIndex;
                sortIndex += this._step * ((int) this._sortingDirection);
            });
        }

        private void Start()
        {
            this.Sort();
        }

        /// <summary>
        /// The enum values are the signs that Sort multiplies into _step.
        /// </summary>
        private enum eSortingDirections
        {
            Crescent = 1,
            Decrescent = -1
        }
    }
}
