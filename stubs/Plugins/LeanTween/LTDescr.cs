// Stand-in for LTDescr (LeanTween): one tween, its settings and its progress frame by frame.
using System;
using UnityEngine;

public class LTDescr
{
	public Action onComplete;

	internal readonly GameObject target;
	internal readonly bool hasTarget;
	internal bool paused, done;
	internal Action start;
	internal Action<float> apply;

	readonly float time;
	float delay, passed;
	LeanTweenType ease;
	bool unscaled, pingPong, back, started;
	int runs = 1;

	internal LTDescr(GameObject target, float time)
	{
		this.target = target;
		hasTarget = target != null;
		this.time = time;
	}

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { unscaled = ignore; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

	// count runs from start to end; below 0 forever.
	public LTDescr setLoopCount(int count) { runs = count == 0 ? 1 : count; return this; }

	// count trips there and back; forever without a count.
	public LTDescr setLoopPingPong(int count = -1)
	{
		pingPong = true;
		runs = count == 0 ? 1 : count;
		return this;
	}

	public void cancel() { LeanTween.Remove(this); }

	// Advances one frame; true when the tween has ended.
	internal bool Step()
	{
		if (paused) return false;
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return false;
			dt = -delay;
		}
		if (!started)
		{
			started = true;
			start?.Invoke();
		}
		passed += dt;
		float r = time > 0f ? Math.Min(passed / time, 1f) : 1f;
		apply?.Invoke(Ease(back ? 1f - r : r));
		if (r < 1f) return false;
		passed = 0f;
		if (pingPong)
		{
			back = !back;
			if (back) return false;
		}
		return runs > 0 && --runs == 0;
	}

	float Ease(float t)
	{
		const float s = 1.70158f;
		float u = 1f - t;
		switch (ease)
		{
			case LeanTweenType.easeOutQuad: return 1f - u * u;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: return 1f - u * u * u;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
			case LeanTweenType.easeOutQuart: return 1f - u * u * u * u;
			case LeanTweenType.easeInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
			case LeanTweenType.easeOutSine: return MathF.Sin(t * MathF.PI / 2f);
			case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeOutBack: return 1f - u * u * ((s + 1f) * u - s);
			case LeanTweenType.easeOutElastic: return t <= 0f || t >= 1f ? t : MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * 2f * MathF.PI / 3f) + 1f;
			case LeanTweenType.easeSpring: return 1f - MathF.Pow(u, 2.2f) * MathF.Cos(t * MathF.PI * 2.5f);
			// Any other ease, such as easeInQuad or easeOutBounce, runs linear here, whereas
			// LeanTween applies that curve.
			default: return t;
		}
	}
}
