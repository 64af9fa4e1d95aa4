/*
 * Marks a touchable child as a selector stop, with a sort index, an offset anchor and the side the
 * selector should face.
 */
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish.Views {
    [RequireComponent(typeof(ITouchable))]
    public class SelectableItem : MonoBehaviour {
        [SerializeField]
        private int _index = 0;

        public int Index {
            get { return _index; }
            set { _index = value; }
        }

        [SerializeField]
        private Vector2 _offset = Vector2.zero;

        /// <summary>
        /// The offset is added to world x and y; for example, position (100, 50) with offset (10,
        /// -5) gives (110, 45).
        /// </summary>
        public Vector2 AnchorPosition {
            get {
                Vector3 transformPos = transform.position;
                return new Vector2(transformPos.x + _offset.x,
                                   transform.position.y + _offset.y);
            }
        }

        [SerializeField]
        private ItemSelectorLookDirection _lookTo;

        public ItemSelectorLookDirection LookTo { get { return _lookTo; } }

        /// <summary>
        /// Draws a magenta sphere of radius 10 at the anchor, at the item's own depth.
        /// </summary>
        void OnDrawGizmosSelected() {
            var pos = (Vector3)AnchorPosition;
            pos.z = transform.position.z;
            Gizmos.color = new Color(1, 0, 1);
            Gizmos.DrawSphere(pos, 10f);
        }
    }
}
