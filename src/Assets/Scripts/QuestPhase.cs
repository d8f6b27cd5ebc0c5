/*
 * Copies a web phase into plain fields. The drop list always holds exactly one card reward, built
 * from info.option.
 */
namespace BraleTor
{
	using System;
	using System.Collections.Generic;

	public class QuestPhase
	{
		public class Reward
		{
			public RewardType Type;

			public long Id;

			public int Value1;

			public int Value2;

			/// <summary>
			/// Type is fixed to CARD; card_id, card_level and card_type go into Id, Value1 and
			/// Value2.
			/// </summary>
			public Reward(WebUtil.RewardCardInfo info)
			{
				this.Type = RewardType.CARD;
				this.Id = info.card_id;
				this.Value1 = info.card_level;
				this.Value2 = info.card_type;
			}
		}

		public int Number;

		public int Type;

		public int Value;

		public int Zenny;

		public int Exp;

		public int Fp;

		public List<QuestPhase.Reward> DropRewards;

		public QuestPhase(WebUtil.PhaseInfo info)
		{
			this.Number = info.phase_number;
			this.Type = info.type;
			this.Value = info.value;
			this.Zenny = info.zenny;
			this.Exp = info.exp;
			this.Fp = info.fp;
			this.DropRewards = new List<QuestPhase.Reward>();
			// info.option is passed on directly, and the Reward constructor reads its fields.
			QuestPhase.Reward item = new QuestPhase.Reward(info.option);
			this.DropRewards.Add(item);
		}
	}
}
