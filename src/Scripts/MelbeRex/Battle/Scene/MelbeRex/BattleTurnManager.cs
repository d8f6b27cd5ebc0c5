/*
 * Holds the pending battle turns as a list used front first. PushTurn appends, InsertTurn puts a
 * turn at the front, and PopTurn removes the front turn and keeps it as LastTurn.
 */
using System.Collections.Generic;
namespace MelbeRex
{
	public class BattleTurnManager
	{
		public BattleInfoTurn LastTurn;

		public List<BattleInfoTurn> TurnList;

		public BattleTurnManager()
		{
			LastTurn = null;
			TurnList = new List<BattleInfoTurn>();
		}

		public void PushTurn(BattleInfoTurn turn_info)
		{
			TurnList.Add(turn_info);
		}

		public void InsertTurn(BattleInfoTurn turn_info)
		{
			TurnList.Insert(0, turn_info);
		}

		public BattleInfoTurn PopTurn()
		{
			// Throws on an empty list, so check IsTurnListEmpty first.
			BattleInfoTurn result = TurnList[0];
			TurnList.RemoveAt(0);
			LastTurn = result;
			return result;
		}

		public void RemoveTurn(int target_player_index)
		{
			// Iterates backwards so that removing an entry does not skip the next one.
			for (int num = TurnList.Count - 1; 0 <= num; num--)
			{
				if (TurnList[num].AttackPlayerIndex == target_player_index)
				{
					TurnList.RemoveAt(num);
				}
			}
		}

		public void ClearTurn()
		{
			for (int i = 0; i < TurnList.Count; i++)
			{
				// Unlike RemoveTurn, clearing destroys each turn's Turn object.
				TurnList[i].Turn.Destroy();
			}
			TurnList = new List<BattleInfoTurn>();
		}

		public bool IsTurnListEmpty()
		{
			return TurnList.Count == 0;
		}
	}
}
