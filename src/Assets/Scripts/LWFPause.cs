/*
 * Collects the LWFObject components under a root object and pauses or resumes all of them
 * together. nowWork records whether they are paused, and Clear resumes them before forgetting the
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//TargetLWFObjectを停止させる。
public class LWFPause
{
	public LWFPause()
	{
		lwfObjects = new List<LWFObject>();
		nowWork = false;
	}
	List<LWFObject>	lwfObjects;

	public void AddTargetObjectRecursive(GameObject root, Predicate<LWFObject> targettest)
	{
		// Includes the root's own component and, by Unity's default, only active objects. A
		// component already in the list is not added twice.
		var childs = root.GetComponentsInChildren<LWFObject>();
		for(int i = 0; i < childs.Length; ++i)
		{
			var obj = childs[i];
			if(targettest != null && !targettest(obj))
			{
				continue;
			}
			if(lwfObjects.IndexOf(obj) >= 0)
			{
				continue;
			}
			lwfObjects.Add(obj);
		}
	}

	public void RemoveTargetObject(LWFObject obj)
	{
		if(obj == null)
		{
			return;
		}
		int index = lwfObjects.IndexOf(obj);
		if(index >= 0)
		{
			lwfObjects.RemoveAt(index);
		}
		else
		{
			DebugTool.LogWarning(string.Format("LWFObjectを削除できなかった hierarchy:{0}", Util.GetHierarchyPath(obj.gameObject)));
		}
	}

	public bool	nowWork{get; private set;}

	public void Clear()
	{
		if(nowWork)
		{
			Resume();
		}
		lwfObjects.Clear();
	}

	public void Pause()
	{
		DebugTool.Assert(!nowWork, "すでに動作中");
		nowWork = true;
		foreach(var lwf in lwfObjects)
		{
			// Entries whose objects were destroyed compare equal to null in Unity and are skipped.
			if(lwf != null)
			{
				lwf.Pause();
			}
		}
	}

	public void Resume()
	{
		if(!nowWork)
		{
			return;
		}
		foreach(var lwf in lwfObjects)
		{
			if(lwf != null)
			{
				lwf.Resume();
			}
		}
		nowWork = false;
	}
}
