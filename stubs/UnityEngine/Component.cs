// Part of the stand-in for the Unity engine (not a renderer): Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Component : Object
{
	[NonSerialized] internal GameObject go;

	public GameObject gameObject => go;

	public Transform transform => go.tr;

	public Renderer renderer => go.GetComponent<Renderer>();

	public string tag
	{
		get => go.tag;
		set => go.tag = value;
	}

	public override string name
	{
		get => go.name;
		set => go.name = value;
	}

	public T GetComponent<T>() => go.GetComponent<T>();

	public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
}

public class Behaviour : Component
{
	public bool enabled { get; set; } = true;
}

/// <summary>Script base: the engine calls Start, Update, OnGUI and OnDestroy by reflection.</summary>
public class MonoBehaviour : Behaviour
{
	[NonSerialized] internal bool started;

	public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

	public Coroutine StartCoroutine(string methodName)
	{
		MethodInfo method = Engine.FindMethod(GetType(), methodName, 0);
		return method == null ? null : StartCoroutine(Engine.Call(this, method, null) as IEnumerator);
	}

	public void InvokeRepeating(string methodName, float delay, float rate)
	{
		Engine.AddInvoke(this, methodName, delay, rate);
	}
}
