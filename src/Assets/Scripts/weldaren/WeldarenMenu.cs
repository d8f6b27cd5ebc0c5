#define DEBUG_FAKE_CODE41010
using System;
using System.Collections;
using System.Collections.Generic;

using Weldaren;
using Weldaren.Data;

using LitJson;

using Sollavo.Lib.Web;

using UnityEngine;

public partial class WeldarenMenu : MonoBehaviour
{
	private void OnButtonNameChange()
	{
		DebugTool.Log ("OnButtonNameChange-Start");
		GameObject inputComment = Util.Find (this.objectMenu99WeldarenHome, "InputComment", true);
		inputComment.SetActive (true);
		UIInput input = inputComment.GetComponent<UIInput> ();
		input.onSubmit += new UIInput.OnSubmit (this.OnSubmit);
		input.selected = true;
		DebugTool.Log ("OnButtonNameChange-End");

		return;
	}

	private void OnButtonWeldarenIconSelectBack()
	{
		DebugTool.Log ("OnButtonWeldarenIconSelectBack-Start");
		this.objectMenu99WeldarenIconSelect.SetActive (false);
		this.objectMenu99WeldarenHome.SetActive (true);
		DebugTool.Log ("OnButtonWeldarenIconSelectBack-End");

		// 戻るキーボタンイベント削除
		BackButtonController.Remove ();

		return;
	}

	private void OnButtonCaptomo()
	{
		DebugTool.Log ("OnButtonCaptomo-Start");
		this.objectMenu99WeldarenHome.SetActive (false);
		this.objectMenu99WeldarenCaptomoTop.SetActive (true);
		DebugTool.Log ("OnButtonCaptomo-End");
		// 戻るキーボタンイベント登録
		BackButtonController.SetTarget (gameObject, "OnButtonWeldarenCaptomoTopBack");

		return;
	}

	private void OnButtonWeldarenCaptomoTopBack()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoTopBack-Start");
		this.objectMenu99WeldarenCaptomoTop.SetActive (false);
		this.objectMenu99WeldarenHome.SetActive (true);
		DebugTool.Log ("OnButtonWeldarenCaptomoTopBack-End");

		// 戻るキーボタンイベント削除
		BackButtonController.Reset ();
		BackButtonController.SetTarget (main.mainObj.gameObject, "OnButtonCOGCABack");

