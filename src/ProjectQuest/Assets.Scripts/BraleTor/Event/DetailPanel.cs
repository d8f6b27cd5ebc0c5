/*
 * Fills a panel with two text blocks, each made of a title, a body and a supplement. The text
 * comes from looking up quest message codes held in six public string fields, and is written to
 * child UILabels found by path. Apply also wires the close button. PanelOpen and PanelClose show
 * or hide the object, adding it as BackButtonController's target or removing it.
 */
using BraleTor;
using UnityEngine;

/// <summary>
/// [イベント専用機能]
/// クエスト画面の鍛錬のLaboの詳細情報を表示する汎用パネル
/// </summary>
namespace BraleTor.Event {

	public class DetailPanel : MonoBehaviour {

		/// <summary>
		/// 書種1のタイトルとして表示される文字列の言語マスタコード名称
		/// </summary>
		public string BLOCK_1_TITLE = "EVENT_DETAIL_B1_TITLE";

		/// <summary>
		/// 書種1の文章として表示される文字列の言語マスタコード名称
		/// </summary>
		public string BLOCK_1_TEXT = "EVENT_DETAIL_B1_TEXT";

		/// <summary>
		/// 書種1の補足文章として表示される文字列の言語マスタコード名称
		/// </summary>
		public string BLOCK_1_ADD = "EVENT_DETAIL_B1_ADD";

		/// <summary>
		/// 書種2のタイトルとして表示される文字列の言語マスタコード名称
		/// </summary>
		public string BLOCK_2_TITLE = "EVENT_DETAIL_B2_TITLE";

		/// <summary>
		/// 書種2の文章として表示される文字列の言語マスタコード名称
		/// </summary>
		public string BLOCK_2_TEXT = "EVENT_DETAIL_B2_TEXT";

		/// <summary>
		/// 書種2の補足文章として表示される文字列の言語マスタコード名称
		/// </summary>
		public string BLOCK_2_ADD = "EVENT_DETAIL_B2_ADD";

		/// <summary>
		/// 詳細パネルを開く
		/// </summary>
		public void PanelOpen() {
			// Passes BackButtonController this object and the PanelClose method name before
			// showing the panel. PanelClose calls Remove, so each open should be paired with a
			// close.
			BackButtonController.SetTarget(this.gameObject, "PanelClose");
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// 詳細パネルを閉じる
		/// </summary>
		public void PanelClose() {
			BackButtonController.Remove();
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// パネルのセットアップを行う
		/// </summary>
		public void Apply() {

			//パネルを閉じるボタンのセットアップ
			this.SetupCloseButton();

			//書種1のタイトル
			UILabel label = Util.FindAndGetComponent<UILabel>(this.gameObject, "Title1/Label1");
			// A label missing at its path is skipped silently, so a panel lacking some blocks
			// still fills the others.
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode(this.BLOCK_1_TITLE);
			}
			//書種1の文章
			label = Util.FindAndGetComponent<UILabel>(this.gameObject, "Title1/Label2");
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode(this.BLOCK_1_TEXT);
			}
			//書種1の補足文章
			label = Util.FindAndGetComponent<UILabel>(this.gameObject, "Title1/Label3");
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode(this.BLOCK_1_ADD);
			}

			//書種2のタイトル
			label = Util.FindAndGetComponent<UILabel>(this.gameObject, "Title2/Label1");
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode(this.BLOCK_2_TITLE);
			}
			//書種2の文章
			label = Util.FindAndGetComponent<UILabel>(this.gameObject, "Title2/Label2");
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode(this.BLOCK_2_TEXT);
			}
			//書種2の補足文章
			label = Util.FindAndGetComponent<UILabel>(this.gameObject, "Title2/Label3");
			if (label != null) {
				label.text = MasterDB.GetMessageQuestByCode(this.BLOCK_2_ADD);
			}
		}

		/// <summary>
		/// 閉じるボタンのセットアップ処理。
		/// </summary>
		protected void SetupCloseButton() {
			// The close handler is attached only when both Button_Close and its Background child
			// exist.
			GameObject gameObject = Util.Find(this.gameObject, "Button_Close", true);
			if (gameObject == null) {
				return;
			}

			GameObject childObj = Util.Find(gameObject, "Background", true);
			if (childObj == null) {
				return;
			}

			//閉じるボタンの処理を登録。
			UIButtonMessage buttonMsg = Util.AddComponentIfNotExist<UIButtonMessage>(childObj);
			// The click message targets this panel's own PanelClose, the same method the back
			// button is given.
			buttonMsg.target = this.gameObject;
			buttonMsg.functionName = "PanelClose";
		}
	}
}
