/*
 * Asks for the state of a versus in progress and parses it into ResponseJson for the caller, who
 * passes its own variable to Receive.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// プレイ中のバーサスの状態 (中断からの復帰用)
	/// </summary>
	public class Status : Base
	{
		private const string API_URI = "/Versus/Status";

		public class ResponseJson
		{
			public int status;							// 0: プレイしていない 1: 対戦相手未決 3: 対戦相手決定
			public int vsSeq;
			public Info.Response.Data data;				// 開始したバーサス
			public BattleInfo2.BattleResult result;		// 最新のバトル結果
			public int round;
			public int point;							// 獲得 PP
			public List<ResVersusEnd.VersusCoin> coins = new List<ResVersusEnd.VersusCoin>();
		}

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, true);
		}

		public static int Receive(ref ResponseJson response)
		{
			// A fresh object always replaces the caller's old value before parsing.
			response = new ResponseJson();
			return WebUtil.ResponseDataJson(ref response);
		}
	}
}
