// Stand-in for the EZGUI UI kit's animations: easing functions and the sprite colour fade.
using UnityEngine;

/// <summary>Base of the timed sprite animations; holds their modes, easings and delegates.</summary>
public abstract class EZAnimation : MonoBehaviour
{
	public enum ANIM_MODE
	{
		FromTo
	}

	public enum EASING_TYPE
	{
		Linear,
		ExpoEaseIn
	}

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		switch (type)
		{
			case EASING_TYPE.ExpoEaseIn:
				return ExpoEaseIn;
			default:
				return Linear;
		}
	}

	private static float Linear(float time, float start, float delta, float duration)
	{
		return start + delta * time / duration;
	}

	private static float ExpoEaseIn(float time, float start, float delta, float duration)
	{
		return time <= 0f ? start : start + delta * Pow2(10f * (time / duration - 1f));
	}

	private static float Pow2(float exponent)
	{
		return (float)System.Math.Pow(2.0, exponent);
	}
}

/// <summary>Fades a button sprite's colour from begin to dest after a delay, then removes itself.</summary>
public class FadeSprite : EZAnimation
{
	private UIActionBtn sprite;
	private Color begin;
	private Color dest;
	private Interpolator interpolator;
	private float duration;
	private float startTime;
	private bool started;
	private CompletionDelegate startDelegate;
	private CompletionDelegate completionDelegate;

	public static FadeSprite Do(UIActionBtn sprite, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		FadeSprite fade = sprite.gameObject.AddComponent<FadeSprite>();
		fade.sprite = sprite;
		fade.begin = begin;
		fade.dest = dest;
		fade.interpolator = interp;
		fade.duration = duration;
		fade.startTime = Time.time + delay;
		fade.startDelegate = startDel;
		fade.completionDelegate = del;
		return fade;
	}

	private void Update()
	{
		float elapsed = Time.time - startTime;
		if (elapsed < 0f)
		{
			return;
		}
		if (!started)
		{
			started = true;
			startDelegate?.Invoke(this);
		}
		if (elapsed >= duration)
		{
			sprite.Color = dest;
			completionDelegate?.Invoke(this);
			Destroy(this);
			return;
		}
		sprite.Color = new Color(
			interpolator(elapsed, begin.r, dest.r - begin.r, duration),
			interpolator(elapsed, begin.g, dest.g - begin.g, duration),
			interpolator(elapsed, begin.b, dest.b - begin.b, duration),
			interpolator(elapsed, begin.a, dest.a - begin.a, duration));
	}
}
