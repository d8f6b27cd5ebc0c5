/*
 * A job that runs its action, if any, synchronously in Start and then reports completion at once,
 * so Skip has nothing to end.
 */
using System;

public class JobAction : JobBase
{
    public Action action { get; set; }

    public JobAction()
    {
    }

    public JobAction(Action actionv)
    {
        action = actionv;
    }

    public override void Start()
    {
        if (action != null)
        {
            action();
        }
        InvokeEndCallback();
    }

    public override void Skip()
    {
    }
}
