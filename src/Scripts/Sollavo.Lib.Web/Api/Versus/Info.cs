/*
 * Fetches the current versus event: its round number and period, the versus entries that can be
 * started and the player's ranking rows. Request sends the call. Receive parses the reply and
 * stores it in the static Received only when a response comes back non-null; otherwise it returns
 * the code with Received unchanged.
 */
using System;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Ranking;

namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// バーサスの開催情報
	/// </summary>
	public class Info : Base
	{
		private const string API_URI = "/Versus/Info";

		public class Response
		{
			/// <summary>
			/// 開始できるバーサス (平日・休日など)
			/// </summary>
			public class Data
			{
				public int		id;			// mst_vs_id
				public int		bp;			// 消費BP
				public int		round;		// ラウンド数
				public DateTime	begin;		// 開始できる期間
				public DateTime	end;
			}

			public int		vsSeq;			// 開催回
			public DateTime	vsBegin;		// 開催期間
			public DateTime	vsEnd;
			public List<Data> datas = new List<Data>();
			public List<RankingPlayerInfo> rankingPlayers = new List<RankingPlayerInfo>();	// 自分の順位 (全国・都道府県・ライバル)
		}

		public static Response Received = new Response();

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, true);
		}

		public static int Receive()
		{
			Response res = null;
			int code = WebUtil.ResponseDataJson(ref res);
			if (res != null) {
				Received = res;
			}
			return code;
		}
	}
}
