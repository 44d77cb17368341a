// Stand-in for the iTween tween library: moves, colours, fades or scales a game object over time, linearly.
using System;
using System.Collections;
using UnityEngine;

/// <summary>One running tween on its target; the static calls add one to the target.</summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine
	}

	public enum LoopType
	{
		none,
		pingPong
	}

	private enum Kind
	{
		Move,
		Color,
		Alpha,
		Scale
	}

	private Kind kind;
	private Hashtable args;
	private float time;
	private float beginTime;
	private LoopType loopType;
	private bool isLocal;
	private bool running;
	private bool finished;
	private Vector3 fromVector;
	private Vector3 toVector;
	private Color fromColor;
	private Color toColor;

	/// <summary>Makes the arguments of a tween from key, value pairs; keys ignore case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>Moves to "position" (local when "islocal" is true).</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	/// <summary>Tints the renderer's material to "color", or only its alpha to "a"/"alpha".</summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, args.ContainsKey("color") ? Kind.Color : Kind.Alpha);
	}

	/// <summary>Fades the renderer's material alpha to "alpha"/"a".</summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Alpha);
	}

	/// <summary>Scales to "scale".</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.beginTime = Time.time + (args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f);
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.loopType = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
	}

	private void Update()
	{
		if (finished || Time.time < beginTime)
		{
			return;
		}
		if (!running)
		{
			running = true;
			CaptureStart();
		}
		float t = time > 0f ? (Time.time - beginTime) / time : 1f;
		if (t < 1f)
		{
			Apply(t);
			return;
		}
		Apply(1f);
		if (loopType == LoopType.none)
		{
			finished = true;
			SendCompletion();
			Destroy(this);
			return;
		}
		// Ping-pong: the same way back, and again, for ever.
		beginTime += time * (float)Math.Floor(t);
		(fromVector, toVector) = (toVector, fromVector);
		(fromColor, toColor) = (toColor, fromColor);
	}

	private void CaptureStart()
	{
		switch (kind)
		{
			case Kind.Move:
				fromVector = isLocal ? transform.localPosition : transform.position;
				toVector = (Vector3)args["position"];
				break;
			case Kind.Scale:
				fromVector = transform.localScale;
				toVector = (Vector3)args["scale"];
				break;
			case Kind.Color:
				fromColor = CurrentColor();
				toColor = (Color)args["color"];
				break;
			case Kind.Alpha:
				fromColor = CurrentColor();
				toColor = fromColor;
				toColor.a = Convert.ToSingle(args.ContainsKey("alpha") ? args["alpha"] : args["a"]);
				break;
		}
	}

	private Color CurrentColor()
	{
		return renderer != null ? renderer.material.color : Color.white;
	}

	private void Apply(float t)
	{
		switch (kind)
		{
			case Kind.Move:
				if (isLocal)
				{
					transform.localPosition = Vector3.Lerp(fromVector, toVector, t);
				}
				else
				{
					transform.position = Vector3.Lerp(fromVector, toVector, t);
				}
				break;
			case Kind.Scale:
				transform.localScale = Vector3.Lerp(fromVector, toVector, t);
				break;
			default:
				// A target without a renderer has nothing to tint; the tween still runs its time.
				if (renderer != null)
				{
					renderer.material.color = Color.Lerp(fromColor, toColor, t);
				}
				break;
		}
	}

	private void SendCompletion()
	{
		string method = args["oncomplete"] as string;
		if (method == null)
		{
			return;
		}
		GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		if (args.ContainsKey("oncompleteparams"))
		{
			receiver.SendMessage(method, args["oncompleteparams"]);
		}
		else
		{
			receiver.SendMessage(method);
		}
	}
}
