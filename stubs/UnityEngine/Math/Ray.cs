// Stand-in for UnityEngine.Ray (the Unity engine is not on this machine): an origin and a unit
// direction, as the camera's ScreenPointToRay gives and Physics.RaycastAll takes.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    }
}
