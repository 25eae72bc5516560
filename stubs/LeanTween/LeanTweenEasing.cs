// Stand-in for LeanTween's easing functions (LeanTween.linear, easeInQuad ... easeInOutElastic): Penner's equations, start at val 0 to end at val 1.
using System;
using UnityEngine;

public partial class LeanTween
{
	const float BackStrength = 1.70158f;
	const float TwoPi = Mathf.PI * 2f;

	public static float linear(float start, float end, float val) { return Mathf.Lerp(start, end, val); }

	public static float easeInQuad(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInQuad, val); }
	public static float easeOutQuad(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutQuad, val); }
	public static float easeInOutQuad(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutQuad, val); }
	public static float easeInCubic(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInCubic, val); }
	public static float easeOutCubic(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutCubic, val); }
	public static float easeInOutCubic(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutCubic, val); }
	public static float easeInQuart(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInQuart, val); }
	public static float easeOutQuart(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutQuart, val); }
	public static float easeInOutQuart(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutQuart, val); }
	public static float easeInQuint(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInQuint, val); }
	public static float easeOutQuint(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutQuint, val); }
	public static float easeInOutQuint(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutQuint, val); }
	public static float easeInSine(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInSine, val); }
	public static float easeOutSine(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutSine, val); }
	public static float easeInOutSine(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutSine, val); }
	public static float easeInExpo(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInExpo, val); }
	public static float easeOutExpo(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutExpo, val); }
	public static float easeInOutExpo(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutExpo, val); }
	public static float easeInCirc(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInCirc, val); }
	public static float easeOutCirc(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutCirc, val); }
	public static float easeInOutCirc(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutCirc, val); }
	public static float easeInBounce(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInBounce, val); }
	public static float easeOutBounce(float start, float end, float val) { return Between(start, end, LeanTweenType.easeOutBounce, val); }
	public static float easeInOutBounce(float start, float end, float val) { return Between(start, end, LeanTweenType.easeInOutBounce, val); }

	public static float easeInBack(float start, float end, float val, float overshoot = 1.0f) { return start + (end - start) * BackIn(val, overshoot); }
	public static float easeOutBack(float start, float end, float val, float overshoot = 1.0f) { return start + (end - start) * BackOut(val, overshoot); }
	public static float easeInOutBack(float start, float end, float val, float overshoot = 1.0f) { return start + (end - start) * BackInOut(val, overshoot); }

	public static float easeInElastic(float start, float end, float val, float overshoot = 1.0f, float period = 0.3f) { return start + (end - start) * ElasticIn(val, overshoot, period); }
	public static float easeOutElastic(float start, float end, float val, float overshoot = 1.0f, float period = 0.3f) { return start + (end - start) * ElasticOut(val, overshoot, period); }
	public static float easeInOutElastic(float start, float end, float val, float overshoot = 1.0f, float period = 0.3f) { return start + (end - start) * ElasticInOut(val, overshoot, period); }

	static float Between(float start, float end, LeanTweenType type, float val) { return start + (end - start) * Ease(type, val); }

	// The eased progress at t (0 at t = 0, 1 at t = 1) that a tween of this ease type applies.
	internal static float Ease(LeanTweenType type, float t)
	{
		float u;
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2f - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : (4f - 2f * t) * t - 1f;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: u = t - 1f; return u * u * u + 1f;
			case LeanTweenType.easeInOutCubic:
				if (t < 0.5f) return 4f * t * t * t;
				u = 2f * t - 2f; return 0.5f * u * u * u + 1f;
			case LeanTweenType.easeInQuart: return t * t * t * t;
			case LeanTweenType.easeOutQuart: u = t - 1f; return 1f - u * u * u * u;
			case LeanTweenType.easeInOutQuart:
				if (t < 0.5f) return 8f * t * t * t * t;
				u = t - 1f; return 1f - 8f * u * u * u * u;
			case LeanTweenType.easeInQuint: return t * t * t * t * t;
			case LeanTweenType.easeOutQuint: u = t - 1f; return u * u * u * u * u + 1f;
			case LeanTweenType.easeInOutQuint:
				if (t < 0.5f) return 16f * t * t * t * t * t;
				u = t - 1f; return 16f * u * u * u * u * u + 1f;
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case LeanTweenType.easeInOutSine: return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
			case LeanTweenType.easeInExpo: return Pow(2f, 10f * (t - 1f));
			case LeanTweenType.easeOutExpo: return 1f - Pow(2f, -10f * t);
			case LeanTweenType.easeInOutExpo:
				u = 2f * t - 1f;
				return t < 0.5f ? 0.5f * Pow(2f, 10f * u) : 0.5f * (2f - Pow(2f, -10f * u));
			case LeanTweenType.easeInCirc: return 1f - Sqrt(1f - t * t);
			case LeanTweenType.easeOutCirc: u = t - 1f; return Sqrt(1f - u * u);
			case LeanTweenType.easeInOutCirc:
				if (t < 0.5f) return 0.5f * (1f - Sqrt(1f - 4f * t * t));
				u = 2f * t - 2f; return 0.5f * (Sqrt(1f - u * u) + 1f);
			case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - t);
			case LeanTweenType.easeOutBounce: return BounceOut(t);
			case LeanTweenType.easeInOutBounce:
				return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f * BounceOut(2f * t - 1f) + 0.5f;
			case LeanTweenType.easeInBack: return BackIn(t, 1f);
			case LeanTweenType.easeOutBack: return BackOut(t, 1f);
			case LeanTweenType.easeInOutBack: return BackInOut(t, 1f);
			case LeanTweenType.easeInElastic: return ElasticIn(t, 1f, 0.3f);
			case LeanTweenType.easeOutElastic: return ElasticOut(t, 1f, 0.3f);
			case LeanTweenType.easeInOutElastic: return ElasticInOut(t, 1f, 0.3f);
			// Any other ease type runs linear in this stub, where LeanTween draws its own curves
			// for types such as easeSpring and punch.
			default: return t;
		}
	}

	static float Pow(float x, float y) { return (float)Math.Pow(x, y); }

	static float Sqrt(float x) { return (float)Math.Sqrt(x); }

	static float BounceOut(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}

	static float BackIn(float t, float overshoot)
	{
		float s = BackStrength * overshoot;
		return t * t * ((s + 1f) * t - s);
	}

	static float BackOut(float t, float overshoot)
	{
		float s = BackStrength * overshoot, u = t - 1f;
		return u * u * ((s + 1f) * u + s) + 1f;
	}

	static float BackInOut(float t, float overshoot)
	{
		float s = BackStrength * overshoot * 1.525f * overshoot, u = 2f * t;
		if (u < 1f) return 0.5f * u * u * ((s + 1f) * u - s);
		u -= 2f;
		return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
	}

	// Elastic eases swing with amplitude 1 and the given period; an overshoot above 1 grows the swings near the far end.
	static float ElasticIn(float t, float overshoot, float period)
	{
		if (t == 0f) return 0f;
		if (t == 1f) return 1f;
		if (overshoot > 1f && t > 0.6f) overshoot = 1f + (1f - t) / 0.4f * (overshoot - 1f);
		float u = t - 1f, s = period / 4f;
		return -Pow(2f, 10f * u) * Mathf.Sin((u - s) * TwoPi / period) * overshoot;
	}

	static float ElasticOut(float t, float overshoot, float period)
	{
		if (t == 0f) return 0f;
		if (t == 1f) return 1f;
		if (overshoot > 1f && t < 0.4f) overshoot = 1f + t / 0.4f * (overshoot - 1f);
		float s = period / 4f;
		return 1f + Pow(2f, -10f * t) * Mathf.Sin((t - s) * TwoPi / period) * overshoot;
	}

	static float ElasticInOut(float t, float overshoot, float period)
	{
		if (t == 0f) return 0f;
		float v = 2f * t, s = period / 4f;
		if (v == 2f) return 1f;
		if (overshoot > 1f)
		{
			if (v < 0.2f) overshoot = 1f + v / 0.2f * (overshoot - 1f);
			else if (v > 0.8f) overshoot = 1f + (1f - v) / 0.2f * (overshoot - 1f);
		}
		float u = v - 1f;
		if (v < 1f) return -0.5f * Pow(2f, 10f * u) * Mathf.Sin((u - s) * TwoPi / period) * overshoot;
		return 1f + 0.5f * Pow(2f, -10f * u) * Mathf.Sin((u - s) * TwoPi / period) * overshoot;
	}
}
