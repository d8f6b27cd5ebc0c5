namespace EvnoLix.Csv {

	public class CommandData {
		/// <summary>
		/// Play casts the int type column to this enum, so these numbers are what the data holds.
		/// Renumbering a member changes which rows trigger it, and unlisted values do nothing.
		/// </summary>
		public enum TYPE {
			// === 基本 ===
			Monologue 			= 0,	// 台詞フェードイン・メッセージ貼付&キャラアニメ
			Talk				= 1,	// 台詞フェードイン・メッセージ貼付
			Lool_Talk			= 2,	// ループ用台詞フェードイン[1文字ごと]
			Loop_Talk_End		= 3,	// ループ終了

			In_Instant			= 11,	// インスタント
			In_Slide			= 12,	// スライドイン
			In_Walk				= 13,	// 歩きイン

			Out_Down			= 21,	// 落ちアウト
			Out_Instant			= 22,	// インスタント
			Out_Slide			= 23,	// スライドアウト

			// === 画面演出 ===
			Screen_FadeIn		= 101,	// エフェクトフェードイン
			Screen_FadeOut		= 102,	// エフェクトフェードアウト
			Screen_Flash		= 103,	// エフェクト画面フラッシュ
			Screen_Shake		= 104,	// エフェクト画面振動縦横
			Screen_ShakeX		= 105,	// エフェクト画面振動横
			Screen_ShakeY		= 106,	// エフェクト画面振動縦

			// === サウンド ===
			Sound_Music			= 201,	// BGM再生
			Sound_Effect		= 202,	// 効果音再生
			Sound_Voice			= 203,	// ボイス再生
			Sound_Stop			= 204,	// BGM停止

			// === 制御 ===
			Wait				= 301,	// ウェイト
		}

		public int		number;
		public string	note;
		public int		type;
		public int		slot;
		public int		chara_id;
		public string	message;
		/// <summary>
		/// For shakes, opt1 is milliseconds per step, opt2 &gt; 0 makes playback wait, opt3 is the
		/// repeat count and opt4/opt5 are width/height. For Flash, opt1 to opt3 are the colour.
		/// </summary>
		public int		opt1;
		public int		opt2;
		public int		opt3;
		public int		opt4;
		public int		opt5;
	}

	public class CommandMainData {
		public int 		event_id;
		public string 	note;
		public string	background;
		public string	bgm;
		public string	event_name;
		public string 	event_file;
		public int		def_chara_id_l;
		public int 		def_chara_id_r;
	}
}
