// Stand-in for the Unity engine: vectors, rotations, colours and the small maths that the scripts
// call. The arithmetic is System.Numerics'.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public record struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z)
        {
        }

        internal N.Vector3 numerics => new N.Vector3(x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => numerics.Length();
        // Zero stays zero
        public Vector3 normalized => magnitude == 0 ? zero : this / magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.numerics + b.numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.numerics - b.numerics);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.numerics * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.numerics / d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        private const float radians = MathF.PI / 180;
        private readonly N.Quaternion q;

        private Quaternion(N.Quaternion q)
        {
            this.q = q;
        }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        // Degrees: z about the z axis first, then x about x, then y about y
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.numerics, angle * radians));
        }

        // t is clamped to [0, 1]; the result is normalised
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp(t, 0, 1)));
        }

        // The shortest turn taking from's direction onto to's
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            N.Vector3 from = fromDirection.normalized.numerics;
            N.Vector3 to = toDirection.normalized.numerics;
            float dot = N.Vector3.Dot(from, to);
            if (dot < -0.999999f)
            {
                // Opposite directions: a half turn about an axis at right angles to from
                N.Vector3 axis = N.Vector3.Cross(from, N.Vector3.UnitX);
                if (axis.LengthSquared() < 0.000001f)
                {
                    axis = N.Vector3.Cross(from, N.Vector3.UnitY);
                }
                return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), MathF.PI));
            }
            return new Quaternion(N.Quaternion.Normalize(new N.Quaternion(N.Vector3.Cross(from, to), 1 + dot)));
        }

        // The angles that Euler takes back to this rotation, each in [0, 360)
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 forward = this * new Vector3(0, 0, 1);
                Vector3 right = this * new Vector3(1, 0, 0);
                Vector3 up = this * Vector3.up;
                float level = MathF.Sqrt(forward.x * forward.x + forward.z * forward.z);
                float x = MathF.Atan2(-forward.y, level);
                if (level < 0.0001f)
                {
                    // Looking straight up or down, the turn about z is the same as one about y
                    return new Vector3(degrees(x), degrees(MathF.Atan2(-right.z, right.x)), 0);
                }
                return new Vector3(degrees(x), degrees(MathF.Atan2(forward.x, forward.z)), degrees(MathF.Atan2(right.y, up.y)));
            }
        }

        private static float degrees(float angle) => (angle / radians % 360 + 360) % 360;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return new Vector3(N.Vector3.Transform(point.numerics, rotation.q));
        }
    }

    public record struct Color(float r, float g, float b, float a);

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        // Halves go to the even number
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static float value => (float)generator.NextDouble();
    }
}
