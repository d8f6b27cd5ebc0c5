using System.Collections.Generic;
using Sollavo.Lib.Web.ResponseSub.Quest;

namespace Sollavo.Lib.Web.Response.Quest
{
	/// <summary>
	/// クエストクリア (/Quest/Clear) のレスポンス
	/// </summary>
	public class ClearResponse
	{
		public int beforeExp;					// クリア前の経験値
		public int exp;							// クリア後の経験値
		public int zenny;						// 獲得ゼニー
		public int fp;							// 獲得フレンドポイント
		public int isFirstClear;				// 1: エリアの初クリア
		public int isFirstComp;					// 1: エリアの初コンプリート
		public List<QuestReward> dropCard = new List<QuestReward>();		// ドロップしたカード
		public List<QuestReward> dropCurrency = new List<QuestReward>();	// ドロップした通貨
		public List<QuestReward> complete = new List<QuestReward>();		// エリア達成報酬
		public bool hasClone;					// ペアの相手が分身 (タッグ)
		public int needFriend;					// 1: ペアの相手にフレンド申請できる (タッグ)
		public long esId;						// 出現したエクストラステージ (0 はなし)
		public int esType;
		public int esQuestId;
		public int esAreaNumber;
		public string questKey;
	}
}
