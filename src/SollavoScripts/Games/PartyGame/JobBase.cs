/*
 * Base for sequenced jobs: Start begins work, Skip ends it early, and InvokeEndCallback fires
 * endCallback at most once per assignment.
 */
using System;

public abstract class JobBase
{
    public Action endCallback { get; set; }

    public abstract void Start();
    public abstract void Skip();

    public void InvokeEndCallback()
    {
        if (endCallback != null)
        {
            // The field is cleared before the call, so the callback can set a new endCallback or
            // re-enter without running twice.
            Action temp = endCallback;
            endCallback = null;
            temp();
        }
    }

    public void SkipAndEnd()
    {
        Skip();
        InvokeEndCallback();
    }
}
