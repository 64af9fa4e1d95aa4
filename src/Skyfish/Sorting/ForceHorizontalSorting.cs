/*
 * Sorts this renderer horizontally through OrderInLayerSorter at Start; SortHorizontal is public
 * so other code can run the sort again.
 */
namespace peldador.Skyfish.Sorting
{
    using UnityEngine;

    public class ForceHorizontalSorting : MonoBehaviour
    {
        private void Start()
        {
            this.SortHorizontal();
        }

        public void SortHorizontal()
        {
            OrderInLayerSorter.Instance.SortHorizontal(base.GetComponent<Renderer>());
        }
    }
}
