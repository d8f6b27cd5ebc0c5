/*
 * Builds and drives a hub of settings, help, code entry, account-link and developer panels on top
 * of the main menu. InitMenu locates every panel under a temporary root, moves each one under the
 * menu anchor, hides all but the hub, binds buttons, and then destroys the root. Buttons are wired
 * by method name through main.SetButtonMessage, so each handler below is reached by its string
 * name rather than by a direct call. Network actions run as coroutines that send a request, poll
 * WebUtil.WaitCheck every frame, read a numeric result code, and then show a dialog. The panel
 * fields are the shared state: OtherMenuPanelActive, ViewTop and EndMenu all use the same set.
 */
using LitJson;
using Sollavo.Lib.Web.Api.Weldaren;
using Sollavo.Lib.Web.Api.User;
using BraleTor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// The MonoBehaviour that owns the hub panel and every sub-panel opened from it. Buttons address it
/// through its own gameObject, so the handler names here must match the strings passed to
/// main.SetButtonMessage and BackButtonController.SetTarget.
/// </summary>
public class OtherMenu : MonoBehaviour
{
    /// <summary>
    /// References filled once in InitMenu. They stay valid only until EndMenu destroys the objects.
    /// Any handler that runs before InitMenu has run will find them null.
    /// </summary>
    private GameObject objectBackAll;
    private GameObject objectBackMenu60Other;
    private GameObject objectBackOther;
    private GameObject objectPanelMenu60Other;
    private GameObject objectPanelMenu61OtherWebtoPopUp;
    private GameObject objectPanelOther00Information;
    private GameObject objectPanelOther40Option;
    private GameObject objectPanelOther50help;
    private GameObject objectPanelOther51help;
    private GameObject objectPanelOther52helpPopUp;
    private GameObject objectPanelOther70copyright;
    private GameObject objectPanelOther80credit;
    private GameObject objectPanelOther90InvitationCode;
    private GameObject objectPanelOther91SerialCode;
    private GameObject objectPanelOther92Dialog_Success;
    private GameObject objectPanelOther93Dialog_NG;
    /// <summary>
    /// InitMenu deactivates this group of account-link and error panels at once, and ViewTop resets
    /// them in the same way. Only some of them are opened directly by handlers in this class.
    /// </summary>
    private GameObject objectPanelMigrationIssueTop;
    private GameObject objectPanelMigrationIssueWeldaren01;
    private GameObject objectPanelMigrationIssueWeldaren02;
    private GameObject objectPanelMigrationIssueWeldaren03;
    private GameObject objectWeldarenWeldarenHelp;
    private GameObject objectWeldarenWeldarenCP;
    private GameObject objectWeldarenWeldarenCPPopup;
    private GameObject object00WeldarenWeldarenerror;
    private GameObject objectWeldarenMaintenance;
    private GameObject object00WeldarenWeldarenSessionError;
    private GameObject objectWeldarenLogonError;
    private GameObject objectPanelMigrationIssue01;
    private GameObject objectPanelMigrationIssue02;
    private GameObject objectPanelMigrationGuide;
    /// <summary>
    /// The working copy of audio settings while the option panel is open. The sliders and the
    /// on/off buttons edit it, and it is written back through OptionParameter.SetPrefsParameter.
    /// </summary>
    private OptionParameter.Prefs _OptionPrefsParam;
    private string[] effect_string = new string[]
    {
        "シリーズ",
        "覚醒進化",
        "特訓強化",
        "コンボ強化",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty
    };
    private static Dictionary<string, int> ano;
    private enum CardGetParam
    {
        card_id,
        card_lv,
        card_num,
        rank,
        clone,
        card_type,
        max
    }
    private enum CardIDParam
    {
        mode,
        series,
        character,
        picture,
        rarity,
        cardname,
        type,
        max
    }
    public OtherMenu()
    {
    }
    private void Awake()
    {
    }
    private void Start()
    {
    }
    private void Update()
    {
    }
    /// <summary>
    /// The order matters here. Each panel must be moved under the menu anchor before otherRoot is
    /// destroyed, because destroying a GameObject also destroys its children. Reparenting is the
    /// only thing that keeps the panels alive after the Destroy call near the end of this method.
    /// </summary>
    private void InitMenu()
    {
        // The menu anchor becomes the new parent of every panel, so the panels render inside the
        // main menu hierarchy.
        GameObject menuAnchor = main.Find("Anchor(Menu)", "UI Root (2D)");
        // The temporary container that holds all panels as loaded. It is destroyed once they have
        // been moved out.
        GameObject otherRoot = Util.FindActive("UI Root (Ohter)", true);
        this.objectBackAll = Util.Find(otherRoot, "Back(all)", true);
        this.objectBackMenu60Other = Util.Find(otherRoot, "Back(Menu60Other)", true);
        this.objectBackOther = Util.Find(otherRoot, "Back(Other)", true);
        this.objectPanelMenu60Other = Util.Find(otherRoot, "Panel(Menu60Other)", true);
        this.objectPanelMenu61OtherWebtoPopUp = Util.Find(otherRoot, "Panel(Menu61OtherWebtoPopUp)", true);
        this.objectPanelOther00Information = Util.Find(otherRoot, "Panel(Other00Information)", true);
        this.objectPanelOther40Option = Util.Find(otherRoot, "Panel(Other40Option)", true);
        this.objectPanelOther50help = Util.Find(otherRoot, "Panel(Other50help)", true);
        this.objectPanelOther51help = Util.Find(otherRoot, "Panel(Other51help)", true);
        this.objectPanelOther52helpPopUp = Util.Find(otherRoot, "Panel(Other52helpPopUp)", true);
        this.objectPanelOther70copyright = Util.Find(otherRoot, "Panel(Other70copyright)", true);
        this.objectPanelOther80credit = Util.Find(otherRoot, "Panel(Other80credit)", true);
        this.objectPanelOther90InvitationCode = Util.Find(otherRoot, "Panel(Other90InvitationCode)", true);
        this.objectPanelOther91SerialCode = Util.Find(otherRoot, "Panel(Other91SerialCode)", true);
        this.objectPanelOther92Dialog_Success = Util.Find(otherRoot, "Panel(Other92Dialog_Success)", true);
        this.objectPanelOther93Dialog_NG = Util.Find(otherRoot, "Panel(Other93Dialog_NG)", true);
        this.objectPanelMigrationIssueTop = Util.Find(otherRoot, "Panel(Migration_Issue_Top)", true);
        // Each of these account-link and migration panels is reparented and hidden right away.
        // Only the hub panel and its backdrop start visible.
        this.objectPanelMigrationIssueTop.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationIssueTop.SetActive(false);
        this.objectPanelMigrationIssueWeldaren01 = Util.Find(otherRoot, "Panel(Migration_Issue_Weldaren01)", true);
        this.objectPanelMigrationIssueWeldaren01.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationIssueWeldaren01.SetActive(false);
        this.objectPanelMigrationIssueWeldaren02 = Util.Find(otherRoot, "Panel(Migration_Issue_Weldaren02)", true);
        this.objectPanelMigrationIssueWeldaren02.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationIssueWeldaren02.SetActive(false);
        this.objectPanelMigrationIssueWeldaren03 = Util.Find(otherRoot, "Panel(Migration_Issue_Weldaren03)", true);
        this.objectPanelMigrationIssueWeldaren03.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationIssueWeldaren03.SetActive(false);
        this.objectWeldarenWeldarenHelp = Util.Find(otherRoot, "Panel(WeldarenWeldarenHelp)", true);
        this.objectWeldarenWeldarenHelp.transform.parent = menuAnchor.transform;
        this.objectWeldarenWeldarenHelp.SetActive(false);
        this.objectWeldarenWeldarenCP = Util.Find(otherRoot, "Panel(WeldarenCP)", true);
        this.objectWeldarenWeldarenCP.transform.parent = menuAnchor.transform;
        this.objectWeldarenWeldarenCP.SetActive(false);
        this.objectWeldarenWeldarenCPPopup = Util.Find(otherRoot, "Panel(WeldarenCPPopup)", true);
        this.objectWeldarenWeldarenCPPopup.transform.parent = menuAnchor.transform;
        this.objectWeldarenWeldarenCPPopup.SetActive(false);
        this.object00WeldarenWeldarenerror = Util.Find(otherRoot, "Panel(00WeldarenWeldarenerror)", true);
        this.object00WeldarenWeldarenerror.transform.parent = menuAnchor.transform;
        this.object00WeldarenWeldarenerror.SetActive(false);
        this.objectWeldarenMaintenance = Util.Find(otherRoot, "Panel(WeldarenMaintenance)", true);
        this.objectWeldarenMaintenance.transform.parent = menuAnchor.transform;
        this.objectWeldarenMaintenance.SetActive(false);
        this.object00WeldarenWeldarenSessionError = Util.Find(otherRoot, "Panel(00WeldarenWeldarenSessionError)", true);
        this.object00WeldarenWeldarenSessionError.transform.parent = menuAnchor.transform;
        this.object00WeldarenWeldarenSessionError.SetActive(false);
        this.objectWeldarenLogonError = Util.Find(otherRoot, "Panel(WeldarenLogonError)", true);
        this.objectWeldarenLogonError.transform.parent = menuAnchor.transform;
        this.objectWeldarenLogonError.SetActive(false);
        this.objectPanelMigrationIssue01 = Util.Find(otherRoot, "Panel(Migration_Issue01)", true);
        this.objectPanelMigrationIssue01.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationIssue01.SetActive(false);
        this.objectPanelMigrationIssue02 = Util.Find(otherRoot, "Panel(Migration_Issue02)", true);
        this.objectPanelMigrationIssue02.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationIssue02.SetActive(false);
        this.objectPanelMigrationGuide = Util.Find(otherRoot, "Panel(Migration_Guide)", true);
        this.objectPanelMigrationGuide.transform.parent = menuAnchor.transform;
        this.objectPanelMigrationGuide.SetActive(false);
        // The remaining panels are reparented here. Their visibility is then set in the block that
        // follows.
        this.objectBackAll.transform.parent = menuAnchor.transform;
        this.objectBackMenu60Other.transform.parent = menuAnchor.transform;
        this.objectBackOther.transform.parent = menuAnchor.transform;
        this.objectPanelMenu60Other.transform.parent = menuAnchor.transform;
        this.objectPanelMenu61OtherWebtoPopUp.transform.parent = menuAnchor.transform;
        this.objectPanelOther00Information.transform.parent = menuAnchor.transform;
        this.objectPanelOther40Option.transform.parent = menuAnchor.transform;
        this.objectPanelOther50help.transform.parent = menuAnchor.transform;
        this.objectPanelOther51help.transform.parent = menuAnchor.transform;
        this.objectPanelOther52helpPopUp.transform.parent = menuAnchor.transform;
        this.objectPanelOther70copyright.transform.parent = menuAnchor.transform;
        this.objectPanelOther80credit.transform.parent = menuAnchor.transform;
        this.objectPanelOther90InvitationCode.transform.parent = menuAnchor.transform;
        this.objectPanelOther91SerialCode.transform.parent = menuAnchor.transform;
        this.objectPanelOther92Dialog_Success.transform.parent = menuAnchor.transform;
        this.objectPanelOther93Dialog_NG.transform.parent = menuAnchor.transform;
        // These lines set the initial visible state: only Back(Menu60Other) and Panel(Menu60Other)
        // are active. ViewTop restores this same state later.
        this.objectBackAll.SetActive(false);
        this.objectBackMenu60Other.SetActive(true);
        this.objectBackOther.SetActive(false);
        this.objectPanelMenu60Other.SetActive(true);
        this.objectPanelMenu61OtherWebtoPopUp.SetActive(false);
        this.objectPanelOther00Information.SetActive(false);
        this.objectPanelOther40Option.SetActive(false);
        this.objectPanelOther50help.SetActive(false);
        this.objectPanelOther51help.SetActive(false);
        this.objectPanelOther52helpPopUp.SetActive(false);
        this.objectPanelOther70copyright.SetActive(false);
        this.objectPanelOther80credit.SetActive(false);
        this.objectPanelOther90InvitationCode.SetActive(false);
        this.objectPanelOther91SerialCode.SetActive(false);
        this.objectPanelOther92Dialog_Success.SetActive(false);
        this.objectPanelOther93Dialog_NG.SetActive(false);
        // Runs while the panels are already under the anchor, so the lookups in InitOtherMenu
        // still find them after otherRoot is gone.
        this.InitOtherMenu();
        // Destroy takes effect at the end of the frame. By then the root holds none of the panels
        // still in use.
        UnityEngine.Object.Destroy(otherRoot);
        main.objectPanelBack00Main.SetActive(false);
        main.objectPanelMenu01Menu.SetActive(false);
        // The hardware back key, while the hub is shown, goes to the main object's
        // OnButtonOtherBack rather than to this component.
        BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonOtherBack");
    }
    /// <summary>
    /// Wires each hub button to a handler on this gameObject and fills labels from MasterMessage.
    /// It also prefills the titles of the option, help, invitation and serial panels. Items turned
    /// off by DisableData are hidden, and developer rows are removed outside debug builds. UITable
    /// is repositioned last so the remaining rows close up.
    /// </summary>
    private void InitOtherMenu()
    {
        // The back button is the only one bound with a null target. Every other button in this
        // method is bound to base.gameObject.
        GameObject item = Util.Find(this.objectPanelMenu60Other, "Button00_Back", true);
        main.SetButtonMessage(item, "OnButtonOtherBack", null);
        main.SetLabelText("Label_MENU", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_1"), this.objectPanelMenu60Other);
        main.SetLabelText("Label_MENU2", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_2"), this.objectPanelMenu60Other);
        GameObject table = Util.Find(this.objectPanelMenu60Other, "UITable", true);
        item = Util.Find(table, "Button01", true);
        // The first argument to SetButtonMessage is the button, the second is the method name
        // looked up on the target object. Renaming a handler here without renaming the method
        // breaks the button silently.
        main.SetButtonMessage(item, "OnButtonShop", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_1"), item);
        item = Util.Find(table, "Button02", true);
        main.SetButtonMessage(item, "OnButtonFriend", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_2"), item);
        item = Util.Find(table, "Button02_5", true);
        main.SetButtonMessage(item, "OnButtonWeldaren", base.gameObject);
        main.SetLabelText("LabelLogin", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_3_ON"), item);
        main.SetLabelText("LabelLogoff", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_3_OFF"), item);
        // The login and logoff labels are both prefilled, and then exactly one of them is shown.
        // The choice is made once, at init, from WeldarenFunc.IsLogin. A later login or logout
        // does not flip them until the menu is built again.
        GameObject labelLogin = Util.Find(table, "LabelLogin", true);
        GameObject labelLogoff = Util.Find(table, "LabelLogoff", true);
        if (WeldarenFunc.IsLogin())
        {
            labelLogin.SetActive(true);
            labelLogoff.SetActive(false);
        }
        else
        {
            labelLogin.SetActive(false);
            labelLogoff.SetActive(true);
        }
        item = Util.Find(table, "Button03", true);
        main.SetButtonMessage(item, "OnButtonOption", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_4"), item);
        main.SetLabelText("aScreenTitle", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_SETTING_1"), this.objectPanelOther40Option);
        main.SetLabelText("aScreenTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_SETTING_2"), this.objectPanelOther40Option);
        main.SetLabelText("Item1/SliderBGM/UILabel", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SETTING_BGM"), this.objectPanelOther40Option);
        main.SetLabelText("Item2/SliderBGM/UILabel", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SETTING_SE"), this.objectPanelOther40Option);
        main.SetLabelText("Item3/SliderBGM/UILabel", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SETTING_VOICE"), this.objectPanelOther40Option);
        main.SetLabelText("Button_Default/Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SETTING_DEFAULT"), this.objectPanelOther40Option);
        // item first points at the grid row, so that the else branch can hide the whole row.
        // Inside the if branch it is reassigned to the button within that row.
        item = Util.Find(table, "GridItem04", true);
        // When the invitation feature is enabled, both the hub button and the invitation panel's
        // labels are set up. When it is disabled, the row is hidden and the panel keeps whatever
        // text the prefab has.
        if (DisableData.GetEnabled(DisableData.DisableID.InvitationCode))
        {
            item = Util.Find(table, "Button04", true);
            main.SetButtonMessage(item, "OnButtonInvitationCode", base.gameObject);
            main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_5"), item);
            main.SetLabelText("aLabel_MenuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_INVITE_1"), this.objectPanelOther90InvitationCode);
            main.SetLabelText("aLabel_MenuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_INVITE_2"), this.objectPanelOther90InvitationCode);
            main.SetLabelText("offset_message/atitle", MasterMessage.GetMessage(MasterMessage.Situation.Other, "INVITE_MY_CODE"), this.objectPanelOther90InvitationCode);
            main.SetLabelText("offset_message/message", MasterMessage.GetMessage(MasterMessage.Situation.Other, "INVITE_FRIEND_CODE"), this.objectPanelOther90InvitationCode);
            main.SetLabelText("Input/FriendCode", MasterMessage.GetMessage(MasterMessage.Situation.Other, "INVITE_CODE_TOUCH"), this.objectPanelOther90InvitationCode);
            main.SetLabelText("Button_A/Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "CODE_INPUT"), this.objectPanelOther90InvitationCode);
            main.SetLabelText("Caution/text", MasterMessage.GetMessage(MasterMessage.Situation.Other, "INVITE_CAUTION"), this.objectPanelOther90InvitationCode);
        }
        else
        {
            // Hides the whole row rather than only the button, so the table leaves no gap after
            // Reposition.
            item.SetActive(false);
        }
        item = Util.Find(table, "GridItem05", true);
        if (DisableData.GetEnabled(DisableData.DisableID.SerialCode))
        {
            item = Util.Find(table, "Button05", true);
            main.SetButtonMessage(item, "OnButtonSerialCode", base.gameObject);
            main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_6"), item);
            main.SetLabelText("aLabel_MenuTitle", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_SERIAL_1"), this.objectPanelOther91SerialCode);
            main.SetLabelText("aLabel_MenuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_SERIAL_2"), this.objectPanelOther91SerialCode);
            main.SetLabelText("offset_message/message", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SERIAL_CODE"), this.objectPanelOther91SerialCode);
            main.SetLabelText("Input/SerialCode", MasterMessage.GetMessage(MasterMessage.Situation.Other, "SERIAL_CODE_TOUCH"), this.objectPanelOther91SerialCode);
            main.SetLabelText("Button_A/Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "CODE_INPUT"), this.objectPanelOther91SerialCode);
        }
        else
        {
            item.SetActive(false);
        }
        item = Util.Find(table, "Button06", true);
        main.SetButtonMessage(item, "OnButtonWebto", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_7"), item);
        item = Util.Find(table, "Button07", true);
        main.SetButtonMessage(item, "OnButtonHelp", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_8"), item);
        main.SetLabelText("aScreenTitle", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_HELP_1"), this.objectPanelOther50help);
        main.SetLabelText("aScreenTitle2", MasterMessage.GetMessage(MasterMessage.Situation.Other, "TITLE_HELP_2"), this.objectPanelOther50help);
        item = Util.Find(table, "Button08", true);
        main.SetButtonMessage(item, "OnButtonMigration", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_9"), item);
        item = Util.Find(table, "Button09", true);
        main.SetButtonMessage(item, "OnButtonSupport", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_10"), item);
        item = Util.Find(table, "Button10", true);
        main.SetButtonMessage(item, "OnButtonCopyright", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_11"), item);
        item = Util.Find(table, "Button11", true);
        main.SetButtonMessage(item, "OnButtonAgreement", base.gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Other, "BUTTON_12"), item);
        // The invitation panel shows the player's own user id as their code.
        // coOnButtonInvitationCodeDecide relies on the same id to reject a code equal to the
        // player's own.
        main.SetLabelText("MyCode", UserData.userData.info.user_id.ToString(), this.objectPanelOther90InvitationCode);
        // In non-debug builds the eight developer rows A000 to A007 are removed from the table. In
        // debug builds they stay, and their buttons reach the OnButtonA00x handlers.
        if (!GameSetting.isDebug)
        {
            // Each row is deactivated before Destroy. Destroy is deferred to the end of the frame,
            // so without this the rows would still be active when Reposition runs below in the
            // same frame.
            item = Util.Find(table, "GridItemA000", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA001", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA002", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA003", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA004", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA005", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA006", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
            item = Util.Find(table, "GridItemA007", true);
            item.SetActive(false);
            UnityEngine.Object.Destroy(item);
        }
        // Recomputes the layout after rows were hidden or destroyed above. Without it the table
        // would keep gaps where those rows were.
        UITable uiTable = table.GetComponent<UITable>();
        uiTable.Reposition();
    }
    /// <summary>
    /// Shows or hides the main common panel, the main menu panel, the hub backdrop and the hub
    /// panel together, all following flag.
    /// </summary>
    public void OtherMenuBackActive(bool flag)
    {
        main.objectPanelMenu00Common.SetActive(flag);
        main.objectPanelMenu00Menu.SetActive(flag);
        this.objectBackMenu60Other.SetActive(flag);
        this.objectPanelMenu60Other.SetActive(flag);
    }
    /// <summary>
    /// Unlike OtherMenuBackActive, only the hub panel follows flag here. The main panels and the
    /// backdrop are always forced on. Sub-panels call this with false so they appear over the
    /// backdrop with the hub list hidden.
    /// </summary>
    public void OtherMenuPanelActive(bool flag)
    {
        main.objectPanelMenu00Common.SetActive(true);
        main.objectPanelMenu00Menu.SetActive(true);
        this.objectBackMenu60Other.SetActive(true);
        this.objectPanelMenu60Other.SetActive(flag);
    }
    /// <summary>
    /// These three handlers forward to the main object, which performs the screen change. The obj
    /// argument is ignored.
    /// </summary>
    private void OnButtonFriend(GameObject obj)
    {
        main.mainObj.OnButtonFriend();
    }
    private void OnButtonShop(GameObject obj)
    {
        main.mainObj.OnButtonSaikyo();
    }
    /// <summary>
    /// Forwards the account-link button to main.mainObj.OnButtonCOGCA. The panels that this class
    /// opens for that flow are handled further below.
    /// </summary>
    private void OnButtonWeldaren(GameObject obj)
    {
        main.mainObj.OnButtonCOGCA();
    }
    /// <summary>
    /// Opens a fixed external page in the system browser, leaving the menu state unchanged.
    /// </summary>
    private void OnButtonWebto(GameObject obj)
    {
        string url = "http://www.game-site.example/";
        Application.OpenURL(url);
    }
    private void OnButtonWebtoEnd(GameObject obj)
    {
        this.objectPanelMenu61OtherWebtoPopUp.SetActive(false);
    }
    private void OnButtonAgreement(GameObject obj)
    {
        string url = "http://www.game-site.example/rule.html";
        Application.OpenURL(url);
    }
    /// <summary>
    /// Looks up the main object by name and loads the card viewer scene through it. This fails if
    /// no object named MainObject exists.
    /// </summary>
    private void OnButtonCardLibrary(GameObject obj)
    {
        GameObject mainObject = GameObject.Find("MainObject");
        main mainComponent = mainObject.GetComponent<main>();
        mainComponent.LoadScene("cardViewer", "CardViewerObject");
    }
    /// <summary>
    /// Opens the option panel over the hub and binds its buttons. It then loads the saved audio
    /// settings into _OptionPrefsParam and sets each slider from them. Button_0Back and Button_Back
    /// both end in OnButtonOptionEnd, which is also the back-key target.
    /// </summary>
    private void OnButtonOption(GameObject obj)
    {
        this.OtherMenuPanelActive(false);
        this.objectPanelOther40Option.SetActive(true);
        GameObject button = Util.Find(this.objectPanelOther40Option, "Button_0Back", true);
        main.SetButtonMessage(button, "OnButtonOptionEnd", base.gameObject);
        button = Util.Find(this.objectPanelOther40Option, "Button_Yes", true);
        main.SetButtonMessage(button, "OnButtonOptionYes", base.gameObject);
        button = Util.Find(this.objectPanelOther40Option, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonOptionEnd", base.gameObject);
        button = Util.Find(this.objectPanelOther40Option, "Button_Default", true);
        main.SetButtonMessage(button, "OnButtonOptionDefault", base.gameObject);
        // Registers the back key for this panel. OnButtonOptionEnd calls
        // BackButtonController.Remove to undo it.
        BackButtonController.SetTarget(base.gameObject, "OnButtonOptionEnd");
        // Reloads the settings each time the panel opens, so any edits abandoned earlier do not
        // carry over.
        this._OptionPrefsParam = OptionParameter.GetPrefsParameter();
        GameObject sliderObject = Util.Find(this.objectPanelOther40Option, "Item1/SliderBGM", true);
        UISlider slider = sliderObject.GetComponent<UISlider>();
        slider.onValueChange = new UISlider.OnValueChange(this.OnValueChangeBgm);
        // Stored volumes run 0 to 100, and the slider runs 0 to 1. For example, a stored 80
        // becomes a slider value of 0.8.
        slider.sliderValue = (float)this._OptionPrefsParam.VolumeBgm / 100f;
        sliderObject = Util.Find(this.objectPanelOther40Option, "Item2/SliderBGM", true);
        slider = sliderObject.GetComponent<UISlider>();
        slider.onValueChange = new UISlider.OnValueChange(this.OnValueChangeSe);
        slider.sliderValue = (float)this._OptionPrefsParam.VolumeSe / 100f;
        sliderObject = Util.Find(this.objectPanelOther40Option, "Item3/SliderBGM", true);
        slider = sliderObject.GetComponent<UISlider>();
        slider.onValueChange = new UISlider.OnValueChange(this.OnValueChangeVoice);
        slider.sliderValue = (float)this._OptionPrefsParam.VolumeVoice / 100f;
    }
    /// <summary>
    /// Closes the option panel and saves and applies the current settings. It also drops the
    /// back-key registration made in OnButtonOption.
    /// </summary>
    private void OnButtonOptionEnd()
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther40Option.SetActive(false);
        BackButtonController.Remove();
        // Saves here as well as in the slider callbacks, so changes made through
        // OnButtonOptionVolume or OnButtonOptionDefault, which only edit the field, are persisted
        // on close.
        OptionParameter.SetPrefsParameter(this._OptionPrefsParam);
        OptionParameter.ApplyPrefsParameterAudioVolume();
    }
    /// <summary>
    /// The confirm button closes the panel and saves and applies the settings in the same way as
    /// OnButtonOptionEnd, but it does not call BackButtonController.Remove.
    /// </summary>
    private void OnButtonOptionYes(GameObject obj)
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther40Option.SetActive(false);
        OptionParameter.SetPrefsParameter(this._OptionPrefsParam);
        OptionParameter.ApplyPrefsParameterAudioVolume();
    }
    /// <summary>
    /// Each slider callback converts the slider value back to 0 to 100, then saves and applies it
    /// at once, so the volume changes live while dragging.
    /// </summary>
    private void OnValueChangeBgm(float val)
    {
        // The int cast truncates toward zero. For example, a slider value of 0.555 is stored as
        // 55, not 56.
        this._OptionPrefsParam.VolumeBgm = (int)(val * 100f);
        OptionParameter.SetPrefsParameter(this._OptionPrefsParam);
        OptionParameter.ApplyPrefsParameterAudioVolume();
    }
    private void OnValueChangeSe(float val)
    {
        this._OptionPrefsParam.VolumeSe = (int)(val * 100f);
        OptionParameter.SetPrefsParameter(this._OptionPrefsParam);
        OptionParameter.ApplyPrefsParameterAudioVolume();
    }
    private void OnValueChangeVoice(float val)
    {
        this._OptionPrefsParam.VolumeVoice = (int)(val * 100f);
        OptionParameter.SetPrefsParameter(this._OptionPrefsParam);
        OptionParameter.ApplyPrefsParameterAudioVolume();
    }
    /// <summary>
    /// Sets one volume to full or silent from a button press. The row comes from the button's
    /// grandparent name, Item1, Item2 or Item3, which map to BGM, SE and voice. A button named
    /// button_ON gives 100, and any other name gives 0. Unknown row names change nothing. Only the
    /// field is edited, so nothing is saved until the panel closes.
    /// </summary>
    private void OnButtonOptionVolume(GameObject obj)
    {
        string buttonName = obj.name;
        // Depends on the prefab layout: the button must sit two levels below the ItemN object.
        string itemName = obj.transform.parent.parent.name;
        int volume = (buttonName == "button_ON") ? 100 : 0;
        switch (itemName)
        {
            case "Item1":
                this._OptionPrefsParam.VolumeBgm = volume;
                break;
            case "Item2":
                this._OptionPrefsParam.VolumeSe = volume;
                break;
            case "Item3":
                this._OptionPrefsParam.VolumeVoice = volume;
                break;
        }
    }
    /// <summary>
    /// Replaces the working settings with a freshly constructed Prefs, which holds the default
    /// values, and moves each slider to match. Saving happens when the panel is closed.
    /// </summary>
    private void OnButtonOptionDefault(GameObject obj)
    {
        this._OptionPrefsParam = new OptionParameter.Prefs();
        GameObject sliderObject = Util.Find(this.objectPanelOther40Option, "Item1/SliderBGM", true);
        UISlider slider = sliderObject.GetComponent<UISlider>();
        slider.sliderValue = (float)this._OptionPrefsParam.VolumeBgm / 100f;
        sliderObject = Util.Find(this.objectPanelOther40Option, "Item2/SliderBGM", true);
        slider = sliderObject.GetComponent<UISlider>();
        slider.sliderValue = (float)this._OptionPrefsParam.VolumeSe / 100f;
        sliderObject = Util.Find(this.objectPanelOther40Option, "Item3/SliderBGM", true);
        slider = sliderObject.GetComponent<UISlider>();
        slider.sliderValue = (float)this._OptionPrefsParam.VolumeVoice / 100f;
    }
    /// <summary>
    /// Shows the help panel over the hub and prepares its content through a HelpMenu component on
    /// this gameObject. The component is added only on the first visit. The panel's back button and
    /// the back key both target OnButtonHelpBack.
    /// </summary>
    private void OnButtonHelp(GameObject obj)
    {
        this.OtherMenuPanelActive(false);
        this.objectPanelOther50help.SetActive(true);
        // Reuses the existing HelpMenu on later visits, but InitHelpMenu is still called every
        // time the panel opens.
        HelpMenu helpMenu = Util.AddComponentIfNotExist<HelpMenu>(base.gameObject);
        helpMenu.InitHelpMenu(this.objectPanelOther50help);
        GameObject button = Util.Find(this.objectPanelOther50help, "Button_0Back", true);
        main.SetButtonMessage(button, "OnButtonHelpBack", base.gameObject);
        BackButtonController.SetTarget(base.gameObject, "OnButtonHelpBack");
    }
    private void OnButtonHelpEnd()
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther50help.SetActive(false);
        BackButtonController.Remove();
    }
    /// <summary>
    /// Opens the inquiry page in the browser. The query string carries the user id, a fixed os
    /// value and the device OS string from SystemInfo.operatingSystem.
    /// </summary>
    private void OnButtonSupport(GameObject obj)
    {
        string url = "https://support.example/mail/inquiry/?title=sfb";
        url += string.Format("&id={0}", UserData.userData.info.user_id);
        // The os parameter is always the literal android, whatever platform the app runs on.
        url += string.Format("&os={0}", "android");
        string operatingSystem = SystemInfo.operatingSystem;
        url += string.Format("&ver={0}", operatingSystem);
        // Only spaces are percent-encoded. For example, an OS string of "Android OS 9" becomes
        // "Android%20OS%209". Other characters are passed through unchanged.
        url = url.Replace(" ", "%20");
        DebugTool.Log(url, null);
        Application.OpenURL(url);
    }
    private void OnButtonSupportEnd(GameObject obj)
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther51help.SetActive(false);
    }
    private void OnButtonCopyright(GameObject obj)
    {
        this.OtherMenuPanelActive(false);
        this.objectPanelOther70copyright.SetActive(true);
        GameObject button = Util.Find(this.objectPanelOther70copyright, "Button_0Back", true);
        main.SetButtonMessage(button, "OnButtonCopyrightEnd", base.gameObject);
        BackButtonController.SetTarget(base.gameObject, "OnButtonCopyrightEnd");
    }
    private void OnButtonCopyrightEnd()
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther70copyright.SetActive(false);
        BackButtonController.Remove();
    }
    private void OnButtonCredit(GameObject obj)
    {
        this.OtherMenuPanelActive(false);
        this.objectPanelOther80credit.SetActive(true);
        GameObject button = Util.Find(this.objectPanelOther80credit, "Button_0Back", true);
        main.SetButtonMessage(button, "OnButtonCreditEnd", base.gameObject);
    }
    private void OnButtonCreditEnd(GameObject obj)
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther80credit.SetActive(false);
    }
    /// <summary>
    /// Shows the invitation panel and binds Back and Decide. Back also becomes the back-key target,
    /// and Decide starts the async submission.
    /// </summary>
    private void OnButtonInvitationCode(GameObject obj)
    {
        // Hides only the hub panel and leaves the backdrop and main panels as they are, unlike
        // OtherMenuPanelActive(false), which forces them on.
        this.objectPanelMenu60Other.SetActive(false);
        this.objectPanelOther90InvitationCode.SetActive(true);
        GameObject button = Util.Find(this.objectPanelOther90InvitationCode, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonInvitationCodeEnd", base.gameObject);
        BackButtonController.SetTarget(base.gameObject, "OnButtonInvitationCodeEnd");
        button = Util.Find(this.objectPanelOther90InvitationCode, "Button_A", true);
        main.SetButtonMessage(button, "OnButtonInvitationCodeDecide", base.gameObject);
    }
    private void OnButtonInvitationCodeEnd()
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther90InvitationCode.SetActive(false);
        BackButtonController.Remove();
    }
    /// <summary>
    /// The button handler itself cannot wait, so the network work runs as a coroutine on this
    /// MonoBehaviour.
    /// </summary>
    private void OnButtonInvitationCodeDecide(GameObject obj)
    {
        base.StartCoroutine(this.coOnButtonInvitationCodeDecide());
    }
    /// <summary>
    /// Validates the typed code, sends it, and checks the reward result. On success it refreshes
    /// the user's BattleRoadBonusList data and shows a success dialog whose OK leads on to
    /// coGetCodeInformation. Each stage stops at its first failure. A reward error shows that error
    /// code. A failed refresh forces the move-to-title dialog and waits for it to close.
    /// </summary>
    private IEnumerator coOnButtonInvitationCodeDecide()
    {
        GameObject Input = Util.Find(this.objectPanelOther90InvitationCode, "Input", true);
        UIInput uiInput = Input.GetComponent<UIInput>();
        // Trimmed, so leading or trailing spaces typed by the player do not affect the length
        // check.
        string code = uiInput.text.Trim();
        // A code is accepted only if it has exactly 9 characters and differs from the player's own
        // id. For example, "12345678" fails on length, and the player's own id fails on equality.
        // Both cases show error 411 without sending a request.
        if (code.Length != 9 || code == UserData.userData.info.user_id.ToString())
        {
            main.SetErrorDialog(411);
        }
        else
        {
            WebFunc.InviteInputA(code);
            // WaitCheck(true) stays true while the request is in flight. Yielding 0 resumes the
            // coroutine on the next frame.
            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            // ResponseData runs the given parser on the response and returns its code, where 0
            // means success. The wait panel is hidden on every path that follows.
            int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetCodeReward));
            if (ret != 0)
            {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(ret);
            }
            else
            {
                // Refetches only the bonus list, so rewards granted by the code show up in the
                // local user data.
                Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]
                {
                    Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
                });
                while (WebUtil.WaitCheck(true))
                {
                    yield return 0;
                }
                int ret2 = WebUtil.ResponseData(new Func<string, int>(Sollavo.Lib.Web.Api.User.Response.GetUserData));
                // A failed refresh is not treated as a simple error. The move-to-title dialog is
                // raised, and the coroutine waits while main.ErrorDialogState stays true.
                if (ret2 != 0)
                {
                    WebUtil.SetWaitPanel(false);
                    main.SetForseMoveToTitleDialog();
                    // Keeps the coroutine alive until the dialog is dismissed, so nothing after it
                    // runs while the dialog is up.
                    while (main.ErrorDialogState)
                    {
                        yield return 0;
                    }
                }
                else
                {
                    WebUtil.SetWaitPanel(false);
                    // The panel stays open until the player accepts this dialog.
                    // cbInvitationCodeDecideOk then continues the flow.
                    main.GeneralDialog1(MasterDB.GetMessageTitleByCode("INVITE_CODE"), MasterDB.GetMessageCodeInputByCode("SUCCESS_INVITE"), MasterDB.GetMessageButtonByCode("ACCEPT"), new Action(this.cbInvitationCodeDecideOk));
                }
            }
        }
        yield break;
    }
    /// <summary>
    /// The dialog callback is a plain Action, so it starts a coroutine to run the information
    /// fetch.
    /// </summary>
    private void cbInvitationCodeDecideOk()
    {
        base.StartCoroutine(this.coInvitationCodeDecideOk());
    }
    private IEnumerator coInvitationCodeDecideOk()
    {
        // Waits for Information.coGetCodeInformation to finish. That coroutine reports a
        // homeReturn flag back through cbInvitationCodeDecide.
        yield return base.StartCoroutine(Information.coGetCodeInformation(new Action<bool>(this.cbInvitationCodeDecide)));
        yield break;
    }
    /// <summary>
    /// Closes the invitation panel and restores the hub. When homeReturn is true it also sends the
    /// player to the home screen.
    /// </summary>
    private void cbInvitationCodeDecide(bool homeReturn)
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther90InvitationCode.SetActive(false);
        if (homeReturn)
        {
            main.mainObj.goHome();
        }
    }
    /// <summary>
    /// Opens the serial panel with the same wiring and the same hiding behaviour as
    /// OnButtonInvitationCode.
    /// </summary>
    private void OnButtonSerialCode(GameObject obj)
    {
        this.objectPanelMenu60Other.SetActive(false);
        this.objectPanelOther91SerialCode.SetActive(true);
        GameObject button = Util.Find(this.objectPanelOther91SerialCode, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonSerialCodeEnd", base.gameObject);
        BackButtonController.SetTarget(base.gameObject, "OnButtonSerialCodeEnd");
        button = Util.Find(this.objectPanelOther91SerialCode, "Button_A", true);
        main.SetButtonMessage(button, "OnButtonSerialCodeDecide", base.gameObject);
    }
    private void OnButtonSerialCodeEnd()
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther91SerialCode.SetActive(false);
        BackButtonController.Remove();
    }
    private void OnButtonSerialCodeDecide(GameObject obj)
    {
        base.StartCoroutine(this.coOnButtonSerialCodeDecide());
    }
    /// <summary>
    /// Follows the same stages as the invitation flow: send, check the reward, refresh the bonus
    /// list, then show the success dialog. The differences are the input check, which requires
    /// exactly 16 characters after trimming and shows error 421 otherwise, and the request that is
    /// sent.
    /// </summary>
    private IEnumerator coOnButtonSerialCodeDecide()
    {
        GameObject Input = Util.Find(this.objectPanelOther91SerialCode, "Input", true);
        UIInput uiInput = Input.GetComponent<UIInput>();
        // Only the length is checked. There is no comparison against the user id here.
        if (uiInput.text.Trim().Length != 16)
        {
            main.SetErrorDialog(421);
        }
        else
        {
            WebFunc.EventCodeInputA(uiInput.text.Trim());
            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            // Uses the same reward parser as the invitation flow, so a nonzero code is shown as an
            // error dialog with that code.
            int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetCodeReward));
            if (ret != 0)
            {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(ret);
            }
            else
            {
                Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]
                {
                    Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
                });
                while (WebUtil.WaitCheck(true))
                {
                    yield return 0;
                }
                int ret2 = WebUtil.ResponseData(new Func<string, int>(Sollavo.Lib.Web.Api.User.Response.GetUserData));
                if (ret2 != 0)
                {
                    WebUtil.SetWaitPanel(false);
                    main.SetForseMoveToTitleDialog();
                    while (main.ErrorDialogState)
                    {
                        yield return 0;
                    }
                }
                else
                {
                    WebUtil.SetWaitPanel(false);
                    // Accepting the dialog leads to cbSerialCodeDecideOk, which mirrors the
                    // invitation callbacks.
                    main.GeneralDialog1(MasterDB.GetMessageTitleByCode("SERIAL_CODE"), MasterDB.GetMessageCodeInputByCode("SUCCESS_SERIAL"), MasterDB.GetMessageButtonByCode("ACCEPT"), new Action(this.cbSerialCodeDecideOk));
                }
            }
        }
        yield break;
    }
    /// <summary>
    /// Starts the information coroutine, whose result arrives in cbSerialCodeDecide.
    /// </summary>
    private void cbSerialCodeDecideOk()
    {
        base.StartCoroutine(this.coSerialCodeDecideOk());
    }
    private IEnumerator coSerialCodeDecideOk()
    {
        yield return base.StartCoroutine(Information.coGetCodeInformation(new Action<bool>(this.cbSerialCodeDecide)));
        yield break;
    }
    /// <summary>
    /// Closes the serial panel and restores the hub, and moves to home when homeReturn is true.
    /// </summary>
    private void cbSerialCodeDecide(bool homeReturn)
    {
        this.OtherMenuPanelActive(true);
        this.objectPanelOther91SerialCode.SetActive(false);
        if (homeReturn)
        {
            main.mainObj.goHome();
        }
    }
    /// <summary>
    /// Hides the hub and shows the migration flow. The MigrationIssue component is created and
    /// initialized only on the first visit, and it is reused afterwards.
    /// </summary>
    private void OnButtonMigration()
    {
        this.objectPanelMenu60Other.SetActive(false);
        MigrationIssue migrationIssue = Util.GetComponent<MigrationIssue>(base.gameObject, false);
        // Unity's bool conversion on a component is false for both a missing and a destroyed
        // component, so either case leads to a fresh Init.
        if (!migrationIssue)
        {
            migrationIssue = Util.AddComponentIfNotExist<MigrationIssue>(base.gameObject);
            migrationIssue.Init();
        }
        // Show runs on every visit, including the first, after Init.
        migrationIssue.Show();
    }
    private void OnButtonA000(GameObject obj)
    {
    }
    /// <summary>
    /// Restores the hub and destroys the A000 debug panel instance found by name.
    /// </summary>
    private void OnButtonA000End(GameObject obj)
    {
        this.OtherMenuPanelActive(true);
        UnityEngine.Object.DestroyObject(Util.FindActive("DebugCommand(A000)", true));
    }
    /// <summary>
    /// These debug handlers each start a coroutine for one developer command. The currency variants
    /// differ only in the type number they pass.
    /// </summary>
    private void OnButtonUserLvDecide(GameObject obj)
    {
        base.StartCoroutine(this.funcUserLevelA());
    }
    private void OnButtonUserExpDecide(GameObject obj)
    {
        base.StartCoroutine(this.funcUserExpA());
    }
    private void OnButtonQuestUnlockDecide(GameObject obj)
    {
        base.StartCoroutine(this.funcQuestUnlockA());
    }
    private void OnButtonUserMoneyDecideA1(GameObject obj)
    {
        base.StartCoroutine(this.funcCurrencyA(1));
    }
    private void OnButtonUserMoneyDecideA2(GameObject obj)
    {
        base.StartCoroutine(this.funcCurrencyA(2));
    }
    private void OnButtonUserMoneyDecideA3(GameObject obj)
    {
        base.StartCoroutine(this.funcCurrencyA(3));
    }
    private void OnButtonUserMoneyDecideA4(GameObject obj)
    {
        base.StartCoroutine(this.funcCurrencyA(4));
    }
    /// <summary>
    /// Reads a level from the A000 debug panel, sends it, then refreshes user data on success.
    /// Input is accepted only if it parses as an integer from 1 to 99. Non-numeric text and
    /// out-of-range values both show the same dialog without sending a request.
    /// </summary>
    private IEnumerator funcUserLevelA()
    {
        GameObject parent = Util.FindActive("DebugCommand(A000)", true);
        GameObject objInput = Util.Find(parent, "UserLv", true);
        GameObject Input = Util.Find(objInput, "Input", true);
        UIInput uiInput = Input.GetComponent<UIInput>();
        int val = 0;
        bool success = int.TryParse(uiInput.text, out val);
        // For example, "0", "100" and "abc" are rejected, while "1" and "99" are sent.
        if (!success || val < 1 || val > 99)
        {
            main.GeneralDialog1("/Dev/UserLevel", "入力された値は想定外です(有効範囲:1～99)", "確認", null);
        }
        else
        {
            WebFunc.UserLevelA(val);
            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            // Every debug command result is parsed with GetDebugCommand. A nonzero code is shown
            // through main.SetErrorDialog.
            int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDebugCommand));
            WebUtil.SetWaitPanel(false);
            if (ret != 0)
            {
                main.SetErrorDialog(ret);
            }
            else
            {
                main.GeneralDialog1("/Dev/UserLevel", "ユーザーレベルの変更に成功しました : " + val, "確認", null);
                // Refreshes the user data after the success dialog is shown, so the new value
                // reaches the client.
                yield return base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
            }
        }
        yield break;
    }
    /// <summary>
    /// Works like funcUserLevelA, but for experience, with an accepted range of 0 to 999999999.
    /// </summary>
    private IEnumerator funcUserExpA()
    {
        GameObject parent = Util.FindActive("DebugCommand(A000)", true);
        GameObject objInput = Util.Find(parent, "UserExp", true);
        GameObject Input = Util.Find(objInput, "Input", true);
        UIInput uiInput = Input.GetComponent<UIInput>();
        int val = 0;
        bool success = int.TryParse(uiInput.text, out val);
        // The upper limit is below int.MaxValue, and TryParse already rejects values too large for
        // an int.
        if (!success || val < 0 || val > 999999999)
        {
            main.GeneralDialog1("/Dev/UserLevel", "入力された値は想定外です(有効範囲:0～999999999)", "確認", null);
        }
        else
        {
            WebFunc.UserExpA(val);
            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDebugCommand));
            WebUtil.SetWaitPanel(false);
            if (ret != 0)
            {
                main.SetErrorDialog(ret);
            }
            else
            {
                main.GeneralDialog1("/Dev/UserLevel", "ユーザー経験値の変更に成功しました : " + val, "確認", null);
                yield return base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
            }
        }
        yield break;
    }
    /// <summary>
    /// Sends the unlock command with no input. On success it first reinitializes PlayStatusManager
    /// and then refreshes the user data, waiting for each coroutine in turn.
    /// </summary>
    private IEnumerator funcQuestUnlockA()
    {
        WebFunc.UnlockA();
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDebugCommand));
        WebUtil.SetWaitPanel(false);
        if (ret != 0)
        {
            main.SetErrorDialog(ret);
        }
        else
        {
            main.GeneralDialog1("/Dev/Quest/Unlock", "全てのクエストをクリア状態にしました", "確認", null);
            // Runs before the user data refresh. The two coroutines are chained and do not
            // overlap.
            yield return base.StartCoroutine(PlayStatusManager.Init());
            yield return base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
        }
        yield break;
    }
    /// <summary>
    /// Sets one currency from the input field "Input" followed by the type number, on the UserMoney
    /// row. The accepted range depends on the type: 1 and 4 allow 0 to 9999, 2 allows 0 to
    /// 999999999, and 3 allows 0 to 50000. Any other type number has no range check.
    /// </summary>
    private IEnumerator funcCurrencyA(int type)
    {
        GameObject parent = Util.FindActive("DebugCommand(A000)", true);
        GameObject objInput = Util.Find(parent, "UserMoney", true);
        // For example, type 3 reads the object named Input3.
        GameObject Input = Util.Find(objInput, "Input" + type, true);
        UIInput uiInput = Input.GetComponent<UIInput>();
        int val = 0;
        bool success = int.TryParse(uiInput.text, out val);
        // The range check runs before the parse check. A failed TryParse leaves val at 0, which
        // passes every range, so unparsable text is caught by the !success branch below.
        if (type == 1 || type == 4)
        {
            if (val < 0 || val > 9999)
            {
                main.GeneralDialog1("/Dev/Currency", "入力された値は想定外です(有効範囲:0～9999)", "確認", null);
                yield break;
            }
        }
        else if (type == 2)
        {
            if (val < 0 || val > 999999999)
            {
                main.GeneralDialog1("/Dev/Currency", "入力された値は想定外です(有効範囲:0～999,999,999)", "確認", null);
                yield break;
            }
        }
        else if (type == 3 && (val < 0 || val > 50000))
        {
            main.GeneralDialog1("/Dev/Currency", "入力された値は想定外です(有効範囲:0～50,000)", "確認", null);
            yield break;
        }
        // This is reached for non-numeric input, or for input that parses and falls within range
        // for its type.
        if (!success)
        {
            main.GeneralDialog1("/Dev/Currency", "入力された値は想定外です", "確認", null);
        }
        else
        {
            // Sends the type and the value together with a fixed third argument of 2.
            WebFunc.CurrencyA(type, val, 2);
            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDebugCommand));
            WebUtil.SetWaitPanel(false);
            if (ret != 0)
            {
                main.SetErrorDialog(ret);
            }
            else
            {
                main.GeneralDialog1("/Dev/Currency", "所持通貨の変更に成功しました : " + val, "確認", null);
                yield return base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
            }
        }
        yield break;
    }
    /// <summary>
    /// Hides every menu layer and instantiates the A001 card debug panel from Resources. It binds
    /// Back, Check and Decide to this object, then runs a first check so the labels describe
    /// whatever ID the input starts with.
    /// </summary>
    private void OnButtonA001(GameObject obj)
    {
        this.OtherMenuPanelActive(false);
        main.objectPanelMenu00Common.SetActive(false);
        main.objectPanelMenu00Menu.SetActive(false);
        // The instance is renamed so that the name-based lookups in OnButtonA001End,
        // OnButtonCheckCard and getCard can find it.
        GameObject instance = UnityEngine.Object.Instantiate(Resources.Load("Prefab/Menu/DebugCommand(A001)")) as GameObject;
        instance.name = "DebugCommand(A001)";
        GameObject root = Util.FindActive("DebugCommand(A001)", true);
        GameObject button = Util.Find(root, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonA001End", base.gameObject);
        button = Util.Find(root, "Button_Check", true);
        main.SetButtonMessage(button, "OnButtonCheckCard", base.gameObject);
        button = Util.Find(root, "Button_Decide", true);
        main.SetButtonMessage(button, "OnButtonGetCard", base.gameObject);
        // Called with null, which is safe because OnButtonCheckCard never reads its argument.
        this.OnButtonCheckCard(null);
    }
    /// <summary>
    /// Restores the hub and destroys the card debug panel instance.
    /// </summary>
    private void OnButtonA001End(GameObject obj)
    {
        this.OtherMenuPanelActive(true);
        UnityEngine.Object.DestroyObject(Util.FindActive("DebugCommand(A001)", true));
    }
    /// <summary>
    /// Splits the typed card ID into fields and writes one line per field into labels param0 to
    /// param6. Each line shows the digits with the current field coloured and a looked-up meaning.
    /// The series, character and rarity lookups use the split values. The card name lookup uses the
    /// whole ID as typed.
    /// </summary>
    private void OnButtonCheckCard(GameObject obj)
    {
        List<string> labels = new List<string>();
        string colorEnd = "[000000]";
        string colorStart = "[0000ff]";
        GameObject root = main.Find("Anchor(Debugcommand)", "DebugCommand(A001)");
        // GetLavelText returns an empty string when the input or its label is missing. That fails
        // the parse below and takes the non-numeric branch.
        string cardIdText = this.GetLavelText("Debugcommand(Card)/Input_CardID/Input1/edit", root);
        DebugTool.Log("Input String : " + cardIdText, null);
        long cardId;
        // Non-numeric input clears labels 0 and 2 to 5, and label 1 carries the message. Label 6
        // is left unchanged.
        if (!long.TryParse(cardIdText, out cardId))
        {
            this.SetLabelText(0, string.Empty, root);
            this.SetLabelText(1, "数字以外があるよ！", root);
            this.SetLabelText(2, string.Empty, root);
            this.SetLabelText(3, string.Empty, root);
            this.SetLabelText(4, string.Empty, root);
            this.SetLabelText(5, string.Empty, root);
        }
        else
        {
            // length keeps its last value between iterations. After index 4 it stays 1, so any
            // digits past the ninth become one-digit fields.
            int length = 1;
            int offset = 0;
            int value = 0;
            List<int> values = new List<int>();
            string part;
            string padding = "99999999999";
            int padCount = 0;
            // IDs shorter than 9 digits are padded on the right with 9s. For example, "12345"
            // becomes "123459999", so the five-field split always has enough characters.
            if (cardIdText.Length < 9)
            {
                padCount = 9 - cardIdText.Length;
            }
            cardIdText += padding.Substring(0, padCount);
            int remaining = cardIdText.Length;
            int index = 0;
            while (remaining > 0)
            {
                // The field widths are 1, 2, 3, 2, 1. For example, "123456789" splits into 1, 23,
                // 456, 78 and 9. An 11-digit ID adds two more one-digit fields.
                switch (index)
                {
                    case 0:
                    case 4:
                        length = 1;
                        break;
                    case 1:
                    case 3:
                        length = 2;
                        break;
                    case 2:
                        length = 3;
                        break;
                }
                // Index counts fields, so the switch above picks the width for the field being
                // cut.
                index++;
                part = cardIdText.Substring(offset, length);
                DebugTool.Log("cut string : " + part, null);
                value = int.Parse(part);
                values.Add(value);
                remaining -= length;
                // remaining has already been reduced, so this final Substring takes exactly the
                // digits after the current field. For example, for field 23 of "123456789" the
                // label is "1[0000ff]23[000000]456789".
                labels.Add(cardIdText.Substring(0, offset) + colorStart + cardIdText.Substring(offset, length) + colorEnd + cardIdText.Substring(offset + length, remaining));
                offset += length;
            }
            // Fills labels up to seven entries with "??". Only entries 0 to 4 are read below.
            if (labels.Count < 7)
            {
                int count = labels.Count;
                while (labels.Count < 7)
                {
                    labels.Add("??");
                    count++;
                }
            }
            int param = 0;
            param = 0;
            // Fields 0 and 3 are shown as raw numbers. Fields 1, 2 and 4 are resolved through
            // master data, and a lookup miss shows a fixed text.
            this.SetLabelText(param, labels[param] + "：" + values[param] + " （card_mode）", root);
            param = 1;
            MasterDB.Title title = MasterDB.GetTitleById(values[param]);
            if (title != null)
            {
                this.SetLabelText(param, labels[param] + "：" + title.title_name, root);
            }
            else
            {
                this.SetLabelText(param, labels[param] + "：不正なシリーズID", root);
            }
            param = 2;
            MasterDB.CardCharacterName character = MasterDB.GetCharacterTypeById(values[param]);
            if (character != null)
            {
                this.SetLabelText(param, labels[param] + "：" + character.character_name, root);
            }
            else
            {
                this.SetLabelText(param, labels[param] + "：不正なキャラクターID", root);
            }
            param = 3;
            this.SetLabelText(param, labels[param] + "：" + values[param] + " （画像ＩＤ）", root);
            param = 4;
            // The rarity lookup needs both the rarity field and the mode field, values[0], so the
            // same rarity digit can resolve differently per mode.
            MasterDBCardRarity.Row rarity = MasterDBCardRarity.ByCardRarity(values[param], values[0]);
            if (rarity != null)
            {
                this.SetLabelText(param, labels[param] + "：" + rarity.rarity_name, root);
            }
            else
            {
                this.SetLabelText(param, labels[param] + "：不正なレアリティ", root);
            }
            param = 5;
            // Uses cardId parsed from the original text, before the padding, so a short ID is
            // looked up as typed and not with the 9s appended.
            MasterDBCardInfo.Row cardInfo = MasterDBCardInfo.ByCardID(cardId);
            if (cardInfo != null)
            {
                this.SetLabelText(param, cardInfo.card_name, root);
            }
            else
            {
                this.SetLabelText(param, "不正なカードID", root);
            }
            param = 6;
            if (character != null)
            {
                this.SetLabelText(param, "属性：" + character.card_type.ToString(), root);
            }
            else
            {
                this.SetLabelText(param, "不正なカードID", root);
            }
        }
    }
    private void OnButtonA002(GameObject obj)
    {
        WebFunc.UserCreate(string.Empty, "dummy", 1, 0);
    }
    /// <summary>
    /// Sends one currency request per evolution material id, each with 100, without waiting for
    /// each response. It then starts a user data refresh.
    /// </summary>
    private void OnButtonA003(GameObject obj)
    {
        foreach (int materialId in UserData.userData.info.evolutionMaterial.Keys)
        {
            WebFunc.DevCurrency(materialId, 100, 2);
        }
        base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
    }
    private void OnButtonA004(GameObject obj)
    {
        base.StartCoroutine(this.coAllCardGet());
    }
    /// <summary>
    /// Grants every card in the master table, one request at a time. Each request is awaited before
    /// the next is sent, so the number of requests equals the table's row count. The wait panel
    /// stays up for the whole run.
    /// </summary>
    private IEnumerator coAllCardGet()
    {
        main.SetWaitPanel(true);
        foreach (MasterDBCardInfo.Row card in MasterDBCardInfo.masterTable)
        {
            long id = card.card_id;
            WebFunc.CardAddA(id, 1, 1, 0, 0);
            while (WebUtil.WaitCheck(true))
            {
                yield return 0;
            }
            // The result code of each grant is read but not checked, so a failed grant does not
            // stop the loop. The success dialog is shown regardless.
            WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDebugCommand));
        }
        // Refreshes the user data once after all grants, rather than after each one.
        yield return base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
        main.SetWaitPanel(false);
        main.GeneralDialog1("/Dev/UserLevel", "カードの付与に成功しました", "確認", null);
        yield break;
    }
    private void OnButtonA006(GameObject obj)
    {
    }
    private void OnButtonA006End(GameObject obj)
    {
    }
    private void OnButtonA007(GameObject obj)
    {
    }
    private void OnButtonA007End(GameObject obj)
    {
    }
    /// <summary>
    /// Maps a display index to the label path under Disp_Card. For example, 3 gives
    /// "Debugcommand(Card)/Disp_Card/param3". Indexes of 7 or more give an empty path.
    /// </summary>
    private string GetLabelString(int target)
    {
        if (target >= 7)
        {
            return string.Empty;
        }
        return "Debugcommand(Card)/Disp_Card/param" + target;
    }
    /// <summary>
    /// Returns the text of the label at the given path, or an empty string when the object or its
    /// label component is missing. Callers treat empty text as invalid input.
    /// </summary>
    private string GetLavelText(string target, GameObject parent)
    {
        GameObject labelObject = Util.Find(parent, target, true);
        if (labelObject)
        {
            UILabel label = labelObject.GetComponent<UILabel>();
            if (label != null)
            {
                return label.text;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Writes into one of the seven display labels by index, using GetLabelString to build the
    /// path.
    /// </summary>
    private void SetLabelText(int target, string text, GameObject parent)
    {
        string label = this.GetLabelString(target);
        main.SetLabelText(label, text, parent);
    }
    private void OnButtonGetCard(GameObject obj)
    {
        base.StartCoroutine(this.getCard());
    }
    /// <summary>
    /// Reads six fields from the card debug panel and parses each in a fixed order. The first one
    /// that fails to parse shows a dialog with its raw text and stops. Only when all six parse is
    /// the add request sent, followed by a user data refresh on success.
    /// </summary>
    private IEnumerator getCard()
    {
        GameObject root = main.Find("Anchor(Debugcommand)", "DebugCommand(A001)");
        string card_id_string = this.GetLavelText("Debugcommand(Card)/Input_CardID/Input1/edit", root);
        string card_level_string = this.GetLavelText("Debugcommand(Card)/Input_CardLV/Input1/edit", root);
        string card_num_string = this.GetLavelText("Debugcommand(Card)/Input_CardNum/Input1/edit", root);
        string rank_string = this.GetLavelText("Debugcommand(Card)/Input_Evolution/Input1/edit", root);
        string clone_string = this.GetLavelText("Debugcommand(Card)/Input_Comboup/Input1/edit", root);
        string card_type_string = this.GetLavelText("Debugcommand(Card)/Input_Type/Input1/edit", root);
        long card_id;
        // The nesting means a bad card ID is reported even if later fields are also bad. Only the
        // first failure is shown.
        if (!long.TryParse(card_id_string, out card_id))
        {
            main.GeneralDialog1("/Dev/CardAdd", "不正なカードID：" + card_id_string, "確認", null);
        }
        else
        {
            int card_level;
            if (!int.TryParse(card_level_string, out card_level))
            {
                main.GeneralDialog1("/Dev/CardAdd", "不正なカードLV：" + card_level_string, "確認", null);
            }
            else
            {
                int card_num;
                if (!int.TryParse(card_num_string, out card_num))
                {
                    main.GeneralDialog1("/Dev/CardAdd", "不正なカード数：" + card_num_string, "確認", null);
                }
                else
                {
                    int rank;
                    if (!int.TryParse(rank_string, out rank))
                    {
                        main.GeneralDialog1("/Dev/CardAdd", "不正なランク：" + rank_string, "確認", null);
                    }
                    else
                    {
                        int clone;
                        if (!int.TryParse(clone_string, out clone))
                        {
                            main.GeneralDialog1("/Dev/CardAdd", "不正なクローンフラグ：" + clone_string, "確認", null);
                        }
                        else
                        {
                            int card_type;
                            if (!int.TryParse(card_type_string, out card_type))
                            {
                                main.GeneralDialog1("/Dev/CardAdd", "不正なカードタイプ：" + card_type_string, "確認", null);
                            }
                            else
                            {
                                // Sends ID, level, count, rank and clone. The parsed card_type is
                                // not among the arguments.
                                WebFunc.CardAddA(card_id, card_level, card_num, rank, clone);
                                while (WebUtil.WaitCheck(true))
                                {
                                    yield return 0;
                                }
                                int ret = WebUtil.ResponseData(new Func<string, int>(WebUtil.GetDebugCommand));
                                WebUtil.SetWaitPanel(false);
                                if (ret != 0)
                                {
                                    main.SetErrorDialog(ret);
                                }
                                else
                                {
                                    main.GeneralDialog1("/Dev/UserLevel", "カードの付与に成功しました card_id: " + card_id, "確認", null);
                                    yield return base.StartCoroutine(WebUtil.UpdateUserDataWait(true));
                                }
                            }
                        }
                    }
                }
            }
        }
        yield break;
    }
    /// <summary>
    /// Toggles the main common and menu panels together. The error panel handlers use it to bring
    /// the main menu back.
    /// </summary>
    public void GameSystemMenuView(bool visible)
    {
        main.objectPanelMenu00Common.SetActive(visible);
        main.objectPanelMenu00Menu.SetActive(visible);
    }
    private void OnButtonNew()
    {
        DebugTool.Log("OnButtonNew-Start", null);
        string url = "http://www.online-games.example/pc/r/?id=351";
        Application.OpenURL(url);
        DebugTool.Log("OnButtonNew-End", null);
    }
    private void OnButtonIDPW()
    {
        DebugTool.Log("OnButtonIDPW-Start", null);
        string url = "http://www.online-games.example/pc/r/?id=352";
        Application.OpenURL(url);
        DebugTool.Log("OnButtonIDPW-End", null);
    }
    /// <summary>
    /// Records the account-link login with the server for this device. On a nonzero code it shows
    /// the error dialog and waits until the dialog closes. In both cases it hides the wait panel at
    /// the end.
    /// </summary>
    private IEnumerator SaveWeldarenLogin(string deviceId)
    {
        Sollavo.Lib.Web.Api.Weldaren.Request.WeldarenLogin(deviceId);
        while (WebUtil.WaitCheck(true))
        {
            yield return 0;
        }
        int code = WebUtil.ResponseData(new Func<string, int>(Sollavo.Lib.Web.Api.Weldaren.Response.GetWeldarenLogin));
        if (code != 0)
        {
            main.SetErrorDialog(code);
            // Holds the coroutine until the player dismisses the dialog, so the wait panel is
            // hidden only after that.
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
        }
        // Runs on both the success and the error path.
        WebUtil.SetWaitPanel(false);
        yield break;
    }
    /// <summary>
    /// Reads the ID and password from the second account-link panel, trimming both, and submits
    /// them to WeldarenFunc.Login. The outcome arrives asynchronously in the callback, which either
    /// advances to the third panel or opens one of the error panels. If either field is empty, it
    /// returns without feedback and without showing the wait panel.
    /// </summary>
    private void OnButtonLogin()
    {
        DebugTool.Log("OnButtonLogin-Start", null);
        GameObject input = Util.Find(this.objectPanelMigrationIssueWeldaren02, "InputID", true);
        UIInput idInput = input.GetComponent<UIInput>();
        string cogId = idInput.text.Trim();
        input = Util.Find(this.objectPanelMigrationIssueWeldaren02, "InputPass", true);
        UIInput passInput = input.GetComponent<UIInput>();
        string cogPass = passInput.text.Trim();
        DebugTool.Log("OnButtonWeldarenLogin-cogid=[" + cogId + "]", null);
        // The password itself is never logged, only a fixed mask.
        DebugTool.Log("OnButtonWeldarenLogin-cogpass=[***]", null);
        // For example, an ID made only of spaces trims to empty and is ignored.
        if (cogId.Length == 0 || cogPass.Length == 0)
        {
            return;
        }
        WebUtil.SetWaitPanel(true);
        // The callback reports whether the call succeeded, the JSON reply, a message, and a
        // maintenance flag. result decides between the code check and the message-based error
        // path.
        WeldarenFunc.Login(cogId, cogPass, WeldarenFunc.GetContentsUserId(), WeldarenFunc.GetDeviceId(), delegate(bool result, JsonData data, string message, bool isMaintenance)
        {
            if (result)
            {
                WebUtil.SetWaitPanel(false);
                // Only code 20000 counts as a successful login. Any other code logs out first, so
                // no partial session stays stored.
                if ((int)data["code"] == 20000)
                {
                    WeldarenFunc.SaveLoginSession(data);
                    WeldarenFunc.SaveCogId(cogId);
                    // The server-side record is started but not awaited. The panel moves to step
                    // three right away, while the coroutine may still be running and may later
                    // show its own error dialog.
                    base.StartCoroutine(this.SaveWeldarenLogin(WeldarenFunc.GetDeviceId()));
                    this.MovePanelMigrationIssueWeldaren03();
                }
                else
                {
                    // Logs out before showing the error, so the locally held login state is
                    // cleared on every rejected code.
                    WeldarenFunc.Logout();
                    this.ErrorDisplayCode((int)data["code"], message);
                }
            }
            else
            {
                // On a failed call there is no code to read, so only the message and the
                // maintenance flag decide which panel is shown.
                WebUtil.SetWaitPanel(false);
                this.ErrorDisplayMessage(message, isMaintenance);
            }
        });
        DebugTool.Log("OnButtonLogin-End", null);
    }
    /// <summary>
    /// Moves the account-link flow from the credential panel to the completion panel.
    /// </summary>
    private void MovePanelMigrationIssueWeldaren03()
    {
        this.objectPanelMigrationIssueWeldaren02.SetActive(false);
        this.objectPanelMigrationIssueWeldaren03.SetActive(true);
    }
    private void OpenWeldarenMaintenance()
    {
        DebugTool.Log("OpenWeldarenMaintenance-Start", null);
        this.objectWeldarenMaintenance.SetActive(true);
        DebugTool.Log("OpenWeldarenMaintenance-End", null);
    }
    /// <summary>
    /// This handler and the other error panel close handlers below hide their panel, bring the main
    /// menu back, and return through main.mainObj.OnButtonCOGCABack.
    /// </summary>
    private void OnButtonWeldarenMaintenance()
    {
        DebugTool.Log("OnButtonWeldarenMaintenance-Start", null);
        this.objectWeldarenMaintenance.SetActive(false);
        this.GameSystemMenuView(true);
        main.mainObj.OnButtonCOGCABack();
        DebugTool.Log("OnButtonWeldarenMaintenance-End", null);
    }
    private void Open00WeldarenWeldarenerror()
    {
        DebugTool.Log("Open00WeldarenWeldarenerror-Start", null);
        this.object00WeldarenWeldarenerror.SetActive(true);
        DebugTool.Log("Open00WeldarenWeldarenerror-End", null);
    }
    private void OnButton00WeldarenWeldarenerror()
    {
        DebugTool.Log("OnButton00WeldarenWeldarenerror-Start", null);
        this.object00WeldarenWeldarenerror.SetActive(false);
        this.GameSystemMenuView(true);
        main.mainObj.OnButtonCOGCABack();
        DebugTool.Log("OnButton00WeldarenWeldarenerror-End", null);
    }
    private void Open00WeldarenWeldarenSessionError()
    {
        DebugTool.Log("Open00WeldarenWeldarenSessionError-Start", null);
        this.object00WeldarenWeldarenSessionError.SetActive(true);
        DebugTool.Log("Open00WeldarenWeldarenSessionError-End", null);
    }
    private void OnButton00WeldarenWeldarenSessionError()
    {
        DebugTool.Log("OnButton00WeldarenWeldarenSessionError-Start", null);
        this.object00WeldarenWeldarenSessionError.SetActive(false);
        this.GameSystemMenuView(true);
        main.mainObj.OnButtonCOGCABack();
        DebugTool.Log("OnButton00WeldarenWeldarenSessionError-End", null);
    }
    private void OpenWeldarenLogonError()
    {
        DebugTool.Log("OpenWeldarenLogonError-Start", null);
        this.objectWeldarenLogonError.SetActive(true);
        DebugTool.Log("OpenWeldarenLogonError-End", null);
    }
    /// <summary>
    /// Unlike the other close handlers, this one only hides the logon error panel, so the player
    /// stays on the credential panel and can try again.
    /// </summary>
    private void OnButtonWeldarenLogonErrorClose()
    {
        DebugTool.Log("OnButtonWeldarenLogonErrorClose-Start", null);
        this.objectWeldarenLogonError.SetActive(false);
        DebugTool.Log("OnButtonWeldarenLogonErrorClose-End", null);
    }
    /// <summary>
    /// Chooses an error panel from the server code: 41003 opens the session error panel, 53001
    /// opens the logon error panel, and any other code opens the generic error panel. It hides the
    /// wait panel first in every case.
    /// </summary>
    private void ErrorDisplayCode(int code, string message)
    {
        DebugTool.Log("OtherMenu#ErrorDisplayCode-Start", null);
        DebugTool.Log("OtherMenu#ErrorDisplayCode-code   =[" + code + "]", null);
        DebugTool.Log("OtherMenu#ErrorDisplayCode-message=[" + message + "]", null);
        WebUtil.SetWaitPanel(false);
        // For example, code 41003 shows the session error panel and leaves the other two hidden.
        switch (code)
        {
            case 41003:
                this.Open00WeldarenWeldarenSessionError();
                break;
            case 53001:
                this.OpenWeldarenLogonError();
                break;
            default:
                this.Open00WeldarenWeldarenerror();
                break;
        }
        DebugTool.Log("WeldarenMenu#ErrorDisplayCode-End", null);
    }
    /// <summary>
    /// Handles a failed call: the maintenance panel when isMaintenance is true, and the generic
    /// error panel otherwise.
    /// </summary>
    private void ErrorDisplayMessage(string message, bool isMaintenance)
    {
        DebugTool.Log("OtherMenu#ErrorDisplayMessage-Start", null);
        DebugTool.Log("OtherMenu#ErrorDisplayMessage-message      =[" + message + "]", null);
        DebugTool.Log("OtherMenu#ErrorDisplayMessage-isMaintenance=[" + isMaintenance + "]", null);
        WebUtil.SetWaitPanel(false);
        if (isMaintenance)
        {
            this.OpenWeldarenMaintenance();
        }
        else
        {
            this.Open00WeldarenWeldarenerror();
        }
        DebugTool.Log("WeldarenMenu#ErrorDisplayMessage-End", null);
    }
    /// <summary>
    /// Forwards to EndMenu.
    /// </summary>
    private void EndOtherMenu()
    {
        this.EndMenu();
    }
    /// <summary>
    /// Panels were moved under the menu anchor in InitMenu, so each one is destroyed here by
    /// reference before this component's own gameObject. After this, none of the panel fields may
    /// be used.
    /// </summary>
    private void EndMenu()
    {
        UnityEngine.Object.Destroy(this.objectBackAll);
        UnityEngine.Object.Destroy(this.objectBackMenu60Other);
        UnityEngine.Object.Destroy(this.objectBackOther);
        UnityEngine.Object.Destroy(this.objectPanelMenu60Other);
        UnityEngine.Object.Destroy(this.objectPanelMenu61OtherWebtoPopUp);
        UnityEngine.Object.Destroy(this.objectPanelOther00Information);
        UnityEngine.Object.Destroy(this.objectPanelOther40Option);
        UnityEngine.Object.Destroy(this.objectPanelOther50help);
        UnityEngine.Object.Destroy(this.objectPanelOther51help);
        UnityEngine.Object.Destroy(this.objectPanelOther52helpPopUp);
        UnityEngine.Object.Destroy(this.objectPanelOther70copyright);
        UnityEngine.Object.Destroy(this.objectPanelOther80credit);
        UnityEngine.Object.Destroy(this.objectPanelOther90InvitationCode);
        UnityEngine.Object.Destroy(this.objectPanelOther91SerialCode);
        UnityEngine.Object.Destroy(this.objectPanelOther92Dialog_Success);
        UnityEngine.Object.Destroy(this.objectPanelOther93Dialog_NG);
        UnityEngine.Object.Destroy(this.objectPanelMigrationIssueTop);
        UnityEngine.Object.Destroy(this.objectPanelMigrationIssueWeldaren01);
        UnityEngine.Object.Destroy(this.objectPanelMigrationIssueWeldaren02);
        UnityEngine.Object.Destroy(this.objectPanelMigrationIssueWeldaren03);
        UnityEngine.Object.Destroy(this.objectWeldarenWeldarenHelp);
        UnityEngine.Object.Destroy(this.objectWeldarenWeldarenCP);
        UnityEngine.Object.Destroy(this.objectWeldarenWeldarenCPPopup);
        UnityEngine.Object.Destroy(this.object00WeldarenWeldarenerror);
        UnityEngine.Object.Destroy(this.objectWeldarenMaintenance);
        UnityEngine.Object.Destroy(this.object00WeldarenWeldarenSessionError);
        UnityEngine.Object.Destroy(this.objectWeldarenLogonError);
        UnityEngine.Object.Destroy(this.objectPanelMigrationIssue01);
        UnityEngine.Object.Destroy(this.objectPanelMigrationIssue02);
        UnityEngine.Object.Destroy(this.objectPanelMigrationGuide);
        // Destroying this gameObject also removes this component, so any coroutine it started
        // stops.
        UnityEngine.Object.Destroy(base.gameObject);
    }
    private void OnButtonWebtoStart(GameObject obj)
    {
    }
    private void WebStart(string Url)
    {
    }
    /// <summary>
    /// Returns the whole menu to its initial state: every account-link and sub-panel is hidden, and
    /// only the hub and its backdrop are shown, matching InitMenu. It then forces the main panels
    /// on and points the back key at the main object again.
    /// </summary>
    private void ViewTop()
    {
        this.objectPanelMigrationIssueTop.SetActive(false);
        this.objectPanelMigrationIssueWeldaren01.SetActive(false);
        this.objectPanelMigrationIssueWeldaren02.SetActive(false);
        this.objectPanelMigrationIssueWeldaren03.SetActive(false);
        this.objectWeldarenWeldarenHelp.SetActive(false);
        this.objectWeldarenWeldarenCP.SetActive(false);
        this.objectWeldarenWeldarenCPPopup.SetActive(false);
        this.object00WeldarenWeldarenerror.SetActive(false);
        this.objectWeldarenMaintenance.SetActive(false);
        this.object00WeldarenWeldarenSessionError.SetActive(false);
        this.objectWeldarenLogonError.SetActive(false);
        this.objectPanelMigrationIssue01.SetActive(false);
        this.objectPanelMigrationIssue02.SetActive(false);
        this.objectPanelMigrationGuide.SetActive(false);
        this.objectBackAll.SetActive(false);
        this.objectBackMenu60Other.SetActive(true);
        this.objectBackOther.SetActive(false);
        this.objectPanelMenu60Other.SetActive(true);
        this.objectPanelMenu61OtherWebtoPopUp.SetActive(false);
        this.objectPanelOther00Information.SetActive(false);
        this.objectPanelOther40Option.SetActive(false);
        this.objectPanelOther50help.SetActive(false);
        this.objectPanelOther51help.SetActive(false);
        this.objectPanelOther52helpPopUp.SetActive(false);
        this.objectPanelOther70copyright.SetActive(false);
        this.objectPanelOther80credit.SetActive(false);
        this.objectPanelOther90InvitationCode.SetActive(false);
        this.objectPanelOther91SerialCode.SetActive(false);
        this.objectPanelOther92Dialog_Success.SetActive(false);
        this.objectPanelOther93Dialog_NG.SetActive(false);
        // Run after the explicit flags so the main common and menu panels are forced visible as
        // well.
        this.OtherMenuPanelActive(true);
        // Reset is called before SetTarget, so the main object's OnButtonOtherBack is registered
        // after any targets left over from sub-panels are reset.
        BackButtonController.Reset();
        BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonOtherBack");
    }
}
