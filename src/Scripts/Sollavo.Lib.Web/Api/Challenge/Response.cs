/*
 * Reads the JSON replies of the challenge calls and keeps the client's copy of the challenge list
 * in static fields. GetChallengeClear replaces the whole list, while GetChallengeConfirm and
 * GetChallengeClick swap in the single entry whose course id matches the reply. After each
 * success, CalcSetChallengeNum recounts the unconfirmed and the cleared entries among the default
 * course types and then calls main.ChangeChallengeNum. A positive code is logged and leaves the
 * list and counts untouched.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Challenge
{
	public class Response : Api.Base
	{
		/// <summary>
		/// 確認
		/// </summary>
		private class ChallengeConfirm : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			
			public Sollavo.Lib.Web.Api.Challenge.Challenge challenge;
		}

		/// <summary>
		/// クリア
		/// </summary>
		private class ChallengeClear : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			
			public List<Sollavo.Lib.Web.Api.Challenge.Challenge> challenges;
		}

		/// <summary>
		/// バナータップ
		/// </summary>
		private class ChallengeClick : LitJson.JsonData
		{
			public DateTime		        datetime;
			public string			    result;
			public int			        code;
			public string			    clientVersion;
			public string			    resourceVersion;
			
			public Sollavo.Lib.Web.Api.Challenge.Challenge challenge;
		}

		public static List<Sollavo.Lib.Web.Api.Challenge.Challenge> challenges = new List<Sollavo.Lib.Web.Api.Challenge.Challenge>();
		public static int newChallengeNum = 0;
		public static int clearChallengeNum = 0;
		/// <summary>
		/// Clear count as it stood before the latest recount, so a caller can compare it with
		/// clearChallengeNum; e.g. a recount from 2 to 3 leaves 2 here and 3 there.
		/// </summary>
		public static int bufClearChallengeNum = 0;

		/// <summary>
		/// チャレンジ確認結果を取得
		/// </summary>
		public static int GetChallengeConfirm(string json)
		{
			ChallengeConfirm res = JsonUtil.ToObject<ChallengeConfirm>(json);
			// Only a code above zero counts as an error; zero and any negative code take the
			// success path.
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				// If no entry has the reply's course id, the list stays as it is and only the
				// counts are redone.
				foreach (Sollavo.Lib.Web.Api.Challenge.Challenge elem in challenges)
				{
					if (elem.ChallengeCourseId == res.challenge.ChallengeCourseId) {
						int idx = challenges.IndexOf(elem);
						challenges[idx] = res.challenge;
						// Leaves the loop at once after writing to the list, so the enumeration
						// never steps on over the changed list.
						break;
					}
				}
				CalcSetChallengeNum ();
			}
			return res.code;
		}

		/// <summary>
		/// チャレンジ進捗結果を取得
		/// </summary>
		public static int GetChallengeClear(string json)
		{
			ChallengeClear res = JsonUtil.ToObject<ChallengeClear>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				challenges = new List<Sollavo.Lib.Web.Api.Challenge.Challenge>();
				// The reply's list becomes the shared list; the count methods below allow it to be
				// null.
				challenges = res.challenges;
				CalcSetChallengeNum ();
			}
			return res.code;
		}

		/// <summary>
		/// チャレンジタップ結果を取得
		/// </summary>
		public static int GetChallengeClick(string json)
		{
			ChallengeClick res = JsonUtil.ToObject<ChallengeClick>(json);
			if (0 < res.code) {
				// エラー
				string error = WebFunc.GetError(res.code);
				DebugTool.Log(string.Format("code:{0} error:{1}", res.code, error));
			} else {
				foreach (Sollavo.Lib.Web.Api.Challenge.Challenge elem in challenges)
				{
					if (elem.ChallengeCourseId == res.challenge.ChallengeCourseId) {
						int idx = challenges.IndexOf(elem);
						challenges[idx] = res.challenge;
						break;
					}
				}
				CalcSetChallengeNum ();
			}
			return res.code;
		}

		/// <summary>
		/// ベルのバッジ用チャレンジ数を集計
		/// </summary>
		public static void CalcSetChallengeNum()
		{
			CalcSetNewChallengeNum ();
			CalcSetClearChallengeNum ();
			// Both counts are set before main.ChangeChallengeNum runs, so it sees the new values.
			main.ChangeChallengeNum ();
		}

		/// <summary>
		/// ベルのバッジ用チャレンジ数を集計
		/// </summary>
		private static void CalcSetNewChallengeNum()
		{
			int num = 0;

			List<ChallengeCourseType> validTypes = ChallengeHelper.DefaultChallengeCourseTypes;

			if (challenges != null && 0 < challenges.Count) {
				foreach (Challenge elem in challenges) {
					// E.g. three unconfirmed entries, one of whose course types is not in
					// DefaultChallengeCourseTypes, give a count of 2.
					if (!elem.IsConfirmed && validTypes.Contains (elem.ChallengeCourseType)) {
						++num;
					}
				}
			}

			SetNewChallengeNum (num);
		}

		private static void SetNewChallengeNum(int num)
		{
			newChallengeNum = num;
		}

		/// <summary>
		/// ボタンのバッジ用チャレンジ数を集計
		/// </summary>
		private static void CalcSetClearChallengeNum()
		{
			int num = 0;
			
			List<ChallengeCourseType> validTypes = ChallengeHelper.DefaultChallengeCourseTypes;
			
			if (challenges != null && 0 < challenges.Count) {
				foreach (Challenge elem in challenges) {
					if (elem.IsClear && validTypes.Contains (elem.ChallengeCourseType)) {
						++num;
					}
				}
			}

			SetClearChallengeNum (num);
		}

		private static void SetClearChallengeNum(int num)
		{
			// The old value must be copied before the overwrite, or the previous count is lost.
			bufClearChallengeNum = clearChallengeNum;
			clearChallengeNum = num;
		}
	}
}
