// Stand-in for UnityEngine.Rect (the Unity engine is not on this machine): a 2D rectangle by corner
// (x, y) and size, with the members the game's scripts use.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }
}
