// Part of the stand-in for the Unity engine (not a renderer): the base of every engine object.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
	[NonSerialized] string objectName = "";
	[NonSerialized] internal bool destroyed;

	public virtual string name
	{
		get => objectName;
		set => objectName = value;
	}

	public static Object Instantiate(Object original) => Engine.Copy(original, false, Vector3.zero, Quaternion.identity);

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy(original, true, position, rotation);

	/// <summary>Removes the object at the end of the running frame, or at once when no frame runs.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		if (Engine.inFrame)
		{
			Engine.pendingDestroy.Add(obj);
		}
		else
		{
			Engine.DestroyNow(obj);
		}
	}

	public static void DontDestroyOnLoad(Object obj)
	{
		GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
		go.dontDestroy = true;
	}

	public static T FindObjectOfType<T>() where T : Object
	{
		// Every scene object is searched, active or not, in list order, whereas Unity's
		// FindObjectOfType skips inactive objects.
		foreach (GameObject go in Engine.sceneObjects)
		{
			foreach (Component c in go.components)
			{
				if (c is T found)
				{
					return found;
				}
			}
		}
		return null;
	}

	public static bool operator ==(Object a, Object b)
	{
		bool aNull = (object)a == null || a.destroyed;
		bool bNull = (object)b == null || b.destroyed;
		return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
	}

	public static bool operator !=(Object a, Object b) => !(a == b);

	public static implicit operator bool(Object obj) => obj != null;

	public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

	public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

	public override string ToString() => name + " (" + GetType().FullName + ")";
}
