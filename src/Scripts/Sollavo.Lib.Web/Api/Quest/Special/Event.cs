using System.Collections.Generic;

namespace Sollavo.Lib.Web.Api.Quest.Special
{
	/// <summary>
	/// 開催中のイベント (鍛錬のラボ) のトップ情報
	/// </summary>
	public class Event : Base
	{
		private const string API_URI = "/Quest/SpecialEvent";

		/// <summary>
		/// イベントの達成報酬
		/// </summary>
		public class BattleLoadEventCompReward
		{
			public string	title;			// 報酬の名前
			public int		rewardType;		// 1: カード (報酬カードID) 0: 通貨 (通貨ID)
			public int		rewardId;
			public int		rewardNum;
			public int		isClear;		// 1: 獲得済み
		}

		public class ResponseJson
		{
			public string	text;			// 概要・詳細の文言
			public string	img;			// トップ画像のパス
			public string	banner;			// バナー画像のパス
			public int		currencyId;		// イベントのコイン
			public int		currencyNum;	// 所持数
			public string	begin;			// 開催期間 (表示用)
			public string	end;
			public List<BattleLoadEventCompReward> rewards = new List<BattleLoadEventCompReward>();
		}

		public static void Request()
		{
			CommonRequest(API_URI, string.Empty, true);
		}

		public static int Receive(ref ResponseJson response)
		{
			return WebUtil.ResponseDataJson(ref response);
		}
	}
}
