/// <summary>
/// バーサスの対戦開始 (/Versus/VersusDuel) のレスポンス
/// </summary>
public class ResVersusDuel
{
	public ResVersusList.VersusTarget target;		// 対戦相手
	public BattleInfo2.BattleResult result;			// 前のバトルからの引き継ぎ
}
