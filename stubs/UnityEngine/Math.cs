// Stand-in for the Unity engine's math types: vectors, rotations, colours, rectangles and random numbers.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    /// <summary>
    /// t is not clamped, unlike Unity's Vector3.Lerp, which clamps it to 0 to 1.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>
    /// As with Vector3.Lerp, t is not clamped here, whereas Unity clamps it.
    /// </summary>
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        var n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }

    // Degrees about z, then x, then y, as the engine turns by Euler angles.
    internal static Quaternion Euler(Vector3 e) => Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);

    static Quaternion Axis(float degrees, float x, float y, float z)
    {
        var s = MathF.Sin(degrees * MathF.PI / 360);
        return new Quaternion(x * s, y * s, z * s, MathF.Cos(degrees * MathF.PI / 360));
    }
}

public static class Mathf
{
    public static float Sin(float f) => MathF.Sin(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b) => (this.r, this.g, this.b, a) = (r, g, b, 1);

    /// <summary>
    /// Leaves out the alpha and the RGBA prefix that Unity's Color.ToString prints.
    /// </summary>
    public override string ToString() => FormattableString.Invariant($"({r}, {g}, {b})");
}

public struct Rect
{
    /// <summary>
    /// The rectangle keeps none of its values, unlike Unity's Rect.
    /// </summary>
    public Rect(float x, float y, float width, float height) { }
}

public static class Random
{
    static System.Random source = new System.Random();
    public static int Range(int min, int max) => source.Next(min, max);
    public static int RandomRange(int min, int max) => Range(min, max);
}
