// Stand-in for Unity's device services on a desktop: system info, sleep timeout, gizmos (drawing
// nothing) and the Android Java bridge, which can be constructed but answers default values.
using System;

namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    /// <summary>Desktop values by default; the host or a test may set others.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Desktop";
        public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void Call(string methodName, params object[] args) { }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
