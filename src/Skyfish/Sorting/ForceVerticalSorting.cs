/*
 * Sorts this renderer vertically through OrderInLayerSorter once, at Start, and never again.
 */
namespace peldador.Skyfish.Sorting
{
    using UnityEngine;

    public class ForceVerticalSorting : MonoBehaviour
    {
        private void Start()
        {
            OrderInLayerSorter.Instance.SortVertical(base.GetComponent<Renderer>());
        }
    }
}
