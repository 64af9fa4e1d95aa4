// Stand-in for UnityEngine.Random (the Unity engine is not on this machine): Range with Unity's
// bounds, float max inclusive and int max exclusive.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        // A value in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            double u = s_Random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
            return (float)(min + (max - min) * u);
        }

        // A value in [min, max); min when max == min; in (max, min] when max < min.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(s_Random.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(s_Random.NextDouble() * ((long)min - max)));
            return min;
        }
    }
}
