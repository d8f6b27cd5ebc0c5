using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Versus
{
	/// <summary>
	/// バーサスの対戦履歴。レスポンスは WebUtil.ResponseDataJson で BattleLog.Response に読む
	/// </summary>
	public class BattleLog : Base
	{
		private const string API_URI = "/Versus/BattleLog";

		public class Response
		{
			public List<BattleLogInfo> attacks = new List<BattleLogInfo>();		// 自分から挑んだ対戦
			public List<BattleLogInfo> defences = new List<BattleLogInfo>();	// 挑まれた対戦
		}

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, false);
		}
	}

	/// <summary>
	/// 対戦履歴の 1 件
	/// </summary>
	public class BattleLogInfo
	{
		public int user_id;							// 挑んだユーザー
		public int adversary_user_id;				// 挑まれたユーザー
		public int win_user_id;						// 勝ったユーザー
		public ResVersusList.VersusTarget user;
		public ResVersusList.VersusTarget adversary;
	}
}
