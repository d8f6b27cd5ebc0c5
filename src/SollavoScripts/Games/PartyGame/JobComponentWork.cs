/// <summary>
/// Wraps an IJobComponent as a job: Start passes a completion handler that drops the component and
/// fires the end callback, while Skip calls JobSkip and only drops the component.
/// </summary>
public class JobComponentWork : JobBase
{
    public JobComponentWork()
    {
        jobComponent = null;
    }

    public JobComponentWork(IJobComponent cmp)
    {
        jobComponent = cmp;
    }

    public IJobComponent jobComponent { get; set; }

    public override void Start()
    {
        DebugTool.Assert(jobComponent != null, string.Empty);
        jobComponent.JobStart(OnEndJobComponent);
    }

    public override void Skip()
    {
        jobComponent.JobSkip();
        jobComponent = null;
    }

    void OnEndJobComponent()
    {
        jobComponent = null;
        InvokeEndCallback();
    }
}
