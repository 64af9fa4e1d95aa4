// Stand-in for Unity's Camera and Light: they hold values and draw nothing, but a camera's
// screen/world conversions compute (orthographic, or perspective with Unity's default 60° field of view).
// Their settings are serialized fields, so that Object.Instantiate copies them as Unity does.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        private const float FieldOfView = 60f, NearClipPlane = 0.3f;
        private float? m_Aspect;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera, else null.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera == null || !camera.enabled) continue;
                    if (camera.CompareTag("MainCamera")) return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        [field: SerializeField] public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        /// <summary>Viewport rectangle, in fractions of the screen.</summary>
        [field: SerializeField] public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        [field: SerializeField] public float depth { get; set; }
        [field: SerializeField] public bool orthographic { get; set; }
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;

        /// <summary>Width over height of the camera's pixel rectangle on the Screen, unless set.</summary>
        public float aspect
        {
            get { Rect pixels = PixelRect(); return m_Aspect ?? (pixels.height > 0f ? pixels.width / pixels.height : 1f); }
            set { m_Aspect = value; }
        }

        private Rect PixelRect()
        {
            Rect r = rect;
            return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
        }

        // Half the height of the view at a distance along the camera's forward axis.
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(FieldOfView * 0.5 * Math.PI / 180.0);
        }

        private static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        /// <summary>z of the position is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = PixelRect();
            float halfHeight = HalfHeight(position.z);
            float x = ((position.x - pixels.x) / pixels.width * 2f - 1f) * halfHeight * aspect;
            float y = ((position.y - pixels.y) / pixels.height * 2f - 1f) * halfHeight;
            Transform t = transform;
            return t.position + t.right * x + t.up * y + t.forward * position.z;
        }

        /// <summary>z of the result is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pixels = PixelRect();
            Transform t = transform;
            Vector3 offset = position - t.position;
            float z = Dot(offset, t.forward);
            float halfHeight = HalfHeight(z);
            float x = (Dot(offset, t.right) / (halfHeight * aspect) + 1f) * 0.5f;
            float y = (Dot(offset, t.up) / halfHeight + 1f) * 0.5f;
            return new Vector3(pixels.x + x * pixels.width, pixels.y + y * pixels.height, z);
        }

        /// <summary>A ray from the near clip plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, NearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : (origin - transform.position).normalized);
        }
    }

    public class Light : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public float intensity { get; set; } = 1f;
    }
}
