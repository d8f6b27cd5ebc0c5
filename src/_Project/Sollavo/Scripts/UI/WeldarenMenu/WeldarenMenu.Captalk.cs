/*
 * Binds the Weldaren menu's panels (login, terms, home, captomo screens, popups, settings and
 * captalk chat) to handler methods, and downloads the captalk group list in pages.
 * InitWeldarenMenu finds each button under its panel by child path and registers a handler by
 * string name through main.SetButtonMessage. One wait flag is set through SetConnectWait or
 * SetConnectSilentWait; while it is set, OnButtonCaptalk and the timer callback do nothing. The
 * list fetch is a chain of callbacks. GetCaptalkGroupList resets the counters and asks
 * /chat/group/total; WeldarenGetCaptalkGroupTotal then requests a first page of at most 100, and
 * WeldarenGetCaptalkGroupList keeps requesting pages until the fetched count equals the total,
 * then starts SortMargeCaptalkList. Each response handler here treats code 20000 as success, sends
 * other codes to ErrorDisplayCode and sends transport failures to ErrorDisplayMessage.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public partial class WeldarenMenu : MonoBehaviour
{
    /// <summary>
    /// WeldarenToppu初期化
    /// </summary>
	private void InitWeldarenMenu()
	{
		// Each lookup below passes true as the third argument to Util.Find, and each handler is
		// named by a string. Renaming a handler method or a child object in the scene means
		// updating the matching string here as well.
		DebugTool.Log("WeldarenMenu#InitWeldarenMenu");
		// ====================================================================
		// キャップリンクログイン
		// 戻るボタン押下
		GameObject go_button_back95 = Util.Find(objectMenu99WeldarenLogin, "Button_Back", true);
		// Most bindings in this method pass gameObject as the message target, but this back button
		// passes null. OnButtonCOGCABack is also the name that OnButtonWeldarenCaptalkListBack
		// later registers on main.mainObj for the back key.
		main.SetButtonMessage(go_button_back95, "OnButtonCOGCABack", null);
		// ▼ボタン押下
		GameObject go_button_I95 = Util.Find(objectMenu99WeldarenLogin, "ButtonWeldarenHelp", true);
		// Two buttons share the OnButtonWeldarenHelp handler: this login panel help button and the
		// "?" button on the captomo top panel.
		main.SetButtonMessage(go_button_I95, "OnButtonWeldarenHelp", gameObject);
		// 新規ボタン押下
		GameObject go_button_new95 = Util.Find(objectMenu99WeldarenLogin, "ButtonNew", true);
		main.SetButtonMessage(go_button_new95, "OnButtonNew", gameObject);
		// ログインボタン押下
		GameObject go_button_id95 = Util.Find(objectMenu99WeldarenLogin, "ButtonID", true);
		// ButtonID is bound to OnButtonIDPW. This is a different handler from the ButtonLogin
		// binding that follows, even though both sit under the same heading.
		main.SetButtonMessage(go_button_id95, "OnButtonIDPW", gameObject);
		// ログインボタン押下
		GameObject go_button_login95 = Util.Find(objectMenu99WeldarenLogin, "ButtonLogin", true);
		main.SetButtonMessage(go_button_login95, "OnButtonLogin", gameObject);
		// ID
		GameObject goInputID95 = Util.Find(objectMenu99WeldarenLogin, "Button_IDPW/InputID", true);
		// The UIInput component is fetched once here and captured by the validator closure below,
		// which reads its label font each time the validator runs.
		UIInput uiInput = Util.GetComponent<UIInput>(goInputID95, true);
		// The ID filter runs two passes in order. Characters the label's font cannot draw become a
		// full-width "？" first, and only then does Replace2ByteCharacter run on that already
		// cleaned string.
		Util.UIInputSetupCommonChecker(goInputID95,
			delegate (string input)
			{
				// 外字を？に置き換える
				string removeInvalidCharInput95 = Util.RemoveInvalidCharacter(input, uiInput.label.font, "？");
				// 2バイト文字を？に置き換える
				return Util.Replace2ByteCharacter(removeInvalidCharInput95);
			});
		// Pass
		GameObject goInputPass95 = Util.Find(objectMenu99WeldarenLogin, "Button_IDPW/InputPass", true);
		// The password field gets the common checker with no extra filter, so neither the font
		// replacement nor the double-byte replacement used for the ID field is applied here.
		Util.UIInputSetupCommonChecker(goInputPass95, null);
		
		// ====================================================================
		// キャップリンク規約
		// OKボタン
		GameObject buttonYesWeldarenCP = Util.Find(objectWeldarenCP, "Button_Yes", true);
		// On the terms panel, Button_Yes goes to OnButtonCP and Btn_Event goes to
		// OnButtonCPDetail. The detail popup's own OK button is bound to OnButtonCPDetailClose
		// further down.
		main.SetButtonMessage(buttonYesWeldarenCP, "OnButtonCP", gameObject);
		// より詳しくボタン
		GameObject buttonEventWeldarenCP = Util.Find(objectWeldarenCP, "Btn_Event", true);
		main.SetButtonMessage(buttonEventWeldarenCP, "OnButtonCPDetail", gameObject);
		// キャップリンク規約
		main.SetLabelText("detailWeldaren", MasterMessage.GetMessage(MasterMessage.Situation.Weldaren, "CP_DETAIL_WELDAREN"), objectWeldarenCP);
		// チャレンジ規約
		main.SetLabelText("detailChallenge", MasterMessage.GetMessage(MasterMessage.Situation.Weldaren, "CP_DETAIL_CHALLENGE"), objectWeldarenCP);
		// OK
		GameObject buttonYesWeldarenCPPopup = Util.Find(objectWeldarenCPPopup, "Button_Yes", true);
		// The popup's OK caption comes from MasterMessage's Button situation, while the title,
		// body and caution labels set just below come from its Weldaren situation.
		main.SetLabelText("label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK"), buttonYesWeldarenCPPopup);
		main.SetButtonMessage(buttonYesWeldarenCPPopup, "OnButtonCPDetailClose", gameObject);
		// 登録情報の送信
		main.SetLabelText("LabelTitle", MasterMessage.GetMessage(MasterMessage.Situation.Weldaren, "CP_POPUP_TITLE"), objectWeldarenCPPopup);
		// 送信されるデータは下記のとおりです。この内容でよろしいですか？
		main.SetLabelText("LabelContents1", MasterMessage.GetMessage(MasterMessage.Situation.Weldaren, "CP_POPUP_DETAIL"), objectWeldarenCPPopup);
		// 上記の情報はブラウザの「戻る」ではなく、キャプテン画面へ移動してください。
		main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Weldaren, "CP_POPUP_CAUTION"), objectWeldarenCPPopup);
		
		// キャップリンクホーム
		// 戻るボタン
		GameObject go_button_back96 = Util.Find(objectMenu99WeldarenHome, "Button_Back", true);
		// The home panel's back button uses the same null-target OnButtonCOGCABack binding as the
		// login panel, so both screens leave through one handler.
		main.SetButtonMessage(go_button_back96, "OnButtonCOGCABack", null);
		// ▼ボタン押下
		GameObject go_button_captalkhelp96 = Util.Find(objectMenu99WeldarenHome, "ButtonCaptalkHelp", true);
		main.SetButtonMessage(go_button_captalkhelp96, "OnButtonCaptalkHelp", gameObject);
		// ログアウト
		GameObject go_button_logout96 = Util.Find(objectMenu99WeldarenHome, "ButtonLogout", true);
		main.SetButtonMessage(go_button_logout96, "OnButtonLogout", gameObject);
		// アイコン変更
		GameObject go_button_iconChange96 = Util.Find(objectMenu99WeldarenHome, "ButtonIconChange", true);
		main.SetButtonMessage(go_button_iconChange96, "OnButtonIconChange", gameObject);
		// 名前変更
		GameObject go_button_nameChange96 = Util.Find(objectMenu99WeldarenHome, "ButtonNameChange", true);
		main.SetButtonMessage(go_button_nameChange96, "OnButtonNameChange", gameObject);
		// キャプとも
		GameObject go_button_captomo96 = Util.Find(objectMenu99WeldarenHome, "ButtonCaptomo", true);
		main.SetButtonMessage(go_button_captomo96, "OnButtonCaptomo", gameObject);
		// トーク
		GameObject go_button_captalk96 = Util.Find(objectMenu99WeldarenHome, "ButtonCaptalk", true);
		main.SetButtonMessage(go_button_captalk96, "OnButtonCaptalk", gameObject);
		// ?
		GameObject go_button_info96 = Util.Find(objectMenu99WeldarenHome, "ButtonInfo", true);
		// The lookup result for ButtonInfo is written to the debug log before it is bound, so a
		// failed find shows up there.
		DebugTool.Log("ButtonInfo=[" + go_button_info96 + "]");
		main.SetButtonMessage(go_button_info96, "OnButtonInfo", gameObject);
		// 設定
		GameObject go_button_setting96 = Util.Find(objectMenu99WeldarenHome, "ButtonSetting", true);
		main.SetButtonMessage(go_button_setting96, "OnButtonSetting", gameObject);

		// アイコン選択
		// 戻る
		GameObject go_button_iconSelect96 = Util.Find(objectMenu99WeldarenIconSelect, "Button_Back", true);
		// The icon select screen's back button has its own handler rather than the shared
		// OnButtonCOGCABack.
		main.SetButtonMessage(go_button_iconSelect96, "OnButtonWeldarenIconSelectBack", gameObject);

        // キャップリンクヘルプ閉じる
        GameObject go_button_0096 = Util.Find(objectWeldarenHelp, "Button_Yes", true);
		// Each of the three help popups closes through a dedicated handler. These match the three
		// open handlers bound in this method: OnButtonWeldarenHelp, OnButtonCaptalkHelp and
		// OnButtonCaptomoHelp.
		main.SetButtonMessage(go_button_0096, "OnButtonWeldarenHelpClose", gameObject);
        // キャプトークヘルプ閉じる
        GameObject go_button_0196 = Util.Find(objectCaptalkHelp, "Button_Yes", true);
		main.SetButtonMessage(go_button_0196, "OnButtonCaptalkHelpClose", gameObject);
        // キャプとももヘルプ閉じる
        GameObject go_button_0296 = Util.Find(objectCaptomoHelp, "Button_Yes", true);
		main.SetButtonMessage(go_button_0296, "OnButtonCaptomoHelpClose", gameObject);
		
		// キャップリンクシステムエラー後の復帰
		GameObject go_button_00WeldarenWeldarenerror = Util.Find(object00WeldarenWeldarenerror, "Button_Yes", true);
		// There are two system error popups (00 and 01) and a separate session error popup, and
		// each one binds its Yes button to a different handler name.
		main.SetButtonMessage(go_button_00WeldarenWeldarenerror, "OnButton00WeldarenWeldarenerror", gameObject);
		GameObject go_button_01WeldarenWeldarenerror = Util.Find(object01WeldarenWeldarenerror, "Button_Yes", true);
		main.SetButtonMessage(go_button_01WeldarenWeldarenerror, "OnButton01WeldarenWeldarenerror", gameObject);
		GameObject go_button_00WeldarenWeldarenSessionError = Util.Find(object00WeldarenWeldarenSessionError, "Button_Yes", true);
		main.SetButtonMessage(go_button_00WeldarenWeldarenSessionError, "OnButton00WeldarenWeldarenSessionError", gameObject);
		// キャップリンクメンテナンス後の復帰
		GameObject go_button_WeldarenMaintenance = Util.Find(objectWeldarenMaintenance, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenMaintenance, "OnButtonWeldarenMaintenance", gameObject);
		// キャップリンクログアウト確認
		GameObject go_button_Back_WeldarenLogout1 = Util.Find(objectWeldarenLogout1, "Button_Back", true);
		// In the logout confirmation, Back goes to the close handler and Yes goes to
		// OnButtonWeldarenLogoutExecute. The completion dialog, objectWeldarenLogout2, is a
		// separate object with its own close handler.
		main.SetButtonMessage(go_button_Back_WeldarenLogout1, "OnButtonWeldarenLogout1Close", gameObject);
		GameObject go_button_yes_WeldarenLogout1 = Util.Find(objectWeldarenLogout1, "Button_Yes", true);
		main.SetButtonMessage(go_button_yes_WeldarenLogout1, "OnButtonWeldarenLogoutExecute", gameObject);
		// キャップリンクログアウト完了
		GameObject go_button_yes_WeldarenLogout2 = Util.Find(objectWeldarenLogout2, "Button_Yes", true);
		main.SetButtonMessage(go_button_yes_WeldarenLogout2, "OnButtonWeldarenLogout2Close", gameObject);
		// キャップリンクログイン情報エラー
		GameObject go_button_WeldarenLogonError = Util.Find(objectWeldarenLogonError, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenLogonError, "OnButtonWeldarenLogonErrorClose", gameObject);

		// キャプとも一覧1
		GameObject go_button_WeldarenCaptomoList01 = Util.Find(objectWeldarenCaptomoList01, "Button_Close", true);
		// Captomo list popup 01 binds four actions: close, captalk, favourite and release. Popup
		// 02 below has no release button, and its favourite button is Button_Favorit_Off, bound to
		// the _Off handler.
		main.SetButtonMessage(go_button_WeldarenCaptomoList01, "OnButtonWeldarenCaptomoList01Close", gameObject);
		GameObject go_button_WeldarenCaptomoList01Captalk = Util.Find(objectWeldarenCaptomoList01, "Button_Captalk", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoList01Captalk, "OnButtonWeldarenCaptomoList01Captalk", gameObject);
		GameObject go_button_WeldarenCaptomoList01Favorit = Util.Find(objectWeldarenCaptomoList01, "Button_Favorit", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoList01Favorit, "OnButtonWeldarenCaptomoList01Favorit", gameObject);
		GameObject go_button_WeldarenCaptomoList01CaptomoRelease = Util.Find(objectWeldarenCaptomoList01, "Button_CaptomoRelease", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoList01CaptomoRelease, "OnButtonWeldarenCaptomoList01CaptomoRelease", gameObject);
		// キャプとも一覧2
		GameObject go_button_WeldarenCaptomoList02 = Util.Find(objectWeldarenCaptomoList02, "Button_Close", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoList02, "OnButtonWeldarenCaptomoList02Close", gameObject);
		GameObject go_button_WeldarenCaptomoList02Captalk = Util.Find(objectWeldarenCaptomoList02, "Button_Captalk", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoList02Captalk, "OnButtonWeldarenCaptomoList02Captalk", gameObject);
		GameObject go_button_WeldarenCaptomoList02Favorit = Util.Find(objectWeldarenCaptomoList02, "Button_Favorit_Off", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoList02Favorit, "OnButtonWeldarenCaptomoList02Favorit_Off", gameObject);
		// キャプとも お気に入り追加確認
		GameObject go_button_WeldarenCaptomoFavorit01Back = Util.Find(objectWeldarenCaptomoFavorit01, "Button_Back", true);
		// The favourite dialogs come in pairs. Dialogs 01 and 03 have Back and Yes, while 02 and
		// 04 have only Yes, each with a handler numbered to match.
		main.SetButtonMessage(go_button_WeldarenCaptomoFavorit01Back, "OnButtonWeldarenCaptomoFavorit01Back", gameObject);
		GameObject go_button_WeldarenCaptomoFavorit01Yes = Util.Find(objectWeldarenCaptomoFavorit01, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoFavorit01Yes, "OnButtonWeldarenCaptomoFavorit01Yes", gameObject);
		GameObject go_button_WeldarenCaptomoFavorit02Yes = Util.Find(objectWeldarenCaptomoFavorit02, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoFavorit02Yes, "OnButtonWeldarenCaptomoFavorit02Yes", gameObject);
		// キャプとも お気に入り解除確認
		GameObject go_button_WeldarenCaptomoFavorit03Back = Util.Find(objectWeldarenCaptomoFavorit03, "Button_Back", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoFavorit03Back, "OnButtonWeldarenCaptomoFavorit03Back", gameObject);
		GameObject go_button_WeldarenCaptomoFavorit03Yes = Util.Find(objectWeldarenCaptomoFavorit03, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoFavorit03Yes, "OnButtonWeldarenCaptomoFavorit03Yes", gameObject);
		GameObject go_button_WeldarenCaptomoFavorit04Yes = Util.Find(objectWeldarenCaptomoFavorit04, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoFavorit04Yes, "OnButtonWeldarenCaptomoFavorit04Yes", gameObject);
		// キャプとも 退会確認
		GameObject go_button_WeldarenCaptomoRelease01Back = Util.Find(objectWeldarenCaptomoRelease01, "Button_Back", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRelease01Back, "OnButtonWeldarenCaptomoRelease01Back", gameObject);
		GameObject go_button_WeldarenCaptomoRelease01Yes = Util.Find(objectWeldarenCaptomoRelease01, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRelease01Yes, "OnButtonWeldarenCaptomoRelease01Yes", gameObject);
		// キャプとも 退会完了
		GameObject go_button_WeldarenCaptomoRelease02Yes = Util.Find(objectWeldarenCaptomoRelease02, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRelease02Yes, "OnButtonWeldarenCaptomoRelease02Yes", gameObject);
		// キャプとも リクエスト確認
		GameObject go_button_WeldarenCaptomoRequest02Back = Util.Find(objectWeldarenCaptomoRequest02, "Button_Back", true);
		// In the request flow, dialog 02 binds Back to a close handler and Yes to
		// OnButtonWeldarenCaptomoRequestExecute. Dialogs 03 through 07 each have a single Yes
		// button closing through its own numbered handler.
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest02Back, "OnButtonWeldarenCaptomoRequest02Close", gameObject);
		GameObject go_button_WeldarenCaptomoRequest02Yes = Util.Find(objectWeldarenCaptomoRequest02, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest02Yes, "OnButtonWeldarenCaptomoRequestExecute", gameObject);
		// キャプとも リクエスト完了
		GameObject go_button_WeldarenCaptomoRequest03Yes = Util.Find(objectWeldarenCaptomoRequest03, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest03Yes, "OnButtonWeldarenCaptomoRequest03Close", gameObject);
		// キャプとも リクエスト既にリクエスト済み
		GameObject go_button_WeldarenCaptomoRequest04Yes = Util.Find(objectWeldarenCaptomoRequest04, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest04Yes, "OnButtonWeldarenCaptomoRequest04Close", gameObject);
		// キャプとも リクエストキャプとも会員情報エラー
		GameObject go_button_WeldarenCaptomoRequest05Yes = Util.Find(objectWeldarenCaptomoRequest05, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest05Yes, "OnButtonWeldarenCaptomoRequest05Close", gameObject);
		// キャプとも リクエスト一致するものがありません
		GameObject go_button_WeldarenCaptomoRequest06Yes = Util.Find(objectWeldarenCaptomoRequest06, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest06Yes, "OnButtonWeldarenCaptomoRequest06Close", gameObject);
		// キャプとも リクエスト有効期限切れ
		GameObject go_button_WeldarenCaptomoRequest07Yes = Util.Find(objectWeldarenCaptomoRequest07, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoRequest07Yes, "OnButtonWeldarenCaptomoRequest07Close", gameObject);
		
		// キャプともトップ
		// 戻るボタン
		GameObject go_button_back92 = Util.Find(objectMenu99WeldarenCaptomoTop, "Button_Back", true);
		// The captomo top panel's back button has its own handler, unlike the home and login
		// panels, which share OnButtonCOGCABack.
		main.SetButtonMessage(go_button_back92, "OnButtonWeldarenCaptomoTopBack", gameObject);
		// キャプとも申請
		GameObject go_button_captomorequest92 = Util.Find(objectMenu99WeldarenCaptomoTop, "ButtonCaptomoRequest", true);
		main.SetButtonMessage(go_button_captomorequest92, "OnButtonCaptomoRequest", gameObject);
		// キャプとも置いてOK
		GameObject go_button_captomoOK92 = Util.Find(objectMenu99WeldarenCaptomoTop, "ButtonCaptomoOK", true);
		main.SetButtonMessage(go_button_captomoOK92, "OnButtonCaptomoOK", gameObject);
		// キャプとも一覧
		GameObject go_button_captomoList92 = Util.Find(objectMenu99WeldarenCaptomoTop, "ButtonCaptomoList", true);
		main.SetButtonMessage(go_button_captomoList92, "OnButtonCaptomoList", gameObject);
		// キャプとも招待
		GameObject go_button_InviteList92 = Util.Find(objectMenu99WeldarenCaptomoTop, "ButtonInvite", true);
		main.SetButtonMessage(go_button_InviteList92, "OnButtonInvite", gameObject);
		// ?
		GameObject go_button_WeldaRenHelp = Util.Find(objectMenu99WeldarenCaptomoTop, "ButtonWeldaRenHelp", true);
		main.SetButtonMessage(go_button_WeldaRenHelp, "OnButtonWeldarenHelp", gameObject);
		
		// キャプとも一覧
		// 戻るボタン
		GameObject go_button_back922 = Util.Find(objectMenu99WeldarenCaptomoList01, "Button_Back", true);
		// The captomo list screen's back button is bound to OnButtonWeldarenCaptomoList01Back.
		// This is distinct from the popup close handler OnButtonWeldarenCaptomoList01Close bound
		// above.
		main.SetButtonMessage(go_button_back922, "OnButtonWeldarenCaptomoList01Back", gameObject);

		// キャプとも申請（上部）
		// 戻るボタン
		GameObject go_button_back9202 = Util.Find(objectMenu99WeldarenCaptomoRequest00, "Button_Back", true);
		main.SetButtonMessage(go_button_back9202, "OnButtonWeldarenCaptomoRequest00Back", gameObject);
		// ?
		GameObject go_button_captomopasshelp9202 = Util.Find(objectMenu99WeldarenCaptomoRequest00, "ButtonCaptomopassHelp", true);
		// Help on the request screen goes to OnButtonCaptomoHelp, and that popup's Yes button is
		// bound to OnButtonCaptomoHelpClose above.
		main.SetButtonMessage(go_button_captomopasshelp9202, "OnButtonCaptomoHelp", gameObject);
		// 選択ボタン
		GameObject go_button_search02 = Util.Find(objectMenu99WeldarenCaptomoRequest00, "Button_Search", true);
		main.SetButtonMessage(go_button_search02, "OnButtonCaptomoRequestSearch", gameObject);
		// ID
		GameObject goInputID90 = Util.Find(objectMenu99WeldarenCaptomoRequest00, "Input/FrameInput", true);
		// The search ID field under Input/FrameInput gets the common checker with no custom
		// filter.
		Util.UIInputSetupCommonChecker(goInputID90, null);
		
		// キャプとも承認
		// 戻るボタン
		GameObject go_button_back020 = Util.Find(objectMenu99WeldarenCaptomoApproval, "Button_Back", true);
		main.SetButtonMessage(go_button_back020, "OnButtonWeldarenCaptomoApprovalBack", gameObject);
		
		// キャプとも承認ボタン01
		GameObject go_button_00Back01 = Util.Find(objectWeldarenCaptomoApproval01, "Button_Back", true);
		// Among the approval dialogs, 01, 05 and 07 have a Back button, and only 01 also has a No
		// button. Dialogs 02, 03, 04 and 06 have only Yes.
		main.SetButtonMessage(go_button_00Back01, "OnButtonWeldarenCaptomoApproval01Back", gameObject);
		GameObject go_button_00No01 = Util.Find(objectWeldarenCaptomoApproval01, "Button_No", true);
		main.SetButtonMessage(go_button_00No01, "OnButtonWeldarenCaptomoApproval01No", gameObject);
		GameObject go_button_00Yes01 = Util.Find(objectWeldarenCaptomoApproval01, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes01, "OnButtonWeldarenCaptomoApproval01Yes", gameObject);
		// キャプとも承認ボタン02
		GameObject go_button_00Yes02 = Util.Find(objectWeldarenCaptomoApproval02, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes02, "OnButtonWeldarenCaptomoApproval02Yes", gameObject);
		// キャプとも承認ボタン03
		GameObject go_button_00Yes03 = Util.Find(objectWeldarenCaptomoApproval03, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes03, "OnButtonWeldarenCaptomoApproval03Yes", gameObject);
		// キャプとも承認ボタン04
		GameObject go_button_00Yes04 = Util.Find(objectWeldarenCaptomoApproval04, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes04, "OnButtonWeldarenCaptomoApproval04Yes", gameObject);
		// キャプとも承認ボタン05
		GameObject go_button_00Back05 = Util.Find(objectWeldarenCaptomoApproval05, "Button_Back", true);
		main.SetButtonMessage(go_button_00Back05, "OnButtonWeldarenCaptomoApproval05Back", gameObject);
		GameObject go_button_00Yes05 = Util.Find(objectWeldarenCaptomoApproval05, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes05, "OnButtonWeldarenCaptomoApproval05Yes", gameObject);
		// キャプとも承認ボタン06
		GameObject go_button_00Yes06 = Util.Find(objectWeldarenCaptomoApproval06, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes06, "OnButtonWeldarenCaptomoApproval06Yes", gameObject);
		// キャプとも承認ボタン07
		GameObject go_button_00Back07 = Util.Find(objectWeldarenCaptomoApproval07, "Button_Back", true);
		main.SetButtonMessage(go_button_00Back07, "OnButtonWeldarenCaptomoApproval07Back", gameObject);
		GameObject go_button_00Yes07 = Util.Find(objectWeldarenCaptomoApproval07, "Button_Yes", true);
		main.SetButtonMessage(go_button_00Yes07, "OnButtonWeldarenCaptomoApproval07Yes", gameObject);
		
		// Infomation
		// 戻る
		GameObject go_button_WeldarenInfo01 = Util.Find(object00Menu99WeldarenInfo01, "Button_Back", true);
		// The information list panel binds Reload as well as Back, while the detail panel below
		// binds BtnDelete instead of a reload.
		main.SetButtonMessage(go_button_WeldarenInfo01, "OnButtonWeldarenInfo01Back", gameObject);	
		// 再試行
		GameObject go_button_WeldarenInfo01Reload = Util.Find(object00Menu99WeldarenInfo01, "Button_Reload", true);
		main.SetButtonMessage(go_button_WeldarenInfo01Reload, "OnButtonWeldarenInfo01Reload", gameObject);
		// Infomation詳細
		// 戻る
		GameObject go_button_WeldarenInfo02 = Util.Find(object00Menu99WeldarenInfo02, "Button_Back", true);
		main.SetButtonMessage(go_button_WeldarenInfo02, "OnButtonWeldarenInfo02Back", gameObject);	
		// 削除
		GameObject go_button_WeldarenInfo02Left = Util.Find(object00Menu99WeldarenInfo02, "BtnDelete", true);
		main.SetButtonMessage(go_button_WeldarenInfo02Left, "OnButtonWeldarenInfo02Delete", gameObject);
		
		// キャプとも招待
		// 削除確認
		GameObject go_button_WeldarenCaptomoInvitationDelete1Back = Util.Find(objectWeldarenCaptomoInvitationDelete1, "Button_Back", true);
		// Invitation deletion is split across two objects. Delete1 has Back bound to a close
		// handler and Yes bound to an execute handler, and Delete2 has only Yes.
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitationDelete1Back, "OnButtonWeldarenCaptomoInvitationDelete1Close", gameObject);
		GameObject go_button_WeldarenCaptomoInvitationDelete1Yes = Util.Find(objectWeldarenCaptomoInvitationDelete1, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitationDelete1Yes, "OnButtonWeldarenCaptomoInvitationDelete1Execute", gameObject);
		// 削除完了
		GameObject go_button_WeldarenCaptomoInvitationDelete2Yes = Util.Find(objectWeldarenCaptomoInvitationDelete2, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitationDelete2Yes, "OnButtonWeldarenCaptomoInvitationDelete2Close", gameObject);
		// キャプとも招待一覧
		GameObject go_button_WeldarenCaptomoInvitation = Util.Find(objectMenu99WeldarenCaptomoInvitation, "Button_Back", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation, "OnButtonWeldarenCaptomoInvitationBack", gameObject);	
		// キャプとも招待
		GameObject go_button_WeldarenCaptomoInvitation2Back = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "Button_Back", true);
		// objectMenu99WeldarenCaptomoInvitation2 is the panel holding Back, BtnSend and a comment
		// input. It is a different object from objectWeldarenCaptomoInvitation2, whose Yes button
		// is bound further down.
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation2Back, "OnButtonWeldarenCaptomoInvitation2Back", gameObject);	
		GameObject go_button_WeldarenCaptomoInvitation2Send = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "BtnSend", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation2Send, "OnButtonWeldarenCaptomoInvitation2BtnSend", gameObject);
		// The lookup path contains the object's full name, spaces and parentheses included, so it
		// has to match the name in the scene exactly.
		GameObject goInputComment21 = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "ItemCaptomoList/SlicedSprite (FrameCommentInput)", true);
		Util.UIInputSetupCommonChecker(goInputComment21, null);
		// 招待確認
		GameObject go_button_WeldarenCaptomoInvitation1Back = Util.Find(objectWeldarenCaptomoInvitation1, "Button_Back", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation1Back, "OnButtonWeldarenCaptomoInvitation1Close", gameObject);
		GameObject go_button_WeldarenCaptomoInvitation1Yes = Util.Find(objectWeldarenCaptomoInvitation1, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation1Yes, "OnButtonWeldarenCaptomoInvitation1Execute", gameObject);
		// 招待完了
		GameObject go_button_WeldarenCaptomoInvitation2Yes = Util.Find(objectWeldarenCaptomoInvitation2, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation2Yes, "OnButtonWeldarenCaptomoInvitation2Close", gameObject);
		// 招待時本文変更
		GameObject go_button_WeldarenCaptomoInvitation3Yes = Util.Find(objectWeldarenCaptomoInvitation3, "Button_Yes", true);
		main.SetButtonMessage(go_button_WeldarenCaptomoInvitation3Yes, "OnButtonWeldarenCaptomoInvitation3Close", gameObject);

		// 設定
		// 戻る
		GameObject go_button_WeldarenSetting_Back = Util.Find(object00Menu99WeldarenSetting, "Button_Back", true);
		main.SetButtonMessage(go_button_WeldarenSetting_Back, "OnButtonWeldarenSettingBack", gameObject);
		// メール通知ON
		GameObject go_button_WeldarenSetting_MailOn = Util.Find(object00Menu99WeldarenSetting, "Mail_Sprite (ImgOn2)", true);
		// All four notification sprites (mail and push, each in an on and an off state) are bound
		// to the single handler OnButtonWeldarenSettingToggle.
		main.SetButtonMessage(go_button_WeldarenSetting_MailOn, "OnButtonWeldarenSettingToggle", gameObject);
		// メール通知OFF
		GameObject go_button_WeldarenSetting_MailOff = Util.Find(object00Menu99WeldarenSetting, "Mail_Sprite (ImgOff2)", true);
		main.SetButtonMessage(go_button_WeldarenSetting_MailOff, "OnButtonWeldarenSettingToggle", gameObject);
		// PUSH通知ON
		GameObject go_button_WeldarenSetting_PushOn = Util.Find(object00Menu99WeldarenSetting, "Push_Sprite (ImgOn2)", true);
		main.SetButtonMessage(go_button_WeldarenSetting_PushOn, "OnButtonWeldarenSettingToggle", gameObject);
		// PUSH通知OFF
		GameObject go_button_WeldarenSetting_PushOff = Util.Find(object00Menu99WeldarenSetting, "Push_Sprite (ImgOff2)", true);
		main.SetButtonMessage(go_button_WeldarenSetting_PushOff, "OnButtonWeldarenSettingToggle", gameObject);
		// アカウントリンク
		GameObject go_button_WeldarenSetting_Account = Util.Find(object00Menu99WeldarenSetting, "Button_Account", true);
		// The account link button uses OnButtonAccount, which has no Weldaren prefix, unlike the
		// other settings bindings.
		main.SetButtonMessage(go_button_WeldarenSetting_Account, "OnButtonAccount", gameObject);
		
		// キャプトーク
		// リロード
		GameObject go_button_CaptalkList = Util.Find(object00Menu99WeldarenCaptalkList01, "Button_Reload", true);
		// The list screen's reload button is bound to OnButtonWeldarenCaptalkListReload, which
		// goes through OnButtonCaptalk and its busy check.
		main.SetButtonMessage(go_button_CaptalkList, "OnButtonWeldarenCaptalkListReload", gameObject);
		// 戻る
	    GameObject Back_Captalk = Util.Find(object00Menu99WeldarenCaptalkList01, "Button_Back_Background", true);
		// The list screen's back button is bound on Button_Back_Background rather than a
		// Button_Back child.
		main.SetButtonMessage(Back_Captalk, "OnButtonWeldarenCaptalkListBack", gameObject);
		// キャプトーク送信ボタン
		GameObject go_button_CaptalkSend = Util.Find(object00Menu99WeldarenCaptalk01, "Sprite (BtnSendOn)", true);
		// On the chat panel, send, return, reload, balloon and talk delete are all bound on named
		// sprites, icons or a panel, not on Button_ objects. These names must match the children
		// of object00Menu99WeldarenCaptalk01.
		main.SetButtonMessage(go_button_CaptalkSend, "OnButtonWeldarenCaptalkSend", gameObject);
		// キャプトーク戻るボタン
		GameObject go_button_CaptalkReturn = Util.Find(object00Menu99WeldarenCaptalk01, "IconReturn", true);
		main.SetButtonMessage(go_button_CaptalkReturn, "OnButtonWeldarenCaptalkReturn", gameObject);
		// リロード
		GameObject go_button_CaptalkReload = Util.Find(object00Menu99WeldarenCaptalk01, "IconReload", true);
		main.SetButtonMessage(go_button_CaptalkReload, "OnButtonWeldarenCaptalkReload", gameObject);
		// 設定ボタン吹き出し
		GameObject go_button_CaptalkBalloon = Util.Find(object00Menu99WeldarenCaptalk01, "IconBalloon", true);
		main.SetButtonMessage(go_button_CaptalkBalloon, "OnButtonWeldarenCaptalkBalloon", gameObject);
		// 設定ボタン吹き出し押下
		GameObject go_sprite_CaptalkTalkDel = Util.Find(object00Menu99WeldarenCaptalk01, "PanelTalkdelete", true);
		// PanelTalkdelete itself is registered as a button, so pressing that panel goes to
		// OnButtonWeldarenCaptalkTalkDelete.
		main.SetButtonMessage(go_sprite_CaptalkTalkDel, "OnButtonWeldarenCaptalkTalkDelete", gameObject);
		// コメント入力欄
		GameObject goInputComment = Util.Find(object00Menu99WeldarenCaptalk01, "SlicedSprite (FrameCommentInput)", true);
		// The chat comment field gets the common checker without the character replacement used on
		// the login ID field.
		Util.UIInputSetupCommonChecker(goInputComment, null);
		
		// The icon cache is cleared and any open WebSocket is closed at the end of initialisation.
		// OnButtonCaptalk is the place in this code that calls startWebSocket again.
		m_CaptalkIcon.Clear();
		// 通信中であれば切っておく
		WeldarenFunc.GetWeldarenApi().WebSocketClose();
	}
	
	//--------------------------------------------
	// キャプトークリスト再取得タイマー開始
	//--------------------------------------------
	private void StartWeldarenTimer(int type)
	{
		m_WeldarenGlobalTimeStamp = DateTime.Now.Ticks;
		// DateTime.Ticks counts 100-nanosecond units, so dividing by 10,000,000 leaves whole
		// seconds of local time. For example, 25,000,000 ticks becomes 2 after integer division.
		m_WeldarenGlobalTimeStamp = m_WeldarenGlobalTimeStamp / 10000000;
		// The type is stored alongside the start time. CallBackTimerWeldarenCaptalkList restarts
		// the timer with type 1.
		m_WeldarenTimerType = type;
	}
	
	//--------------------------------------------
	// キャプトークリスト再取得タイマー停止
	//--------------------------------------------
	private void StopWeldarenTimer()
	{
		// Both timer fields are reset to 0 together. CallBackTimerWeldarenCaptalkList calls this
		// just before StartWeldarenTimer so the wait restarts from the current second.
		m_WeldarenGlobalTimeStamp = 0;
		m_WeldarenTimerType = 0;
	}

	//--------------------------------------------
	// コネクト中Loader設定
	//--------------------------------------------
	private void SetConnectSilentWait(bool flg)
	{
		// Only the flag is set here; WebUtil.SetWaitPanel is not called. IsConnectWait therefore
		// reports busy without this method touching the wait panel.
		m_WaitPanelFlg = flg;
	}
	
	//--------------------------------------------
	// コネクト中Loader設定
	//--------------------------------------------
	private void SetConnectWait(bool flg)
	{
		m_WaitPanelFlg = flg;
		// Both setters write the same field, so a flag set by SetConnectSilentWait can be cleared
		// here with false. Doing so also passes false to the wait panel.
		WebUtil.SetWaitPanel(m_WaitPanelFlg);
	}
	
	//--------------------------------------------
	// コネクト中Loader確認
	//--------------------------------------------
	private bool IsConnectWait()
	{
		// This is the busy check used by OnButtonCaptalk and the timer callback. It does not
		// record which request set the flag.
		return m_WaitPanelFlg;
	}
	
    //--------------------------------------------
    // キャプトーク通信
    //--------------------------------------------
    private void WeldarenUserContentSetGameKey(bool result, LitJson.JsonData data, string message, bool isMaintenance)
	{
		// On code 20000 this response only logs and changes no state. Other codes and transport
		// failures take the shared error paths, with the maintenance flag passed through.
		DebugTool.Log("WeldarenUserContentSetGameKey-Start");
		DebugTool.Log("WeldarenUserContentSetGameKey-result=[" + result + "]");

		// 通信結果ステータスOKの場合
		if (result == true)
		{
			// 応答データのコードを確認。
			if ((int)data["code"] == 20000)
			{
				// 実行終了。
				DebugTool.Log("WeldarenUserContentSetGameKey-Done!!!!");
			}
			// 応答データのコードが20000以外の場合
			else
			{
				// 共通のエラーメッセージ表示処理を実行する。
				ErrorDisplayCode((int)data["code"], message);
			}
		}

		// 通信結果ステータスがNGの場合
		else
		{
			// 共通のエラーメッセージ表示処理を実行する。
			ErrorDisplayMessage(message, isMaintenance);
		}
		DebugTool.Log("WeldarenUserContentSetGameKey-End");
	}
	
    //--------------------------------------------
    // タイマー割り込み、キャプトーク一覧再取得
    //--------------------------------------------
    private void CallBackTimerWeldarenCaptalkList()
	{
		// While a request is marked in progress, the tick is skipped and the timer is restarted
		// with type 1 from now, so the next reload is pushed back instead of starting over the
		// pending one. Otherwise the reload goes through OnButtonCaptalk just as a button press
		// would, including resetting the back chain and calling startWebSocket.
		DebugTool.Log("CallBackTimerWeldarenCaptalkList-Start");
		// 通信中の場合は何もしない
		if (IsConnectWait() == true)
		{
			DebugTool.Log("CallBackTimerWeldarenCaptalkList-IsConnection Skip Timer!!!");
			StopWeldarenTimer();
			StartWeldarenTimer(1);
			return ;
		}
		// キャプトーク一覧呼び出し
		OnButtonCaptalk();
		DebugTool.Log("CallBackTimerWeldarenCaptalkList-End");
	}
	
    //--------------------------------------------
    // リロード押下
    //--------------------------------------------
    private void OnButtonWeldarenCaptalkListReload()
	{
		DebugTool.Log("OnButtonWeldarenCaptalkListReload-Start");
		// The reload simply reuses OnButtonCaptalk, so it is ignored while the busy flag is set.
		OnButtonCaptalk();
		DebugTool.Log("OnButtonWeldarenCaptalkListReload-End");
	}
	
    //--------------------------------------------
    // 戻る押下
    //--------------------------------------------
    private void OnButtonWeldarenCaptalkListBack()
	{
		DebugTool.Log("OnButtonWeldarenCaptalkListBack-Start");
		// The reload timer fields are zeroed before leaving the list.
		StopWeldarenTimer();
		// 戻る押下
		MoveWeldarenHome();
		// MoveWeldarenHome runs before the list panel is deactivated.
		object00Menu99WeldarenCaptalkList01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptalkListBack-End");
		// The back key chain is reset and pointed at main.mainObj's OnButtonCOGCABack, the same
		// handler name the home screen's back button uses.
		BackButtonController.Reset();
		BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonCOGCABack");		// 戻るボタン
	}
	
    //--------------------------------------------
    // Captalk押下
    //--------------------------------------------
    private void OnButtonCaptalk()
	{
		DebugTool.Log("OnButtonCaptalk-Start");
		// 通信中の場合は何もしない
		if (IsConnectWait() == true)
		{
			// Nothing is cleared or requested in this case, so the list on screen stays as it was.
			DebugTool.Log("OnButtonCaptalk-IsConnect return!!!");
			return ;
		}
		// m_CaptalkList is emptied before the group fetch starts.
		m_CaptalkList.Clear();
		// キャプトークグループリスト取得
		GetCaptalkGroupList();
		DebugTool.Log("OnButtonCaptalk-End");
		// 戻るチェイン
		BackButtonController.Reset();
		// While the list is open the back key goes to OnButtonWeldarenCaptalkListBack, which puts
		// OnButtonCOGCABack back as the target.
		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptalkListBack");		// 戻るボタン
	    // startWebSocket is called after the group total request has been issued through
	    // GetCaptalkGroupList.
	    startWebSocket();
	}

    //--------------------------------------------
    // 入力テスト
    //--------------------------------------------
    private void TestCaptalkDummy()
	{
		// テスト
		UIScrollBar scrollBar;
		// The table and scroll bar are looked up under the chat panel. Util.Find is given true as
		// its flag, while FindAndGetComponent takes only the path.
		UITable table = Util.Find(object00Menu99WeldarenCaptalk01, "UITable", true).GetComponent<UITable>();
		scrollBar = Util.FindAndGetComponent<UIScrollBar>(object00Menu99WeldarenCaptalk01, "UIPanel (Scroll Bar)");
		// 生成されている投稿を間引く
		PrepareChat();

		// 追加分を追加
		GameObject copyItem = Util.Find(object00Menu99WeldarenCaptalk01, "item1", true);
		// The template item1 is deactivated and each clone is activated, so among these objects
		// only the clones are active.
		copyItem.SetActive(false);

		//4)生成したリストオブジェクトをループで処理する。
		for (int i = 0; i < 100; i++)
		{
			// コピー品みたいにして追加してみる
			GameObject captalkItem = main.mainObj.CloneObject(copyItem);
			// The loop produces 100 clones named itemopop_0 through itemopop_99.
			captalkItem.name = "itemopop_" + i;
			captalkItem.SetActive(true);
		}
		// 表示を整列
		table.Reposition();
		// Layout is requested twice, once here before the panels change and again after the table
		// and chat panel are activated below.
		table.repositionNow = true;
		// コネクト中Loader解除
		SetConnectWait(false);
		scrollBar.gameObject.SetActive(true);
		// The scroll bar is made active before its value is set to 1.0, the top of its 0 to 1
		// range.
		scrollBar.scrollValue = 1.0f;
		table.gameObject.SetActive(true);
		objectMenu99WeldarenHome.SetActive(false);
		object00Menu99WeldarenCaptalk01.SetActive(true);
		// 表示を整列
		table.Reposition();
		table.repositionNow = true;
		// m_ScrollFirstMove is set last, after the table has been repositioned on the active
		// panel.
		m_ScrollFirstMove = true;
	}

    //--------------------------------------------
    // キャプトークリスト
    // ① グループリストの件数を取得するGET/chat/group/totalを実行。
    //--------------------------------------------
    private void GetCaptalkGroupList()
	{
		DebugTool.Log("GetCaptalkGroupList-Start");
		// All four paging counters and the group list are reset, so each fetch starts at offset 0
		// and downloads every group again. The silent busy flag is then set before the total
		// request, so OnButtonCaptalk presses are ignored until the flag is cleared.
		m_CaptalkGroupCnt = 0;
		m_CaptalkGroupCompleteCnt = 0;
		m_ActiveCaptalkGroupCnt = 0;
		m_CaptalkGroupOffset = 0;
		m_CaptalkGroupList.Clear();

		// コネクト中Loader設定
		SetConnectSilentWait(true);

		// 20000:成功
        WeldarenFunc.GetAPIResult("/chat/group/total", null, WeldarenGetCaptalkGroupTotal);
		DebugTool.Log("GetCaptalkGroupList-End");
	}
	
    //--------------------------------------------
    // グループリストの件数を取得する
    // GET/chat/group/totalの応答処理。
    //--------------------------------------------
    private void WeldarenGetCaptalkGroupTotal(bool result, LitJson.JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetCaptalkGroupTotal-Start");
		DebugTool.Log("WeldarenGetCaptalkGroupTotal-result=[" + result + "]");

		// 通信結果ステータスOKの場合
		if (result == true)
		{
			// 応答データのコードを確認。
			if ((int)data["code"] == 20000)
			{
				// The raw total field is logged before it is parsed.
				DebugTool.Log("WeldarenGetCaptalkGroupTotal-total=[" + data["total"] + "]");
				// 成功の場合は、応答データのtotalフィールドから取得したグループリスト件数を、
				// m_CaptalkGroupCntに代入する。
				m_CaptalkGroupCnt = int.Parse(data["total"].ToString());
				DebugTool.Log("WeldarenGetCaptalkGroupTotal-totalInt=[" + m_CaptalkGroupCnt + "]");
				// m_CaptalkGroupCntが0を超えていた場合
				if (m_CaptalkGroupCnt > 0)
				{
					// キャプトークグループリスト総数と取得済数の差分を算出
					int activeCaptalkCnt = m_CaptalkGroupCnt - m_CaptalkGroupCompleteCnt;
					// m_CaptalkGroupCompleteCnt is still 0 here because GetCaptalkGroupList reset
					// it, so the first batch is min(total, 100). For a total of 250, the first
					// request asks for count 100 at offset 0; for a total of 40, it asks for count
					// 40.
					DebugTool.Log("WeldarenGetCaptalkGroupTotal-Start Download count=[" + activeCaptalkCnt + "]");
					// 最大１００件と差分と大小比較
					if (100 < activeCaptalkCnt)
					{
						// 最大１００件
						m_ActiveCaptalkGroupCnt = 100;
					}
					else
					{
						// 残件数
						m_ActiveCaptalkGroupCnt = activeCaptalkCnt;
					}
					// キャプトークグループリスト取得
					Dictionary<string, object> parameters = new Dictionary<string, object>{
						{ "offset",			m_CaptalkGroupOffset.ToString()},	// 取得開始位置
						{ "count",			m_ActiveCaptalkGroupCnt.ToString()},	// 最大１００件ずつ
					};
					// On this first request the offset is still 0; later pages set it in
					// WeldarenGetCaptalkGroupList.
					DebugTool.Log("WeldarenGetCaptalkGroupTotal-Start Download offset=[" + m_CaptalkGroupOffset.ToString() + "]");
					DebugTool.Log("WeldarenGetCaptalkGroupTotal-Start Download count=[" + m_ActiveCaptalkGroupCnt.ToString() + "]");
					// The callback is WeldarenGetCaptalkGroupList, which requests any further
					// pages itself.
					WeldarenFunc.GetAPIResult("/chat/group/list", parameters, WeldarenGetCaptalkGroupList);
				}
				else
				{
					// With a total of 0, no list request is made and SortMargeCaptalkList starts
					// at once, so the screen is refreshed with an empty group list.
					DebugTool.Log("WeldarenGetCaptalkGroupTotal-DataNotFound!!!!");
			        StartCoroutine(SortMargeCaptalkList());
				}
			}
			// 応答データのコードが20000以外の場合
			else
			{
				// 共通のエラーメッセージ表示処理を実行する。
				ErrorDisplayCode((int)data["code"], message);
			}
		}

		// 通信結果ステータスがNGの場合
		else
		{
			// 共通のエラーメッセージ表示処理を実行する。
			ErrorDisplayMessage(message, isMaintenance);
		}
		DebugTool.Log("WeldarenGetCaptalkGroupTotal-End");
	}
	
    //--------------------------------------------
    // ② グループリストを取得する GET/chat/group/listの応答処理
    //--------------------------------------------
    private void WeldarenGetCaptalkGroupList(bool result, LitJson.JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetCaptalkGroupList-Start");
		// 通信結果ステータスOKの場合
		if (result == true)
		{
			// This result log is only reached on the success branch, so it always prints true.
			DebugTool.Log("WeldarenGetCaptalkGroupList-result=[" + result + "]");
			// 応答データのコードを確認。
			if ((int)data["code"] == 20000)
			{
				DebugTool.Log("WeldarenGetCaptalkGroupList-OK");
				// 成功の場合は、m_CaptalkGroupListにグループリストの内容を転記する。
				if (data.Contains("groups"))
				{
					// When the response has no "groups" field, nothing is added, but the fetched
					// count below still advances.
					LitJson.JsonData cdata = data["groups"];
					for (int i = 0; i < cdata.Count; i++)
					{
						// Every entry is logged, but only those whose id_type has the string form
						// "1" are kept. Skipped entries still count toward the fetched total.
						DebugTool.Log("WeldarenGetCaptalkGroupList-Add=[" + cdata[i] + "]");
						// id_typeが"1"のもののみ表示する
						string check = cdata[i]["id_type"].ToString();
						if ("1" == check)
						{
							// Kept entries are stored as raw JsonData. The fetched count just
							// below advances by the batch size that was requested, not by the
							// number of entries received or kept, so paging ends once the
							// requested counts add up to the total.
							m_CaptalkGroupList.Add(cdata[i]);
						}
					}
				}
				// 最大１００件ずつ取得のため、取得件数を加算
		  		m_CaptalkGroupCompleteCnt = m_CaptalkGroupCompleteCnt + m_ActiveCaptalkGroupCnt;
				// 取得件数が総数に達しているか？
		  		if (m_CaptalkGroupCompleteCnt == m_CaptalkGroupCnt)
		  		{
		  			// 取得済み件数＝総数の場合
		  			DebugTool.Log("WeldarenGetCaptalkGroupList-m_CaptalkGroupList DownLoad Complete!!!!");
		  			// 画面更新開始
			        StartCoroutine(SortMargeCaptalkList());
		  		}
		  		else
		  		{
		  			// 還算した取得件数に達していないなら次のGETコール
					int activeCaptalkCnt = m_CaptalkGroupCnt - m_CaptalkGroupCompleteCnt;
					// Trace for a total of 250: after the first page the fetched count is 100 and
					// 150 remain, so this asks for count 100 at offset 100. After that page the
					// count is 200 and 50 remain, so it asks for count 50 at offset 200. The count
					// then reaches 250 and SortMargeCaptalkList starts.
					DebugTool.Log("WeldarenGetCaptalkGroupList-Start Download count=[" + activeCaptalkCnt + "]");
					// 最大１００件と差分と大小比較
					if (100 < activeCaptalkCnt)
					{
						// 最大１００件
						m_ActiveCaptalkGroupCnt = 100;
					}
					else
					{
						// 残件数
						m_ActiveCaptalkGroupCnt = activeCaptalkCnt;
					}
					// The offset becomes the fetched count, so each page starts where the previous
					// requested range ended.
					m_CaptalkGroupOffset = m_CaptalkGroupCompleteCnt;
					// キャプトークグループリスト取得
					Dictionary<string, object> parameters = new Dictionary<string, object>{
						{ "offset",			m_CaptalkGroupOffset.ToString()},	// 取得開始位置
						{ "count",			m_ActiveCaptalkGroupCnt.ToString()},	// 最大１００件ずつ
					};
					DebugTool.Log("WeldarenGetCaptalkGroupList-Start Download offset=[" + m_CaptalkGroupOffset.ToString() + "]");
					DebugTool.Log("WeldarenGetCaptalkGroupList-Start Download count=[" + m_ActiveCaptalkGroupCnt.ToString() + "]");
					// Each response issues the next request with this same method as its callback,
					// so pages are fetched one after another in sequence.
					WeldarenFunc.GetAPIResult("/chat/group/list", parameters, WeldarenGetCaptalkGroupList);
		  		}
			}
			// 応答データのコードが20000以外の場合
			else
			{
				// 共通のエラーメッセージ表示処理を実行する。
				ErrorDisplayCode((int)data["code"], message);
			}
		}

		// 通信結果ステータスがNGの場合
		else
		{
			// 共通のエラーメッセージ表示処理を実行する。
			ErrorDisplayMessage(message, isMaintenance);
		}
		// The end log is reached on every path, including after a further page request has been
		// sent.
		DebugTool.Log("WeldarenGetCaptalkGroupList-End");
	}
}
