// Stand-in for UnityEngine's Quaternion (Unity engine, not available here): a plain rotation value
// made from Euler angles (Unity's Z, then X, then Y order).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            const double rad = Math.PI / 360.0; // half angle, in radians
            double sx = Math.Sin(x * rad), cx = Math.Cos(x * rad);
            double sy = Math.Sin(y * rad), cy = Math.Cos(y * rad);
            double sz = Math.Sin(z * rad), cz = Math.Cos(z * rad);
            // q = qY * qX * qZ
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }
    }
}
