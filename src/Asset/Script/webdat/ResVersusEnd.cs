using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Ranking;

/// <summary>
/// バーサスの終了・報酬受け取り (/Versus/VersusEnd) のレスポンス
/// </summary>
public class ResVersusEnd
{
	public int		beforeExp;		// 受け取り前の経験値
	public int		exp;			// 受け取り後の経験値
	public int		zenny;			// 獲得ゼニー
	public int		fp;				// 獲得フレンドポイント
	public int		newHighScore;	// 更新した最高記録 (0 は更新なし)
	public List<VersusCoin> coins = new List<VersusCoin>();
	public List<RankingPlayerInfo> rankingPlayers = new List<RankingPlayerInfo>();	// 順位の変動 (空か 3 人。[1] 自分 [2] 自分の一つ上)

	/// <summary>
	/// バーサスのコイン
	/// </summary>
	public class VersusCoin
	{
		public int coinId;			// 通貨ID
		public int getAmount;		// 今回の獲得数
		public int totalAmount;		// 今回のバーサスの累計
	}
}
