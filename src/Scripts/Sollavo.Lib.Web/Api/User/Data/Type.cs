namespace Sollavo.Lib.Web.Api.User.Data
{
	/// <summary>
	/// GetUserData で取得するデータの種類
	/// </summary>
	public enum Type
	{
		NONE = 0,				// 何も取得しない (通信の確認)
		Basic = 1,				// アカウントの基本情報 (アカウントレベル・チュートリアル完了)
		Self = 2,				// ユーザー情報
		CardList = 3,			// 所持カード
		DeckList = 4,			// デッキ
		CurrencyList = 5,		// 所持通貨
		FriendList = 6,			// フレンド (Request.GetUserDataParams.friendListStatus の状態のもの)
		PresentCount = 7,		// 未受領プレゼント数
		ChallengeList = 8,		// チャレンジ
		BattleRoadBonusList = 9,	// ラボの強化
	}
}
