// Part of the stand-in for the Unity engine (not a renderer): the frame loop on a simulated clock and the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
	sealed class Invocation
	{
		internal MonoBehaviour owner;
		internal string method;
		internal double next;
		internal float rate;
	}

	const double Epsilon = 1e-5;
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
	static readonly List<Coroutine> coroutines = new List<Coroutine>();
	static readonly List<Invocation> invokes = new List<Invocation>();
	static readonly List<string> buttons = new List<string>();
	internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
	internal static readonly List<Object> pendingDestroy = new List<Object>();
	internal static bool inFrame;
	internal static double clock;
	static long frameCount;
	static bool prefabMode;
	static string pendingLoad;
	static bool pendingTap;
	static string pendingClick;
	static bool clicked;

	/// <summary>Simulated seconds a Frame advances (default 1/30).</summary>
	public static float frameTime = 1f / 30f;

	/// <summary>Labels of GUI.Button/GUI.Label drawn in the last OnGUI pass.</summary>
	public static IList<string> guiButtons => buttons;

	/// <summary>Live root objects of the current scene.</summary>
	public static IEnumerable<GameObject> Roots => sceneObjects.Where(g => (object)g.tr.parentT == null).ToList();

	/// <summary>Forgets all live objects and pending work, input and GUI state; clock to 0. Scenes and prefabs stay registered.</summary>
	public static void Reset()
	{
		foreach (GameObject go in sceneObjects)
		{
			go.destroyed = true;
			go.inScene = false;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
		}
		sceneObjects.Clear();
		coroutines.Clear();
		invokes.Clear();
		pendingDestroy.Clear();
		buttons.Clear();
		inFrame = false;
		pendingLoad = null;
		pendingTap = false;
		pendingClick = null;
		clicked = false;
		Input.down = false;
		Input.mousePosition = Vector3.zero;
		clock = 0;
		frameCount = 0;
		Time.deltaTime = 0f;
		Application.loadedLevelName = "";
	}

	public static void RegisterScene(string name, Action build)
	{
		scenes[name] = build;
	}

	/// <summary>Builds the prefab at once in no scene and serves it from Resources.Load(path).</summary>
	public static GameObject RegisterPrefab(string path, Func<GameObject> build)
	{
		bool saved = prefabMode;
		prefabMode = true;
		try
		{
			prefabs[path] = build();
		}
		finally
		{
			prefabMode = saved;
		}
		return prefabs[path];
	}

	/// <summary>One frame: Start, Update, coroutines, invokes, OnGUI, end-of-frame coroutines, destroys, scene load.</summary>
	public static void Frame()
	{
		inFrame = true;
		try
		{
			frameCount++;
			Time.deltaTime = frameTime;
			clock += frameTime;
			Input.down = pendingTap;
			pendingTap = false;
			RunStarts();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && Live(b))
				{
					CallMessage(b, "Update");
				}
			}
			RunCoroutines(false);
			RunInvokes();
			buttons.Clear();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && Live(b))
				{
					CallMessage(b, "OnGUI");
				}
			}
			RunCoroutines(true);
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
		}
		finally
		{
			inFrame = false;
			Input.down = false;
		}
		if (pendingLoad != null)
		{
			string name = pendingLoad;
			pendingLoad = null;
			LoadScene(name);
		}
	}

	/// <summary>Runs frames until that much simulated time has passed.</summary>
	public static void Run(float seconds)
	{
		double end = clock + seconds;
		while (clock + Epsilon < end)
		{
			Frame();
		}
	}

	/// <summary>The next frame reports a press begun at that screen point; runs that frame.</summary>
	public static void Tap(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		pendingTap = true;
		Frame();
	}

	/// <summary>Runs a frame in whose OnGUI pass the first GUI.Button with that label returns true; tells whether one did.</summary>
	public static bool ClickGui(string label)
	{
		pendingClick = label;
		clicked = false;
		Frame();
		pendingClick = null;
		return clicked;
	}

	internal static bool GuiButton(string label)
	{
		buttons.Add(label);
		if (pendingClick == label && !clicked)
		{
			clicked = true;
			return true;
		}
		return false;
	}

	internal static void Adopt(GameObject go)
	{
		if (!prefabMode)
		{
			go.inScene = true;
			sceneObjects.Add(go);
		}
	}

	internal static GameObject Prefab(string path) => prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;

	internal static void LoadLevel(string name)
	{
		if (inFrame)
		{
			pendingLoad = name;
		}
		else
		{
			LoadScene(name);
		}
	}

	/// <summary>Destroys the scene except DontDestroyOnLoad roots and their children, forgets its OnGUI buttons, then runs the scene's builder.</summary>
	static void LoadScene(string name)
	{
		foreach (GameObject go in sceneObjects.ToArray())
		{
			if ((object)go.tr.parentT == null && !go.dontDestroy)
			{
				DestroyNow(go);
			}
		}
		buttons.Clear();
		Application.loadedLevelName = name;
		if (scenes.TryGetValue(name, out Action build))
		{
			build();
		}
	}

	static List<MonoBehaviour> Behaviours()
	{
		List<MonoBehaviour> list = new List<MonoBehaviour>();
		foreach (GameObject go in sceneObjects)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour b)
				{
					list.Add(b);
				}
			}
		}
		return list;
	}

	static bool Live(MonoBehaviour b) => !b.destroyed && b.go.inScene && b.go.activeInHierarchy && b.enabled;

	/// <summary>Start once for each live behaviour not yet started, again while new ones appear.</summary>
	static void RunStarts()
	{
		while (true)
		{
			List<MonoBehaviour> todo = Behaviours().Where(b => !b.started && Live(b)).ToList();
			if (todo.Count == 0)
			{
				return;
			}
			foreach (MonoBehaviour b in todo)
			{
				if (b.started || !Live(b))
				{
					continue;
				}
				b.started = true;
				if (CallMessage(b, "Start") is IEnumerator routine)
				{
					StartCoroutine(b, routine);
				}
			}
		}
	}

	/// <summary>Finds an instance method by name and parameter count, any visibility, walking base types; cached.</summary>
	internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
	{
		if (methods.TryGetValue((type, name, parameterCount), out MethodInfo found))
		{
			return found;
		}
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount);
		}
		methods[(type, name, parameterCount)] = found;
		return found;
	}

	/// <summary>Calls a script method; an exception is logged as an error, like the engine's console, and the frame goes on.</summary>
	internal static object Call(object target, MethodInfo method, object[] args)
	{
		try
		{
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
		catch (Exception e)
		{
			LogException(e);
			return null;
		}
	}

	/// <summary>One line: the exception and the frame it was thrown in.</summary>
	static void LogException(Exception e)
	{
		Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + e.StackTrace?.Split('\n')[0].Trim() + ")");
	}

	static object CallMessage(MonoBehaviour b, string name)
	{
		MethodInfo method = FindMethod(b.GetType(), name, 0);
		return method == null ? null : Call(b, method, null);
	}

	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
	{
		if (routine == null)
		{
			return null;
		}
		Coroutine c = new Coroutine { owner = owner, routine = routine };
		coroutines.Add(c);
		Step(c);
		return c;
	}

	/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
	static void Step(Coroutine c)
	{
		c.endOfFrame = false;
		c.waitOn = null;
		c.resumeTime = 0;
		c.resumeFrame = frameCount + 1;
		bool more;
		try
		{
			more = c.routine.MoveNext();
		}
		catch (Exception e)
		{
			LogException(e);
			more = false;
		}
		if (!more)
		{
			c.done = true;
			return;
		}
		switch (c.routine.Current)
		{
			case WaitForSeconds wait:
				c.resumeTime = clock + wait.seconds;
				break;
			case WaitForEndOfFrame:
				c.endOfFrame = true;
				break;
			case Coroutine other:
				c.waitOn = other;
				break;
			case IEnumerator nested:
				c.waitOn = StartCoroutine(c.owner, nested);
				break;
		}
	}

	/// <summary>Steps the coroutines that are due; a destroyed owner's stop, an inactive owner's wait.</summary>
	static void RunCoroutines(bool endOfFrame)
	{
		foreach (Coroutine c in coroutines.ToArray())
		{
			if (c.done)
			{
				continue;
			}
			if (c.owner.destroyed)
			{
				c.done = true;
				continue;
			}
			if (!c.owner.go.activeInHierarchy)
			{
				continue;
			}
			bool due = endOfFrame ? c.endOfFrame : !c.endOfFrame && (c.waitOn == null || c.waitOn.done) && frameCount >= c.resumeFrame && clock + Epsilon >= c.resumeTime;
			if (due)
			{
				Step(c);
			}
		}
		coroutines.RemoveAll(c => c.done);
	}

	internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
	{
		invokes.Add(new Invocation { owner = owner, method = method, next = clock + delay, rate = rate });
	}

	/// <summary>Calls each due invoke as often as its rate fits into the time passed.</summary>
	static void RunInvokes()
	{
		foreach (Invocation i in invokes.ToArray())
		{
			while (!i.owner.destroyed && i.owner.go.activeInHierarchy && clock + Epsilon >= i.next)
			{
				i.next += i.rate;
				MethodInfo method = FindMethod(i.owner.GetType(), i.method, 0);
				if (method != null)
				{
					Call(i.owner, method, null);
				}
			}
		}
		invokes.RemoveAll(i => i.owner.destroyed);
	}

	/// <summary>Destroys at once: a GameObject with its subtree (OnDestroy first), a component off its object, anything else just marked.</summary>
	internal static void DestroyNow(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		if (obj is GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			CollectTree(root, all);
			foreach (GameObject go in all)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour b && go.inScene && !b.destroyed)
					{
						CallMessage(b, "OnDestroy");
					}
				}
			}
			if ((object)root.tr.parentT != null)
			{
				root.tr.parentT.children.Remove(root.tr);
				root.tr.parentT = null;
			}
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				go.inScene = false;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			sceneObjects.RemoveAll(g => g.destroyed);
		}
		else if (obj is Component component)
		{
			if (component is Transform)
			{
				return;
			}
			if (component is MonoBehaviour b && component.go.inScene)
			{
				CallMessage(b, "OnDestroy");
			}
			component.go.components.Remove(component);
			component.destroyed = true;
		}
		else
		{
			obj.destroyed = true;
		}
	}

	static void CollectTree(GameObject go, List<GameObject> all)
	{
		all.Add(go);
		foreach (Transform child in go.tr.children)
		{
			CollectTree(child.go, all);
		}
	}

	/// <summary>Instantiate: copies the tree of original's GameObject and returns the copy of original.</summary>
	internal static Object Copy(Object original, bool place, Vector3 position, Quaternion rotation)
	{
		GameObject source = original as GameObject ?? ((Component)original).go;
		Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		GameObject copy = CopyTree(source, null, map);
		foreach (KeyValuePair<Object, Object> pair in map)
		{
			if (pair.Key is Component)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
		}
		copy.name = source.name + "(Clone)";
		copy.tr.localPosition = place ? position : source.tr.position;
		copy.tr.rotation = place ? rotation : source.tr.rotation;
		return map[original];
	}

	/// <summary>New objects (joining the current scene) and new components of the same types, fields not yet copied.</summary>
	static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
	{
		GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeFlag = source.activeFlag };
		map[source] = copy;
		map[source.tr] = copy.tr;
		if (parent != null)
		{
			copy.tr.parentT = parent;
			parent.children.Add(copy.tr);
		}
		foreach (Component c in source.components)
		{
			if (c is Transform)
			{
				continue;
			}
			Component component = (Component)Activator.CreateInstance(c.GetType(), true);
			component.go = copy;
			copy.components.Add(component);
			map[c] = component;
		}
		foreach (Transform child in source.tr.children)
		{
			CopyTree(child.go, copy.tr, map);
		}
		return copy;
	}

	/// <summary>Stand-in types: every instance field but [NonSerialized] and readonly ones. Game types: public or [SerializeField] fields
	/// of serializable kinds (values, strings, engine objects, arrays, List&lt;T&gt;), not readonly.</summary>
	static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
	{
		for (Type t = source.GetType(); t != null; t = t.BaseType)
		{
			bool stub = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
				{
					continue;
				}
				if (!stub && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)))
				{
					continue;
				}
				f.SetValue(target, Remap(f.GetValue(source), map));
			}
		}
	}

	static bool Serializable(Type type) => type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
		|| type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

	/// <summary>References into the copied tree point at the copies; arrays and lists are copied.</summary>
	static object Remap(object value, Dictionary<Object, Object> map)
	{
		switch (value)
		{
			case Object obj:
				return map.TryGetValue(obj, out Object copy) ? copy : obj;
			case Array array:
				Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					newArray.SetValue(Remap(array.GetValue(i), map), i);
				}
				return newArray;
			case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
				IList newList = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					newList.Add(Remap(item, map));
				}
				return newList;
			default:
				return value;
		}
	}
}
