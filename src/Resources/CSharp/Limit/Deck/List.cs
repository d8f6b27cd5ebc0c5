namespace Sollavo.Lib.Limit.Deck
{
	// デッキ制限の種類 (table_master_quest_area.csv の deck_limit_type)
	// ユーザー制限 (user_limit_type: 111 Lv上限, 121 Lv下限, 301 称号) と同じく、x1x の 1 は上限、2 は下限
	public enum List
	{
		NONE = 0,
		MAIN_LV_MAX = 111,		// リーダーのカードレベル上限
		MAIN_LV_MIN = 121,		// リーダーのカードレベル下限
		MAIN_RARE = 201,		// リーダーのレアリティ指定
		MAIN_RARE_MAX = 211,	// リーダーのレアリティ上限
		MAIN_RARE_MIN = 221,	// リーダーのレアリティ下限
		MAIN_TITLE = 301,		// リーダーの作品タイトル指定
		MAIN_CHARA = 401,		// リーダーのキャラクター指定
		MAIN_TYPE = 501,		// リーダーの属性指定
		TEAM_RANK = 601,		// 戦力等級指定
		TEAM_RANK_OVER = 611,	// 戦力等級上限
		TEAM_RANK_UNDER = 621,	// 戦力等級下限
	}
}
