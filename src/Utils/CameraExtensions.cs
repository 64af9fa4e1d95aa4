/*
 * Converts between an orthographic camera's size value, which is half the visible height, and the
 * width and height of the area it shows.
 */
using UnityEngine;

namespace peldador.Utils 
{
    public static class CameraExtensions 
    {
        public static Vector3 GetOrtographicDrawingSize(this Camera camera) 
        {
            if(camera != null) 
            {
                float height = camera.orthographicSize*2;
                // With orthographicSize 5 and aspect 1.5, the height is 10 and the width 15. A
                // null camera yields a zero vector.
                float width = height*camera.aspect;
                return new Vector3(width, height);
            }
            return new Vector3();
        }

        public static float GetOrtographicSizeByCameraWidth(this Camera camera, float cameraWidth) 
        {
            // The width becomes a height through the aspect ratio, and that height is then halved.
            float orthographicCameraHeight = cameraWidth/camera.aspect;
            return GetOrtographicSizeByCameraHeight(orthographicCameraHeight);
        }

        public static float GetOrtographicSizeByCameraHeight(float cameraHeight) 
        {
            float orthographicSize = cameraHeight/2;
            return orthographicSize;
        }

    }

}
