// Part of the stand-in for the Unity engine (not a renderer): position and hierarchy, no rotation or scale maths.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
	[NonSerialized] internal Transform parentT;
	[NonSerialized] internal List<Transform> children = new List<Transform>();
	Vector3 localPos;
	Vector3 scale = Vector3.one;
	Quaternion rot = Quaternion.identity;

	internal Transform()
	{
	}

	public Vector3 localPosition
	{
		get => localPos;
		set => localPos = value;
	}

	/// <summary>World position: the parent's position plus localPosition.</summary>
	public Vector3 position
	{
		get => parentT == null ? localPos : parentT.position + localPos;
		set => localPos = parentT == null ? value : value - parentT.position;
	}

	public Vector3 localScale
	{
		get => scale;
		set => scale = value;
	}

	public Quaternion rotation
	{
		get => rot;
		set => rot = value;
	}

	/// <summary>Re-parents (appended as last child) keeping the world position; null makes it a root.</summary>
	public Transform parent
	{
		get => parentT;
		set
		{
			Vector3 world = position;
			if ((object)parentT != null)
			{
				parentT.children.Remove(this);
			}
			parentT = value;
			if ((object)value != null)
			{
				value.children.Add(this);
			}
			position = world;
		}
	}

	public int childCount => children.Count;

	public Transform GetChild(int index) => children[index];

	/// <summary>Follows an "A/B/C" path of child names; null when a step is missing.</summary>
	public Transform Find(string path)
	{
		Transform current = this;
		foreach (string part in path.Split('/'))
		{
			Transform next = null;
			foreach (Transform child in current.children)
			{
				if (child.name == part)
				{
					next = child;
					break;
				}
			}
			if (next == null)
			{
				return null;
			}
			current = next;
		}
		return current;
	}

	public Transform FindChild(string path) => Find(path);
}
