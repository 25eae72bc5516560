// Stand-in for LeanTween's LTSeq: a sequence that delays each appended tween (or callback) until the ones before it have run.
using System;

public class LTSeq
{
	float m_TotalDelay;

	public LTSeq append(LTDescr tween)
	{
		tween.setDelay(m_TotalDelay);
		m_TotalDelay += tween.time;
		return this;
	}

	public LTSeq append(Action callback)
	{
		return append(LeanTween.delayedCall(0f, callback));
	}
}
