// Stand-in for LeanTween's LTDescr: one tween (target, what it drives, from/to, time, delay, ease, callbacks), advanced each frame by LeanTween's driver.
using System;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
	internal enum Kind
	{
		Value, Callback,
		Move, MoveX, MoveY, MoveLocal, MoveLocalX, MoveLocalY, MoveLocalZ,
		CanvasMove, CanvasMoveX, CanvasMoveY, CanvasSize,
		Rotate, RotateX, RotateY, RotateZ,
		Scale, ScaleX, ScaleY, ScaleZ,
		CanvasAlpha, CanvasColor, CanvasGroupAlpha,
	}

	readonly int m_Id;
	internal readonly GameObject target;
	internal readonly Kind kind;
	internal RectTransform rect;
	internal CanvasGroup canvasGroup;
	internal Vector3 from, to;
	internal Color fromColor, toColor;
	internal float time;
	internal float delay;
	internal bool started;
	internal bool removed;
	internal bool useEstimatedTime;
	internal LeanTweenType easeType = LeanTweenType.linear;
	internal Action onComplete;
	internal Action<float> onUpdate;

	// Seconds run so far (after the delay).
	public float passed;

	internal LTDescr(int id, GameObject target, Kind kind, float time)
	{
		m_Id = id;
		this.target = target;
		this.kind = kind;
		this.time = time;
	}

	/// <summary>
	/// Here uniqueId and id both give the plain id, whereas LeanTween's uniqueId also packs a reuse
	/// counter into its upper bits and its id returns that packed value.
	/// </summary>
	public int uniqueId { get { return m_Id; } }

	public int id { get { return m_Id; } }

	public LTDescr setEase(LeanTweenType easeType) { this.easeType = easeType; return this; }
	public LTDescr setEaseInBack() { return setEase(LeanTweenType.easeInBack); }
	public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
	public LTDescr setEaseInCubic() { return setEase(LeanTweenType.easeInCubic); }
	public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
	public LTDescr setEaseInExpo() { return setEase(LeanTweenType.easeInExpo); }
	public LTDescr setEaseOutExpo() { return setEase(LeanTweenType.easeOutExpo); }
	public LTDescr setEaseOutQuint() { return setEase(LeanTweenType.easeOutQuint); }
	public LTDescr setEaseInOutQuint() { return setEase(LeanTweenType.easeInOutQuint); }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	// For value tweens the callback gets the value; for the others, the share of the time passed (0..1).
	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

	// Runs on unscaled (real) frame time, unaffected by Time.timeScale.
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }

	// One frame of dt seconds: waits out the delay, takes the start value, applies the eased value. True once the time is up.
	internal bool Advance(float dt)
	{
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return false;
				dt = -delay;
				delay = 0f;
			}
			started = true;
			TakeStart();
		}
		passed += dt;
		float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		Apply(ratio);
		return ratio >= 1f;
	}

	void TakeStart()
	{
		var t = target.transform;
		switch (kind)
		{
			case Kind.Move: from = t.position; break;
			case Kind.MoveX: from.x = t.position.x; break;
			case Kind.MoveY: from.x = t.position.y; break;
			case Kind.MoveLocal: from = t.localPosition; break;
			case Kind.MoveLocalX: from.x = t.localPosition.x; break;
			case Kind.MoveLocalY: from.x = t.localPosition.y; break;
			case Kind.MoveLocalZ: from.x = t.localPosition.z; break;
			case Kind.CanvasMove: from = rect.anchoredPosition3D; break;
			case Kind.CanvasMoveX: from.x = rect.anchoredPosition3D.x; break;
			case Kind.CanvasMoveY: from.x = rect.anchoredPosition3D.y; break;
			case Kind.CanvasSize: from = rect.sizeDelta; break;
			case Kind.Rotate:
				from = t.eulerAngles;
				to = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
				break;
			case Kind.RotateX: from.x = t.eulerAngles.x; to.x = ClosestAngle(from.x, to.x); break;
			case Kind.RotateY: from.x = t.eulerAngles.y; to.x = ClosestAngle(from.x, to.x); break;
			case Kind.RotateZ: from.x = t.eulerAngles.z; to.x = ClosestAngle(from.x, to.x); break;
			case Kind.Scale: from = t.localScale; break;
			case Kind.ScaleX: from.x = t.localScale.x; break;
			case Kind.ScaleY: from.x = t.localScale.y; break;
			case Kind.ScaleZ: from.x = t.localScale.z; break;
			case Kind.CanvasAlpha:
			{
				var g = target.GetComponent<Graphic>();
				from.x = g != null ? g.color.a : 1f;
				break;
			}
			case Kind.CanvasColor:
			{
				var g = target.GetComponent<Graphic>();
				fromColor = g != null ? g.color : Color.white;
				break;
			}
			case Kind.CanvasGroupAlpha: from.x = canvasGroup.alpha; break;
		}
	}

	// `to` moved by whole turns to lie within half a turn of `from`, so the rotation takes the short way.
	static float ClosestAngle(float from, float to)
	{
		float below = to - 360f, above = to + 360f;
		float d = Mathf.Abs(to - from), dBelow = Mathf.Abs(below - from), dAbove = Mathf.Abs(above - from);
		if (d < dBelow && d < dAbove) return to;
		return dBelow < dAbove ? below : above;
	}

	void Apply(float ratio)
	{
		float e = LeanTween.Ease(easeType, ratio);
		var v = from + (to - from) * e;
		var t = target.transform;
		switch (kind)
		{
			case Kind.Move: t.position = v; break;
			case Kind.MoveX: { var p = t.position; p.x = v.x; t.position = p; break; }
			case Kind.MoveY: { var p = t.position; p.y = v.x; t.position = p; break; }
			case Kind.MoveLocal: t.localPosition = v; break;
			case Kind.MoveLocalX: { var p = t.localPosition; p.x = v.x; t.localPosition = p; break; }
			case Kind.MoveLocalY: { var p = t.localPosition; p.y = v.x; t.localPosition = p; break; }
			case Kind.MoveLocalZ: { var p = t.localPosition; p.z = v.x; t.localPosition = p; break; }
			case Kind.CanvasMove: rect.anchoredPosition3D = v; break;
			case Kind.CanvasMoveX: { var p = rect.anchoredPosition3D; p.x = v.x; rect.anchoredPosition3D = p; break; }
			case Kind.CanvasMoveY: { var p = rect.anchoredPosition3D; p.y = v.x; rect.anchoredPosition3D = p; break; }
			case Kind.CanvasSize: rect.sizeDelta = v; break;
			case Kind.Rotate: t.eulerAngles = v; break;
			case Kind.RotateX: { var a = t.eulerAngles; a.x = v.x; t.eulerAngles = a; break; }
			case Kind.RotateY: { var a = t.eulerAngles; a.y = v.x; t.eulerAngles = a; break; }
			case Kind.RotateZ: { var a = t.eulerAngles; a.z = v.x; t.eulerAngles = a; break; }
			case Kind.Scale: t.localScale = v; break;
			case Kind.ScaleX: { var s = t.localScale; s.x = v.x; t.localScale = s; break; }
			case Kind.ScaleY: { var s = t.localScale; s.y = v.x; t.localScale = s; break; }
			case Kind.ScaleZ: { var s = t.localScale; s.z = v.x; t.localScale = s; break; }
			case Kind.CanvasAlpha:
				foreach (var g in target.GetComponentsInChildren<Graphic>(true))
				{
					var c = g.color;
					c.a = v.x;
					g.color = c;
				}
				break;
			case Kind.CanvasColor:
			{
				var c = new Color(
					fromColor.r + (toColor.r - fromColor.r) * e, fromColor.g + (toColor.g - fromColor.g) * e,
					fromColor.b + (toColor.b - fromColor.b) * e, fromColor.a + (toColor.a - fromColor.a) * e);
				foreach (var g in target.GetComponentsInChildren<Graphic>(true)) g.color = c;
				break;
			}
			case Kind.CanvasGroupAlpha: canvasGroup.alpha = v.x; break;
		}
		if (onUpdate != null) onUpdate(kind == Kind.Value ? v.x : ratio);
	}
}
