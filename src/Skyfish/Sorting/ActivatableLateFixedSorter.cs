/*
 * While Active, forces the renderer's sortingOrder to _orderInLayer (32000 by default) every
 * frame. This runs in LateUpdate, after any Update, so it overrides per-frame sorting done in
 * Update. Active starts false.
 */
namespace peldador.Skyfish.Sorting
{
    using UnityEngine;

    public class ActivatableLateFixedSorter : MonoBehaviour
    {
        [SerializeField]
        private int _orderInLayer = 0x7d00;
        private Renderer mRenderer;

        private void Awake()
        {
            this.mRenderer = base.GetComponent<Renderer>();
        }

        private void LateUpdate()
        {
            if (this.Active)
            {
                this.mRenderer.sortingOrder = this._orderInLayer;
            }
        }

        public bool Active { get; set; }
    }
}
