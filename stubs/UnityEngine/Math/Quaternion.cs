// Stand-in for UnityEngine.Quaternion (the Unity engine is not on this machine): a rotation as a unit
// quaternion (x, y, z, w), with the members the game's scripts use. Unity's conventions: left-handed,
// angles in degrees, Euler(x, y, z) turns by z around Z, then by x around X, then by y around Y (all
// about the fixed axes), and a * b applies b first, then a.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qY * qX * qZ, multiplied out.
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        // The Euler angles (degrees, each in [0, 360)) that Euler() turns back into this rotation.
        // At X = ±90° (gimbal lock) Y and Z turn about one axis; Z is then reported as 0.
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                double s = n > 0.0 ? 2.0 / n : 0.0;
                // Entries of the rotation matrix R = Ry * Rx * Rz that the angles are read from.
                double m00 = 1.0 - s * (qy * qy + qz * qz), m01 = s * (qx * qy - qw * qz), m02 = s * (qx * qz + qw * qy);
                double m10 = s * (qx * qy + qw * qz), m11 = 1.0 - s * (qx * qx + qz * qz), m12 = s * (qy * qz - qw * qx);
                double m22 = 1.0 - s * (qx * qx + qy * qy);

                double sinX = Math.Max(-1.0, Math.Min(1.0, -m12));
                double ax, ay, az;
                if (Math.Abs(sinX) < 0.999999)
                {
                    ax = Math.Asin(sinX);
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    ax = sinX > 0 ? Math.PI / 2 : -Math.PI / 2;
                    ay = sinX > 0 ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
                    az = 0.0;
                }
                return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
            }
        }

        static float Degrees360(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            if (d < 0.0) d += 360.0;
            float f = (float)d + 0f; // + 0f turns -0 into 0
            return f >= 360f ? 0f : f;
        }

        // t is clamped to [0, 1]; takes the short way round and returns a unit quaternion.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            float u = 1f - t, v = t * sign;
            var r = new Quaternion(u * a.x + v * b.x, u * a.y + v * b.y, u * a.z + v * b.z, u * a.w + v * b.w);
            float n = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
            return n > 1e-12f ? new Quaternion(r.x / n, r.y / n, r.z / n, r.w / n) : identity;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // Rotates p: p + 2w (u x p) + 2 u x (u x p), with u = (x, y, z).
        public static Vector3 operator *(Quaternion r, Vector3 p)
        {
            float tx = 2f * (r.y * p.z - r.z * p.y);
            float ty = 2f * (r.z * p.x - r.x * p.z);
            float tz = 2f * (r.x * p.y - r.y * p.x);
            return new Vector3(
                p.x + r.w * tx + (r.y * tz - r.z * ty),
                p.y + r.w * ty + (r.z * tx - r.x * tz),
                p.z + r.w * tz + (r.x * ty - r.y * tx));
        }

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }
}
