// Stand-in for Unity's math types (Vector2, Vector3, Quaternion, Mathf, Rect, Color,
// TextAnchor): only what the scripts use, handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {
        }

        internal N.Vector3 Numerics => new N.Vector3(x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Numerics + b.Numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Numerics - b.Numerics);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.Numerics);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.Numerics * d);

        public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.Numerics, b.Numerics);

        /// <summary>
        /// A zero-length vector becomes NaN in this stub, whereas Unity's Normalize sets it to
        /// zero.
        /// </summary>
        public void Normalize() {
            this = new Vector3(N.Vector3.Normalize(Numerics));
        }

        /// <summary>
        /// Treats a and b as directions: the direction turns from a's to b's and the length goes from
        /// a's to b's. t is clamped to 0..1.
        /// </summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
            t = Math.Clamp(t, 0, 1);
            float lengthA = a.Numerics.Length();
            float lengthB = b.Numerics.Length();
            N.Vector3 from = a.Numerics / lengthA;
            N.Vector3 to = b.Numerics / lengthB;
            float angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(from, to), -1, 1));
            float sin = MathF.Sin(angle);
            if (!(sin > 1e-5f)) {
                return a + (b - a) * t;
            }
            N.Vector3 direction = from * (MathF.Sin((1 - t) * angle) / sin) + to * (MathF.Sin(t * angle) / sin);
            return new Vector3(direction * (lengthA + (lengthB - lengthA) * t));
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal Quaternion(N.Quaternion q) : this(q.X, q.Y, q.Z, q.W) {
        }

        internal N.Quaternion Numerics => new N.Quaternion(x, y, z, w);

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Numerics), angle * MathF.PI / 180));
        }

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.Numerics));

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
            return new Quaternion(N.Quaternion.Slerp(a.Numerics, b.Numerics, Math.Clamp(t, 0, 1)));
        }

        /// <summary>The angle in degrees between two rotations; 0 when they are nearly equal.</summary>
        public static float Angle(Quaternion a, Quaternion b) {
            double dot = Math.Min(Math.Abs(N.Quaternion.Dot(a.Numerics, b.Numerics)), 1);
            return dot > 1 - 1e-6 ? 0 : (float)(2 * Math.Acos(dot) * 180 / Math.PI);
        }

        /// <summary>The rotation that turns z to forward and y as near to upwards as it can.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
            // A zero forward gives NaN here, unlike Unity, which logs a message and returns
            // identity.
            N.Vector3 z = N.Vector3.Normalize(forward.Numerics);
            N.Vector3 x = N.Vector3.Normalize(N.Vector3.Cross(upwards.Numerics, z));
            N.Vector3 y = N.Vector3.Cross(z, x);
            var matrix = new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(matrix));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Numerics * b.Numerics);
        public static Vector3 operator *(Quaternion rotation, Vector3 point) {
            return new Vector3(N.Vector3.Transform(point.Numerics, rotation.Numerics));
        }
    }

    public static class Mathf {
        public static float Abs(float f) => Math.Abs(f);
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// There is no alpha channel in this stub, unlike Unity's Color, whose white and red have an
    /// alpha of 1.
    /// </summary>
    public struct Color {
        public float r;
        public float g;
        public float b;

        public static Color white => new Color { r = 1, g = 1, b = 1 };
        public static Color red => new Color { r = 1 };
    }

    /// <summary>
    /// Only MiddleCenter exists here; Unity's TextAnchor has nine values.
    /// </summary>
    public enum TextAnchor {
        MiddleCenter
    }
}
