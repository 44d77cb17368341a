// Part of the stand-in for the Unity engine (not a renderer): rays against box colliders and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Ray
{
	public Vector3 origin;
	public Vector3 direction;

	public Ray(Vector3 origin, Vector3 direction)
	{
		this.origin = origin;
		this.direction = direction / direction.magnitude;
	}
}

public struct RaycastHit
{
	public Transform transform;
	public Collider collider;
	public Vector3 point;
	public float distance;
}

public class Collider : Component
{
}

/// <summary>World box: position + center, extents size * localScale / 2 per axis.</summary>
public class BoxCollider : Collider
{
	public Vector3 center;
	public Vector3 size = Vector3.one;
}

public static class Physics
{
	/// <summary>Nearest hit within maxDistance among live, active box colliders whose layer bit is in the mask.</summary>
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
	{
		hitInfo = default;
		bool found = false;
		foreach (GameObject go in Engine.sceneObjects)
		{
			if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
			{
				continue;
			}
			foreach (Component c in go.components)
			{
				if (!(c is BoxCollider box))
				{
					continue;
				}
				Vector3 scale = go.tr.localScale;
				Vector3 half = new Vector3(Math.Abs(box.size.x * scale.x), Math.Abs(box.size.y * scale.y), Math.Abs(box.size.z * scale.z)) / 2f;
				Vector3 centre = go.tr.position + box.center;
				if (Enter(ray, centre - half, centre + half, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { transform = go.tr, collider = box, point = ray.origin + ray.direction * distance, distance = distance };
				}
			}
		}
		return found;
	}

	/// <summary>Slab test; a ray starting inside the box does not hit it.</summary>
	static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance)
	{
		float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
		float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
		float[] lo = { min.x, min.y, min.z };
		float[] hi = { max.x, max.y, max.z };
		float near = float.NegativeInfinity, far = float.PositiveInfinity;
		for (int i = 0; i < 3; i++)
		{
			if (Math.Abs(d[i]) < 1e-9f)
			{
				if (o[i] < lo[i] || o[i] > hi[i])
				{
					distance = 0f;
					return false;
				}
				continue;
			}
			float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
		}
		distance = near;
		return near <= far && near >= 0f;
	}
}

public struct LayerMask
{
	static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

	/// <summary>"Default" is 0; any other name gets the next free index from 8, the same each time.</summary>
	public static int NameToLayer(string layerName)
	{
		if (!layers.TryGetValue(layerName, out int layer))
		{
			layer = layers.Count + 7;
			layers[layerName] = layer;
		}
		return layer;
	}
}
