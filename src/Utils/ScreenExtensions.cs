/*
 * Reports the display's full pixel size. It starts from Unity's Screen values and, on Android,
 * replaces them with the default display's real metrics read through JNI. The Java calls sit in a
 * try with an empty catch, so if any of them throws, the method returns without rethrowing;
 * whatever width and height hold at that point, starting from the Screen values, is what the
 * caller gets.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class ScreenExtensions
    {
        public static void GetFixedDimensions (ref int width, ref int height)
        {
            // Assigned before the try, so these values remain as the fallback when the Java path
            // fails.
            width = Screen.width;
            height = Screen.height;

            try
            {
                // Each using block releases its JNI reference on exit, innermost first.
                using (AndroidJavaClass androidPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaClass displayMetricsClass = new AndroidJavaClass ("android.util.DisplayMetrics"))
                    {
                        using (AndroidJavaObject displayMetrics = new AndroidJavaObject ("android.util.DisplayMetrics"))
                        {
                            using (AndroidJavaObject activity = androidPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
                            {
                                using (AndroidJavaObject windowManager = activity.Call<AndroidJavaObject> ("getWindowManager"))
                                {
                                    using (AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject> ("getDefaultDisplay"))
                                    {
                                        // Unlike getMetrics, getRealMetrics does not subtract
                                        // system decorations such as the navigation bar.
                                        defaultDisplay.Call ("getRealMetrics", displayMetrics);
                                        width = displayMetrics.Get<int> ("widthPixels");
                                        height = displayMetrics.Get<int> ("heightPixels");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
