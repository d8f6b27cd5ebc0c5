// Stand-in for NGUI's UIButtonPlayAnimation: on the chosen touch event, plays the target animation
// (through ActiveAnimation) in playDirection, or the other way for the "false" half of press and hover.
using AnimationOrTween;
using UnityEngine;

public class UIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void OnClick()
	{
		if (trigger == Trigger.OnClick)
		{
			Play(true);
		}
	}

	void OnDoubleClick()
	{
		if (trigger == Trigger.OnDoubleClick)
		{
			Play(true);
		}
	}

	void OnPress(bool isPressed)
	{
		if (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse))
		{
			Play(isPressed);
		}
	}

	void OnHover(bool isOver)
	{
		if (trigger == Trigger.OnHover || trigger == (isOver ? Trigger.OnHoverTrue : Trigger.OnHoverFalse))
		{
			Play(isOver);
		}
	}

	void Play(bool forward)
	{
		// Target stays unset here, and a child's Animation is looked up at each play, whereas NGUI
		// stores it in target at start.
		Animation anim = target != null ? target : GetComponentInChildren<Animation>();
		if (!enabled || anim == null)
		{
			return;
		}
		ActiveAnimation aa = ActiveAnimation.Play(anim, clipName, forward ? playDirection : (Direction)(-(int)playDirection), ifDisabledOnPlay, disableWhenFinished);
		if (aa != null)
		{
			if (resetOnPlay)
			{
				aa.Reset();
			}
			aa.eventReceiver = eventReceiver;
			aa.callWhenFinished = callWhenFinished;
		}
	}
}
