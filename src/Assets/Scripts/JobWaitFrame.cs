/*
 * Job that ends after waitFrame frames through a WaitTimerFrame. Skip clears the timer without
 * firing the end callback.
 */
using UnityEngine;

public class JobWaitFrame : JobBase
{
	WaitTimerFrame waitTimer;
	public JobWaitFrame() : this(0)
	{
	}
	public JobWaitFrame(int frame)
	{
		waitTimer = new WaitTimerFrame();
		waitFrame = frame;
	}
	public int	waitFrame { get; set;}

	public override void Start()
	{
		waitTimer.Start(waitFrame, OnWaitTimer);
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
