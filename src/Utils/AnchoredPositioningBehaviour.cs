/*
 * Places an object's local position against a side of its camera's orthographic view, in edit mode
 * as well as at play time. Commit runs from Awake and whenever inspector values change. It first
 * resolves the camera, then computes each axis that has a reference anchor: the edge point at plus
 * or minus half the view size, shifted by half the object's size according to the internal anchor,
 * plus Offset. An axis whose reference anchor is None keeps its current coordinate, and z is never
 * changed.
 */
using UnityEngine;
using peldador.Utils;

namespace peldador.Utils
{
    public enum ExternalXAnchor 
    {
        None,
        Left,
        Right     
    }

    public enum InternalYAnchor 
    {
        Top,
        Middle,
        Bottom  
    }
    
    public enum ExternalYAnchor 
    {
        None,
        Top,
        Bottom
    }
    
    public enum InternalXAnchor 
    {
        Right,
        Center,
        Left
    }
       
    [ExecuteInEditMode]
    public class AnchoredPositioningBehaviour : MonoBehaviour
    {
        /// <summary>
        /// None, the default value, leaves the x coordinate untouched.
        /// </summary>
        public ExternalXAnchor ReferenceAnchorForX;

        public ExternalYAnchor ReferenceAnchorForY;

        /// <summary>
        /// The default is set explicitly because Right is the enum's first member and would
        /// otherwise be the default.
        /// </summary>
        public InternalXAnchor InternalAnchorForX = InternalXAnchor.Center;

        public InternalYAnchor InternalAnchorForY = InternalYAnchor.Middle;

        public Vector2 Offset;

        public Camera Camera;

        /// <summary>
        /// Resolved camera, refreshed on each Commit.
        /// </summary>
        private Camera mCamera;

        private Camera CurrentCamera {
            get {
                return mCamera;
            }
        }

        /// <summary>
        /// Prefers the assigned Camera field, then the nearest Camera on this object or an
        /// ancestor, and finally Camera.main.
        /// </summary>
        public void RefreshCamera()
        {
            if (Camera != null)
            {
                mCamera = Camera;
            }
            else {
                var t = transform;

                while (t != null)
                {
                    var cam = t.GetComponent<Camera>();
                    if (cam != null)
                    {
                        mCamera = cam;
                        return;
                    }                        
                    t = t.parent;
                }

                mCamera = Camera.main;
            }
        }

        void Awake()
        {
            Commit();
        }

        void OnValidate()
        {
            Commit();
        }

        public void Commit()
        {            
            RefreshCamera();

            var newPosition = GetNewPosition();
            transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);
        }

        private Vector2 GetNewPosition()
        {
            var cameraSize = CurrentCamera.GetOrtographicDrawingSize();
            var newX = transform.localPosition.x;
            var newY = transform.localPosition.y;
            var objSize = this.gameObject.GetSize(true, true);

            if (ReferenceAnchorForX != ExternalXAnchor.None)
            {
                // Example: a view width of 20 with Right gives 10. InternalXAnchor.Right on a
                // 4-wide object gives 8, and an Offset.x of -1 gives 7, which leaves the object's
                // right edge one unit inside the view edge.
                newX = GetPositionForCoordinateForX(cameraSize.x, ReferenceAnchorForX);
                // The compensation already updates newX through ref, so the assignment only
                // repeats that value.
                newX = CompensateInternalAnchorForX(ref newX, objSize.x, InternalAnchorForX);
                CompensateOffset(Coordinate2D.X, ref newX, Offset.x);
            }

            if (ReferenceAnchorForY != ExternalYAnchor.None)
            {
                newY = GetPositionForCoordinateForY(cameraSize.y, ReferenceAnchorForY);
                newY = CompensateInternalAnchorForY(ref newY, objSize.y, InternalAnchorForY);
                CompensateOffset(Coordinate2D.Y, ref newY, Offset.y);
            }

            return new Vector2(newX, newY);
        }

        protected virtual float CompensateInternalAnchorForX(ref float currentObjectCoordinate, float objectDimension, InternalXAnchor internalAnchor)
        {
            switch (internalAnchor)
            {
                // Left anchoring moves the centre right by half the width, so the object's left
                // edge sits on the reference point.
                case InternalXAnchor.Left:
                    currentObjectCoordinate += objectDimension / 2;
                    break;
                case InternalXAnchor.Right:
                    currentObjectCoordinate -= objectDimension / 2;
                    break;
                case InternalXAnchor.Center:
                    break;
                default:
                    break;
            }
            return currentObjectCoordinate;
        }

        protected virtual float CompensateInternalAnchorForY(ref float currentObjectCoordinate, float objectDimension, InternalYAnchor internalAnchor)
        {
            switch (internalAnchor)
            {
                // Top anchoring moves the centre down by half the height, so the top edge sits on
                // the reference point.
                case InternalYAnchor.Top:
                    currentObjectCoordinate -= objectDimension / 2;
                    break;
                case InternalYAnchor.Bottom:
                    currentObjectCoordinate += objectDimension / 2;
                    break;
                case InternalYAnchor.Middle:
                    break;
                default:
                    break;
            }
            return currentObjectCoordinate;
        }

        protected virtual float GetPositionForCoordinateForX(float cameraSize, ExternalXAnchor anchorType)
        {
            float newPosition = 0.0f;

            switch (anchorType)
            {
                case ExternalXAnchor.Left:
                    newPosition = -cameraSize / 2;
                    break;
                case ExternalXAnchor.Right:
                    newPosition = cameraSize / 2;
                    break;
                // Unhandled anchors return 0, the view's centre line.
                default:
                    break;
            }

            return newPosition;
        }

        protected virtual float GetPositionForCoordinateForY(float cameraSize, ExternalYAnchor anchorType)
        {
            float newPosition = 0.0f;

            switch (anchorType)
            {
                // Bottom is negative because y grows upward in Unity's coordinate space.
                case ExternalYAnchor.Bottom:
                    newPosition = -cameraSize / 2;
                    break;
                case ExternalYAnchor.Top:
                    newPosition = cameraSize / 2;
                    break;               
                default:
                    break;
            }

            return newPosition;
        }

        /// <summary>
        /// The coordinate argument is ignored here; overrides can use it to treat the axes
        /// differently.
        /// </summary>
        protected virtual void CompensateOffset(Coordinate2D coordinate, ref float position, float offset)
        {
            position += offset;
        }        
    }
}
