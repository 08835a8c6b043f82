// Stand-in for the Unity engine's math and colour types (Vector3, Quaternion, Mathf, Random, Color),
// with real math: Euler angles in the engine's order (z, then x, then y) and a seedable Random.
namespace UnityEngine;

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => Mathf.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Reflect(Vector3 direction, Vector3 normal) => direction - 2 * Dot(direction, normal) * normal;

    /// <summary>The angle in degrees between two vectors, 0 when either is zero.</summary>
    public static float Angle(Vector3 a, Vector3 b) {
        float m = a.magnitude * b.magnitude;
        return m < 1e-10f ? 0 : Mathf.Acos(Mathf.Clamp(Dot(a, b) / m, -1, 1)) * Mathf.Rad2Deg;
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    private static Quaternion AngleAxis(float degrees, Vector3 axis) {
        float half = degrees * Mathf.Deg2Rad / 2, s = Mathf.Sin(half);
        return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    /// <summary>Degrees from 0 to 360 that Euler turns back into this rotation; at a pitch of 90 the roll is 0.</summary>
    public Vector3 eulerAngles {
        get {
            float sx = 2 * (w * x - y * z);
            bool locked = Mathf.Abs(sx) > 0.9999f;
            float ey = locked ? Mathf.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) : Mathf.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
            float ez = locked ? 0 : Mathf.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            return new Vector3(Deg(Mathf.Asin(Mathf.Clamp(sx, -1, 1))), Deg(ey), Deg(ez));
        }
    }
    private static float Deg(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;

    /// <summary>Turns forward to the direction, with the world's up kept up.</summary>
    public static Quaternion LookRotation(Vector3 f) =>
        Euler(-Mathf.Atan2(f.y, Mathf.Sqrt(f.x * f.x + f.z * f.z)) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
}

public static class Mathf {
    public const float Deg2Rad = (float)System.Math.PI / 180, Rad2Deg = 180 / (float)System.Math.PI;
    public static float Sqrt(float f) => (float)System.Math.Sqrt(f);
    public static float Sin(float f) => (float)System.Math.Sin(f);
    public static float Cos(float f) => (float)System.Math.Cos(f);
    public static float Asin(float f) => (float)System.Math.Asin(f);
    public static float Acos(float f) => (float)System.Math.Acos(f);
    public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
    public static float Abs(float f) => System.Math.Abs(f);
    public static float Min(float a, float b) => System.Math.Min(a, b);
    /// <summary>
    /// System.Math.Clamp throws ArgumentException when min is greater than max, unlike Unity's
    /// Mathf.Clamp, which does not throw.
    /// </summary>
    public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
}

public static class Random {
    private static System.Random random = new System.Random();
    /// <summary>
    /// A seed here reseeds System.Random, so the same seed gives a different sequence than Unity's
    /// own generator gives for it.
    /// </summary>
    public static void InitState(int seed) { random = new System.Random(seed); }
    /// <summary>From min up to max, max left out; min when the range is empty.</summary>
    public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    /// <summary>
    /// NextDouble stays below 1, so max is never returned here, unlike Unity, whose float Range
    /// includes max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color black => new Color(0, 0, 0);
    public static Color white => new Color(1, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
}
