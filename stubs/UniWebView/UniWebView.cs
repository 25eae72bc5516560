// Stand-in for UniWebView and UniWebViewTransitionEdge (UniWebView plugin): a web view that shows nothing; it keeps its url, frame, shown state and back-button setting.
using UnityEngine;

public enum UniWebViewTransitionEdge
{
	None = 0,
	Top,
	Left,
	Bottom,
	Right,
}

public class UniWebView : MonoBehaviour
{
	string m_Url;
	Rect m_Frame;
	bool m_Shown;
	bool m_BackButtonEnabled = true;

	public RectTransform ReferenceRectTransform { get; set; }

	public void SetBackButtonEnabled(bool enabled)
	{
		m_BackButtonEnabled = enabled;
	}

	// The frame follows ReferenceRectTransform when there is one, else the whole screen.
	public void UpdateFrame()
	{
		m_Frame = ReferenceRectTransform != null ? ReferenceRectTransform.rect : new Rect(0f, 0f, Screen.width, Screen.height);
	}

	public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
	{
		m_Url = url;
	}

	public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f)
	{
		m_Shown = true;
		return true;
	}

	public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f)
	{
		m_Shown = false;
		return true;
	}
}
