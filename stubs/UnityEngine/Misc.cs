// Part of the stand-in for the Unity engine (not a renderer): time, resources, application, log, GUI, screen, input, device and coroutine types.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine;

/// <summary>All readings come from the simulated clock.</summary>
public static class Time
{
	public static float time => (float)Engine.clock;
	public static float deltaTime { get; internal set; }
	public static float realtimeSinceStartup => (float)Engine.clock;
}

public static class Resources
{
	public static Object Load(string path) => Load(path, typeof(Object));


	/// <summary>A registered prefab; else Resources/&lt;path&gt;.txt as a TextAsset; else a blank texture or material for those types.</summary>
	public static Object Load(string path, Type systemTypeInstance)
	{
		GameObject prefab = Engine.Prefab(path);
		if (prefab != null && systemTypeInstance.IsInstanceOfType(prefab))
		{
			return prefab;
		}
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
		if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
		{
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
		if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D))
		{
			return new Texture2D { name = path };
		}
		if (systemTypeInstance == typeof(Material))
		{
			return new Material { name = path };
		}
		return null;
	}
}

public static class Application
{
	static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");

	public static string loadedLevelName { get; internal set; } = "";

	public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

	/// <summary>Created on read.</summary>
	public static string persistentDataPath
	{
		get
		{
			Directory.CreateDirectory(dataPath);
			return dataPath;
		}
		set => dataPath = value;
	}

	/// <summary>During a frame the load happens at the frame's end; otherwise at once.</summary>
	public static void LoadLevel(string name)
	{
		Engine.LoadLevel(name);
	}

	/// <summary>Writes an empty placeholder file under persistentDataPath.</summary>
	public static void CaptureScreenshot(string filename)
	{
		string path = Path.Combine(persistentDataPath, filename);
		File.WriteAllBytes(path, Array.Empty<byte>());
		Debug.Log("Screenshot: " + path);
	}
}

public enum SystemLanguage
{
	English,
	Chinese,
	ChineseSimplified,
	ChineseTraditional,
	Japanese,
	Korean
}

public static class SystemInfo
{
	public static string deviceModel { get; set; } = "PC";
}

public static class Debug
{
	public static void Log(object message)
	{
		Console.WriteLine(message);
	}

	public static void LogError(object message)
	{
		Console.WriteLine("Error: " + message);
	}
}

/// <summary>Draws nothing: records labels into Engine.guiButtons; a button answers Engine.ClickGui.</summary>
public static class GUI
{
	public static bool Button(Rect position, string text) => Engine.GuiButton(text);

	public static void Label(Rect position, string text)
	{
		Engine.guiButtons.Add(text);
	}
}

public static class Screen
{
	public static int width => 960;
	public static int height => 640;
}

/// <summary>Fed by Engine.Tap: button 0 is down for exactly the tap's frame.</summary>
public static class Input
{
	internal static bool down;

	public static Vector3 mousePosition { get; internal set; }

	public static bool GetMouseButtonDown(int button) => button == 0 && down;
}

public sealed class WaitForSeconds
{
	internal readonly float seconds;

	public WaitForSeconds(float seconds)
	{
		this.seconds = seconds;
	}
}

public sealed class WaitForEndOfFrame
{
}

/// <summary>A running coroutine; the engine steps it.</summary>
public sealed class Coroutine
{
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal bool done;
	internal bool endOfFrame;
	internal long resumeFrame;
	internal double resumeTime;
	internal Coroutine waitOn;

	internal Coroutine()
	{
	}
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class AddComponentMenuAttribute : Attribute
{
	public AddComponentMenuAttribute(string menuName)
	{
	}
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}
