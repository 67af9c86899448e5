// Stand-in for the Unity engine: the vector and rotation math that src/ calls, and what the
// transform hierarchy needs to turn children with their parent.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => (float)Math.Sqrt(Dot(this, this));

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        // Unclamped here, whereas Unity's Vector3.Lerp clamps t to [0, 1].
        return a + (b - a) * t;
    }

    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    internal static Vector3 Cross(Vector3 a, Vector3 b) =>
        new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }
}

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

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    internal static Quaternion Axis(Vector3 axis, float angle)
    {
        Vector3 v = axis * (float)Math.Sin(angle / 2);
        return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(angle / 2));
    }

    internal Quaternion Inverse() => new Quaternion(-x, -y, -z, w);

    internal static Quaternion Multiply(Quaternion a, Quaternion b) =>
        new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                       a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                       a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                       a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    // A rotation built from raw components (the guns' spread) need not be unit length: it is
    // normalised before it turns a vector.
    internal static Vector3 Rotate(Quaternion q, Vector3 v)
    {
        float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        Vector3 u = new Vector3(q.x, q.y, q.z) * (1 / length);
        Vector3 t = Vector3.Cross(u, v) * 2;
        return v + t * (q.w / length) + Vector3.Cross(u, t);
    }
}

public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction;
    }

    public Vector3 GetPoint(float distance)
    {
        return origin + direction * distance;
    }
}

public struct Plane
{
    private Vector3 _normal;
    private Vector3 _point;

    public Plane(Vector3 inNormal, Vector3 inPoint)
    {
        _normal = inNormal;
        _point = inPoint;
    }

    public bool Raycast(Ray ray, out float enter)
    {
        float along = Vector3.Dot(ray.direction, _normal);
        enter = along == 0 ? 0 : Vector3.Dot(_point - ray.origin, _normal) / along;
        return enter > 0;
    }
}

public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color cyan => new Color(0, 1, 1, 1);
}

public static class Random
{
    private static readonly System.Random _random = new System.Random();

    public static float Range(float minInclusive, float maxInclusive)
    {
        // NextDouble stays below 1, so maxInclusive is never returned, unlike Unity, whose float
        // Range includes it.
        return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
    }
}
