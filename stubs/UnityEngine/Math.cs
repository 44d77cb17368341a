// Part of the stand-in for the Unity engine (not a renderer): vectors, rotation, colour, rectangles and random numbers.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2
{
	public float x;
	public float y;

	public Vector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
}

public struct Vector3
{
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y) : this(x, y, 0f)
	{
	}

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero => new Vector3(0f, 0f, 0f);
	public static Vector3 one => new Vector3(1f, 1f, 1f);
	public static Vector3 up => new Vector3(0f, 1f, 0f);

	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

	/// <summary>Equal when closer than 1e-5, like the engine.</summary>
	public static bool operator ==(Vector3 a, Vector3 b)
	{
		Vector3 d = a - b;
		return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
	}

	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

public struct Vector4
{
	public float x;
	public float y;
	public float z;
	public float w;

	public Vector4(float x, float y, float z, float w)
	{
		this.x = x;
		this.y = y;
		this.z = z;
		this.w = w;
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

	public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

	/// <summary>Yaw then pitch towards forward (up is world up); the identity for a zero vector.</summary>
	public static Quaternion LookRotation(Vector3 forward)
	{
		float length = forward.magnitude;
		if (length < 1e-6f)
		{
			return identity;
		}
		double yaw = Math.Atan2(forward.x, forward.z) / 2;
		double pitch = -Math.Asin(forward.y / length) / 2;
		float sy = (float)Math.Sin(yaw), cy = (float)Math.Cos(yaw), sp = (float)Math.Sin(pitch), cp = (float)Math.Cos(pitch);
		return new Quaternion(cy * sp, sy * cp, -sy * sp, cy * cp);
	}
}

public struct Color
{
	public float r;
	public float g;
	public float b;
	public float a;

	public Color(float r, float g, float b) : this(r, g, b, 1f)
	{
	}

	public Color(float r, float g, float b, float a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public static Color white => new Color(1f, 1f, 1f, 1f);
	public static Color clear => new Color(0f, 0f, 0f, 0f);

	public static Color Lerp(Color a, Color b, float t)
	{
		t = Math.Clamp(t, 0f, 1f);
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}

	public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
	public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);

	/// <summary>Equal when closer than 1e-5, like the engine.</summary>
	public static bool operator ==(Color x, Color y)
	{
		float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
		return dr * dr + dg * dg + db * db + da * da < 1e-10f;
	}

	public static bool operator !=(Color x, Color y) => !(x == y);

	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

public struct Rect
{
	public float x;
	public float y;
	public float width;
	public float height;

	public Rect(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}

/// <summary>Random numbers from a fixed seed, so runs repeat.</summary>
public static class Random
{
	/// <summary>
	/// Seed 0 gives the same sequence on every run, while Unity seeds its generator differently at
	/// each start.
	/// </summary>
	static readonly System.Random generator = new System.Random(0);

	/// <summary>min inclusive, max exclusive; min when the range is empty.</summary>
	public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);
}
