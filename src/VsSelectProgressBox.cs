/*
 * Controls one round box on the select screen by toggling its clear, empty and current images, its
 * three animation objects and a bonus percent label. Init finds the children by path and stops all
 * animations; each Set method then switches the images and stops the animations again.
 */
using UnityEngine;


namespace EvleRex {
	/**
	 * PvPセレクトシーンの賞金勝負画像の表示を制御するクラス
	 */
	public class VsSelectProgressBox {
		private const string FORMAT_BONUS_LABEL = "{0}%";

		// 賞金勝負のオブジェクト群
		GameObject _root;
		GameObject _progClear;
		GameObject _progNone;
		GameObject _progNow;

		GameObject _ClearAnim;
		GameObject _CompAnim;
		GameObject _NowAnim;
		UILabel _bonusLabel;

		public void Init(GameObject root) {
			_root = root;
			DebugTool.Assert(_root != null, "vs select progress box error");
			_progClear = _root.transform.Find("ProgIcon/Clear").gameObject;
			_progNone = _root.transform.Find("ProgIcon/NoImage").gameObject;
			_progNow = _root.transform.Find("ProgIcon/Now").gameObject;
			_ClearAnim = _root.transform.Find("ClearAnim").gameObject;
			_CompAnim = _root.transform.Find("CompAnim").gameObject;
			_NowAnim = _root.transform.Find("NowAnim").gameObject;
			AnimeStop();

			GameObject countLabelObj = _root.transform.Find("label_Bonus").gameObject;
			_bonusLabel = countLabelObj.GetComponent<UILabel>();
		}

		/// <summary>
		/// Positive values are shown as a whole percent, truncated rather than rounded: 12.7 shows
		/// "12%" and 0.5 shows "0%". Zero or below hides the label.
		/// </summary>
		public double BonusLabel {
			set {
				if (value > 0) {
					_bonusLabel.text = string.Format(FORMAT_BONUS_LABEL, (int)value);
					_bonusLabel.gameObject.SetActive(true);
				} else {
					_bonusLabel.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 賞金勝負の四角いやつをクリアにする
		/// </summary>
		public void SetClear(bool change=false) {
			// Without change, the images stay as they are and only the animations stop.
			if(change){
				_progClear.SetActive(true);
				_progNone.SetActive(false);
				_progNow.SetActive(false);
			}
			AnimeStop();
		}
		
		/// <summary>
		/// 賞金勝負の四角いやつをナッシングにする
		/// </summary>
		public void SetNone() {
			_progClear.SetActive(false);
			_progNone.SetActive(true);
			_progNow.SetActive(false);
			// An empty box also hides its bonus label, which the other states leave alone.
			_bonusLabel.gameObject.SetActive(false);
			AnimeStop();
		}
		
		/// <summary>
		/// 賞金勝負の四角いやつを次の対戦相手に変える
		/// </summary>
		public void SetNow() {
			_progClear.SetActive(false);
			_progNone.SetActive(false);
			AnimeStop();
		}
		
		/// <summary>
		/// 賞金勝負の四角いやつを普通にする
		/// 『Init』でコールされる
		/// </summary>
		public void SetNormal() {
			_progClear.SetActive(false);
			_progNone.SetActive(false);
			_progNow.SetActive(false);
			AnimeStop();
		}

		public void AnimeStop(){
			_ClearAnim.SetActive(false);
			_CompAnim.SetActive(false);
			_NowAnim.SetActive(false);
		}

	}
}
