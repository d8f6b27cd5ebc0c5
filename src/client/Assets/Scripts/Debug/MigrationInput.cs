using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using Sollavo.Lib.UI;

//*リリース戦略・移行
/// <summary>
/// 移行入力画面表示
/// </summary>
public class MigrationInput : MonoBehaviour
{
  private GameObject root = null;

  private GameObject panelInputTop = null;

  private GameObject panelInput01 = null;
  private GameObject panelInput02 = null;
  private GameObject panelInput03 = null;
  private GameObject panelGuide = null;

  private bool errorDialogState = false;

  // Weldaren
  private GameObject panelIssueWeldaren01 = null;
  private GameObject panelIssueWeldaren02 = null;
  private GameObject panelIssueWeldaren03 = null;
  private GameObject panelIssueWeldarenWeldarenHelp = null;
  private GameObject panelIssue00WeldarenWeldarenerror = null;
  private GameObject panelIssue01WeldarenWeldarenerror = null;
  private GameObject panelIssueWeldarenMaintenance = null;
  private GameObject panelIssue00WeldarenWeldarenSessionError = null;
  private GameObject panelIssueWeldarenLogonError = null;
  private GameObject panelIssue00WeldarenWeldarenGameKeyError = null;

  private string migration_code;
  private bool weldarenFlg = false;

  public MigrationInput()
  {
  }

  public void Show()
  {
    if(PlayerPrefsManager.GetString("login_id", string.Empty) == string.Empty)
    {
      panelInputTop.SetActive(true);
      panelInput03.SetActive(false);
    }
    else
    {
      panelInputTop.SetActive(false);
      panelInput03.SetActive(true);
    }
    panelInput01.SetActive(false);
    panelInput02.SetActive(false);
    panelGuide.SetActive(false);

    // Weldaren
    panelIssueWeldaren01.SetActive(false);
    panelIssueWeldaren02.SetActive(false);
    panelIssueWeldaren03.SetActive(false);
    panelIssueWeldarenWeldarenHelp.SetActive(false);
    panelIssue00WeldarenWeldarenerror.SetActive(false);
    panelIssue01WeldarenWeldarenerror.SetActive(false);
    panelIssueWeldarenMaintenance.SetActive(false);
    panelIssue00WeldarenWeldarenSessionError.SetActive(false);
    panelIssueWeldarenLogonError.SetActive(false);
    panelIssue00WeldarenWeldarenGameKeyError.SetActive(false);

    root.SetActive(true);

    BackButtonController.SetTarget(gameObject, "OnButtonTitle");
  }

  // 表示から閉じる
  public void Hide()
  {
    BackButtonController.Remove();

    panelInputTop.SetActive(false);

    panelInput01.SetActive(false);
    panelInput02.SetActive(false);
    panelInput03.SetActive(false);
    panelGuide.SetActive(false);

    // Weldaren
    panelIssueWeldaren01.SetActive(false);
    panelIssueWeldaren02.SetActive(false);
    panelIssueWeldaren03.SetActive(false);
    panelIssueWeldarenWeldarenHelp.SetActive(false);
    panelIssue00WeldarenWeldarenerror.SetActive(false);
    panelIssue01WeldarenWeldarenerror.SetActive(false);
    panelIssueWeldarenMaintenance.SetActive(false);
    panelIssue00WeldarenWeldarenSessionError.SetActive(false);
    panelIssueWeldarenLogonError.SetActive(false);
    panelIssue00WeldarenWeldarenGameKeyError.SetActive(false);

    root.SetActive(false);
  }

  // 初期化
  public void Init()
  {
    root = Util.Find("UI Root (2D)", "Anchor_Migration", true);

    InitInputTop();

    InitInput01();
    InitInput02();
    InitInput03();
    InitGuide();

    //Weldaren追加
    InitIssueWeldaren01();
    InitIssueWeldaren02();
    InitIssueWeldaren03();
    InitIssueWeldarenWeldarenHelp();
    InitIssue00WeldarenWeldarenerror();
    InitIssue01WeldarenWeldarenerror();
    InitIssueWeldarenMaintenance();
    InitIssue00WeldarenWeldarenSessionError();
    InitIssueWeldarenLogonError();
    InitIssue00WeldarenWeldarenGameKeyError();
  }

