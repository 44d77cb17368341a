// Part of the stand-in for the Unity engine (not a renderer): the scene object that holds components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class GameObject : Object
{
	[NonSerialized] internal Transform tr;
	[NonSerialized] internal List<Component> components = new List<Component>();
	[NonSerialized] internal bool inScene;
	[NonSerialized] internal bool dontDestroy;
	internal bool activeFlag = true;
	public string tag = "Untagged";
	public int layer;

	public GameObject() : this("New Game Object")
	{
	}

	/// <summary>Joins the current scene, or no scene while a prefab is being built.</summary>
	public GameObject(string name)
	{
		this.name = name;
		tr = new Transform();
		tr.go = this;
		components.Add(tr);
		Engine.Adopt(this);
	}

	public Transform transform => tr;

	public bool active
	{
		get => activeFlag;
		set => activeFlag = value;
	}

	public bool activeInHierarchy => activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

	public void SetActive(bool value)
	{
		// Only the flag changes here; Unity's SetActive also runs OnEnable or OnDisable on the
		// object's scripts.
		activeFlag = value;
	}

	public void SetActiveRecursively(bool value)
	{
		activeFlag = value;
		foreach (Transform child in tr.children)
		{
			child.go.SetActiveRecursively(value);
		}
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component AddComponent(Type componentType)
	{
		// No Awake or OnEnable runs here, while Unity's AddComponent calls them before it returns.
		Component c = (Component)Activator.CreateInstance(componentType, true);
		c.go = this;
		components.Add(c);
		return c;
	}

	public T GetComponent<T>()
	{
		foreach (Component c in components)
		{
			if (c is T found)
			{
				return found;
			}
		}
		return default;
	}

	/// <summary>Self first, then the descendants depth-first, active or not.</summary>
	public T GetComponentInChildren<T>()
	{
		T found = GetComponent<T>();
		if (found != null)
		{
			return found;
		}
		foreach (Transform child in tr.children)
		{
			found = child.go.GetComponentInChildren<T>();
			if (found != null)
			{
				return found;
			}
		}
		return default;
	}

	public T[] GetComponentsInChildren<T>()
	{
		List<T> found = new List<T>();
		CollectComponents(found);
		return found.ToArray();
	}

	void CollectComponents<T>(List<T> found)
	{
		foreach (Component c in components)
		{
			if (c is T t)
			{
				found.Add(t);
			}
		}
		foreach (Transform child in tr.children)
		{
			child.go.CollectComponents(found);
		}
	}

	public void SendMessage(string methodName)
	{
		Send(methodName, null, false);
	}

	public void SendMessage(string methodName, object value)
	{
		Send(methodName, value, true);
	}

	/// <summary>Calls the named instance method (any visibility) on every MonoBehaviour that has it; inactive objects get no message.</summary>
	void Send(string methodName, object value, bool hasValue)
	{
		if (!activeInHierarchy)
		{
			return;
		}
		foreach (Component c in components.ToArray())
		{
			if (!(c is MonoBehaviour))
			{
				continue;
			}
			MethodInfo one = Engine.FindMethod(c.GetType(), methodName, 1);
			MethodInfo none = Engine.FindMethod(c.GetType(), methodName, 0);
			MethodInfo method = hasValue ? one ?? none : none ?? one;
			// A missing method is passed over in silence; Unity's SendMessage by default logs an
			// error when no component receives it.
			if (method != null)
			{
				Engine.Call(c, method, method == one ? new[] { value } : null);
			}
		}
	}

	public static GameObject FindGameObjectWithTag(string tag)
	{
		GameObject[] found = FindGameObjectsWithTag(tag);
		return found.Length > 0 ? found[0] : null;
	}

	public static GameObject[] FindGameObjectsWithTag(string tag)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in Engine.sceneObjects)
		{
			if (go.tag == tag && go.activeInHierarchy)
			{
				found.Add(go);
			}
		}
		return found.ToArray();
	}
}
