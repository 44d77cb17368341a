/*
 * Reads one text command per call and drives the game through Engine, reflection and the scene
 * hierarchy, writing each result or error line to the given writer. Execute splits the line into
 * words, rejects unknown command names and lines shorter than the usage text requires, then
 * dispatches. After load and spawn, and after a send that runs a method, Execute advances one
 * Engine frame. Send, Set and Call reach scripts, static members and methods by reflection. They
 * share ConvertTo for argument text and Format for printed values, while Show and its helpers walk
 * the live roots to print visible texts, popups, copies and currencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The start's commands, one a line: the engine's part that a player and the level's play would do.</summary>
public static class Host
{
	/// <summary>
	/// Keyed by command word. The value is printed when a line is too short, and its words not
	/// starting with "[" give the minimum word count, command included: "send PATH METHOD [ARGS]"
	/// needs three words.
	/// </summary>
	static readonly Dictionary<string, string> usage = new Dictionary<string, string>
	{
		{ "load", "load SCENE" }, { "wait", "wait SECONDS" }, { "send", "send PATH METHOD [ARGS]" }, { "tap", "tap X Y" },
		{ "gui", "gui LABEL" }, { "set", "set Type.member VALUE" }, { "call", "call Type.Method [ARGS]" },
		{ "spawn", "spawn PREFAB" }, { "show", "show" }, { "quit", "quit" }
	};

	public static void Execute(string line, TextWriter output)
	{
		// A null separator splits on any whitespace, and removing empty entries keeps runs of
		// spaces from producing empty words, so a blank line yields no words at all.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines whose first word starts with "#" are skipped without output, which
		// lets scripts carry comment lines.
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		// The lookup is case-sensitive, so "Load" is reported as unknown.
		if (!usage.ContainsKey(words[0]))
		{
			output.WriteLine("unknown command: " + line.Trim());
			return;
		}
		// Worked case: "tap 3" has two words while "tap X Y" counts three required ones, so only
		// the usage line is printed.
		if (words.Length < usage[words[0]].Split(' ').Count(word => !word.StartsWith("[")))
		{
			output.WriteLine("usage: " + usage[words[0]]);
			return;
		}
		// Everything after the command word, with its inner spacing kept, for arguments that may
		// hold spaces: "gui  Play Now " gives "Play Now". Trimming first makes the line start with
		// words[0], so the cut lands right after the command.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0])
			{
				case "load":
					Application.LoadLevel(rest);
					Engine.Frame();
					break;
				case "wait":
					// InvariantCulture makes "0.5" parse with a dot whatever the machine's locale.
					Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "send":
					Send(words[1], words[2], words.Skip(3).ToArray(), output);
					break;
				case "tap":
					Engine.Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
					break;
				case "gui":
					if (!Engine.ClickGui(rest))
					{
						output.WriteLine("no gui button: " + rest);
					}
					break;
				case "set":
					// The value is the remaining words rejoined with single spaces, so a string
					// value may contain spaces but repeated spaces collapse to one.
					Set(words[1], string.Join(" ", words.Skip(2)), output);
					break;
				case "call":
					Call(words[1], words.Skip(2).ToArray(), output);
					break;
				case "spawn":
					Object prefab = Resources.Load(rest);
					if (prefab == null)
					{
						output.WriteLine("no prefab: " + rest);
						return;
					}
					Object.Instantiate(prefab);
					Engine.Frame();
					break;
				case "show":
					Show(output);
					break;
			}
		}
		catch (MissingMemberException e)
		{
			// Messages thrown by Access already read "no member: ...", so they are printed without
			// the "error:" prefix.
			output.WriteLine(e.Message);
		}
		catch (Exception e)
		{
			// Reflection wraps an exception thrown inside an invoked method in
			// TargetInvocationException; printing the inner one shows the game's own message
			// instead of the wrapper's.
			output.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
		}
	}

	/// <summary>A press on the object at PATH, refused while it is inactive, scaled to zero (or a parent is) or its nearest button is disabled:
	/// METHOD on the first script of it or its parents that has it, then one frame.</summary>
	static void Send(string path, string method, string[] args, TextWriter output)
	{
		GameObject target = Find(path);
		if (target == null)
		{
			output.WriteLine("no object: " + path);
			return;
		}
		UIActionBtn button = null;
		bool hidden = false;
		// Walks from the target up to the scene root: the nearest UIActionBtn on the way decides
		// the disabled check, and a zero local scale at any level marks the target hidden.
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			button = button ?? t.GetComponent<UIActionBtn>();
			hidden |= t.localScale == Vector3.zero;
		}
		// The first failing reason is reported, in the order inactive, hidden, disabled. A target
		// with no UIActionBtn anywhere above it is never refused as disabled.
		if (!target.activeInHierarchy || hidden || (button != null && button.controlState == UIButton.CONTROL_STATE.DISABLED))
		{
			output.WriteLine("refused: " + path + " is " + (!target.activeInHierarchy ? "inactive" : hidden ? "hidden" : "disabled"));
			return;
		}
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			// Filtering GetComponentsInChildren to components whose transform is t keeps only the
			// scripts on t itself, so the search goes object by object from the target upward.
			foreach (MonoBehaviour script in t.gameObject.GetComponentsInChildren<MonoBehaviour>().Where(script => script.transform == t))
			{
				// Only public methods are considered, matched by name and parameter count. The
				// first overload with that count is taken, and the words are converted to its
				// parameter types.
				MethodInfo info = script.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
				if (info != null)
				{
					object result = info.Invoke(script, Arguments(info, args));
					Print(info, result, output);
					// Returning right after the frame means at most one method runs per send.
					Engine.Frame();
					return;
				}
			}
		}
		output.WriteLine("no method: " + method + " on " + path);
	}

	/// <summary>The live scene object at "Root/Child/...".</summary>
	public static GameObject Find(string path)
	{
		// Splits at the first slash only: "MainScreen/2D/PlayButton" gives root "MainScreen" and
		// "2D/PlayButton", which Transform.Find follows down the remaining levels.
		string[] parts = path.Split(new[] { '/' }, 2);
		// When several roots share the name, the first one that contains the rest of the path
		// wins.
		foreach (GameObject root in Engine.Roots)
		{
			if (root.name == parts[0])
			{
				Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (found != null)
				{
					return found.gameObject;
				}
			}
		}
		return null;
	}

	/// <summary>Sets Type.member[.member|[i]] to the value, then prints what it now holds.</summary>
	static void Set(string path, string value, TextWriter output)
	{
		// Accepts a type name followed by one or more ".member" or "[index]" steps:
		// "GameSettings.rankXpThresholds[2]" gives type "GameSettings" and the steps
		// ".rankXpThresholds" and "[2]".
		Match match = Regex.Match(path, @"^(\w+)((?:\.\w+|\[\d+\])+)$");
		Type type = match.Success ? FindType(match.Groups[1].Value) : null;
		if (type == null)
		{
			output.WriteLine("no type: " + path);
			return;
		}
		List<Match> steps = Regex.Matches(match.Groups[2].Value, @"\.(\w+)|\[(\d+)\]").Cast<Match>().ToList();
		// A null target makes the first step read a static member of the type.
		object target = null;
		// Every step but the last is only read, and the next type is the runtime type of the value
		// read. Worked case: ".rankXpThresholds" reads the static array, so the type becomes
		// int[], and the final "[2]" then writes element 2 converted to int.
		for (int i = 0; i < steps.Count - 1; i++)
		{
			target = Access(target, type, steps[i], false, null);
			if (target == null)
			{
				output.WriteLine("no member: " + path);
				return;
			}
			type = target.GetType();
		}
		// The last step writes the value and reads it back, so the printed value shows what the
		// member holds after conversion.
		output.WriteLine(path + " = " + Format(Access(target, type, steps[steps.Count - 1], true, value)));
	}

	/// <summary>Reads (or, with write, first sets) a field, property or index of target (null: static of type).</summary>
	static object Access(object target, Type type, Match step, bool write, string value)
	{
		// Public, static and instance flags together let one lookup serve both the static first
		// step and the instance steps after it.
		BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
		if (step.Groups[2].Success)
		{
			// Arrays and List<T> both implement IList, so one indexer covers both. An index
			// outside the list throws, and Execute reports it as an error.
			IList list = (IList)target;
			int index = int.Parse(step.Groups[2].Value);
			if (write)
			{
				// The element type used for conversion is the array's element type, otherwise the
				// first generic argument, as for List<T>.
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				list[index] = ConvertTo(value, element);
			}
			return list[index];
		}
		// A field is looked up before a property of the same name.
		FieldInfo field = type.GetField(step.Groups[1].Value, flags);
		if (field != null)
		{
			if (write)
			{
				field.SetValue(target, ConvertTo(value, field.FieldType));
			}
			return field.GetValue(target);
		}
		PropertyInfo property = type.GetProperty(step.Groups[1].Value, flags);
		if (property == null)
		{
			throw new MissingMemberException("no member: " + type.Name + "." + step.Groups[1].Value);
		}
		if (write)
		{
			property.SetValue(target, ConvertTo(value, property.PropertyType));
		}
		return property.GetValue(target);
	}

	/// <summary>Calls a static Type.Method with that many arguments and prints a non-void result.</summary>
	static void Call(string path, string[] args, TextWriter output)
	{
		// The last dot separates type and method, so a namespaced type keeps its dots: "A.B.Run"
		// looks up type "A.B" and method "Run". A path with no dot or a leading dot gives no type.
		int dot = path.LastIndexOf('.');
		Type type = dot > 0 ? FindType(path.Substring(0, dot)) : null;
		// Only public static methods qualify, and the first with the right name and parameter
		// count is called.
		MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Static)
			.FirstOrDefault(m => m.Name == path.Substring(dot + 1) && m.GetParameters().Length == args.Length);
		if (method == null)
		{
			output.WriteLine("no method: " + path);
			return;
		}
		Print(method, method.Invoke(null, Arguments(method, args)), output);
	}

	static object[] Arguments(MethodInfo method, string[] args)
	{
		// Word i converts to parameter i. Callers only pick methods whose parameter count equals
		// the word count, so the indexes line up.
		return method.GetParameters().Select((p, i) => ConvertTo(args[i], p.ParameterType)).ToArray();
	}

	static void Print(MethodInfo method, object result, TextWriter output)
	{
		// Void methods print nothing, while a method that returns null prints "null".
		if (method.ReturnType != typeof(void))
		{
			output.WriteLine(Format(result));
		}
	}

	/// <summary>The game's own types; the stand-ins' switches and the owned paid items are not the host's to set.</summary>
	static Type FindType(string name)
	{
		// Searches only the assembly holding MenuProperties, by simple or full name, and returns
		// the first match. PlayerInventory is excluded, so set and call report it as not found.
		return typeof(MenuProperties).Assembly.GetTypes()
			.FirstOrDefault(type => (type.Name == name || type.FullName == name) && type != typeof(PlayerInventory));
	}

	static object ConvertTo(string text, Type type)
	{
		if (type.IsEnum)
		{
			// Enum names parse case-insensitively, so "disabled" matches DISABLED.
			return Enum.Parse(type, text, true);
		}
		if (type == typeof(Vector3))
		{
			// A vector is written "x,y,z". As a send or call argument it must be a single word, so
			// it cannot contain spaces. Fewer than three parts throws, and Execute reports it as
			// an error.
			float[] xyz = text.Split(',').Select(part => float.Parse(part, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(xyz[0], xyz[1], xyz[2]);
		}
		// Strings pass through untouched. Other types go through Convert.ChangeType with the
		// invariant culture, so "1.5" and "true" parse the same everywhere.
		return type == typeof(string) ? text : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static string Format(object value)
	{
		if (value == null)
		{
			return "null";
		}
		// Any non-string collection prints as a bracketed list, recursively: an int[] holding 1
		// and 2 prints "[1, 2]". Strings are excluded because they enumerate as characters.
		if (value is IEnumerable items && !(value is string))
		{
			return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
		}
		// The invariant culture keeps decimal points as dots in the output.
		return System.Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>The scene's name, its visible texts by path, popups, copied objects, OnGUI buttons, CP and medals.</summary>
	static void Show(TextWriter output)
	{
		output.WriteLine("scene: " + Application.loadedLevelName);
		// Roots named "Popup" are left out here and printed below in their own form.
		foreach (GameObject root in Engine.Roots.Where(root => root.name != "Popup"))
		{
			ShowTexts(root.transform, root.name, output);
		}
		// Only active popups are printed, each as its header and body followed by whichever of its
		// two buttons exist.
		foreach (GameObject popup in Engine.Roots.Where(root => root.name == "Popup" && root.activeInHierarchy))
		{
			output.WriteLine("popup: " + Text(popup.transform.Find("HeaderText")) + " | " + Text(popup.transform.Find("BodyText")));
			foreach (string button in new[] { "LeftButton", "RightButton" })
			{
				if (popup.transform.Find(button) != null)
				{
					output.WriteLine("  Popup/" + button + ": " + Text(popup.transform.Find(button + "/Label")));
				}
			}
		}
		// Unity names instantiated copies with a "(Clone)" suffix, so this lists objects made by
		// spawn and by other Instantiate calls.
		foreach (GameObject copy in Engine.Roots.Where(root => root.name.EndsWith("(Clone)")))
		{
			output.WriteLine("object: " + copy.name + " at " + copy.transform.position);
		}
		if (Engine.guiButtons.Count > 0)
		{
			output.WriteLine("gui: " + string.Join(" | ", Engine.guiButtons));
		}
		output.WriteLine("CP: " + CommandPoints.GetCommandPoints() + "  medals: " + DogTags.GetDogTags());
	}

	/// <summary>Texts of active objects; a zero scale hides a subtree, a disabled renderer its own text.</summary>
	static void ShowTexts(Transform transform, string path, TextWriter output)
	{
		// Returning on an inactive or zero-scale object skips its whole subtree.
		if (!transform.gameObject.activeInHierarchy || transform.localScale == Vector3.zero)
		{
			return;
		}
		// A disabled renderer suppresses only this object's text; its children are still visited
		// below. Paths grow by name, as in "TopBar/CPAmount".
		if (Text(transform) != "" && (transform.renderer == null || transform.renderer.enabled))
		{
			output.WriteLine(path + ": " + Text(transform));
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			ShowTexts(transform.GetChild(i), path + "/" + transform.GetChild(i).name, output);
		}
	}

	static string Text(Transform transform)
	{
		SpriteText text = transform == null ? null : transform.GetComponent<SpriteText>();
		// A missing transform, a missing SpriteText or a null text all give an empty string, which
		// ShowTexts treats as no text. Newlines are escaped so each text stays on one output line.
		return text == null || text.Text == null ? "" : text.Text.Replace("\n", "\\n");
	}
}
