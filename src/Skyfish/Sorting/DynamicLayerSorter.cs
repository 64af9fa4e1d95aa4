/*
 * On Awake, splits every child renderer into three groups: those carrying AlwaysOnTopSorting,
 * those carrying ForceHorizontalSorting, and all the rest. The first two groups are sorted once in
 * Start. The rest are sorted vertically through OrderInLayerSorter again on every Update.
 */
namespace peldador.Skyfish.Sorting
{
    using peldador.Utils;
    using System.Collections.Generic;
    using UnityEngine;

    public class DynamicLayerSorter : MonoBehaviour
    {
        private Renderer[] mDynamicRenderersList;
        private Renderer[] mAlwaysOnTopRenderersList;
        private Renderer[] mHorizontalSortingRenderersList;

        private void Awake()
        {
            // Passing true includes inactive children. The groups are fixed here, so renderers
            // added later are never sorted by this component.
            Renderer[] renderers = base.GetComponentsInChildren<Renderer>(true);
            this.mAlwaysOnTopRenderersList = new List<Renderer>(renderers.Where<Renderer>(delegate(Renderer renderer) {
                return renderer.gameObject.GetComponent<AlwaysOnTopSorting>() != null;
            })).ToArray();
            this.mHorizontalSortingRenderersList = new List<Renderer>(renderers.Where<Renderer>(delegate(Renderer renderer) {
                return renderer.gameObject.GetComponent<ForceHorizontalSorting>() != null;
            })).ToArray();
            // Removing both marked groups leaves the dynamic list. A renderer with both markers
            // sits in both static lists and ends with horizontal sorting, since that is applied
            // second in Start.
            this.mDynamicRenderersList = new List<Renderer>(renderers.Except<Renderer>(this.mAlwaysOnTopRenderersList)).ToArray();
            this.mDynamicRenderersList = new List<Renderer>(this.mDynamicRenderersList.Except<Renderer>(this.mHorizontalSortingRenderersList)).ToArray();
        }

        private void Start()
        {
            this.mAlwaysOnTopRenderersList.ForEach(delegate (Renderer renderer) {
                OrderInLayerSorter.SortAlwaysOnTop(renderer);
            });
            this.mHorizontalSortingRenderersList.ForEach(delegate (Renderer renderer) {
                OrderInLayerSorter.Instance.SortHorizontal(renderer);
            });
        }

        private void Update()
        {
            this.mDynamicRenderersList.ForEach(delegate (Renderer renderer) {
                OrderInLayerSorter.Instance.SortVertical(renderer);
            });
        }
    }
}