		return;
	}
	
	private void OnButtonWeldarenHelp()
	{
		DebugTool.Log ("OnButtonWeldarenHelp-Start");
		// 戻るキーボタンイベント登録（後のキャンセル防止の為、他のイベント登録より前に行うこと）
		BackButtonController.SetTarget (gameObject, "OnButtonWeldarenHelpClose");
		// オブジェクト表示
		this.objectWeldarenHelp.SetActive (true);
		DebugTool.Log ("OnButtonWeldarenHelp-End");
		// 戻るキーボタンイベント登録
		BackButtonController.SetTarget (gameObject, "OnButtonWeldarenHelpClose");

		return;
	}

	private void OnButtonWeldarenHelpClose()
	{
		DebugTool.Log ("OnButtonWeldarenHelpClose-Start");
		// 戻るキーボタンイベント削除（すぐに使うのでRemoveだけ行う）
		BackButtonController.Remove ();
		// オブジェクト非表示
		this.objectWeldarenHelp.SetActive (false);
		DebugTool.Log ("OnButtonWeldarenHelpClose-End");

		// 戻るキーボタンイベント削除（すぐに使うのでRemoveだけ行う）
		BackButtonController.Remove ();

		return;
	}
		
	private void OnButtonCaptalkHelp()
	{
		DebugTool.Log ("OnButtonCaptalkHelp-Start");
			this.objectCaptalkHelp.SetActive (true);
		DebugTool.Log ("OnButtonCaptalkHelp-End");
		// 戻るキーボタンイベント登録
		BackButtonController.SetTarget (gameObject, "OnButtonCaptalkHelpClose");

		return;
	}

	private void OnButtonCaptalkHelpClose()
	{
		DebugTool.Log ("OnButtonCaptalkHelpClose-Start");
			this.objectCaptalkHelp.SetActive (false);
		DebugTool.Log ("OnButtonCaptalkHelpClose-End");

		// 戻るキーボタンイベント削除（すぐに使うのでRemoveだけ行う）
		BackButtonController.Remove ();

		return;
	}

	private void OnButtonCaptomoHelp()
	{
		DebugTool.Log ("OnButtonCaptomoHelp-Start");
			this.objectCaptomoHelp.SetActive (true);
		DebugTool.Log ("OnButtonCaptomoHelp-End");
		// 戻るキーボタンイベント登録
		BackButtonController.SetTarget (gameObject, "OnButtonCaptomoHelpClose");

		return;
	}
	
	private void OnButtonCaptomoHelpClose()
	{
		DebugTool.Log ("OnButtonCaptomoHelpClose-Start");
			this.objectCaptomoHelp.SetActive (false);
		DebugTool.Log ("OnButtonCaptomoHelpClose-End");

		// 戻るキーボタンイベント削除（すぐに使うのでRemoveだけ行う）
		BackButtonController.Remove ();

		return;
	}

	private void MoveWeldarenHome()
	{
		// 呆けAPI通信中表示（接続ポリシー,API中は接続ポリシー呼ばない）
		this.SetConnectWait (true);
		// ホーム画面に情報を表示する。
		this.InitContentList ();

		// 戻るキーボタンイベント登録
		BackButtonController.SetTarget (main.mainObj.gameObject, "OnButtonCOGCABack");		

	}

	private void MoveWeldarenFriend()
	{
	}

	private void OnSubmit(string text)
	{		
		DebugTool.Log ("WeldarenMenu-OnSubmit!!!!=[" + text + "]");

		GameObject objectName = Util.Find (this.objectMenu99WeldarenHome, "InputComment", true);

		UIInput input = objectName.GetComponent<UIInput> ();
		input.onSubmit -= new UIInput.OnSubmit (this.OnSubmit);
		input.selected = false;

		// 前後の空白削除
		string str = text.Trim ();

		// 使用不可文字削除
		str = Util.RemoveInvalidCharacter (str, input.label.font, "？");

		objectName.SetActive (false);

		if (str.Length <= 0) {
			return;
		}

		// 10文字以下に抑える
		if (str.Length > 10) {
			str = str.Substring (0, 10);
		}

		input.text = str;

		// データ更新
		Dictionary<string, object> parm = new Dictionary<string, object> ();
		parm["nickname"] = str;
		this.SetConnectWait (true);
		WeldarenFunc.GetAPIResult ("/profile/modify", parm, WeldarenSetProfileData);

		return;
	}
		
	private void WeldarenGetProfileData(bool result, JsonData data, string message, bool isMaintenance)
	{

		DebugTool.Log ("WeldarenGetProfileData-Start");
		// 通信成功なら
		if (result) {
			int code = (int)data ["code"];

			// コードが成功なら
			if (code == 20000) {
				DebugTool.Log ("WeldarenGetProfileData-unique_id=[" + data ["unique_id"] + "]");
				DebugTool.Log ("WeldarenGetProfileData-icon=[" + data ["icon"] + "]");
				DebugTool.Log ("WeldarenGetProfileData-nickname=[" + data ["nickname"] + "]");

				// NO表示
				main.SetLabelText ("LabelPass", (string)data ["unique_id"], this.objectMenu99WeldarenHome);
				// 名前表示
				main.SetLabelText ("LabelName", (string)data ["nickname"], this.objectMenu99WeldarenHome);

				// アイコン生成
				GameObject objectIcon = Util.Find (this.objectMenu99WeldarenHome, "IconFaceTextureHome", true);
				objectIcon.SetActive (false);
				UITexture textureIcon = objectIcon.GetComponent<UITexture> ();

				// meltdown対応
				Material copyMaterial = Instantiate(textureIcon.material) as Material;
				textureIcon.material = copyMaterial;  
					
				// アイコン取得
				this.StartCoroutine(this.GetProfileIcon (textureIcon, (string)data ["icon"]));
			} else {
				this.ErrorDisplayCode (code, message);
			}
		} else {
			this.ErrorDisplayMessage(message, isMaintenance);
		}
		DebugTool.Log ("WeldarenGetProfileData-End");
	}

	private void WeldarenSetProfileData(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log ("WeldarenSetProfileData-Start");
		if (result) {
			DebugTool.Log ("WeldarenSetProfileData-result=[" + result + "]");
			int code = (int)data ["code"];
			if (code == 20000) {
					DebugTool.Log ("WeldarenSetProfileData-OK");
				} else {
					this.ErrorDisplayCode (code, message);
				}
		} else {
			this.ErrorDisplayMessage(message, isMaintenance);
		}
		// 通信中非表示
		this.SetConnectWait (false);
		DebugTool.Log ("WeldarenSetProfileData-End");

		return;
	}

	private IEnumerator GetProfileIcon (UITexture spriteIcon, string url)
	{
		WWW www = new WWW (url);
		yield return www;

		DebugTool.Log ("GetProfileIcon-Download-End!!!!!");
		Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		www.LoadImageIntoTexture(tex);
			
		if (tex != null) {
			spriteIcon.material.mainTexture = tex;
			spriteIcon.gameObject.SetActive (true);
		}
		www.Dispose();

		// アチーブメントチェック
		if (_IsAchievementCheck)
		{
			yield return StartCoroutine(AchievementCheck());	
		}

		// モードが変わって画像が残っているかもしれないので非表示に
		this.objectMenu99WeldarenLogin.SetActive (false);
		this.objectWeldarenCP.SetActive (false);
		this.objectMenu99WeldarenHome.SetActive (true);

		// 通信中非表示
		this.SetConnectWait (false);

		yield break;
	}

	private void ErrorDisplayCode(int code, string message)
	{
		DebugTool.Log ("WeldarenMenu#ErrorDisplayCode-Start");
		DebugTool.Log ("WeldarenMenu#ErrorDisplayCode-code   =[" + code + "]");
		DebugTool.Log ("WeldarenMenu#ErrorDisplayCode-message=[" + message + "]");

		// 通信中非表示
		this.SetConnectWait (false);

		switch (code) {
		case 41003:
			this.Open00WeldarenWeldarenSessionError();
			break;
#if DEBUG_FAKE_CODE41010
		case 41008:
			this.Open01WeldarenWeldarenerror();
			break;
#endif
		case 43002: // カプトモが保留中だった場合
		case 43004: // カプトモが既にリリースされていた場合
			OpenWeldarenCaptomoRequest07();
			break;

		case 42002: // カプトモが既に申請されていたら
			OpenWeldarenCaptomoRequest06();
			break;

		case 43003: // 既に申請したカプトモが削除されていたら
			OpenWeldarenCaptomoApproval03();
			break;

		case 43024: // カプトですでにリリースしていたら
			OpenWeldarenCaptomoApproval04();
			break;

		case 43016: // 許可リストが制限数を超えたら
			OpenWeldarenCaptomoInvitation3();
			break;

		case 53001: // ログインできないとき
			OpenWeldarenLogonError();
			break;
			
		default:
			this.Open00WeldarenWeldarenerror();
			break;
		}

		DebugTool.Log ("WeldarenMenu#ErrorDisplayCode-End");

		return;
	}
	
	public void ErrorDisplayMessage(string message, bool isMaintenance)
	{
		DebugTool.Log ("WeldarenMenu#ErrorDisplayMessage-Start");
		DebugTool.Log ("WeldarenMenu#ErrorDisplayMessage-message      =[" + message + "]");
		DebugTool.Log ("WeldarenMenu#ErrorDisplayMessage-isMaintenance=[" + isMaintenance + "]");

		// 通信中非表示
		this.SetConnectWait (false);

		if (isMaintenance) {
			this.OpenWeldarenMaintenance();
		} else {
			this.Open00WeldarenWeldarenerror();
		}
		DebugTool.Log ("WeldarenMenu#ErrorDisplayMessage-End");
		
		return;
	}

	private void EndMenu()
	{
		DebugTool.Log ("WeldarenMenu#EndMenu");
		StopWeldarenTimer ();
		this.objectBackWeldaren.SetActive (false);
		this.objectMenu99WeldarenLogin.SetActive (false);
		this.objectMenu99WeldarenHome.SetActive (false);
		this.objectMenu99WeldarenIconSelect.SetActive (false);
		this.objectWeldarenCP.SetActive (false);
		this.objectWeldarenHelp.SetActive (false);
		this.objectMenu99WeldarenCaptomoTop.SetActive (false);

		this.object00WeldarenWeldarenerror.SetActive (false);
		this.object01WeldarenWeldarenerror.SetActive (false);
		this.object00WeldarenWeldarenSessionError.SetActive (false);
		this.objectWeldarenMaintenance.SetActive (false);
		this.objectWeldarenLogout1.SetActive (false);
		this.objectWeldarenLogout2.SetActive (false);
		this.objectWeldarenLogonError.SetActive (false);
		this.objectWeldarenCaptomoList01.SetActive (false);
		this.objectWeldarenCaptomoList02.SetActive (false);
		this.objectWeldarenCaptomoFavorit01.SetActive (false);
		this.objectWeldarenCaptomoFavorit02.SetActive (false);
		this.objectWeldarenCaptomoFavorit03.SetActive (false);
		this.objectWeldarenCaptomoFavorit04.SetActive (false);
		this.objectWeldarenCaptomoRelease01.SetActive (false);
		this.objectWeldarenCaptomoRelease02.SetActive (false);
		this.objectMenu99WeldarenCaptomoList01.SetActive (false);
		this.objectMenu99WeldarenCaptomoRequest00.SetActive (false);
		this.objectMenu99WeldarenCaptomoApproval.SetActive (false);
		this.object00Menu99WeldarenInfo01.SetActive (false);
		this.object00Menu99WeldarenInfo02.SetActive (false);
		this.objectMenu99WeldarenCaptomoInvitation.SetActive (false);
		this.objectMenu99WeldarenCaptomoInvitation2.SetActive (false);
		this.objectWeldarenCaptomoInvitation1.SetActive (false);
		this.objectWeldarenCaptomoInvitation2.SetActive (false);
		this.objectWeldarenCaptomoInvitation3.SetActive (false);
		this.objectWeldarenCaptomoInvitationDelete1.SetActive (false);
		this.objectWeldarenCaptomoInvitationDelete2.SetActive (false);
		this.object00Menu99WeldarenSetting.SetActive (false);
		this.objectWeldarenCaptomoRequest02.SetActive (false);
		this.objectWeldarenCaptomoRequest03.SetActive (false);
		this.objectWeldarenCaptomoRequest04.SetActive (false);
		this.objectWeldarenCaptomoRequest05.SetActive (false);
		this.objectWeldarenCaptomoRequest06.SetActive (false);
		this.objectWeldarenCaptomoRequest07.SetActive (false);
		this.objectWeldarenCaptomoApproval01.SetActive (false);
		this.objectWeldarenCaptomoApproval02.SetActive (false);
		this.objectWeldarenCaptomoApproval03.SetActive (false);
		this.objectWeldarenCaptomoApproval04.SetActive (false);
		this.objectWeldarenCaptomoApproval05.SetActive (false);
		this.objectWeldarenCaptomoApproval06.SetActive (false);
		this.objectWeldarenCaptomoApproval07.SetActive (false);
		
		UnityEngine.Object.Destroy(this.objectBackWeldaren);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenLogin);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenHome);
		UnityEngine.Object.Destroy (this.objectMenu99WeldarenCaptomoTop);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenIconSelect);
		UnityEngine.Object.Destroy(this.objectWeldarenCP);
		UnityEngine.Object.Destroy(this.objectWeldarenHelp);
		
		UnityEngine.Object.Destroy(this.object00WeldarenWeldarenerror);
		UnityEngine.Object.Destroy(this.object01WeldarenWeldarenerror);
		UnityEngine.Object.Destroy(this.object00WeldarenWeldarenSessionError);
		UnityEngine.Object.Destroy(this.objectWeldarenMaintenance);
		UnityEngine.Object.Destroy(this.objectWeldarenLogout1);
		UnityEngine.Object.Destroy(this.objectWeldarenLogout2);
		UnityEngine.Object.Destroy(this.objectWeldarenLogonError);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoList01);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoList02);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoFavorit01);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoFavorit02);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoFavorit03);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoFavorit04);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRelease01);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRelease02);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenCaptomoList01);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenCaptomoRequest00);
		UnityEngine.Object.Destroy(this.object00Menu99WeldarenInfo01);
		UnityEngine.Object.Destroy(this.object00Menu99WeldarenInfo02);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenCaptomoInvitation);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenCaptomoInvitation2);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoInvitation1);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoInvitation2);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoInvitation3);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoInvitationDelete1);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoInvitationDelete2);
		UnityEngine.Object.Destroy(this.object00Menu99WeldarenSetting);
		UnityEngine.Object.Destroy(this.object00Menu99WeldarenCaptalkList01);
		UnityEngine.Object.Destroy(this.object00Menu99WeldarenCaptalk01);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRequest02);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRequest03);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRequest04);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRequest05);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRequest06);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoRequest07);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval01);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval02);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval03);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval04);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval05);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval06);
		UnityEngine.Object.Destroy(this.objectWeldarenCaptomoApproval07);
		UnityEngine.Object.Destroy(this.objectMenu99WeldarenCaptomoApproval);
		
		WeldarenFunc.GetWeldarenApi().WebSocketClose();

		DestroyCaptrophy ();

		UnityEngine.Object.Destroy(this.gameObject);
		return;
	}
		
	protected virtual void CallDebugPushSend(string message)
	{
		// 呆けAPI通信中表示（接続ポリシー,API中は接続ポリシー呼ばない）
		this.SetConnectWait(true);

		StartCoroutine(CoPushSend(WeldarenFunc.GetDeviceId(), message));
	}

	private IEnumerator CoPushSend(string deviceId, string message)
	{
		Sollavo.Lib.Web.Api.Weldaren.Request.PushSend(deviceId, message);

		while (WebUtil.WaitCheck(true)) {
			yield return 0;
		}

		int ret = WebUtil.ResponseData (Sollavo.Lib.Web.Api.Weldaren.Response.GetPushSend);

		if (ret != 0) {
			// 呆けAPI通信中非表示
			this.SetConnectWait(false);
			
			if (ret == 1400) {
				// エラー画面：認証期限切れ
				Open00WeldarenWeldarenerror ();
			} else if (ret == 1401) {
				// メンテナンス中：キャプリンク用
				OpenWeldarenMaintenance();
			}  else {				
				main.SetErrorDialog(ret);
				while (main.ErrorDialogState) {
					yield return 0;
				}
			}
			
			yield break;
		}

		// ここまで通信が来たらエラーではない
		// 呆けAPI通信中非表示（接続ポリシー,API中は接続ポリシー呼ばない）
		this.SetConnectWait(false);
		yield break;
	}

	private void InitCaptrophy(GameObject parent, GameObject root)
	{
		this.objectCaptrophy = Util.Find(parent, "Panel(Captrophy)", true);
		this.objectAchieveConditions = Util.Find(parent, "Panel(AchieveConditions)", true);
		this.objectCaptrophyHelp = Util.Find(parent, "Panel(CaptrophyHelp)", true);
		this.objectCaptrophyCaution = Util.Find(parent, "Panel(CaptrophyCaution)", true);
		this.objectCaptrophyClear = Util.Find(parent, "Panel(CaptrophyClear)", true);
		this.objectCaptrophyDetail = Util.Find(parent, "Panel(CaptrophyDetail)", true);
		this.objectCaptrophy.transform.parent = root.transform;
		this.objectAchieveConditions.transform.parent = root.transform;
		this.objectCaptrophyHelp.transform.parent = root.transform;
		this.objectCaptrophyCaution.transform.parent = root.transform;
		this.objectCaptrophyClear.transform.parent = root.transform;
		this.objectCaptrophyDetail.transform.parent = root.transform;
		this.objectCaptrophy.SetActive(false);
		this.objectAchieveConditions.SetActive(false);
		this.objectCaptrophyHelp.SetActive(false);
		this.objectCaptrophyCaution.SetActive(false);
		this.objectCaptrophyClear.SetActive(false);
		this.objectCaptrophyDetail.SetActive(false);

		//ホーム
		GameObject captrophyButton = Util.Find(objectMenu99WeldarenHome, "ButtonCaptrophyHelp", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyHelp", this.gameObject);
		captrophyButton = Util.Find(objectMenu99WeldarenHome, "ButtonCaptrophy", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophy", this.gameObject);

		//ヘルプ
		Util.FindAndGetComponent<UILabel>(objectCaptrophyHelp, "LabelTitle").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_HELP_TITLE");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyHelp, "LabelContents1").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_HELP_EXPLAIN");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyHelp, "Button_Yes/label").text = MasterDB.GetMessageButtonByCode("OK");
		captrophyButton = Util.Find(objectCaptrophyHelp, "Button_Yes/Background", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyHelpClose", this.gameObject);

		//注意
		Util.FindAndGetComponent<UILabel>(objectCaptrophyCaution, "LabelTitle").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_CAUTION_TITLE");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyCaution, "LabelContents1").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_CAUTION_EXPLAIN");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyCaution, "Link/Text").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_CAUTION_LINK");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyCaution, "Button_Yes/label").text = MasterDB.GetMessageButtonByCode("OK");
		captrophyButton = Util.Find(objectCaptrophyCaution, "Button_Yes/Background", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyCautionClose", this.gameObject);
		captrophyButton = Util.Find(objectCaptrophyCaution, "Link", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyCautionLink", this.gameObject);

		//カプトロフィー一覧
		Util.FindAndGetComponent<UILabel>(objectCaptrophy, "LabelTitle").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_TITLE");
		Util.FindAndGetComponent<UILabel>(objectCaptrophy, "LabelTitleSub").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_TITLE_SUB");
		Util.FindAndGetComponent<UILabel>(objectCaptrophy, "Button_Caution/Label").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_CAUTION_BUTTON");
		Util.FindAndGetComponent<UILabel>(objectCaptrophy, "PanelCaptrophy/UIList/001Subtitle/Label").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_LIST_OTHER");
		Util.FindAndGetComponent<UILabel>(objectCaptrophy, "PanelCaptrophy/UIList/101Subtitle/Label").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_LIST_MY");
		captrophyButton = Util.Find(objectCaptrophy, "Button_Caution", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyCaution", this.gameObject);
		captrophyButton = Util.Find(objectCaptrophy, "Button_Back/Background", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyBack", this.gameObject);
		this._ObjectCaptrophyListItemPrefab = Util.Find(objectCaptrophy, "PanelCaptrophy/UIList/002BaseItem", true);
		this._ObjectCaptrophyListItemPrefab.SetActive(false);
		Util.Find(objectCaptrophy, "PanelCaptrophy/UIList/102BaseItem", true).SetActive(false);

		//達成条件一覧
		Util.FindAndGetComponent<UILabel>(objectAchieveConditions, "LabelTitleSub").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_TITLE_SUB");
		Util.FindAndGetComponent<UILabel>(objectAchieveConditions, "Button_Select/Label").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_TOP_CAUTION_BUTTON");
		captrophyButton = Util.Find(objectAchieveConditions, "Button_Select", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyCaution", this.gameObject);
		this._ObjectRewardListItemPrefab = Util.Find(objectAchieveConditions, "PanelCaptrophy/UIList/BaseItem", true);
		this._ObjectRewardListItemPrefab.SetActive(false);
		this._ObjectRewardListItemPrefabSFS = Util.Find(objectAchieveConditions, "PanelCaptrophy/UIList/BaseItem2", true);
		this._ObjectRewardListItemPrefabSFS.SetActive(false);
		captrophyButton = Util.Find(objectAchieveConditions, "Button_Back/Background", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyRewardBack", this.gameObject);

		//達成条件詳細
		Util.FindAndGetComponent<UILabel>(objectCaptrophyDetail, "BackgroundDeco/LabelTitle").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_DETAIL_BTN");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyDetail, "Button_Ok/label").text = MasterDB.GetMessageButtonByCode("OK");
		captrophyButton = Util.Find(objectCaptrophyDetail, "Button_Ok/Background", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyDetailClose", this.gameObject);

		//クリア報酬
		Util.FindAndGetComponent<UILabel>(objectCaptrophyClear, "BackgroundDeco/LabelTitle").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_CLEAR_TITLE");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyClear, "Clear/Reward/LabelFixed").text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_CLEAR_PRESENT");
		Util.FindAndGetComponent<UILabel>(objectCaptrophyClear, "Button_Ok/label").text = MasterDB.GetMessageButtonByCode("OK");
		captrophyButton = Util.Find(objectCaptrophyClear, "Button_Ok/Background", true);
		main.SetButtonMessage(captrophyButton, "OnButtonCaptrophyClearClose", this.gameObject);

		
		_InisializeAchievement = false;
		_IsAchievementCheck = true;
	}

	private void DestroyCaptrophy ()
	{
		this.objectCaptrophy.SetActive(false);
		this.objectAchieveConditions.SetActive(false);
		this.objectCaptrophyHelp.SetActive(false);
		this.objectCaptrophyCaution.SetActive(false);
		this.objectCaptrophyClear.SetActive(false);
		UnityEngine.Object.Destroy(this.objectCaptrophy);
		UnityEngine.Object.Destroy(this.objectAchieveConditions);
		UnityEngine.Object.Destroy(this.objectCaptrophyHelp);
		UnityEngine.Object.Destroy(this.objectCaptrophyCaution);
		UnityEngine.Object.Destroy(this.objectCaptrophyClear);

	}
	
	private void ShowCaptropyContentsList()
	{
		var captropyContentList = new List<WeldarenContentInfo>();

		// 無かった時はエラーにして戻るようにしています
		if (_ContentDictionary == null) {
			ErrorDisplayMessage ("コンテンツ情報の取得に失敗しています。", false);
			return;
		}

		foreach (var item in _ContentDictionary.Values)
		{
			// 法人取れていない人は表示しない
			// 生きている人のみ
			if(item.InitContentAchievementrelation && item.ContentAlive)
			{
				// カプトロフィーリストへ追加
				captropyContentList.Add(item);
			}
		}

		//リストを生成、設定
		SetCaptrophyView(captropyContentList);
		
		this.objectMenu99WeldarenHome.SetActive(false);
		this.objectCaptrophy.SetActive(true);

		var tableList = Util.FindAndGetComponent<UITable>(this.objectCaptrophy, "PanelCaptrophy/UIList");
		tableList.Reposition();

		var scrollUiDraggablePanel = Util.FindAndGetComponent<UIDraggablePanel>(this.objectCaptrophy, "PanelCaptrophy");
		scrollUiDraggablePanel.gameObject.transform.localPosition = new Vector3(-386, 184, 0);
		scrollUiDraggablePanel.SetDragAmount(1f, 0f, true);
		scrollUiDraggablePanel.repositionClipping = true;
	}

	private void SetCaptrophyView(List<WeldarenContentInfo> list, bool initialize = false)
	{
		if (_TrophyListItems == null)
		{
			this.CreateCaptrophyListItems(list);
		}
		else if (initialize)
		{
			this.ResetCaptrophyView();
			this.CreateCaptrophyListItems(list);
		}

		foreach (var item in _TrophyListItems)
		{
			item.UpdateView(this);

			var objectIcon = Util.Find(item.gameObject, "IconFaceTexture", true);

			if (item.ContentInfo.ContentURL == null)
			{
				objectIcon.SetActive(false);
			}
			else
			{
				var spriteIcon = objectIcon.GetComponent<UITexture>();
				objectIcon.SetActive(false);
				StartCoroutine(GetDelayLoadIcon(spriteIcon, item.ContentInfo.ContentURL));
			}

		}
	}

	private void ResetCaptrophyView()
	{
		if (_TrophyListItems == null)
		{
			DebugTool.LogError("カプトロフィーリストが設定されていません");
			return;
		}

		foreach (var item in _TrophyListItems)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		_TrophyListItems.Clear();
		_TrophyListItems = null;
	}
}
