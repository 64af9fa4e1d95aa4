/*
 * Copies the sortingOrder of ToCopyRenderer onto this SpriteRenderer once per CopySortNow call;
 * later changes to it are not followed.
 */
using UnityEngine;

namespace peldador.Skyfish.Sorting
{
    public class CopySorting : MonoBehaviour
    {
        [SerializeField]
        public SpriteRenderer ToCopyRenderer;

        public void CopySortNow()
        {
            this.GetComponent<SpriteRenderer>().sortingOrder = ToCopyRenderer.sortingOrder;
        }
    }
}
