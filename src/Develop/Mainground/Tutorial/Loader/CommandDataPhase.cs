/*
 * One row of the phase CSV, indexed by phase_id in CommandResource; GetCommands treats the is_
 * fields as on when above zero and maps option_id 1 to 3 onto commands carrying option_value.
 */
namespace SollaVan.Loader
{
	public class CommandDataPhase
	{
		//フェイズ識別子
		public int phase_id;

		//忘れないようにメモ
		public string note;

		//画像を利用しているか？
		public int is_image;
		//画像ID
		public int image_id;

		//背面にキャラを持ってくるか?
		public int is_chara;

		//ダミータッチを出すか？
		public int is_touch;
		//タッチ手の位置（ゲーム外UI側の手の絶対座標）
		public int touch_hand_x;
		public int touch_hand_y;
		public int touch_hand_z;
		//タッチ領域の中心座標
		public int touch_center_x;
		public int touch_center_y;
		public int touch_center_z;
		//タッチ領域の大きさ(XネタなのでTransformのScaleに一致)
		public int touch_size_x;
		public int touch_size_y;
		public int touch_size_z;

		//特殊フラグ
		public int option_id;
		public int option_value;
	}
}
