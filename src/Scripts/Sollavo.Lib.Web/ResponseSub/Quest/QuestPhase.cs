using System.Collections.Generic;

namespace Sollavo.Lib.Web.ResponseSub.Quest
{
	/// <summary>
	/// クエストのフェーズ
	/// </summary>
	public class QuestPhase
	{
		public int		phase_number;	// フェーズ No
		public int		type;			// フェーズの種類 (DbPhaseType)
		public int		opt1;			// オプション情報 (バトルなら敵の情報)
		public int		opt2;
		public int		opt3;
		public string	opt_str;
		public int		zenny;			// 付与ゼニー
		public int		exp;			// 付与経験値
		public int		fp;				// 付与フレンドポイント
		public List<QuestReward> rewards = new List<QuestReward>();	// 付与報酬
	}
}
