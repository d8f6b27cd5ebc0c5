/*
 * Holds one challenge entry as the server sends it. Lowercase public fields are filled by the JSON
 * reader, and read-only properties return them, with the integer course and challenge type codes
 * cast to the ChallengeCourseType and ChallengeType enums. ChallengeCourseTypeName turns the
 * course type into a display label looked up in MasterDB by message code. The static list and
 * badge counts in Challenge.Response hold and read these records.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Challenge
{
	public class Challenge
	{
		/// <summary>
		/// Response.GetChallengeConfirm and GetChallengeClick compare this against the reply's
		/// entry to decide which list element to replace.
		/// </summary>
		public int		    challengeCourseId;          // チャレンジコース ID
		public int		    challengeCourseOrder;       // チャレンジコースの順番。一覧の並び順として使用
		public int		    challengeCourseType;        // チャレンジコースの種類
		public DateTime	    challengeCourseBegin;       // チャレンジコース開始日時
		public DateTime	    challengeCourseEnd;         // チャレンジコース終了日時
		public int 		    challengeId;                // 対象チャレンジ ID
		public int		    challengeType;              // チャレンジの種類
		public string	    challengeName;              // チャレンジ名
		public string	    challengeDetail;            // チャレンジ詳細
		public string	    challengeLink;              // チャレンジリンク先URL
		public int		    challengeProgress;          // チャレンジ進行度
		public string	    challengeMisc;	            // チャレンジ複合パラメタ(JSON等)
		/// <summary>
		/// Read by Response for the badge counts: entries with isClear set feed the clear count,
		/// and entries with isConfirmed unset feed the new count.
		/// </summary>
		public bool 	    isClear;                    // チャレンジクリアしているか true/false
		public bool		    isConfirmed;                // チャレンジ確認済みか true/false
		public List<Sollavo.Lib.Web.Api.Reward.Reward>	rewards;	// 報酬一覧

		public int ChallengeCourseId
		{
			get {
				return this.challengeCourseId;
			}
		}
		public int ChallengeCourseOrder
		{
			get {
				return this.challengeCourseOrder;
			}
		}
		public ChallengeCourseType ChallengeCourseType
		{
			get {
				// The cast does no range check, so a code with no enum member passes through as
				// that number.
				return (ChallengeCourseType)this.challengeCourseType;
			}
		}
		public DateTime ChallengeCourseBegin
		{
			get {
				return this.challengeCourseBegin;
			}
		}
		public DateTime ChallengeCourseEnd
		{
			get {
				return this.challengeCourseEnd;
			}
		}
		public int ChallengeId
		{
			get {
				return this.challengeId;
			}
		}
		public ChallengeType ChallengeType
		{
			get {
				return (ChallengeType)this.challengeType;
			}
		}
		public string ChallengeName
		{
			get {
				return this.challengeName;
			}
		}
		public string ChallengeDetail
		{
			get {
				return this.challengeDetail;
			}
		}
		public string ChallengeLink
		{
			get {
				return this.challengeLink;
			}
		}
		public int ChallengeProgress
		{
			get {
				return this.challengeProgress;
			}
		}
		public string ChallengeMisc
		{
			get {
				return this.challengeMisc;
			}
		}
		public bool IsClear
		{
			get {
				return this.isClear;
			}
		}
		public bool IsConfirmed
		{
			get {
				return this.isConfirmed;
			}
		}
		/// <summary>
		/// Returns the stored list reference, so changes made through it change this record.
		/// </summary>
		public List<Sollavo.Lib.Web.Api.Reward.Reward> Rewards
		{
			get {
				return this.rewards;
			}
		}

		/// <summary>
		/// The label depends on the course type. DAILY and ARENA share the daily message code, and
		/// a type with no case, including an unknown code, gives string.Empty.
		/// </summary>
		public string ChallengeCourseTypeName
		{
			get {
				string ret = string.Empty;
				switch (this.ChallengeCourseType)
				{
				case ChallengeCourseType.USER_LEVEL_UP:
					ret = MasterDB.GetMessageChallengeByCode ("CHALLENGE_COURSE_TYPE_USER_LEVEL_UP");
					break;
				case ChallengeCourseType.DAILY:
				case ChallengeCourseType.ARENA:
					ret = MasterDB.GetMessageChallengeByCode ("CHALLENGE_COURSE_TYPE_DAILY");
					break;
				case ChallengeCourseType.WEEKLEY:
					ret = MasterDB.GetMessageChallengeByCode ("CHALLENGE_COURSE_TYPE_WEEKLY");
					break;
				case ChallengeCourseType.QUEST_CLEAR:
					ret = MasterDB.GetMessageChallengeByCode ("CHALLENGE_COURSE_TYPE_QUEST_CLEAR");
					break;
				case ChallengeCourseType.LOGIN:
					ret = MasterDB.GetMessageChallengeByCode ("CHALLENGE_COURSE_TYPE_LOGIN");
					break;
				case ChallengeCourseType.VARIETY:
					ret = MasterDB.GetMessageChallengeByCode ("CHALLENGE_COURSE_TYPE_VARIETY");
					break;
				}

				return ret;
			}
		}
	}
}
