/*
 * Copies the battle outcome and statistics from BattleInfoInternal into the caller's BattleInfo2
 * when the scene reaches MAIN_TO_RESULT. The other result phases do nothing and return FORWARD.
 * The copy runs on every frame the scene spends in MAIN_TO_RESULT. Because each character's buffer
 * list is recreated, repeating the copy overwrites the data rather than duplicating it.
 */
using System.Collections.Generic;
namespace MelbeRex
{
	public class BattleManagerResult : UnityEngine.MonoBehaviour
	{
		private BattleInfo2 _Info;

		private void Update()
		{
		}

		public void Initialize(BattleInfo2 info)
		{
			_Info = info;
		}

		public void Terminate()
		{
		}

		public BattlePhaseSignal PhaseProcess(BattlePhaseManager phase)
		{
			switch (phase.Phase)
			{
			case BattlePhase.MAIN_TO_RESULT:
				_CreateResultInfo();
				_CreateRecordInfo();
				break;
			case BattlePhase.RESULT_SETUP:
				break;
			case BattlePhase.RESULT:
				break;
			case BattlePhase.RESULT_TO_END:
				break;
			}
			return BattlePhaseSignal.FORWARD;
		}

		private void _CreateResultInfo()
		{
			_Info.Result.ResultType = BattleInfoInternal.ResultType;
			for (int i = 0; i < BattleDefine.PLAYER_MAX; i++)
			{
				for (int j = 0; j < BattleInfoInternal.Players[i].Characters.Count; j++)
				{
					// Damage taken is lost HP; for example, MaxHp 1200 and CurrentHp 450 give 750.
					_Info.Result.Users[i].Damage[j] = BattleInfoInternal.Players[i].Characters[j].MaxHp - BattleInfoInternal.Players[i].Characters[j].CurrentHp;
				}
			}
			_Info.Result.Users[0].ScCharge = BattleInfoInternal.Players[0].ScCharge;
			_Info.Result.Users[1].ScCharge = BattleInfoInternal.Players[1].ScCharge;
			for (int k = 0; k < BattleDefine.PLAYER_MAX; k++)
			{
				for (int l = 0; l < BattleInfoInternal.Players[k].Characters.Count; l++)
				{
					_Info.Result.Users[k].BcBuffers[l] = new List<BattleInfo2.BattleBcBuffer>();
					for (int m = 0; m < BattleInfoInternal.Players[k].Characters[l].Buffers.Count; m++)
					{
						// Only BC_BUFFER entries are kept, each reduced to its skill type, value
						// and icon name.
						if (BattleInfoInternal.Players[k].Characters[l].Buffers[m].BufferType == BUFFER_TYPE.BC_BUFFER)
						{
							BattleInfo2.BattleBcBuffer battleBcBuffer = new BattleInfo2.BattleBcBuffer();
							battleBcBuffer.SkillType = BattleInfoInternal.Players[k].Characters[l].Buffers[m].SkillType;
							battleBcBuffer.SkillValue = BattleInfoInternal.Players[k].Characters[l].Buffers[m].SkillValue;
							battleBcBuffer.SkillIcon = BattleInfoInternal.Players[k].Characters[l].Buffers[m].IconName;
							_Info.Result.Users[k].BcBuffers[l].Add(battleBcBuffer);
						}
					}
				}
			}
		}

		private void _CreateRecordInfo()
		{
			// Damage dealt is the total recorded on player 1, and damage received is the total
			// recorded on player 0.
			_Info.Record.Damage = BattleInfoInternal.Players[1].GetTotalDamage();
			_Info.Record.Damaged = BattleInfoInternal.Players[0].GetTotalDamage();
			_Info.Record.HighDamage = BattleInfoInternal.Players[0].HighDamage;
			_Info.Record.Wave = BattleInfoInternal.TotalWave;
			_Info.Record.Round = BattleInfoInternal.TotalRound;
			_Info.Record.Turn = BattleInfoInternal.TotalTurn;
			_Info.Record.ScFinish = BattleInfoInternal.ScFinish;
			_Info.Record.StunNum = BattleInfoInternal.StunNum;
			_Info.Record.StunedNum = BattleInfoInternal.StunedNum;
			_Info.Record.TapSuccessNum = BattleInfoInternal.TapSuccessNum;
		}
	}
}
