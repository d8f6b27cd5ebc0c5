namespace BraleTor.Tutorial {
	/// <summary>
	/// One row of tutorial data, fetched by index through TutorialDataLoader.GetMainData. Callers
	/// cast the int character ids to CharacterID.
	/// </summary>
	public class MainData {

		public int id;
		public string note;				// なんでも説明入れ
		public int battle_pettern;		// タグ分け変数（1:ジャスト入力練習　2:カードを選ぶデッキ用　3:2コンボ用）
		public string bgm;				// 再生する音楽ファイル名
		public int bg_id;				// スランプオブジェクト背景データID（モンスターボスいない版）
		public string stage_name;		// ステージ名
		public int player_chara_id;		// プレイヤー操作用のキャラID
		public string player_msg_start;	// プレイヤーのオープニングコメント
		public string player_msg_clear;	// プレイヤーのクリアコメント
		public string enemy_name;		// 敵対戦相手名
		public int enemy_chara_id;		// 敵操作対象キャラID
		public string enemy_msg;		// 敵のオープニングコメント
		public string battle_class_before; // バトルシーン前修飾子
		public string battle_class_after;  // バトルシーン後修飾子
	}
}
