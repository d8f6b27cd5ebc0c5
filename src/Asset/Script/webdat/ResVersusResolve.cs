using System.Collections.Generic;

/// <summary>
/// バーサスのバトル結果送信 (/Versus/VersusResolve) のレスポンス
/// </summary>
public class ResVersusResolve
{
	public int		getPp;			// 今回獲得した PP
	public int		bonusPp;		// ラウンドボーナスの PP
	public int		totalPp;		// 累計 PP
	public bool		end;			// 最終ラウンドを終えた
	public bool		isHighscore;	// 最高記録を更新した
	public List<ResVersusEnd.VersusCoin> coins = new List<ResVersusEnd.VersusCoin>();
}
