namespace peldador.Utils.LayerSystem
{
    using UnityEngine;

    /// <summary>
    /// A scrolling area whose visible window is marked by two objects placed in the editor, at its
    /// bottom left and top right corners.
    /// </summary>
    public class ScrollingArea : BaseScrollingArea
    {
        [SerializeField]
        private Transform _areaBorderBottomLeft;

        [SerializeField]
        private Transform _areaBorderTopRight;

        protected override Vector3 GetTopRightAreaBorder()
        {
            return _areaBorderTopRight.localPosition;
        }

        protected override Vector3 GetBottomLeftAreaBorder()
        {
            return _areaBorderBottomLeft.localPosition;
        }
    }
}
