// Stand-in for NGUI's ActiveAnimation: plays an Animation's clip (or all its clips) forward or in reverse and,
// when it has run out, reports onFinished and callWhenFinished (sent to eventReceiver with this component),
// and deactivates the object if asked to after that direction.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public delegate void OnFinished(ActiveAnimation anim);

	public OnFinished onFinished;
	public GameObject eventReceiver;
	public string callWhenFinished;
	Animation mAnim;
	string mClip;
	Direction mLastDirection = Direction.Reverse;
	DisableCondition mDisable;
	bool mNotify;

	public bool isPlaying
	{
		get
		{
			if (mAnim == null)
			{
				return false;
			}
			foreach (AnimationState state in mAnim)
			{
				if (Mine(state) && state.enabled && (state.speed > 0f ? state.time < state.length : state.speed < 0f && state.time > 0f))
				{
					return true;
				}
			}
			return false;
		}
	}

	bool Mine(AnimationState state)
	{
		return string.IsNullOrEmpty(mClip) || state.name == mClip;
	}

	/// <summary>
	/// The stub lets the Animation run at game time and only watches for it to end. NGUI's
	/// ActiveAnimation advances each state's time itself by unscaled real time, so it keeps playing
	/// while Time.timeScale is zero.
	/// </summary>
	void Update()
	{
		if (isPlaying)
		{
			return;
		}
		enabled = false;
		if (!mNotify)
		{
			return;
		}
		mNotify = false;
		if (onFinished != null)
		{
			onFinished(this);
		}
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		if (mDisable != DisableCondition.DoNotDisable && (int)mDisable == (int)mLastDirection)
		{
			gameObject.SetActive(false);
		}
	}

	// Puts the clips at the start of the last direction played.
	public void Reset()
	{
		foreach (AnimationState state in mAnim)
		{
			if (Mine(state))
			{
				state.time = mLastDirection == Direction.Reverse ? state.length : 0f;
			}
		}
	}

	void Play(string clipName, Direction dir)
	{
		if (dir == Direction.Toggle)
		{
			dir = mLastDirection == Direction.Forward ? Direction.Reverse : Direction.Forward;
		}
		mClip = clipName;
		if (string.IsNullOrEmpty(clipName))
		{
			if (!mAnim.isPlaying)
			{
				mAnim.Play();
			}
		}
		else if (!mAnim.IsPlaying(clipName))
		{
			mAnim.Play(clipName);
		}
		foreach (AnimationState state in mAnim)
		{
			if (Mine(state))
			{
				state.speed = Mathf.Abs(state.speed) * (int)dir;
				if (dir == Direction.Reverse && state.time == 0f)
				{
					state.time = state.length;
				}
				else if (dir == Direction.Forward && state.time == state.length)
				{
					state.time = 0f;
				}
			}
		}
		mLastDirection = dir;
		mNotify = true;
		enabled = true;
	}

	public static ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		return Play(anim, null, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (!anim.gameObject.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay)
			{
				return null;
			}
			anim.gameObject.SetActive(true);
		}
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null)
		{
			aa = anim.gameObject.AddComponent<ActiveAnimation>();
		}
		aa.mAnim = anim;
		aa.mDisable = disableCondition;
		aa.onFinished = null;
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		aa.Play(clipName, playDirection);
		return aa;
	}
}
