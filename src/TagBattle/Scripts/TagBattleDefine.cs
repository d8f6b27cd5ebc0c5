/*
 * Fixed tag-battle settings: a Bluetooth label prefix, text length caps, a rare stamp rate,
 * search, connect and availability wait times, and a per-search device cap. As static readonly
 * fields they are read at runtime rather than inlined into callers.
 */
using UnityEngine;
using PelveTor.Data;

namespace PelveTor {
	public static class TagBattleDefine {
		public static readonly string BLUETOOTH_LABEL_PREFIX = "sfs";  // 他のゲームから接続できないようにラベルにプレフィックスをつける.
		public static readonly int TEST_WORD_LENGTH_MAX = 4;
		public static readonly int COMMENT_LENGTH_MAX = 20;
		public static readonly int RARE_STAMP_RATE = 100;   // 星4以上のレアスタンプを出す確率
		public static readonly float SEARCH_BT_TIMEOUT = 3f; // 検索しても候補がいない場合の長さ.
		public static readonly float SEARCH_ONLINE_TIMEOUT = 3f; // 検索しても候補がいない場合の長さ.
		public static readonly float CONNECTING_TIMEOUT = 10f; // 接続中のタイムアウト時間(秒)
		public static readonly int SEARCH_DEVICE_MAX = 10; // 一度に検索できるデバイスの最大数.
		public static readonly float WAIT_BT_USEABLE = 3f; // BT機能が使えるようになるまでの待ち時間
		public static readonly float WAIT_WS_USEABLE = 5f; // WS機能が使えるようになるまでの待ち時間
	}
}
