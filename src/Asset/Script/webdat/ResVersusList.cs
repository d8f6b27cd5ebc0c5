using System.Collections.Generic;

/// <summary>
/// バーサスの対戦相手一覧 (/Versus/VersusList) のレスポンス
/// </summary>
public class ResVersusList
{
	public List<VersusTarget> targets = new List<VersusTarget>();			// 対戦相手の候補
	public List<VersusTarget> challengers = new List<VersusTarget>();		// 挑戦者 (乱入)

	/// <summary>
	/// 対戦相手
	/// </summary>
	public class VersusTarget
	{
		public int		targetNumber;		// 一覧の中の番号 (VersusDuel に渡す)
		public bool		isChallenger;		// 挑戦者か
		public int		userId;
		public string	userName;
		public int		userLevel;
		public int		zipId;
		public int		commentId;			// プロフィールコメント
		public int		pp;					// 勝った時に得られる PP
		public List<int> titleIds = new List<int>();						// 称号
		public List<VersusDeckCard> cards = new List<VersusDeckCard>();		// デッキ
		public List<VersusCharacterInfo> charas = new List<VersusCharacterInfo>();	// ファイター (ラボの強化)
	}

	/// <summary>
	/// 対戦相手のデッキのカード
	/// </summary>
	public class VersusDeckCard
	{
		public long	cId;		// カードID
		public int	cLv;		// カードレベル
		public int	rank;
		public int	row;		// 列 (1～)
		public int	col;		// 0: キャラクター 1～: サポート
	}

	/// <summary>
	/// 対戦相手のファイター。no 列目のファイターのラボの強化
	/// </summary>
	public class VersusCharacterInfo : Sollavo.Lib.Web.Api.BattleRoad.CharacterUpgrade
	{
		public int no;
	}
}
