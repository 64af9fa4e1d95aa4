/*
 * Keeps a hand's child trail at the lowest sorting order and clears its points whenever the trail
 * is shown or hidden.
 */
using UnityEngine;

namespace peldador.Skyfish.Views {
    public class TutorialHand : MonoBehaviour {
        private TrailRenderer mTrail;

        private void Awake() {
            mTrail = GetComponentInChildren<TrailRenderer>();
            mTrail.sortingOrder = short.MinValue;
        }

        private void ActivateTrail() {
            mTrail.Clear();
            mTrail.gameObject.SetActive(true);
        }

        private void DeactivateTrail() {
            mTrail.Clear();
            mTrail.gameObject.SetActive(false);
        }
    }
}
