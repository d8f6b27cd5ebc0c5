/*
 * Supplies battle random numbers from a shared table of values in the range 0 to 99999, filled by
 * Generate or assigned directly.
 */
using System.Collections.Generic;
namespace MelbeRex
{
	public static class BattleRandom
	{
		public static List<int> Randoms;

		private static int _Cursor;

		public static void Reset()
		{
			Randoms = new List<int>();
			_Cursor = 0;
		}

		public static void Generate(int count)
		{
			Randoms = new List<int>();
			for (int i = 0; i < count; i++)
			{
				Randoms.Add(UnityEngine.Random.Range(0, 100000));
			}
		}

		public static int Range(int min, int max)
		{
			// The cursor advances before reading and wraps to 0. With Randoms [5, 42, 7], the
			// first call reads 42 and Range(10, 20) returns 12. max must exceed min.
			_Cursor++;
			if (Randoms.Count <= _Cursor)
			{
				_Cursor = 0;
			}
			int num = Randoms[_Cursor];
			return min + num % (max - min);
		}

		public static int PseudoRange(int min, int max)
		{
			int num = (BattleInfoInternal.CurrentTurn != 0) ? (BattleInfoInternal.CurrentTurn % Randoms.Count) : 0;
			int num2 = Randoms[num];
			return min + num2 % (max - min);
		}
	}
}
