// 優先度(重み)つきのリスト。RandamPickup で重みに比例した確率で一つ選ぶ。
using System.Collections.Generic;

namespace Sollavo.Lib.Etc
{
	public class PriorityList<T>
	{
		private List<T> _Items;
		private List<int> _Priorities;
		private T _DefaultValue;

		// priorities[i] が items[i] の重み。重みの無い要素は選ばれない
		public PriorityList(List<T> items, List<int> priorities, T default_value)
		{
			_Items = new List<T>(items);
			_Priorities = new List<int>();
			for (int i = 0; i < _Items.Count; i++)
			{
				// Negative weights are clamped to 0, and items beyond priorities.Count get weight
				// 0, so both lists keep the same length.
				_Priorities.Add(i < priorities.Count ? System.Math.Max(priorities[i], 0) : 0);
			}
			_DefaultValue = default_value;
		}

		// 重みで一つ選ぶ。is_remove なら選んだものをリストから外す。選べるものが無ければ既定値
		public T RandamPickup(bool is_remove)
		{
			int total = 0;
			foreach (int priority in _Priorities)
			{
				total += priority;
			}
			// This also covers an empty list.
			if (total <= 0)
			{
				return _DefaultValue;
			}
			// Example: weights 2, 0, 3 give total 5; points 0 to 1 select index 0 and points 2 to
			// 4 select index 2, so the zero-weight item is never chosen.
			int point = UnityEngine.Random.Range(0, total);
			int index = 0;
			while (point >= _Priorities[index])
			{
				point -= _Priorities[index];
				index++;
			}
			T item = _Items[index];
			if (is_remove)
			{
				_Items.RemoveAt(index);
				_Priorities.RemoveAt(index);
			}
			return item;
		}
	}
}
