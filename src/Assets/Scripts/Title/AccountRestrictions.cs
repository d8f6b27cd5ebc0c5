/*
 * Builds the restricted-account panel in a coroutine. It instantiates the prefab under the 2D UI
 * anchor, fills the message and button labels from message_title.csv, and hides the lift button.
 * LoadFlag is set one frame after the panel is shown. The panel is created before the coroutine's
 * first yield, so setButtonMessage and setUrlMessage can route button presses to this object once
 * AccountRestrictionsStart has been called.
 */
using System.Collections;
using UnityEngine;

namespace SfsTitle {
	// 凍結されたアカウントのパネル (Title2 が出す)。凍結の段階ごとの文言と、お問い合わせ・凍結解除のボタン
	public class AccountRestrictions : MonoBehaviour
	{
		private const string INQUIRY_URL = "https://support.example/mail/inquiry/?title=sfb";

		private GameObject _Panel;
		public bool LoadFlag { get; private set; }

		public void AccountRestrictionsStart(UserData.AccountLevel level)
		{
			LoadFlag = false;
			StartCoroutine(CoLoad(level));
		}

		private IEnumerator CoLoad(UserData.AccountLevel level)
		{
			_Panel = Util.Instantiate<GameObject>(Util.ResourceLoad<GameObject>("Prefab/Title/Panel(AccountRestrictions)"));
			_Panel.name = "Panel(AccountRestrictions)";
			Util.AddChildKeepLocalParam(Util.Find("UI Root (2D)", "Anchor"), _Panel);

			ArrayList rows = CSVUtil.csvparse(Resources.Load<TextAsset>("Message/message_title.csv").ToString());
			foreach (ArrayList cols in rows) {
				string code = cols[0].ToString();
				// The row code is built from the level name in upper case, so a level named Foo
				// matches ACCOUNT_RESTRICTIONS_FOO. A level with no row leaves the prefab's own
				// text.
				if (code == "ACCOUNT_RESTRICTIONS_" + level.ToString().ToUpper()) {
					main.SetLabelText("Label_Message", cols[1].ToString(), _Panel);
				} else if (code == "ACCOUNT_RESTRICTIONS_LIFT") {
					main.SetLabelText("Button_Lift/Label", cols[1].ToString(), _Panel);
				} else if (code == "ACCOUNT_RESTRICTIONS_INQUIRY") {
					main.SetLabelText("Button_Url/Label", cols[1].ToString(), _Panel);
				}
			}
			// 凍結解除ボタンは setButtonMessage で出す
			Util.Find(_Panel, "Button_Lift").SetActive(false);
			_Panel.SetActive(true);
			yield return 0;
			LoadFlag = true;
		}

		// 凍結解除ボタンを押すと functionName がこのオブジェクトに送られる
		public void setButtonMessage(string functionName)
		{
			GameObject button = Util.Find(_Panel, "Button_Lift");
			// This is the only place the lift button is shown again after CoLoad hides it.
			button.SetActive(true);
			main.SetButtonMessage(button, functionName, gameObject);
		}

		// お問い合わせボタンを押すと functionName がこのオブジェクトに送られる
		public void setUrlMessage(string functionName)
		{
			main.SetButtonMessage(Util.Find(_Panel, "Button_Url"), functionName, gameObject);
		}

		// お問い合わせページを開く
		void OnUrlButtonClick(GameObject obj)
		{
			string url = INQUIRY_URL;
			// The user ID is appended only when user data is loaded; otherwise the inquiry page
			// opens without it.
			if (UserData.userData != null) {
				url += string.Format("&id={0}", UserData.userData.info.user_id);
			}
			Application.OpenURL(url);
		}
	}
}
