/*
 * Job that ends after second seconds through a WaitTimerSecond. Skip clears the timer without
 * firing the end callback.
 */
using UnityEngine;

public class JobWaitSecond : JobBase
{
	WaitTimerSecond waitTimer;
	public JobWaitSecond() : this(0)
	{
	}
	public JobWaitSecond(float sec)
	{
		waitTimer = new WaitTimerSecond();
		second = sec;
	}
	public float	second { get; set;}

	public override void Start()
	{
		waitTimer.Start(second, OnWaitTimer);
	}

	public override void Skip()
	{
		waitTimer.Clear();
	}
	void OnWaitTimer(int serial)
	{
		waitTimer.Clear();
		InvokeEndCallback();
	}
}
