// Stand-in for LeanTween (Dented Pixel): the static tween API; a hidden "~LeanTween" object (DontDestroyOnLoad) advances every tween in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LeanTween : MonoBehaviour
{
	static LeanTween s_Driver;
	static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
	static int s_LastId;

	// Makes the driver object, again after the engine destroyed it (the tweens of the old one go with it).
	static void Init()
	{
		if (s_Driver != null) return;
		s_Tweens.Clear();
		var go = new GameObject("~LeanTween");
		go.isStatic = true;
		DontDestroyOnLoad(go);
		s_Driver = go.AddComponent<LeanTween>();
	}

	static LTDescr Push(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
	{
		Init();
		var tween = new LTDescr(++s_LastId, target, kind, time);
		tween.to = to;
		s_Tweens.Add(tween);
		return tween;
	}

	static LTDescr PushCanvas(RectTransform rect, LTDescr.Kind kind, Vector3 to, float time)
	{
		var tween = Push(rect.gameObject, kind, to, time);
		tween.rect = rect;
		return tween;
	}

	void Update()
	{
		List<LTDescr> finished = null;
		foreach (var tween in s_Tweens.ToArray())
		{
			if (tween.removed) continue;
			if (tween.target == null)
			{
				Remove(tween);
				continue;
			}
			if (tween.Advance(tween.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime))
			{
				if (finished == null) finished = new List<LTDescr>();
				finished.Add(tween);
			}
		}
		if (finished == null) return;
		foreach (var tween in finished)
		{
			if (tween.removed) continue;
			Remove(tween);
			if (tween.onComplete != null) tween.onComplete();
		}
	}

	static void Remove(LTDescr tween)
	{
		tween.removed = true;
		s_Tweens.Remove(tween);
	}

	// ---- position ----

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.Move, to, time); }
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return PushCanvas(rectTrans, LTDescr.Kind.CanvasMove, to, time); }
	public static LTDescr moveX(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveX(RectTransform rectTrans, float to, float time) { return PushCanvas(rectTrans, LTDescr.Kind.CanvasMoveX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveY, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveY(RectTransform rectTrans, float to, float time) { return PushCanvas(rectTrans, LTDescr.Kind.CanvasMoveY, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocal, to, time); }
	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocalZ, new Vector3(to, 0f, 0f), time); }

	// sizeDelta of a RectTransform.
	public static LTDescr size(RectTransform rectTrans, Vector2 to, float time) { return PushCanvas(rectTrans, LTDescr.Kind.CanvasSize, to, time); }

	// ---- rotation (euler angles, the short way round) ----

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.Rotate, to, time); }
	public static LTDescr rotateX(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.RotateX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr rotateY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.RotateY, new Vector3(to, 0f, 0f), time); }
	public static LTDescr rotateZ(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.RotateZ, new Vector3(to, 0f, 0f), time); }

	// ---- scale (localScale) ----

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.Scale, to, time); }
	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return PushCanvas(rectTrans, LTDescr.Kind.Scale, to, time); }
	public static LTDescr scaleX(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.ScaleX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr scaleY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.ScaleY, new Vector3(to, 0f, 0f), time); }
	public static LTDescr scaleZ(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.ScaleZ, new Vector3(to, 0f, 0f), time); }

	// ---- colour ----

	// Alpha of the UI graphics on the object and its children.
	public static LTDescr alpha(RectTransform rectTrans, float to, float time) { return PushCanvas(rectTrans, LTDescr.Kind.CanvasAlpha, new Vector3(to, 0f, 0f), time); }

	// Colour of the UI graphics on the object and its children.
	public static LTDescr color(RectTransform rectTrans, Color to, float time)
	{
		var tween = PushCanvas(rectTrans, LTDescr.Kind.CanvasColor, Vector3.zero, time);
		tween.toColor = to;
		return tween;
	}

	public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		var tween = Push(canvasGroup.gameObject, LTDescr.Kind.CanvasGroupAlpha, new Vector3(to, 0f, 0f), time);
		tween.canvasGroup = canvasGroup;
		return tween;
	}

	// ---- values and calls ----

	public static LTDescr value(float from, float to, float time)
	{
		Init();
		return value(s_Driver.gameObject, from, to, time);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		var tween = Push(gameObject, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time);
		tween.from = new Vector3(from, 0f, 0f);
		return tween;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
	}

	// Calls callback once delayTime seconds have passed.
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		Init();
		return Push(s_Driver.gameObject, LTDescr.Kind.Callback, Vector3.zero, delayTime).setOnComplete(callback);
	}

	/// <summary>
	/// initSequence is ignored here, and each call makes a new LTSeq, while LeanTween takes its
	/// sequences from a pool it keeps.
	/// </summary>
	public static LTSeq sequence(bool initSequence = true) { return new LTSeq(); }

	// ---- cancel / query ----

	public static void cancel(GameObject gameObject) { cancel(gameObject, false); }

	public static void cancel(GameObject gameObject, bool callOnComplete)
	{
		var cancelled = s_Tweens.FindAll(t => ReferenceEquals(t.target, gameObject));
		foreach (var tween in cancelled) Remove(tween);
		if (!callOnComplete) return;
		foreach (var tween in cancelled)
			if (tween.onComplete != null) tween.onComplete();
	}

	public static void cancel(RectTransform rect) { cancel(rect.gameObject, false); }

	public static void cancel(int uniqueId)
	{
		var tween = s_Tweens.Find(t => t.uniqueId == uniqueId);
		if (tween != null) Remove(tween);
	}

	public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete = false)
	{
		var tween = s_Tweens.Find(t => t.uniqueId == uniqueId && ReferenceEquals(t.target, gameObject));
		if (tween == null) return;
		Remove(tween);
		if (callOnComplete && tween.onComplete != null) tween.onComplete();
	}

	/// <summary>
	/// Here a null gameObject matches only tweens whose target is a null reference, while
	/// LeanTween, given null, reports whether any tween is running at all.
	/// </summary>
	public static bool isTweening(GameObject gameObject) { return s_Tweens.Exists(t => ReferenceEquals(t.target, gameObject)); }

	public static bool isTweening(RectTransform rect) { return isTweening(rect.gameObject); }

	// Gizmo lines along the cubic bezier a -> d with controls b (at a) and c (at d).
	public static void drawBezierPath(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float arrowSize = 0.0f, Transform arrowTransform = null)
	{
		// arrowSize and arrowTransform are ignored here, so no arrows are drawn; LeanTween draws
		// arrow heads along the curve when arrowSize is above zero.
		var last = a;
		for (int i = 1; i <= 120; i++)
		{
			float u = i / 120f, v = 1f - u;
			var p = a * (v * v * v) + b * (3f * v * v * u) + c * (3f * v * u * u) + d * (u * u * u);
			Gizmos.DrawLine(last, p);
			last = p;
		}
	}
}
