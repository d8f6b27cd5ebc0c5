/// <summary>
/// Holds an enumerator for a job; Start registers OnUpdate with UpdateEventComponent to be called
/// on updates.
/// </summary>
public class JobEnumerator : JobBase
{
    public JobEnumerator()
    {
    }

    public void Clear()
    {
        enumerator = null;
    }

    public System.Collections.IEnumerator enumerator { get; set; }

    public override void Start()
    {
        UpdateEventComponent.AddUpdate(OnUpdate);
    }

    public override void Skip()
    {
    }

    void OnUpdate()
    {
    }
}
