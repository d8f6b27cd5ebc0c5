// バトルの定数
namespace MelbeRex
{
	public static class BattleDefine
	{
		// プレイヤー(側)の中のキャラクターの並び
		public enum CHARACTER_IN_PLAYER
		{
			A = 0,
			B = 1,
			C = 2,
			MAX = 3,
		}

		public const int INVALID_ID = -1;					// 未選択・無効なインデックス
		public const int INFINITY_VALUE = 9999;				// 切れないバフの残りターン
		public const int PLAYER_MAX = 2;					// 0:自分側 1:相手側
		public const int DECK_CHARACTER_MAX = 3;			// デッキのキャラクター(列)数
		/// <summary>
		/// Tied to the enum, so adding a member before MAX changes this count.
		/// </summary>
		public const int CHARACTER_IN_PLAYER_MAX = (int)CHARACTER_IN_PLAYER.MAX;	// HUDに並ぶキャラクター数
		public const int CHARACTER_CARD_MAX = 3;			// 1キャラクターのカード数 (1枚目がメイン、残りがサポート)
		public const int CHARACTER_MAX_CARD = 3;			// 1キャラクターのAPコストの最大 (HUDのAPアイコン数)
		public const int CHARACTER_SKILL_MAX = 3;			// 1キャラクターのスキル数
		public const float SUPPORT_ARTS_RATE = 0.1f;		// サポートカードのステータスが加わる割合

		public const int AP_MIN = 3;						// APの最大値の初期値
		public const int AP_MAX = 6;						// APの最大値の上限
		/// <summary>
		/// Starting at AP_MIN 3 and rising by 1, the maximum reaches the AP_MAX cap of 6 after
		/// three increases.
		/// </summary>
		public const int AP_MAX_ADD_PER_TURN = 1;			// 2ターン目から攻撃ターン毎に増えるAPの最大値

		public const int SC_BLOCK_NUM = 3;					// SCゲージのブロック数
		public const int SC_PER_BLOCK = 10000;				// 1ブロックのSCゲージ量 (SCのコストはブロック数)
		/// <summary>
		/// 3 blocks × 10000 = 30000; an SC costing 2 blocks therefore needs 20000 of gauge.
		/// </summary>
		public const int SC_CHARGE_MAX = SC_BLOCK_NUM * SC_PER_BLOCK;
		public const float SC_EXEC_WAIT_TIME = 1.5f;		// スタン演出からSC実行までの秒数
		public const int BC_SKILL_STACK_MAX = 3;			// 同じ種類のBCバフが重なる上限

		public const float ENEMY_SKILL_CAST_TIME_MIN = 1f;	// 敵AIがSCを試すまでの秒数
		/// <summary>
		/// The enemy AI's wait is bounded by the MIN value of 1 second and this 3-second maximum.
		/// </summary>
		public const float ENEMY_SKILL_CAST_TIME_MAX = 3f;
		public const float SKILL_RESUME_TIME = 0.5f;		// SCで止めたデモが元の速さに戻るまでの秒数
		public const float POPUP_TURN_WIPE_TIME = 1f;		// ターン表示が出てから次のワイプまでの秒数

		/// <summary>
		/// Starts at 8 per frame and may be lowered, but not below the MIN of 2.
		/// </summary>
		public const int REGISTER_DEMO_TEXTURE_PER_FRAME = 8;		// 1フレームに登録するデモのテクスチャ数 (初期値)
		public const int REGISTER_DEMO_TEXTURE_PER_FRAME_MIN = 2;
		/// <summary>
		/// 1/20 s = 0.05 s, so a frame slower than 20 fps counts as heavy.
		/// </summary>
		public const float REGISTER_DEMO_TEXTURE_BORDER_TIME = 1f / 20f;	// これより重いフレームの後は登録数を減らす

		public const string MASK_TEXTURE_PROPERTY = "_MaskTex";	// キャラクター画像のマスクを渡すシェーダーのプロパティ
	}
}
