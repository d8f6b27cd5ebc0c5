/// <summary>
/// ジョブをまとめて動かすジョブ(JobLinear, JobParallel)
/// </summary>
public interface IJobSet
{
	void Add(JobBase job);
	void Clear();
	/// <summary>
	/// Whether the set still has work running. Callers poll it.
	/// </summary>
	bool nowBusy { get; }
}
