using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.tk2d
{
    /// <summary>
    /// Horizontal slider over its collider, seen through the camera of the layer that holds it: a
    /// touch that begins on it, and the drag of that finger, set the value from 0 at the collider's
    /// left edge to 1 at its right edge. The handle follows the value.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class Slider : MonoBehaviour
    {
        public delegate void SliderHandler(Slider slider);

        public event SliderHandler ValueChanged;

        [SerializeField]
        private Transform _handle;

        private float mSelectedValue;
        private int? mFingerId;

        /// <summary>
        /// Clamped to 0..1; every set moves the handle and raises ValueChanged.
        /// </summary>
        public float SelectedValue
        {
            get
            {
                return mSelectedValue;
            }
            set
            {
                mSelectedValue = Mathf.Clamp01(value);
                Bounds bounds = GetComponent<Collider>().bounds;
                _handle.position = new Vector3(Mathf.Lerp(bounds.min.x, bounds.max.x, mSelectedValue), _handle.position.y, _handle.position.z);

                if (ValueChanged != null)
                {
                    ValueChanged(this);
                }
            }
        }

        public void OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            Camera camera = GetComponentInParent<Camera>();
            Collider sliderCollider = GetComponent<Collider>();

            if (touchPhase == InputManager.TouchPhases.Began)
            {
                // Only a touch that begins on the slider grabs it.
                bool hit = Physics.RaycastAll(camera.ScreenPointToRay(screenPosition)).Any(info => info.collider == sliderCollider);
                if (!hit)
                {
                    return;
                }
                mFingerId = fingerId;
            }
            else if (mFingerId != fingerId)
            {
                return;
            }
            else if (touchPhase == InputManager.TouchPhases.Ended)
            {
                mFingerId = null;
            }

            Bounds bounds = sliderCollider.bounds;
            float x = camera.ScreenToWorldPoint(screenPosition).x;
            SelectedValue = (x - bounds.min.x) / (bounds.max.x - bounds.min.x);
        }
    }
}
