using System;
using UnityEngine;

namespace MiroLor
{
    /// <summary>
    /// Random values, angles, noise and geometry shared by the game and the map maker.
    /// </summary>
    public static class ShadowMath
    {
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>A whole number from 0 up to, not including, max.</summary>
        public static int RandomValue(int max) { return UnityEngine.Random.Range(0, max); }
        public static float RandomValue(float max) { return UnityEngine.Random.Range(0f, max); }
        public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max); }
        public static float RandomRange(float min, float max) { return UnityEngine.Random.Range(min, max); }

        /// <summary>Signed angle in degrees from "to" to "from", counter-clockwise positive.</summary>
        public static float Angle(Vector2 from, Vector2 to)
        {
            return Mathf.Atan2(to.x * from.y - to.y * from.x, to.x * from.x + to.y * from.y) * Mathf.Rad2Deg;
        }

        public static Vector2 Rotate(Vector2 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }

        /// <summary>1 when the point lies inside the ellipse that fills the rect, else 0.</summary>
        public static int IsPointInEllipse(Rect rect, Vector2 point)
        {
            float rx = rect.width / 2, ry = rect.height / 2;
            float dx = (point.x - rect.center.x) / rx, dy = (point.y - rect.center.y) / ry;
            return dx * dx + dy * dy <= 1f ? 1 : 0;
        }

        /// <summary>The corners of a strip from start to end, width wide at start and height wide at end.</summary>
        public static Vector2[] GetQuadPoints2D(Vector2 start, Vector2 end, float width, float height)
        {
            Vector2 dir = end - start;
            Vector2 normal = dir.sqrMagnitude > 0 ? new Vector2(-dir.y, dir.x).normalized : Vector2.up;
            return new Vector2[]
            {
                start + normal * (width / 2), start - normal * (width / 2),
                end + normal * (height / 2), end - normal * (height / 2)
            };
        }

        /// <summary>The length of the segment a-b that lies inside the circle.</summary>
        public static float GetChordLengthAlt(Vector2 center, float radius, Vector2 a, Vector2 b)
        {
            Vector2 d = b - a, f = a - center;
            float len = d.magnitude;
            if (len <= 0) return 0;
            float A = d.x * d.x + d.y * d.y;
            float B = 2 * (f.x * d.x + f.y * d.y);
            float C = f.x * f.x + f.y * f.y - radius * radius;
            float disc = B * B - 4 * A * C;
            if (disc <= 0) return 0;
            float sq = Mathf.Sqrt(disc);
            float t1 = Mathf.Clamp01((-B - sq) / (2 * A));
            float t2 = Mathf.Clamp01((-B + sq) / (2 * A));
            return (t2 - t1) * len;
        }

        public static float PerlinNoise1D(float x, float smooth, uint octaves, uint seed)
        {
            return PerlinNoise2D(x, 0f, smooth, octaves, seed);
        }

        /// <summary>Sum of value-noise octaves, each half the weight of the one before, in 0..1.</summary>
        public static float PerlinNoise2D(float x, float y, float smooth, uint octaves, uint seed)
        {
            float total = 0, weight = 1, norm = 0, freq = 1;
            for (uint o = 0; o < octaves; o++)
            {
                total += Smooth(x * freq, y * freq, seed + o) * weight;
                norm += weight;
                weight *= smooth;
                freq *= 2;
            }
            return norm > 0 ? total / norm : 0;
        }

        private static float Smooth(float x, float y, uint seed)
        {
            int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y);
            float fx = x - xi, fy = y - yi;
            fx = fx * fx * (3 - 2 * fx);
            fy = fy * fy * (3 - 2 * fy);
            float a = Mathf.Lerp(Hash(xi, yi, seed), Hash(xi + 1, yi, seed), fx);
            float b = Mathf.Lerp(Hash(xi, yi + 1, seed), Hash(xi + 1, yi + 1, seed), fx);
            return Mathf.Lerp(a, b, fy);
        }

        private static float Hash(int x, int y, uint seed)
        {
            uint h = (uint)x * 374761393u + (uint)y * 668265263u + seed * 2246822519u;
            h = (h ^ (h >> 13)) * 1274126177u;
            return ((h ^ (h >> 16)) & 0xFFFFFF) / (float)0xFFFFFF;
        }
    }
}
