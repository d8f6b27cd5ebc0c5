/*
 * Job containers built on JobBase. JobLinear runs its queued jobs one after another: it sets each
 * job's endCallback to start the next one and fires its own end callback when the queue is empty.
 * JobParallel starts every queued job at once and fires its end callback when the last one ends.
 * On Skip, both containers null the end callbacks and skip the pending jobs, so no further
 * chaining happens. nowStarting lets Skip assert that it is not being called from inside Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LWF;

public class JobLinear : JobBase, IJobSet
{
	List<JobBase>	jobList;
	public JobLinear()
	{
		jobList = new List<JobBase>();
		currentJob = null;
		this.nowStarting = false;
	}
	public void Clear()
	{
		if(nowBusy)
		{
			Skip();
		}
	}
	public void Add(JobBase job)
	{
		if(nowBusy)
		{
			DebugTool.Log("JobAdded");
		}
		jobList.Add(job);
	}
	public int Count()
	{
		return this.jobList.Count;
	}
	public void RemoveAll()
	{
		DebugTool.Log("size:" + Count());
		while(this.jobList.Count > 0)
		{
			this.jobList.RemoveAt(0);
		}
	}


	JobBase	currentJob;
	public bool	nowBusy{get; private set;}
	bool	nowStarting;
	
	/// <summary>
	/// With an empty queue, NextJob ends the container and fires its callback before Start returns.
	/// A job that ends during its own Start also chains straight on.
	/// </summary>
	public override void Start()
	{
		DebugTool.Assert(!nowBusy, "すでにスタートしている");
		nowStarting = true;
		nowBusy = true;
		if(jobList.Count <= 0)
		{
			DebugTool.LogWarning("登録されたジョブの数が0");
		}
		NextJob();
		nowStarting = false;
	}
	/// <summary>
	/// Jobs that have not started yet are started and then skipped at once. Their endCallback is
	/// nulled first so they cannot re-enter NextJob.
	/// </summary>
	public override void Skip()
	{
		if(!nowBusy)
		{
			DebugTool.LogWarning("動作していないときにSkipしています");
			return;
		}
		DebugTool.Assert(!nowStarting, "Start中にSkipしている");
		if(currentJob != null)
		{
			currentJob.Skip();
			currentJob = null;
		}
		while(jobList.Count > 0)
		{
			JobBase job = jobList[0];
			jobList.RemoveAt(0);
			job.endCallback = null;
			job.Start();
			job.Skip();
		}
		jobList.Clear();
		nowBusy = false;
	}

	void NextJob()
	{
		if(jobList.Count <= 0)
		{
			nowBusy = false;
			jobList.Clear();
			InvokeEndCallback();
			return;
		}
		currentJob = jobList[0];
		jobList.RemoveAt(0);
		currentJob.endCallback = OnEndJob;
		currentJob.Start();
	}
	void OnEndJob()
	{
		currentJob = null;
		NextJob();
	}
}

public class JobParallel : JobBase, IJobSet
{
	List<JobBase>	jobList;
	List<JobBase>	busyJobList;

	public JobParallel()
	{
		jobList = new List<JobBase>();
		busyJobList = new List<JobBase>();
		nowStarting = false;
	}
	public void Clear()
	{
		Skip();
		jobList.Clear();
	}
	public void Add(JobBase job)
	{
		if(nowBusy)
		{
			busyJobList.Add(job);
			job.endCallback = MakeEndCallback(job);
			job.Start();
		}
		else
		{
			jobList.Add(job);
		}
	}
	public bool	nowBusy{get; private set;}
	bool	nowStarting;

	/// <summary>
	/// Captures the job, so OnEndJob knows which job in busyJobList has ended.
	/// </summary>
	System.Action MakeEndCallback(JobBase job)
	{
		return ()=>
		{
			OnEndJob(job);
		};
	}
	public override void Start()
	{
		DebugTool.Assert(!nowBusy, "すでにスタートしている");
		// An empty container ends at once, without becoming busy.
		if(jobList.Count <= 0)
		{
			DebugTool.LogWarning("登録されたジョブの数が0");
			InvokeEndCallback();
			return;
		}
		
		nowStarting = true;
		nowBusy = true;
		// busyJobList is filled before any job starts, because a job that ends during its own
		// Start calls OnEndJob, which asserts that the job is listed. The loop runs over a copy
		// because jobList is cleared first.
		busyJobList = new List<JobBase>(jobList);
		List<JobBase> copyjoblist = new List<JobBase>(jobList);
		jobList.Clear();
		foreach(var job in copyjoblist)
		{
			job.endCallback = MakeEndCallback(job);
			job.Start();
		}
		nowStarting = false;
	}
	public override void Skip()
	{
		DebugTool.Assert(!nowStarting, "Start中にSkipしている");
		if(!nowBusy)
		{
			return;
		}
		jobList.Clear();
		
		while(busyJobList.Count > 0)
		{
			var joa = busyJobList[0];
			busyJobList.RemoveAt(0);
			joa.endCallback = null;
			joa.Skip();
		}
		nowBusy = false;
	}
	void OnEndJob(JobBase job)
	{
		DebugTool.Assert(busyJobList.Contains(job), "Jobは管理されていない");
		busyJobList.Remove(job);
		if(busyJobList.Count <= 0)
		{
			nowBusy = false;
			InvokeEndCallback();
		}
	}
}