  private void InitInputTop()
  {
    panelInputTop = Util.Find(root, "Panel(Migration_Input_Top)", true);
    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUTTOP_TITLE"), panelInputTop);

    main.SetLabelText("text_desc", MasterDB.GetMessageMigrationByCode("INPUTTOP_DESC"), panelInputTop);

    GameObject button = Util.Find(panelInputTop, "Button_Weldaren", true);
    main.SetButtonMessage(button, "OnButtonWeldarenInputTop", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTTOP_BUTTON_WELDAREN"), button);

    button = Util.Find(panelInputTop, "Button_Code", true);
    main.SetButtonMessage(button, "OnButtonCode", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTTOP_BUTTON_CODE"), button);

    button = Util.Find(panelInputTop, "Button_Title", true);
    main.SetButtonMessage(button, "OnButtonTitle", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTTOP_BUTTON_TITLE"), button);

    button = Util.Find(panelInputTop, "ButtonWeldarenHelp", true);
    main.SetButtonMessage(button, "OnButtonWeldarenHelp", gameObject);
  }

  private void InitInput01()
  {
    panelInput01 = Util.Find(root, "Panel(Migration_Input01)", true);
    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUT01_TITLE"), panelInput01);

    main.SetLabelText("text_desc", MasterDB.GetMessageMigrationByCode("INPUT01_DESC"), panelInput01);

    GameObject button = Util.Find(panelInput01, "Button_0Back", true);
    main.SetButtonMessage(button, "OnButtonBackToInputTop", gameObject);
    button = Util.Find(panelInput01, "Button_Guide", true);
    main.SetButtonMessage(button, "OnButtonGuide", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUT01_BUTTON_GUIDE"), button);
    button = Util.Find(panelInput01, "Button_Input", true);
    main.SetButtonMessage(button, "OnButtonInput", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUT01_BUTTON_INPUT"), button);
    button = Util.Find(panelInput01, "Button_Title", true);
    main.SetButtonMessage(button, "OnButtonTitle", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUT01_BUTTON_TITLE"), button);
  }

  private void InitInput02()
  {
    panelInput02 = Util.Find(root, "Panel(Migration_Input02)", true);
    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUT02_TITLE"), Util.Find(panelInput02, "Title", true));

    main.SetLabelText("text_desc", MasterDB.GetMessageMigrationByCode("INPUT02_DESC"), panelInput02);

    GameObject button = Util.Find(panelInput02, "Button_0Back", true);
    main.SetButtonMessage(button, "OnButtonBackToInput01", gameObject);
    button = Util.Find(panelInput02, "Button_Title", true);
    main.SetButtonMessage(button, "OnButtonTitle", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUT02_BUTTON_TITLE"), button);
    button = Util.Find(panelInput02, "Button_A", true);
    GameObject ex_button = Util.Find(button, "Background", true);
    main.SetButtonMessage(ex_button, "OnButtonInputExecute", gameObject);
    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUT02_BUTTON_INPUT"), button);
    main.SetLabelText("SerialCode", MasterDB.GetMessageMigrationByCode("INPUT02_TEXT"), panelInput02);
  }

  private void InitInput03()
  {
    panelInput03 = Util.Find(root, "Panel(Migration_Input03)", true);
    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUT03_TITLE"), panelInput03);

    main.SetLabelText("text_desc", MasterDB.GetMessageMigrationByCode("INPUT03_DESC"), panelInput03);

    main.SetLabelText("text_caution", MasterDB.GetMessageMigrationByCode("INPUT03_CAUTION"), panelInput03);

    GameObject button = Util.Find(panelInput03, "Button_Title", true);
    main.SetButtonMessage(button, "OnButtonTitle", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUT03_BUTTON_TITLE"), button);
  }

  private void InitGuide()
  {
    panelGuide = Util.Find(root, "Panel(Migration_Guide)", true);
    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("GUIDE_TITLE"), panelGuide);

    GameObject button = Util.Find(panelGuide, "Button_0Back", true);
    main.SetButtonMessage(button, "OnButtonBackFromGuide", gameObject);

    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("GUIDE"), panelGuide);
  }

  private void OnButtonCode()
  {
    weldarenFlg = false;
    panelInputTop.SetActive(false);
    panelInput01.SetActive(true);
    BackButtonController.SetTarget(gameObject, "OnButtonBackToInputTop");
  }

  private void OnButtonBackToInputTop()
  {
    BackButtonController.Remove();

    panelInput01.SetActive(false);
    panelIssueWeldaren01.SetActive(false);
    panelInputTop.SetActive(true);
  }

  private void OnButtonBackToInput01()
  {
    BackButtonController.Remove();

    panelInput02.SetActive(false);
    panelInput01.SetActive(true);
  }

  private void OnButtonBackFromGuide()
  {
    BackButtonController.Remove();

    panelGuide.SetActive(false);
    if (weldarenFlg)
    {
      panelIssueWeldaren01.SetActive(true);
    }
    else
    {
      panelInput01.SetActive(true);
    }
  }

  private void OnButtonTitle()
  {
    SfsTitle.Title2 titleObj = Util.Find("TitleRoot", "MainObject", true).GetComponent<SfsTitle.Title2>();
    titleObj.EndMigration();
  }

  private void OnButtonGuide()
  {
    panelInput01.SetActive(false);
    panelIssueWeldaren01.SetActive(false);
    panelGuide.SetActive(true);
    BackButtonController.SetTarget(gameObject, "OnButtonBackFromGuide");
  }

  private void OnButtonInput()
  {
    panelInput01.SetActive(false);
    panelInput02.SetActive(true);
    BackButtonController.SetTarget(gameObject, "OnButtonBackToInput01");
  }

  private void OnButtonInputExecute()
  {
    string code;
    GameObject panel = Util.Find(panelInput02, "SerialCode", true);
    code = panel.GetComponent<UILabel>().text;

    Regex reg = new Regex("[ABCDEFGHJKLMNPQRSTUVWXYZ23456789]{10}");
    if (!reg.IsMatch(code))
    {
      StartCoroutine(coSetDialog(root, MasterDB.GetMessageMigrationByCode("INPUT03_DIALOG_ERROR"), MasterDB.GetMessageMigrationByCode("INPUT03_DIALOG_ERROR_BUTTON")));
      return;
    }
    StartCoroutine(coMigrationInput(code));
  }

  private IEnumerator coSetDialog(GameObject parent, string message, string button)
  {
    DialogPanel1 dialog = DialogPanel1.ShowDialogBox(parent);
    dialog.messageText = message;
    dialog.SetButtonText(button);

    while (dialog.selectedButton == DialogPanel1.Button.NONE)
    {
      yield return 0;
    }

    Destroy(dialog.gameObject);
  }

  private void SetErrorDialog(string title, string message, string button)
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1)", true);
    GameObject backbutton = Util.Find(dialog, "Button_Back", true);
    main.SetLabelText("atitle", title, dialog);
    main.SetLabelText("message", message, dialog);
    main.SetLabelText("label", button, backbutton);
    main.SetButtonMessage(backbutton, "OnErrorDialogButton", gameObject);

    dialog.SetActive(true);

    errorDialogState = true;
  }

  private void OnErrorDialogButton()
  {
    GameObject dialog = Util.Find("DialogCamera", "Panel(Menu99Dialog1)", true);
    dialog.SetActive(false);

    errorDialogState = false;
  }

  private IEnumerator coMigrationInput(string migrationCode)
  {
    int platform = 0;
#if UNITY_EDITOR
        platform = 4;
#elif UNITY_ANDROID
    platform = 2;
#elif UNITY_IPHONE
    platform = 3;
#else
		platform = 1;
#endif
    WebFunc.MigrationExecuteA(migrationCode, platform);

    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    int code = WebUtil.ResponseData(WebUtil.GetMigrationExecuteData);

    WebUtil.SetWaitPanel(false);

    if (code != 0)
    {
      MasterDB.ErrorMessage error = MasterDB.GetErrorMessageById(code);
      SetErrorDialog(string.Empty, error.dialog_message, error.button1);
      while (errorDialogState)
      {
        yield return 0;
      }
    }
    else
    {
      yield return StartCoroutine(coSetDialog(root, MasterDB.GetMessageMigrationByCode("INPUT03_DIALOG_SUCCESS"), MasterDB.GetMessageMigrationByCode("INPUT03_DIALOG_SUCCESS_BUTTON")));

      SfsTitle.Title2 titleObj = Util.Find("TitleRoot", "MainObject", true).GetComponent<SfsTitle.Title2>();
      titleObj.EndMigration();
    }
  }

  //===============================

  // weldaren画面初期表示
  private void OnButtonWeldarenInputTop()
  {
    weldarenFlg = true;

    panelInputTop.SetActive(false);
    panelIssueWeldaren01.SetActive(true);

    BackButtonController.SetTarget(gameObject, "OnButtonBackToInputTop");
  }

  // 初期化
  private void InitIssueWeldaren01()
  {
    panelIssueWeldaren01 = Util.Find(root, "Panel(Migration_Issue_Weldaren01)", true);

    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN01_TITLE"), panelIssueWeldaren01);

    main.SetLabelText("text_desc", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN01_DESC"), panelIssueWeldaren01);

    GameObject button = Util.Find(panelIssueWeldaren01, "Button_0Back", true);
    main.SetButtonMessage(button, "OnButtonBackToInputTop", gameObject);

    button = Util.Find(panelIssueWeldaren01, "Button_Guide", true);
    main.SetButtonMessage(button, "OnButtonGuide", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN01_BUTTON_GUIDE"), button);

    button = Util.Find(panelIssueWeldaren01, "Button_Issue", true);
    main.SetButtonMessage(button, "OnButtonIssue", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN01_BUTTON_WELDAREN"), button);

    button = Util.Find(panelIssueWeldaren01, "Button_Title", true);
    main.SetButtonMessage(button, "OnButtonTitle", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN01_BUTTON_TITLE"), button);

    button = Util.Find(panelIssueWeldaren01, "ButtonWeldarenHelp", true);
    main.SetButtonMessage(button, "OnButtonWeldarenHelp", gameObject);
  }

  // 初期化
  private void InitIssueWeldaren02()
  {
    panelIssueWeldaren02 = Util.Find(root, "Panel(Migration_Issue_Weldaren02)", true);

    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN02_TITLE"), panelIssueWeldaren02);

    GameObject button = Util.Find(panelIssueWeldaren02, "Button_0Back", true);
    main.SetButtonMessage(button, "OnButtonBackWeldaren02ToIssueWeldaren01", gameObject);

    button = Util.Find(panelIssueWeldaren02, "ButtonLogin", true);
    main.SetButtonMessage(button, "OnButtonLogin", gameObject);

    button = Util.Find(panelIssueWeldaren02, "ButtonNew", true);
    main.SetButtonMessage(button, "OnButtonNew", gameObject);

    button = Util.Find(panelIssueWeldaren02, "ButtonID", true);
    main.SetButtonMessage(button, "OnButtonID", gameObject);

    button = Util.Find(panelIssueWeldaren02, "ButtonWeldarenHelp", true);
    main.SetButtonMessage(button, "OnButtonWeldarenHelp", gameObject);

    // InputID
    GameObject inputId = Util.Find(panelIssueWeldaren02, "Button_IDPW/InputID", true);
    UIInput uiInputId = Util.GetComponent<UIInput>(inputId, true);
    Util.UIInputSetupCommonChecker(inputId, (input) => {
      var result = Util.RemoveInvalidCharacter(input, uiInputId.label.font, "？");
      result = Util.Replace2ByteCharacter(result);
      return result;
    });
    // InputPass
    GameObject inputPass = Util.Find(panelIssueWeldaren02, "Button_IDPW/InputPass", true);
    Util.UIInputSetupCommonChecker(inputPass, null);
  }

  // 初期化
  private void InitIssueWeldaren03()
  {
    panelIssueWeldaren03 = Util.Find(root, "Panel(Migration_Issue_Weldaren03)", true);

    main.SetLabelText("Label", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN03_TITLE"), panelIssueWeldaren03);

    main.SetLabelText("text_desc", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN03_DESC"), panelIssueWeldaren03);

    GameObject button = Util.Find(panelIssueWeldaren03, "Button_Title", true);
    main.SetButtonMessage(button, "OnButtonTitle", gameObject);
    main.SetLabelText("text", MasterDB.GetMessageMigrationByCode("INPUTWELDAREN03_BUTTON_TITLE"), button);
  }

  // 初期化
  private void InitIssueWeldarenWeldarenHelp()
  {
    panelIssueWeldarenWeldarenHelp = Util.Find(root, "Panel(WeldarenWeldarenHelp)", true);
    GameObject button = Util.Find(panelIssueWeldarenWeldarenHelp, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButtonWeldarenHelpClose", gameObject);
  }

  // 初期化
  private void InitIssue00WeldarenWeldarenerror()
  {
    panelIssue00WeldarenWeldarenerror = Util.Find(root, "Panel(00WeldarenWeldarenerror)", true);
    GameObject button = Util.Find(panelIssue00WeldarenWeldarenerror, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButton00WeldarenWeldarenerror", gameObject);
  }

  // 初期化
  private void InitIssue01WeldarenWeldarenerror()
  {
    panelIssue01WeldarenWeldarenerror = Util.Find(root, "Panel(01WeldarenWeldarenerror)", true);
    GameObject button = Util.Find(panelIssue01WeldarenWeldarenerror, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButton01WeldarenWeldarenerror", gameObject);
  }

  // 初期化
  private void InitIssueWeldarenMaintenance()
  {
    panelIssueWeldarenMaintenance = Util.Find(root, "Panel(WeldarenMaintenance)", true);
    GameObject button = Util.Find(panelIssueWeldarenMaintenance, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButtonWeldarenMaintenance", gameObject);
  }

  // 初期化
  private void InitIssue00WeldarenWeldarenSessionError()
  {
    panelIssue00WeldarenWeldarenSessionError = Util.Find(root, "Panel(00WeldarenWeldarenSessionError)", true);
    GameObject button = Util.Find(panelIssue00WeldarenWeldarenSessionError, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButton00WeldarenWeldarenSessionError", gameObject);
  }

  // 初期化
  private void InitIssueWeldarenLogonError()
  {
    panelIssueWeldarenLogonError = Util.Find(root, "Panel(WeldarenLogonError)", true);
    GameObject button = Util.Find(panelIssueWeldarenLogonError, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButtonWeldarenLogonErrorClose", gameObject);
  }

  // 初期化
  private void InitIssue00WeldarenWeldarenGameKeyError()
  {
    panelIssue00WeldarenWeldarenGameKeyError = Util.Find(root, "Panel(00WeldarenCaplinGameKeyError)", true);
    GameObject button = Util.Find(panelIssue00WeldarenWeldarenGameKeyError, "Button_Yes", true);
    main.SetButtonMessage(button, "OnButton00WeldarenWeldarenGameKeyError", gameObject);
  }

  //=====================================================

  private void OnButtonIssue()
  {
    panelIssueWeldaren01.SetActive(false);
    panelIssueWeldaren02.SetActive(true);
    BackButtonController.SetTarget(gameObject, "OnButtonBackWeldaren02ToIssueWeldaren01");
  }

  private void OnButtonNew()
  {
    DebugTool.Log("OnButtonNew-Start");

    string url =
      "http://www.portal.example/pc/r/?id=351";

    Application.OpenURL(url);

    DebugTool.Log("OnButtonNew-End");
  }

  private void OnButtonID()
  {
    DebugTool.Log("OnButtonID-Start");

    string url =
      "http://www.portal.example/pc/r/?id=352";

    Application.OpenURL(url);

    DebugTool.Log("OnButtonID-End");
  }

  private void OnButtonBackWeldaren02ToIssueWeldaren01()
  {
    BackButtonController.Remove();

    panelIssueWeldaren02.SetActive(false);
    panelIssueWeldaren01.SetActive(true);
  }

  private void OnButtonWeldarenHelp()
  {
    DebugTool.Log("OnButtonWeldarenHelp-Start");

    panelIssueWeldarenWeldarenHelp.SetActive(true);

    DebugTool.Log("OnButtonWeldarenHelp-End");

    BackButtonController.SetTarget(gameObject, "OnButtonWeldarenHelpClose");
  }

  private void OnButtonWeldarenHelpClose()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButtonWeldarenHelpClose-Start");

    panelIssueWeldarenWeldarenHelp.SetActive(false);

    DebugTool.Log("OnButtonWeldarenHelpClose-End");
  }

  private void OnButtonLogin()
  {
    DebugTool.Log("OnButtonLogin-Start");

    // フォーム値取得
    GameObject obj = Util.Find(panelIssueWeldaren02, "InputID", true);
    UIInput ipt1 = obj.GetComponent<UIInput>();
    string cogid = ipt1.text.Trim();

    obj = Util.Find(panelIssueWeldaren02, "InputPass", true);
    UIInput ipt2 = obj.GetComponent<UIInput>();
    string cogpass = ipt2.text.Trim();

    DebugTool.Log("OnButtonWeldarenLogin-cogid=[" + cogid + "]");
    DebugTool.Log("OnButtonWeldarenLogin-cogpass=[****]");

    // 入力チェック
    if (cogid.Length == 0 || cogpass.Length == 0)
    {
      return;
    }

    WebUtil.SetWaitPanel(true);

    // Weldaren認証
    WeldarenFunc.Reverseauth(cogid, cogpass, WeldarenFunc.GetDeviceId(),
        (result, data, message, isMaintenance) =>
        {
          if (result)
          {
            WebUtil.SetWaitPanel(false);
            // WELDAREN認証APIの返却値確認
            if ((int)data["code"] == 20000)
            {
              // 次画面に遷移
              migration_code = WeldarenFunc.GetGameKey();
              StartCoroutine(coMigrationInputWeldaren(migration_code));
            }
            else
            {
              // 認証エラー画面に遷移
              ErrorDisplayCode((int)data["code"], message);
            }
          }
          else
          {
            WebUtil.SetWaitPanel(false);
            // WELDAREN認証・サポートウェブAPIが失敗した場合
            if (isMaintenance)
            {
              ErrorDisplayMessage(message, isMaintenance);
            }
            else
            {
              Open00WeldarenWeldarenGameKeyError();
            }
          }
        });

    DebugTool.Log("OnButtonLogin-End");
  }

  private void MovePanelMigrationIssueWeldaren03()
  {
    panelIssueWeldaren02.SetActive(false);
    panelIssueWeldaren03.SetActive(true);
  }

  private void OpenWeldarenMaintenance()
  {
    DebugTool.Log("OpenWeldarenMaintenance-Start");

    panelIssueWeldarenMaintenance.SetActive(true);

    DebugTool.Log("OpenWeldarenMaintenance-End");

    BackButtonController.SetTarget(gameObject, "OnButtonWeldarenMaintenance");
  }

  private void OnButtonWeldarenMaintenance()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButtonWeldarenMaintenance-Start");

    panelIssueWeldarenMaintenance.SetActive(false);

    Hide();
    OnButtonTitle();

    DebugTool.Log("OnButtonWeldarenMaintenance-End");
  }

  private void Open00WeldarenWeldarenerror()
  {
    DebugTool.Log("Open00WeldarenWeldarenerror-Start");

    panelIssue00WeldarenWeldarenerror.SetActive(true);

    DebugTool.Log("Open00WeldarenWeldarenerror-End");

    BackButtonController.SetTarget(gameObject, "OnButton00WeldarenWeldarenerror");
  }

  private void OnButton00WeldarenWeldarenerror()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButton00WeldarenWeldarenerror-Start");

    panelIssue00WeldarenWeldarenerror.SetActive(false);

    Hide();
    OnButtonTitle();

    DebugTool.Log("OnButton00WeldarenWeldarenerror-End");
  }

  private void Open01WeldarenWeldarenerror()
  {
    DebugTool.Log("Open01WeldarenWeldarenerror-Start");

    panelIssue01WeldarenWeldarenerror.SetActive(true);

    DebugTool.Log("Open01WeldarenWeldarenerror-End");

    BackButtonController.SetTarget(gameObject, "OnButton01WeldarenWeldarenerror");
  }

  private void OnButton01WeldarenWeldarenerror()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButton01WeldarenWeldarenerror-Start");

    panelIssue01WeldarenWeldarenerror.SetActive(false);

    Hide();
    OnButtonTitle();

    DebugTool.Log("OnButton01WeldarenWeldarenerror-End");
  }

  private void Open00WeldarenWeldarenSessionError()
  {
    DebugTool.Log("Open00WeldarenWeldarenSessionError-Start");

    panelIssue00WeldarenWeldarenSessionError.SetActive(true);

    DebugTool.Log("Open00WeldarenWeldarenSessionError-End");

    BackButtonController.SetTarget(gameObject, "OnButton00WeldarenWeldarenSessionError");
  }

  private void OnButton00WeldarenWeldarenSessionError()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButton00WeldarenWeldarenSessionError-Start");

    panelIssue00WeldarenWeldarenSessionError.SetActive(false);

    WeldarenFunc.Logout();

    Hide();
    OnButtonTitle();

    DebugTool.Log("OnButton00WeldarenWeldarenSessionError-End");
  }

  private void OpenWeldarenLogonError()
  {
    DebugTool.Log("OpenWeldarenLogonError-Start");

    panelIssueWeldarenLogonError.SetActive(true);

    DebugTool.Log("OpenWeldarenLogonError-End");
    BackButtonController.SetTarget(gameObject, "OnButtonWeldarenLogonErrorClose");
  }

  private void OnButtonWeldarenLogonErrorClose()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButtonWeldarenLogonErrorClose-Start");

    panelIssueWeldarenLogonError.SetActive(false);

    DebugTool.Log("OnButtonWeldarenLogonErrorClose-End");
  }

  private void Open00WeldarenWeldarenGameKeyError()
  {
    DebugTool.Log("Open00WeldarenWeldarenGameKeyError-Start");

    panelIssue00WeldarenWeldarenGameKeyError.SetActive(true);

    DebugTool.Log("Open00WeldarenWeldarenGameKeyError-End");
    BackButtonController.SetTarget(gameObject, "OnButton00WeldarenWeldarenGameKeyError");
  }

  private void OnButton00WeldarenWeldarenGameKeyError()
  {
    BackButtonController.Remove();

    DebugTool.Log("OnButton00WeldarenWeldarenGameKeyError-Start");

    this.panelIssue00WeldarenWeldarenGameKeyError.SetActive(false);
    WeldarenFunc.Logout();

    Hide();
    OnButtonTitle();

    DebugTool.Log("OnButton00WeldarenWeldarenGameKeyError-End");
  }
  //==========================================


  private void ErrorDisplayCode(int code, string message)
  {
    DebugTool.Log("WeldarenIssue#ErrorDisplayCode-Start");
    DebugTool.Log("WeldarenIssue#ErrorDisplayCode-code   =[" + code + "]");
    DebugTool.Log("WeldarenIssue#ErrorDisplayCode-message=[" + message + "]");

    WebUtil.SetWaitPanel(false);

    switch (code)
    {
      case 41003:
        Open00WeldarenWeldarenSessionError();
        break;
      case 41008:
        Open01WeldarenWeldarenerror();
        break;
      case 53001:
        OpenWeldarenLogonError();
        break;
      default:
        Open00WeldarenWeldarenerror();
        break;
    }

    DebugTool.Log("WeldarenIssue#ErrorDisplayCode-End");
  }

  private void ErrorDisplayMessage(string message,
                                   bool isMaintenance)
  {
    DebugTool.Log("WeldarenIssue#ErrorDisplayMessage-Start");
    DebugTool.Log("WeldarenIssue#ErrorDisplayMessage-message      =[" + message + "]");
    DebugTool.Log("WeldarenIssue#ErrorDisplayMessage-isMaintenance=[" + isMaintenance + "]");

    WebUtil.SetWaitPanel(false);

    if (isMaintenance)
    {
      OpenWeldarenMaintenance();
    }
    else
    {
      Open00WeldarenWeldarenerror();
    }

    DebugTool.Log("WeldarenIssue#ErrorDisplayMessage-End");
  }

  private IEnumerator coMigrationInputWeldaren(string migrationCode)
  {
    int platform = 0;

#if UNITY_EDITOR
    platform = 4;
#elif UNITY_ANDROID
    platform = 2;
#elif UNITY_IPHONE
    platform = 3;
#else
		platform = 1;
#endif

    WebFunc.MigrationExecuteA(migrationCode, platform);
    while (WebUtil.WaitCheck(true))
    {
      yield return 0;
    }
    Int32 code = WebUtil.ResponseData(WebUtil.GetMigrationExecuteData);

    WebUtil.SetWaitPanel(false);

    if (code != 0)
    {
      MasterDB.ErrorMessage error = MasterDB.GetErrorMessageById(code);
      SetErrorDialog(string.Empty, error.dialog_message, error.button1);
      while (errorDialogState)
      {
        yield return 0;
      }
    }
    else
    {
      panelIssueWeldaren02.SetActive(false);
      panelIssueWeldaren03.SetActive(true);
    }
  }
}
