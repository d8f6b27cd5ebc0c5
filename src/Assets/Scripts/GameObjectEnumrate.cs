// ゲームオブジェクト階層の行きがけ順の列挙。コールバックが NoPush を返した子孫は辿らない。
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectEnumrate
{
	public enum Status
	{
		Push,
		NoPush,
	}

	/// <summary>
	/// rootflg decides whether root itself is passed to func; when it is false, only root's
	/// descendants are visited.
	/// </summary>
	public void Preorder(GameObject root, bool rootflg, Func<GameObject, Status> func)
	{
		Stack<GameObject> stack = new Stack<GameObject>();
		if (rootflg)
		{
			stack.Push(root);
		}
		else
		{
			PushChildren(stack, root);
		}
		while (stack.Count > 0)
		{
			GameObject obj = stack.Pop();
			if (func(obj) == Status.Push)
			{
				PushChildren(stack, obj);
			}
		}
	}

	private static void PushChildren(Stack<GameObject> stack, GameObject obj)
	{
		Transform t = obj.transform;
		// Children are pushed last to first so they pop in sibling order, which gives a preorder
		// walk without recursion.
		for (int i = t.childCount - 1; i >= 0; --i)
		{
			stack.Push(t.GetChild(i).gameObject);
		}
	}
}
