/*
 * Holds the state of one quest run: the quest and area, helper, words, talk and battle phases,
 * boost flags, result and per-battle records. TotalRecord combines those records into one through
 * QuestUtil.AddBattleRecord.
 */
namespace BraleTor
{
	using System.Collections.Generic;

	public class QuestInfo
	{
		public int QuestId;

		public int AreaNumber;

		public int SpecialId;

		public string QuestBgmId;

		public WebUtil.HelperInfo Helper;

		public List<Sollavo.Lib.Web.Api.Versus.CharacterWord> Words;

		/// <summary>
		/// QuestAnime adds one to this value and clamps it to 1–5 for the round display.
		/// </summary>
		public int Round;

		public Sollavo.Lib.Web.Api.Quest.PhaseInfo TalkPhaseStart;

		public Sollavo.Lib.Web.Api.Quest.PhaseInfo TalkPhaseEnd;

		public List<Sollavo.Lib.Web.Api.Quest.PhaseInfo> BattlePhases;

		public bool PlayedTalkStart;

		public bool PlayedTalkEnd;

		public bool boostHp;

		public bool boostAp;

		public bool boostSc;

		public bool usedBoostHp;

		public int PlayedQuestId;

		public Dictionary<string, bool> resultCondtion;

		public BattleInfo2.BattleResult BattleResult;

		public List<BattleInfo2.BattleRecord> BattleRecords;

		public QuestInfo()
		{
			this.BattleRecords = new List<BattleInfo2.BattleRecord>();
		}

		/// <summary>
		/// Always returns a new record; with null or empty BattleRecords it is just the
		/// default-constructed record.
		/// </summary>
		public BattleInfo2.BattleRecord TotalRecord()
		{
			BattleInfo2.BattleRecord battleRecord = new BattleInfo2.BattleRecord();
			if (this.BattleRecords == null)
			{
				return battleRecord;
			}
			foreach (BattleInfo2.BattleRecord current in this.BattleRecords)
			{
				QuestUtil.AddBattleRecord(battleRecord, current);
			}
			return battleRecord;
		}
	}
}
