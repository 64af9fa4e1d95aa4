/*
 * At Start, hands this object's renderer once to OrderInLayerSorter.SortAlwaysOnTop;
 * DynamicLayerSorter also uses this component as a marker.
 */
namespace peldador.Skyfish.Sorting
{
    using UnityEngine;

    public class AlwaysOnTopSorting : MonoBehaviour
    {
        private void Start()
        {
            OrderInLayerSorter.SortAlwaysOnTop(base.GetComponent<Renderer>());
        }
    }
}
