// パス指定のゲームオブジェクト検索 (Util.Find が使う)。
// "a/b/c" をまず親からの相対パスで辿り、無ければ先頭の名前を子孫から幅優先で探してから残りを辿る。
// どちらでも見つからなければ、先頭の名前が最初に見つかった所 (無ければ親) からの Transform.Find に任せる。
using System.Collections.Generic;
using UnityEngine;

public class GameObjectFinder
{
	public GameObject Find(GameObject parent, string namepattern)
	{
		string[] names = namepattern.Trim('/').Split('/');
		// The first try follows the exact relative path from parent, taking the first child with
		// each name at every level.
		Transform found = FindPath(parent.transform, names, 0);
		Transform first = null;
		if (found == null)
		{
			Queue<Transform> queue = new Queue<Transform>();
			queue.Enqueue(parent.transform);
			// A breadth-first search over all descendants: at each child named names[0], the rest
			// of the path is tried below that child, and the search stops at the first full match.
			while (found == null && queue.Count > 0)
			{
				Transform t = queue.Dequeue();
				for (int i = 0; i < t.childCount && found == null; ++i)
				{
					Transform child = t.GetChild(i);
					if (child.name == names[0])
					{
						// This keeps the shallowest, earliest child with the first name, for use
						// in the last fallback.
						first = first ?? child;
						found = FindPath(child, names, 1);
					}
					queue.Enqueue(child);
				}
			}
		}
		if (found == null)
		{
			// Transform.Find runs from first with the remaining path ("a/b/c" becomes "b/c"), or
			// from parent with the whole pattern. A single-name pattern never reaches first here,
			// because FindPath at index 1 already returns the match itself.
			found = first == null ? parent.transform.Find(namepattern.Trim('/')) : first.Find(string.Join("/", names, 1, names.Length - 1));
		}
		return found == null ? null : found.gameObject;
	}

	private static Transform FindPath(Transform t, string[] names, int index)
	{
		for (; index < names.Length && t != null; ++index)
		{
			Transform next = null;
			for (int i = 0; i < t.childCount; ++i)
			{
				if (t.GetChild(i).name == names[index])
				{
					next = t.GetChild(i);
					break;
				}
			}
			t = next;
		}
		return t;
	}
}
