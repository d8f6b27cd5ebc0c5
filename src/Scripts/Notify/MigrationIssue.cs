/*
 * Drives the menu screens that issue a migration code, either shown directly or registered to a
 * Weldaren account after a login. Init must run before Show or Hide: it finds every panel under
 * the menu anchor, fills labels from MasterDB or MasterMessage, and binds buttons to methods on
 * this object by name. Panels are switched with SetActive, and the back-key target is set or
 * removed through BackButtonController at each step. Both paths fetch a code in a coroutine that
 * polls WebUtil. The Weldaren path then stores the code through WeldarenFunc and maps failures to
 * one of four error panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web;
using Sollavo.Lib.Web.Api;
using LitJson;

//引継ぎコード発行
public class MigrationIssue : MonoBehaviour {


	/// <summary>
	/// Menu anchor found in Init; each Init* helper searches for its own panel under it, so it must
	/// be set before they run.
	/// </summary>
	private GameObject root;

	/// <summary>
	/// Panels of the plain-code path: the top choice screen, the confirm screen, the result screen
	/// that shows the code, and the guide that both paths share.
	/// </summary>
	private GameObject panelIssueTop;
	private GameObject panelIssue01;
	private GameObject panelIssue02;
	private GameObject panelGuide;

	/// <summary>
	/// Panels of the Weldaren path: first screen, login screen, done screen, help overlay, campaign
	/// panel, its detail popup, and four error or notice dialogs.
	/// </summary>
	private GameObject panelIssueWeldaren01;
	private GameObject panelIssueWeldaren02;
	private GameObject panelIssueWeldaren03;
	private GameObject panelIssueWeldarenWeldarenHelp;
	private GameObject panelIssueWeldarenCP;
	private GameObject panelIssueWeldarenCPPopup;
	private GameObject panelIssue00WeldarenWeldarenerror;
	private GameObject panelIssueWeldarenMaintenance;
	private GameObject panelIssue00WeldarenWeldarenSessionError;
	private GameObject panelIssueWeldarenLogonError;

	/// <summary>
	/// Code issued on the Weldaren path, sent to WeldarenFunc as the game_key parameter.
	/// </summary>
	private string migration_code;
	/// <summary>
	/// True once the user picks the Weldaren path and false for the plain-code path;
	/// OnButtonBackFromGuide reads it to choose which screen the shared guide returns to.
	/// </summary>
	private bool weldarenFlg = false;

	public void Show()
	{
		// Resets to the top screen with all fourteen panels in a known state, so a reopened menu
		// starts from the beginning whatever screen or dialog was left open.
		this.panelIssueTop.SetActive(true );
		this.panelIssue01.SetActive(false);
		this.panelIssue02.SetActive(false);
		this.panelGuide.SetActive(false);

		this.panelIssueWeldaren01.SetActive(false);
		this.panelIssueWeldaren02.SetActive(false);
		this.panelIssueWeldaren03.SetActive(false);
		this.panelIssueWeldarenWeldarenHelp.SetActive(false);
		this.panelIssueWeldarenCP.SetActive(false);
		this.panelIssueWeldarenCPPopup.SetActive(false);
		this.panelIssue00WeldarenWeldarenerror.SetActive(false);
		this.panelIssueWeldarenMaintenance.SetActive(false);
		this.panelIssue00WeldarenWeldarenSessionError.SetActive(false);
		this.panelIssueWeldarenLogonError.SetActive(false);

		BackButtonController.SetTarget(this.gameObject, "OnButtonBackToOtherMenu");
	}
	/// <summary>
	/// Within this class it is called whenever the whole flow ends: from OnButtonBackToOtherMenu
	/// and from the maintenance, generic error and session error close handlers.
	/// </summary>
	public void Hide()
	{
		BackButtonController.Remove();
		this.panelIssueTop.SetActive(false);
		this.panelIssue01.SetActive(false);
		this.panelIssue02.SetActive(false);
		this.panelGuide.SetActive(false);

		this.panelIssueWeldaren01.SetActive(false);
		this.panelIssueWeldaren02.SetActive(false);
		this.panelIssueWeldaren03.SetActive(false);
		this.panelIssueWeldarenWeldarenHelp.SetActive(false);
		this.panelIssueWeldarenCP.SetActive(false);
		this.panelIssueWeldarenCPPopup.SetActive(false);
		this.panelIssue00WeldarenWeldarenerror.SetActive(false);
		this.panelIssueWeldarenMaintenance.SetActive(false);
		this.panelIssue00WeldarenWeldarenSessionError.SetActive(false);
		this.panelIssueWeldarenLogonError.SetActive(false);
	}

	public void Init()
	{
		// main.objectUIRoot2D must already exist here; the anchor found under it scopes every
		// panel lookup below.
		this.root = Util.Find(main.objectUIRoot2D, "Anchor(Menu)", true);
		InitIssueTop();
		InitIssue01();
		InitIssue02();
		InitGuide();
		InitIssueWeldaren01();
		InitIssueWeldaren02();
		InitIssueWeldaren03();
		InitIssueWeldarenWeldarenHelp();
		InitIssueWeldarenWeldarenCP();
		InitIssueWeldarenWeldarenCPPopup();
		InitIssue00WeldarenWeldarenerror();
		InitIssueWeldarenMaintenance();
		InitIssue00WeldarenWeldarenSessionError();
		InitIssueWeldarenLogonError();
	}

	private void InitIssueTop()
	{
		// Top screen: back leaves for the other menu, one button picks the Weldaren path, one
		// picks the plain-code path, and a help button opens the help overlay.
		this.panelIssueTop = Util.Find(root, "Panel(Migration_Issue_Top)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("ISSUETOP_TITLE")       , this.panelIssueTop);
		main.SetLabelText("text_desc"    , MasterDB.GetMessageMigrationByCode("ISSUETOP_DESC")        , this.panelIssueTop);

		GameObject obj;
		obj = Util.Find(this.panelIssueTop, "Button_0Back", true);
		// Handlers are bound by method-name string, so renaming any On* method in this class means
		// changing its string here as well.
		main.SetButtonMessage(obj, "OnButtonBackToOtherMenu", this.gameObject);

		obj = Util.Find(this.panelIssueTop, "Button_WeldarenTop", true);
		main.SetButtonMessage(obj, "OnButtonIssueWeldaren01", this.gameObject);
		main.SetLabelText("text"   , MasterDB.GetMessageMigrationByCode("ISSUETOP_BUTTON_WELDAREN")    , obj);

		obj = Util.Find(this.panelIssueTop, "Button_Code", true);
		main.SetButtonMessage(obj, "OnButtonCode", this.gameObject);
		main.SetLabelText("text"   , MasterDB.GetMessageMigrationByCode("ISSUETOP_BUTTON_CODE")     , obj);

		obj = Util.Find(this.panelIssueTop, "ButtonWeldarenHelp", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenHelp", this.gameObject);
	}

	private void InitIssue01()
	{
		// Confirm screen of the plain-code path; its Issue button starts the server request and
		// its Guide button opens the shared guide.
		this.panelIssue01 = Util.Find(root, "Panel(Migration_Issue01)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("ISSUE01_TITLE")        , this.panelIssue01);
		main.SetLabelText("text_desc"    , MasterDB.GetMessageMigrationByCode("ISSUE01_DESC")         , this.panelIssue01);

		GameObject obj;
		obj = Util.Find(this.panelIssue01, "Button_0Back", true);
		main.SetButtonMessage(obj, "OnButtonBackToIssueTop", this.gameObject);

		obj = Util.Find(this.panelIssue01, "Button_Guide", true);
		main.SetButtonMessage(obj, "OnButtonGuide", this.gameObject);
		main.SetLabelText("text"   , MasterDB.GetMessageMigrationByCode("ISSUE01_BUTTON_GUIDE"), obj);

		obj = Util.Find(this.panelIssue01, "Button_Issue", true);
		main.SetButtonMessage(obj, "OnButtonIssue", this.gameObject);
		main.SetLabelText("text"   , MasterDB.GetMessageMigrationByCode("ISSUE01_BUTTON_ISSUE"), obj);
	}

	private void InitIssue02()
	{
		// Result screen; its 'number' label is filled later in coMigrationIssue, and its back
		// button leaves for the other menu rather than returning to the top screen.
		this.panelIssue02 = Util.Find(root, "Panel(Migration_Issue02)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("ISSUE02_TITLE")      , this.panelIssue02);
		main.SetLabelText("text_desc"    , MasterDB.GetMessageMigrationByCode("ISSUE02_DESC")       , this.panelIssue02);
		main.SetLabelText("title"        , MasterDB.GetMessageMigrationByCode("ISSUE02_CODE_TITLE") , this.panelIssue02);

		GameObject obj;
		obj = Util.Find(this.panelIssue02, "Button_0Back", true);
		main.SetButtonMessage(obj, "OnButtonBackToOtherMenu", this.gameObject);
	}

	private void InitGuide()
	{
		// The guide is shared by both paths, so its back button goes through OnButtonBackFromGuide
		// instead of a fixed target.
		this.panelGuide = Util.Find(root, "Panel(Migration_Guide)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("GUIDE_TITLE")       , this.panelGuide);

		GameObject obj;
		obj = Util.Find(this.panelGuide, "Button_0Back", true);
		main.SetButtonMessage(obj, "OnButtonBackFromGuide", this.gameObject);
		main.SetLabelText("text"         , MasterDB.GetMessageMigrationByCode("GUIDE")             , this.panelGuide);
	}

	//メインメニューパネルに移動
	private void OnButtonBackToOtherMenu()
	{
		Hide();
		// MenuObject is looked up by name on each call; it must exist in the scene with an
		// OtherMenu component, or this line throws a NullReferenceException.
		GameObject notify_obj = GameObject.Find("MenuObject");
		notify_obj.GetComponent<OtherMenu>().OtherMenuPanelActive(true);
	}

	private void OnButtonBackToIssueTop()
	{
		// Shared back handler for both first screens, plain and Weldaren, so it hides both instead
		// of tracking which one is open.
		BackButtonController.Remove();
		this.panelIssue01.SetActive(false);
		this.panelIssueWeldaren01.SetActive(false);
		this.panelIssueTop.SetActive(true);
	}

	//発行最初のパネルに戻る
	private void OnButtonBackToIssue01()
	{
		BackButtonController.Remove();
		this.panelGuide.SetActive(false);
		this.panelIssue01.SetActive(true);
	}

	//ボタンイベント[引継ぎコード作成]
	private void OnButtonCode()
	{
		// Cleared here so that a guide opened later from this path returns to the plain confirm
		// screen.
		weldarenFlg = false;
		this.panelIssueTop.SetActive(false);
		this.panelIssue01.SetActive(true);

		BackButtonController.SetTarget(this.gameObject, "OnButtonBackToIssueTop");
	}

	//ボタンイベント[詳しい説明を見る]
	private void OnButtonGuide()
	{
		// Hides both first screens because the guide can be opened from either of them.
		this.panelIssue01.SetActive(false);
		this.panelIssueWeldaren01.SetActive(false);
		this.panelGuide.SetActive(true);

		BackButtonController.SetTarget(this.gameObject, "OnButtonBackFromGuide");
	}

	//ボタンイベント[発行する]
	private void OnButtonIssue()
	{
		BackButtonController.Remove();
		StartCoroutine(coMigrationIssue(panelIssue01, panelIssue02));
	}

	//[発行する]で引き継ぎコード発行
	private IEnumerator coMigrationIssue(GameObject panelIssue01, GameObject panelIssue02)
	{
		// Requests a new code and yields one frame per loop until WebUtil.WaitCheck reports the
		// request finished. A result of 0 shows the code on the result screen; any other value
		// goes to the shared error dialog, and the coroutine waits for it to close, leaving the
		// confirm screen up for another try.
		WebFunc.MigrationPublishA();
		while (WebUtil.WaitCheck()) { yield return 0; }
		// The code treats 0 as success, after which WebUtil.migration_publish_info holds the new
		// code.
		int code = WebUtil.ResponseData(WebUtil.GetMigrationPublishData);

		// エラーなら表示して終わり
		WebUtil.SetWaitPanel(false);

		if (code != 0) {
			// 開始できませんでした。
			main.SetErrorDialog(code);
			// Yields until the error dialog closes; nothing else changes, so the confirm screen
			// stays visible.
			while (main.ErrorDialogState) { yield return 0; }
		} else {
			// 発行ページへ
			panelIssue01.SetActive( false );
			// The code is written into the label before the result screen is shown.
			main.SetLabelText("number", WebUtil.migration_publish_info.migration_code, this.panelIssue02);
			this.panelIssue01.SetActive(false);
			this.panelIssue02.SetActive(true);
		}
	}

	//ガイドの戻るボタンで引継ぎコード発行最初のパネルに戻る
	private void OnButtonBackFromGuide()
	{
		// Example: Weldaren button then Guide leaves weldarenFlg true, so back reopens the
		// Weldaren first screen; Code button then Guide leaves it false and reopens the plain
		// confirm screen.
		BackButtonController.Remove();
		this.panelGuide.SetActive(false);
		if( weldarenFlg )
		{
			this.panelIssueWeldaren01.SetActive(true);
		}
		else
		{
			this.panelIssue01.SetActive(true);
		}

	}

	//Weldaren連携
	//ボタンイベント[Weldarenと連携する]
	private void OnButtonIssueWeldaren01(GameObject button)
	{
		DebugTool.Log( "OnButtonWeldaren-StartStartStartStartStart");
		// Set on choosing the Weldaren path so the shared guide returns to the Weldaren first
		// screen.
		weldarenFlg = true;
		this.panelIssueTop.SetActive( false );
		this.panelIssueWeldaren01.SetActive(true);
		BackButtonController.SetTarget(this.gameObject, "OnButtonBackToIssueTop" );
	}

	private void InitIssueWeldaren01()
	{
		// Weldaren first screen; its Issue button goes to OnButtonWeldarenIssue, which chooses
		// between issuing at once, the campaign panel and the login screen.
		this.panelIssueWeldaren01 = Util.Find(root, "Panel(Migration_Issue_Weldaren01)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN01_TITLE")        , this.panelIssueWeldaren01);
		main.SetLabelText("text_desc"    , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN01_DESC")         , this.panelIssueWeldaren01);
		main.SetLabelText("text_desc2"   , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN01_DESC2")        , this.panelIssueWeldaren01);

		GameObject obj;
		obj = Util.Find(this.panelIssueWeldaren01, "Button_0Back", true);
		main.SetButtonMessage(obj, "OnButtonBackToIssueTop", this.gameObject);

		obj = Util.Find(this.panelIssueWeldaren01, "Button_Guide", true);
		main.SetButtonMessage(obj, "OnButtonGuide", this.gameObject);
		main.SetLabelText("text"   , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN01_BUTTON_GUIDE"), obj);

		obj = Util.Find(this.panelIssueWeldaren01, "Button_Issue", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenIssue", this.gameObject);
		main.SetLabelText("text"   , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN01_BUTTON_ISSUE"), obj);

		obj = Util.Find(this.panelIssueWeldaren01, "ButtonWeldarenHelp", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenHelp", this.gameObject);
	}

	private void InitIssueWeldaren02()
	{
		// Login screen, reached through InitLogin; it offers login, two external pages and the
		// help overlay.
		this.panelIssueWeldaren02 = Util.Find(root, "Panel(Migration_Issue_Weldaren02)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN02_TITLE")        , this.panelIssueWeldaren02);

		GameObject obj;
		obj = Util.Find(this.panelIssueWeldaren02, "Button_0Back", true);
		main.SetButtonMessage(obj, "OnButtonBackWeldaren02ToIssueWeldaren01", this.gameObject);

		obj = Util.Find(this.panelIssueWeldaren02, "ButtonLogin", true);
		main.SetButtonMessage(obj, "OnButtonLogin", this.gameObject);

		obj = Util.Find(this.panelIssueWeldaren02, "ButtonNew", true);
		main.SetButtonMessage(obj, "OnButtonNew", this.gameObject);

		obj = Util.Find(this.panelIssueWeldaren02, "ButtonID", true);
		main.SetButtonMessage(obj, "OnButtonID", this.gameObject);

		obj = Util.Find(this.panelIssueWeldaren02, "ButtonWeldarenHelp", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenHelp", this.gameObject);

		obj = Util.Find(this.panelIssueWeldaren02, "InputID", true);
		// Prefills the ID field with the ID stored by WeldarenFunc, so only the password has to be
		// typed when an ID was saved before.
		obj.GetComponent<UIInput>().text = WeldarenFunc.GetCogId();
	}

	//ボタンイベント[Weldarenに新規登録する]
	private void OnButtonNew()
	{
		DebugTool.Log( "OnButtonNew-Start");

		// Opens an external page in the system browser; the flow neither waits for nor detects
		// what happens there, so the user returns and logs in from the login screen.
		string URL = "http://www.games-portal.example/pc/r/?id=351";
		Application.OpenURL( URL );

		DebugTool.Log( "OnButtonNew-End");
	}

	private void OnButtonID()
	{
		DebugTool.Log( "OnButtonID-Start");

		// Same as OnButtonNew, but for the page bound to ButtonID.
		string URL = "http://www.games-portal.example/pc/r/?id=352";
		Application.OpenURL( URL );

		DebugTool.Log( "OnButtonID-End");
	}

	private void InitIssueWeldaren03()
	{
		// Done screen shown after the key is stored on the Weldaren side; it reuses the
		// ISSUE01_TITLE text, and its back button leaves for the other menu.
		this.panelIssueWeldaren03 = Util.Find(root, "Panel(Migration_Issue_Weldaren03)", true);
		main.SetLabelText("Label"        , MasterDB.GetMessageMigrationByCode("ISSUE01_TITLE")            , this.panelIssueWeldaren03);
		main.SetLabelText("text_desc1"   , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN03_DESC1")     , this.panelIssueWeldaren03);
		main.SetLabelText("text_desc2"   , MasterDB.GetMessageMigrationByCode("ISSUEWELDAREN03_DESC2")     , this.panelIssueWeldaren03);

		GameObject obj;
		obj = Util.Find(this.panelIssueWeldaren03, "Button_0Back", true);
		main.SetButtonMessage(obj, "OnButtonBackToOtherMenu", this.gameObject);
	}

	private void InitIssueWeldarenWeldarenHelp()
	{
		// Help overlay, opened from three screens on top of whatever panel is showing.
		this.panelIssueWeldarenWeldarenHelp = Util.Find(root, "Panel(WeldarenWeldarenHelp)", true);
		GameObject obj;
		obj = Util.Find(this.panelIssueWeldarenWeldarenHelp, "Button_Yes", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenHelpClose", this.gameObject);
	}

	private void InitIssueWeldarenWeldarenCP()
	{
		// Campaign panel, shown when no ID is stored; Yes moves on to the login screen and
		// Btn_Event opens the detail popup on top of it.
		this.panelIssueWeldarenCP = Util.Find(root, "Panel(WeldarenCP)", true);
		main.SetLabelText("detailWeldaren"   ,MasterMessage.GetMessage(MasterMessage.Situation.Weldaren,  "CP_DETAIL_WELDAREN")   ,this.panelIssueWeldarenCP);
		main.SetLabelText("detailChallenge" ,MasterMessage.GetMessage(MasterMessage.Situation.Weldaren,  "CP_DETAIL_CHALLENGE") ,this.panelIssueWeldarenCP);
		GameObject obj;
		obj = Util.Find(this.panelIssueWeldarenCP, "Button_Yes", true);
		main.SetButtonMessage(obj, "OnButtonInitLoginByCP", this.gameObject);
		obj = Util.Find(this.panelIssueWeldarenCP, "Btn_Event", true);
		main.SetButtonMessage(obj, "OnButtonCPDetail", this.gameObject);
	}

	private void OnButtonInitLoginByCP()
	{
		// Drops the back target set when the campaign panel opened, before InitLogin sets the
		// login screen's own target.
		BackButtonController.Remove();
		this.InitLogin();
	}

	//詳細ポップアップを開く
	private void OnButtonCPDetail()
	{
		// The popup opens over the campaign panel without hiding it, so closing it only
		// deactivates the popup.
		BackButtonController.SetTarget(this.gameObject, "OnButtonCPDetailClose");
		this.panelIssueWeldarenCPPopup.SetActive(true);
	}

	private void InitIssueWeldarenWeldarenCPPopup()
	{
		this.panelIssueWeldarenCPPopup = Util.Find(root, "Panel(WeldarenCPPopup)", true);
		main.SetLabelText("LabelTitle"       ,MasterMessage.GetMessage(MasterMessage.Situation.Weldaren,  "CP_POPUP_TITLE")   ,this.panelIssueWeldarenCPPopup);
		main.SetLabelText("LabelContents1"   ,MasterMessage.GetMessage(MasterMessage.Situation.Weldaren,  "CP_POPUP_DETAIL")  ,this.panelIssueWeldarenCPPopup);
		main.SetLabelText("Label"            ,MasterMessage.GetMessage(MasterMessage.Situation.Weldaren,  "CP_POPUP_CAUTION") ,this.panelIssueWeldarenCPPopup);
		GameObject obj;
		obj = Util.Find(this.panelIssueWeldarenCPPopup, "Button_Yes", true);
		main.SetLabelText("label"        ,MasterMessage.GetMessage(MasterMessage.Situation.Button  , "OK")   ,obj);
		main.SetButtonMessage(obj, "OnButtonCPDetailClose", this.gameObject);
	}

	// 詳細ポップアップが閉じるボタン
	private void OnButtonCPDetailClose()
	{
		BackButtonController.Remove();
		this.panelIssueWeldarenCPPopup.SetActive(false);
	}

	private void InitIssue00WeldarenWeldarenerror()
	{
		// Each of the four dialogs below has one Yes button whose handler is also the back-key
		// target set when its Open* method shows the dialog, so Yes and back behave the same.
		this.panelIssue00WeldarenWeldarenerror = Util.Find(root, "Panel(00WeldarenWeldarenerror)", true);
		GameObject obj;
		obj = Util.Find(this.panelIssue00WeldarenWeldarenerror, "Button_Yes", true);
		main.SetButtonMessage(obj, "OnButton00WeldarenWeldarenerror", this.gameObject);
	}

	private void InitIssueWeldarenMaintenance()
	{
		this.panelIssueWeldarenMaintenance = Util.Find(root, "Panel(WeldarenMaintenance)", true);
		GameObject obj;
		obj = Util.Find(this.panelIssueWeldarenMaintenance, "Button_Yes", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenMaintenance", this.gameObject);
	}

	private void InitIssue00WeldarenWeldarenSessionError()
	{
		this.panelIssue00WeldarenWeldarenSessionError = Util.Find(root, "Panel(00WeldarenWeldarenSessionError)", true);
		GameObject obj;
		obj = Util.Find(this.panelIssue00WeldarenWeldarenSessionError, "Button_Yes", true);
		main.SetButtonMessage(obj, "OnButton00WeldarenWeldarenSessionError", this.gameObject);
	}

	private void InitIssueWeldarenLogonError()
	{
		this.panelIssueWeldarenLogonError = Util.Find(root, "Panel(WeldarenLogonError)", true);
		GameObject obj;
		obj = Util.Find(this.panelIssueWeldarenLogonError, "Button_Yes", true);
		main.SetButtonMessage(obj, "OnButtonWeldarenLogonErrorClose", this.gameObject);
	}

	private void OnButtonBackWeldaren02ToIssueWeldaren01()
	{
		// Back from the login screen; InitLogin always sets this target, so even when the login
		// screen came from the campaign panel, back returns to the first screen.
		BackButtonController.Remove();
		this.panelIssueWeldaren02.SetActive(false);
		this.panelIssueWeldaren01.SetActive(true);
	}

	private void OnButtonBackWeldarenCPToIssueWeldaren01()
	{
		// Back target set in OnButtonWeldarenIssue while the campaign panel is shown.
		BackButtonController.Remove();
		this.panelIssueWeldarenCP.SetActive(false);
		this.panelIssueWeldaren01.SetActive(true);
	}

	//ボタンイベント[困った時はこちら]
	private void OnButtonWeldarenHelp()
	{
		DebugTool.Log( "OnButtonWeldarenHelp-Start");
		// Shows the overlay without hiding the panel below, so the close handler only has to
		// deactivate the overlay.
		this.panelIssueWeldarenWeldarenHelp.SetActive( true );
		DebugTool.Log( "OnButtonWeldarenHelp-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenHelpClose");
	}
	private void OnButtonWeldarenHelpClose()
	{
		BackButtonController.Remove();
		DebugTool.Log( "OnButtonWeldarenHelpClose-Start");
		this.panelIssueWeldarenWeldarenHelp.SetActive( false );
		DebugTool.Log( "OnButtonWeldarenHelpClose-End");
	}

	private void OnButtonWeldarenIssue(GameObject button)
	{
		// Checked in order: when WeldarenFunc.IsLogin is true the code is issued at once; when no
		// ID is stored the campaign panel comes first; otherwise an ID exists without a login, so
		// the login screen opens with that ID filled in.
		if( WeldarenFunc.IsLogin() )
		{
			BackButtonController.Remove();
			this.panelIssueWeldaren01.SetActive(false);
			WeldarenFunc.Resume();
			StartCoroutine( coMigrationWeldarenIssue());
		}
		else if( string.IsNullOrEmpty(WeldarenFunc.GetCogId()) )
		{
			BackButtonController.SetTarget(this.gameObject, "OnButtonBackWeldarenCPToIssueWeldaren01" );
			this.panelIssueWeldaren01.SetActive( false );
			this.panelIssueWeldarenCP.SetActive( true );
		}
		else
		{
			this.InitLogin();
		}
	}

	private IEnumerator SaveWeldarenLogin( string deviceId )
	{
		// Reports the login for this device to the game server after the Weldaren login succeeds.
		// Result 0 removes two back-key targets and issues the code; any other value shows the
		// shared error dialog and leaves the login screen up for another try.
		Sollavo.Lib.Web.Api.Weldaren.Request.WeldarenLogin(deviceId);
		while(WebUtil.WaitCheck()) { yield return 0; }
		int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Weldaren.Response.GetWeldarenLogin);

		if (code != 0)
		{
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) { yield return 0; }
			WebUtil.SetWaitPanel(false);
		}
		else
		{
			BackButtonController.Remove();
			BackButtonController.Remove();
			//引き継ぎ発行
			StartCoroutine(coMigrationWeldarenIssue());
		}
	}

	private void InitLogin()
	{
		// Reached from both the first screen and the campaign panel, so both are hidden here.
		BackButtonController.SetTarget(this.gameObject, "OnButtonBackWeldaren02ToIssueWeldaren01");
		this.panelIssueWeldaren01.SetActive( false );
		this.panelIssueWeldaren02.SetActive( true );
		this.panelIssueWeldarenCP.SetActive( false );
	}

	//ボタンイベント[WELDARENにログインする]
	private void OnButtonLogin()
	{
		// Reads the trimmed ID and password from the login screen and sends them with the content
		// user ID and device ID; the outcome arrives later in the callback, so this method returns
		// before the login finishes.
		DebugTool.Log( "OnButtonLogin-Start");
		//"InputID"
		GameObject inputidObj = Util.Find( this.panelIssueWeldaren02, "InputID", true );
		UIInput inputid = inputidObj.GetComponent<UIInput>();
		string cogid = inputid.text.Trim();

		//"InputPass"
		GameObject inputpassObj = Util.Find( this.panelIssueWeldaren02, "InputPass", true );
		UIInput inputpass = inputpassObj.GetComponent<UIInput>();
		string cogpass = inputpass.text.Trim();

		DebugTool.Log( "OnButtonWeldarenLogin-cogid=["+cogid+"]");
		// Only a placeholder is logged for the password, while the ID is logged as entered.
		DebugTool.Log( "OnButtonWeldarenLogin-cogpass=[***]");

		// 未入力なら何もしない
		if (cogid.Length == 0 || cogpass.Length == 0)
		{
			// Either field blank after trimming, such as an ID of only spaces, means nothing is
			// sent and no message is shown.
			return;
		}

		// The wait panel stays up until the callback runs; each branch of the callback lowers it.
		WebUtil.SetWaitPanel(true);

		WeldarenFunc.Login( cogid, cogpass, WeldarenFunc.GetContentsUserId(), WeldarenFunc.GetDeviceId(),
							(result, data, message, isMaintenance)=>{
			// result false means the call itself failed, and isMaintenance then picks the dialog;
			// when true, data["code"] still decides, and 20000 is the only value taken as success.
			if( result )
			{
				WebUtil.SetWaitPanel(false);
				if( (int)data["code"] == 20000 )
				{
					// Session data and the entered ID are saved before the game server is told
					// about the login.
					WeldarenFunc.SaveLoginSession(data);
					WeldarenFunc.SaveCogId(cogid);
					StartCoroutine( SaveWeldarenLogin(WeldarenFunc.GetDeviceId()) );
				}
				else
				{
					// Any other code clears the login state before the matching error dialog
					// opens.
					WeldarenFunc.Logout();
					ErrorDisplayCode((int)data["code"], message);
				}
			}
			else
			{
				WebUtil.SetWaitPanel(false);
				ErrorDisplayMessage(message, isMaintenance);
			}
			}
		);
		DebugTool.Log( "OnButtonLogin-End");
	}

	//3.設定用パネルに移動
	private void MovePanelMigrationIssueWeldaren03()
	{
		// Final step once the key is stored on the Weldaren side; hiding the login screen also
		// covers the already-logged-in case, where it was never shown.
		this.panelIssueWeldaren02.SetActive( false );
		this.panelIssueWeldaren03.SetActive( true );
	}

	private void OpenWeldarenMaintenance()
	{
		// Each Open* method shows its dialog over the current screen and points the back key at
		// that dialog's close handler.
		DebugTool.Log( "OpenWeldarenMaintenance-Start");
		this.panelIssueWeldarenMaintenance.SetActive( true );
		DebugTool.Log( "OpenWeldarenMaintenance-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenMaintenance");
	}
	private void OnButtonWeldarenMaintenance()
	{
		// Maintenance, generic error and session error all end the whole flow: every panel is
		// hidden and control passes to main.mainObj.OnButtonCOGCABack.
		BackButtonController.Remove();
		DebugTool.Log( "OnButtonWeldarenMaintenance-Start");
		this.panelIssueWeldarenMaintenance.SetActive( false );
		this.Hide();
		//PE引き継ぎ終了
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log( "OnButtonWeldarenMaintenance-End");
	}
	private void Open00WeldarenWeldarenerror()
	{
		DebugTool.Log( "Open00WeldarenWeldarenerror-Start");
		this.panelIssue00WeldarenWeldarenerror.SetActive( true );
		DebugTool.Log( "Open00WeldarenWeldarenerror-End");
		BackButtonController.SetTarget(this.gameObject, "OnButton00WeldarenWeldarenerror");
	}
	private void OnButton00WeldarenWeldarenerror()
	{
		BackButtonController.Remove();
		DebugTool.Log( "OnButton00WeldarenWeldarenerror-Start");
		this.panelIssue00WeldarenWeldarenerror.SetActive( false );
		this.Hide();
		//PE引き継ぎ終了
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log( "OnButton00WeldarenWeldarenerror-End");
	}
	private void Open00WeldarenWeldarenSessionError()
	{
		DebugTool.Log( "Open00WeldarenWeldarenSessionError-Start");
		this.panelIssue00WeldarenWeldarenSessionError.SetActive( true );
		DebugTool.Log( "Open00WeldarenWeldarenSessionError-End");
		BackButtonController.SetTarget(this.gameObject, "OnButton00WeldarenWeldarenSessionError");
	}
	private void OnButton00WeldarenWeldarenSessionError()
	{
		BackButtonController.Remove();
		DebugTool.Log( "OnButton00WeldarenWeldarenSessionError-Start");
		this.panelIssue00WeldarenWeldarenSessionError.SetActive( false );
		// Of the dialogs that end the flow, only the session-error close logs out first.
		WeldarenFunc.Logout();
		this.Hide();
		//PE引き継ぎ終了
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log( "OnButton00WeldarenWeldarenSessionError-End");
	}
	private void OpenWeldarenLogonError()
	{
		DebugTool.Log( "OpenWeldarenLogonError-Start");
		this.panelIssueWeldarenLogonError.SetActive( true );
		DebugTool.Log( "OpenWeldarenLogonError-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenLogonErrorClose");
	}
	private void OnButtonWeldarenLogonErrorClose()
	{
		// Unlike the other three dialogs, closing a logon error leaves the login screen up so the
		// user can try again.
		BackButtonController.Remove();
		DebugTool.Log( "OnButtonWeldarenLogonErrorClose-Start");
		this.panelIssueWeldarenLogonError.SetActive( false );
		DebugTool.Log( "OnButtonWeldarenLogonErrorClose-End");
	}
	private void ErrorDisplayCode(int code, string message)
	{
		// Maps a Weldaren result code to a dialog: 41003 opens the session-error dialog, 53001 the
		// logon-error dialog, and any other code, for example 50000, the generic error dialog that
		// ends the flow.
		DebugTool.Log( "WeldarenIssue#ErrorDisplayCode-Start");
		DebugTool.Log( "WeldarenIssue#ErrorDisplayCode-code   =["+code+"]");
		DebugTool.Log( "WeldarenIssue#ErrorDisplayCode-message=["+message+"]");
		WebUtil.SetWaitPanel(false);
		switch( code )
		{
		case 41003:		//SessionErrorが発生しました。
			Open00WeldarenWeldarenSessionError();
			break;
		case 53001:		//ログインに失敗しました。
			OpenWeldarenLogonError();
			break;
		default:
			Open00WeldarenWeldarenerror();
			break;
		}
		DebugTool.Log( "WeldarenIssue#ErrorDisplayCode-End");
	}
	private void ErrorDisplayMessage(string message, bool isMaintenance)
	{
		// Used when the call returned no usable result: isMaintenance true opens the maintenance
		// dialog and false the generic error dialog; both dialogs end the flow when closed.
		DebugTool.Log( "WeldarenIssue#ErrorDisplayMessage-Start");
		DebugTool.Log( "WeldarenIssue#ErrorDisplayMessage-message      =["+message+"]");
		DebugTool.Log( "WeldarenIssue#ErrorDisplayMessage-isMaintenance=["+isMaintenance+"]");
		WebUtil.SetWaitPanel(false);
		if( isMaintenance ) 			//IDメンテエラー
		{
			OpenWeldarenMaintenance();
		}
		else							//Weldarenエラー
		{
			Open00WeldarenWeldarenerror();
		}
		DebugTool.Log( "WeldarenIssue#ErrorDisplayMessage-End");
	}

	private IEnumerator coMigrationWeldarenIssue()
	{
		// Same server request as the plain path, but on success the code is not shown here; it is
		// sent as game_key to the Weldaren setgamekey API, whose callback moves to the done
		// screen.
		WebFunc.MigrationPublishA();
		while (WebUtil.WaitCheck()) { yield return 0; }
		int code = WebUtil.ResponseData(WebUtil.GetMigrationPublishData);

		// エラーなら表示して終わり
		if (code != 0) {
			// Hides every later Weldaren screen so the user is back on the first screen once the
			// error dialog closes.
			this.panelIssueWeldaren03.SetActive(false);
			this.panelIssueWeldaren02.SetActive(false);
			this.panelIssueWeldaren01.SetActive(true);

			// 開始できませんでした。
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) { yield return 0; }
		}
		else {
			migration_code = WebUtil.migration_publish_info.migration_code;

			// The issued code goes to the Weldaren side as the only parameter, game_key.
			Dictionary<string, object>param = new Dictionary<string, object>{{"game_key", migration_code}};
			//COGユーザーコンテンツにゲームコードをセットする
			WeldarenFunc.GetAPIResult("/user/content/setgamekey", param , this.WeldarenUserContentSetGameKey);
		}
	}

	private void WeldarenUserContentSetGameKey(bool result, JsonData data, string message, bool isMaintenance)
	{
		// Callback for setgamekey, shaped like the login callback: 20000 moves to the done screen,
		// other codes go to ErrorDisplayCode, and a failed call goes to ErrorDisplayMessage.
		DebugTool.Log( "WeldarenUserContentSetGameKey-Start");
		if( result )
		{
			DebugTool.Log( "WeldarenUserContentSetGameKey-result=["+result+"]");
			if( (int)data["code"] == 20000 )
			{
				DebugTool.Log( "WeldarenUserContentSetGameKey-Complete!!!");
				MovePanelMigrationIssueWeldaren03();
			}
			else
			{
				ErrorDisplayCode((int)data["code"], message);
			}
		}
		else
		{
			ErrorDisplayMessage(message, isMaintenance);
		}
		// Runs after every branch, including success, where nothing else in this callback lowers
		// the wait panel.
		WebUtil.SetWaitPanel(false);
		DebugTool.Log( "WeldarenUserContentSetGameKey-End");
	}
}
