// Stand-in for NGUI's UITweener: the base of the tweens. Each frame (after `delay`) the factor moves by
// Time.deltaTime / duration, forward or back; Once stops at the end (then onFinished and callWhenFinished
// sent to eventReceiver), Loop starts over, PingPong turns round. The eased factor goes to OnUpdate.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;
	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mStartTime;

	public float factor { get { return mFactor; } }

	protected virtual void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime)
		{
			return;
		}
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		if (style == Style.Loop && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Repeat(mFactor, 1f);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor > 1f ? 2f - mFactor : -mFactor);
			mDirection = -mDirection;
		}
		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float t = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
				break;
			case Method.EaseOut:
				t = Mathf.Sin(t * Mathf.PI * 0.5f);
				break;
			case Method.EaseInOut:
				// This stub's ease-in-out is the cosine curve 0.5 - 0.5cos(πt), while NGUI's is t
				// - sin(2πt)/2π. Both give 0, 0.5 and 1 at t = 0, 0.5 and 1 but differ between
				// those points.
				t = 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
				break;
		}
		OnUpdate(t, isFinished);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Toggle()
	{
		Play(mDirection < 0f);
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}
