/*
 * Sets Renderer.sortingOrder across the scene from world position. Sort picks a rule for each
 * renderer under root objects (always on top, flat by y, or upright by z). Only after every
 * renderer is set does it let SortOthersRelatively and then CopySorting components adjust from
 * those values. It runs in Awake and again through the SortNow inspector toggle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.Sorting
{
    public class OrderInLayerSorter : MonoBehaviour
    {
        public static OrderInLayerSorter Instance { get; private set; }

        public bool Draw;
        [SerializeField] private bool SortNow = false;
        public int OverflowOffset = 0;

        /* MONO */
        /* Life-cycle */
        void Awake()
        {
            // The most recently awakened sorter becomes Instance, and sorting runs at once.
            Instance = this;
            Sort();
        }
        /* MONO */

        public void Sort()
        {
            var relativeSorters = new List<SortOthersRelatively>();
            var sortingCopyists = new List<CopySorting>();
            
            // Only root objects are collected; their children, inactive ones included, are reached
            // through GetComponentsInChildren. A ManualSorting component on a root excludes that
            // whole hierarchy.
            FindObjectsOfType<GameObject>()
                .Where(obj => obj.transform.parent == null)
                .Where(obj => obj.GetComponent<ManualSorting>() == null)
                .ForEach
                (
                    gameObj => 
                    {
                        gameObj.GetComponentsInChildren<Renderer>(true).ForEach
                        (
                            renderer => 
                            {
                                // Rule order matters. AlwaysOnTop wins first. Next, a renderer
                                // tilted about 90 degrees on x (tolerance 1) counts as flat unless
                                // it has ForceVerticalSorting. Then ForceHorizontalSorting forces
                                // flat, and every other renderer sorts by depth.
                                if (renderer.gameObject.GetComponent<AlwaysOnTopSorting>() != null)
                                    SortAlwaysOnTop(renderer);
                                else if (renderer.transform.rotation.eulerAngles.x.Aproximate(90, 1f) && renderer.gameObject.GetComponent<ForceVerticalSorting>() == null)
                                    SortHorizontal(renderer);
                                else if (renderer.gameObject.GetComponent<ForceHorizontalSorting>() != null)
                                    SortHorizontal(renderer);
                                else
                                    SortVertical(renderer);
                            }
                        );

                        relativeSorters.AddRange(gameObj.GetComponentsInChildren<SortOthersRelatively>());

			            sortingCopyists.AddRange(gameObj.GetComponentsInChildren<CopySorting>());
                    }
                );

            // Runs after the renderer loop because SortOthers reads the base SpriteRenderer order
            // set above.
            relativeSorters.ForEach(relativeSorter => relativeSorter.SortOthers());
            sortingCopyists.ForEach(sortingCopyist => sortingCopyist.CopySortNow());
        }

        public void SortHorizontal(Renderer renderer)
        {
            var sortingValue = Mathf.RoundToInt(renderer.transform.position.y);
            
            // Pushes flat renderers near the bottom of the 16-bit range: y = 3 gives 3 - 32700 =
            // -32697.
            renderer.sortingOrder = sortingValue - 32700;
        }

        public void SortVertical(Renderer renderer)
        {
            var overflowValue = OverflowOffset * 10;
            var sortingValue = -Mathf.RoundToInt(renderer.transform.position.z * 10f);

            overflowValue += sortingValue;

            // For example, with OverflowOffset 0 and z = 2.34, -RoundToInt(23.4) = -23, and -23 *
            // 32600 / 32767 truncates to -22. The scaling keeps results within ±32600, below the
            // on-top value 32767.
            var scaledValue = overflowValue * 32600 / 32767;

            renderer.sortingOrder = scaledValue;
        }

        public static void SortAlwaysOnTop(Renderer renderer)
        {
            renderer.sortingOrder = 32767;
        }

        /* EDITOR */
            void OnValidate()
            {
                if (SortNow)
                {
                    // Cleared before sorting, so the toggle behaves as a one-shot button.
                    SortNow = false;
                    Sort();
                }
            }
        /* EDITOR */
    }

    public class SortOthersRelatively : MonoBehaviour
    {
        private enum eSortingDirections { Crescent = 1, Decrescent = -1 }
        
        [SerializeField] private GameObject[] _others;
        [SerializeField] private eSortingDirections _sortingDirection = eSortingDirections.Crescent;
        [SerializeField, Range(1, 1000)] private int _step = 1;

        public void SortOthers()
        {
            var baseOrder = GetComponent<SpriteRenderer>().sortingOrder;
            
            // The i-th other gets baseOrder plus (i + 1) * step in the chosen direction: base 10
            // with step 2 gives 12, 14 ascending, or 8, 6 descending.
            for (int i = 0; i < _others.Length; i++)
                _others[i].GetComponent<SpriteRenderer>().sortingOrder = baseOrder + ((i * _step) + _step) * (int)_sortingDirection;
        }
    }
}
