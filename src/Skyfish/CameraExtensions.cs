/*
 * Camera drawing size with the vertical extent scaled by the project's camera distortion constant.
 */
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish {
	public static class CameraExtensions
	{
        public static Vector2 GetImprovedSize(this Camera camera)
        {
            Vector2 camSize = camera.GetOrtographicDrawingSize();
            return new Vector2(camSize.x, camSize.y * Constants.CAMERA_Y_DISTORTION);
        }
    }
}
