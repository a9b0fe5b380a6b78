// Stand-in for LeanTween (LeanTween tweening library): keeps the running tweens; a hidden object carrying this behaviour advances them each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.done) continue;
			if (d.hasTarget && d.target == null) Remove(d);
			else if (d.Step())
			{
				Remove(d);
				d.onComplete?.Invoke();
			}
		}
	}

	static LTDescr Add(GameObject target, float time, Action start, Action<float> apply)
	{
		if (runner == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr(target, time) { start = start, apply = apply };
		tweens.Add(d);
		return d;
	}

	internal static void Remove(LTDescr d)
	{
		d.done = true;
		tweens.Remove(d);
	}

	static List<LTDescr> Of(GameObject go) { return tweens.FindAll(d => ReferenceEquals(d.target, go)); }

	public static bool isTweening(GameObject go) { return Of(go).Count > 0; }
	public static void cancel(GameObject go) { Of(go).ForEach(Remove); }
	public static void pause(GameObject go) { Of(go).ForEach(d => d.paused = true); }
	public static void resume(GameObject go) { Of(go).ForEach(d => d.paused = false); }

	// Calls back after delay seconds.
	public static LTDescr delayedCall(float delay, Action callback)
	{
		return Add(null, delay, null, null).setOnComplete(callback);
	}

	// Moves to an anchored position.
	public static LTDescr move(RectTransform rt, Vector3 to, float time)
	{
		Vector3 from = default;
		return Add(rt.gameObject, time, () => from = rt.anchoredPosition3D, e => rt.anchoredPosition3D = from + (to - from) * e);
	}

	// Moves the world position along cubic Bezier curves, four points each (start, control, control, end).
	public static LTDescr move(GameObject go, Vector3[] path, float time)
	{
		Transform t = go.transform;
		int n = path.Length / 4;
		return Add(go, time, null, e =>
		{
			int i = Math.Clamp((int)(e * n), 0, n - 1);
			float k = e * n - i, u = 1f - k;
			t.position = path[4 * i] * (u * u * u) + path[4 * i + 1] * (3f * u * u * k) + path[4 * i + 2] * (3f * u * k * k) + path[4 * i + 3] * (k * k * k);
		});
	}

	public static LTDescr scale(RectTransform rt, Vector3 to, float time) { return scale(rt.gameObject, to, time); }

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		Vector3 from = default;
		return Add(go, time, () => from = t.localScale, e => t.localScale = from + (to - from) * e);
	}

	// Turns by degrees about the local axis.
	public static LTDescr rotateAround(RectTransform rt, Vector3 axis, float degrees, float time)
	{
		float turned = 0f;
		return Add(rt.gameObject, time, null, e =>
		{
			rt.Rotate(axis, degrees * e - turned);
			turned = degrees * e;
		});
	}

	// Fades the Image.
	public static LTDescr alpha(RectTransform rt, float to, float time)
	{
		return color(rt, rt.GetComponent<Image>(), time, c => new Color(c.r, c.g, c.b, to));
	}

	public static LTDescr textAlpha(RectTransform rt, float to, float time)
	{
		return color(rt, rt.GetComponent<Text>(), time, c => new Color(c.r, c.g, c.b, to));
	}

	public static LTDescr textColor(RectTransform rt, Color to, float time)
	{
		return color(rt, rt.GetComponent<Text>(), time, c => to);
	}

	// Tweens the graphic's colour from its value at the start to end(that value).
	static LTDescr color(RectTransform rt, Graphic g, float time, Func<Color, Color> end)
	{
		if (g == null) return Add(rt.gameObject, time, null, null);
		Color from = default, to = default;
		return Add(rt.gameObject, time, () => { from = g.color; to = end(from); }, e => g.color = from + (to - from) * e);
	}

	// Calls onUpdate each frame with a value going from from to to.
	public static LTDescr value(GameObject go, Action<Vector3> onUpdate, Vector3 from, Vector3 to, float time)
	{
		return Add(go, time, null, e => onUpdate(from + (to - from) * e));
	}
}
