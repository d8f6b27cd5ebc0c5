/*
 * Holds the pool sizes and the creation intervals shared by the ranking log panel and its popup.
 */
namespace SfsRanking.Log
{
	//定数を宣言
	public class RankingLogDefine
	{
		public const int POOLED_KIND_ITEM_NUM = 5;//プール出来るスクロールアイテムの数
		public const float INTERVAL_KIND_ITEM_CREATE_PER_FRAME = 0.2f;
		
		public const int POOLED_RANKING_ITEM_NUM = 20;//プールできるスクロールアイテムの数
		public const float INTERVAL_RANKING_ITEM_CREATE_PER_FRAME = 0.2f;
	}
}
