/*
 * Runs a card training screen as a state machine over five UI panels. The flow is: pick a base
 * card, pick material cards, then confirm a compound that spends zenny to give experience and
 * rank. A separate evolution flow consumes items once the card is at maximum rank and level. Every
 * screen change goes through ChangeState, which stores the state and lets MenuReset rebuild only
 * the matching panel and the tab bar. Material choices stay in buf_ fields until confirmed, then
 * the request coroutines send the committed fields, reload user data and start an animation
 * coroutine before returning to a selection state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Training : MonoBehaviour
{
    /// <summary>
    /// Seconds the experience gauge in coTrainingAnimation takes to sweep one whole level. Its time
    /// and scale values are measured against this, so with 1.0 a gauge fraction of 0.4 corresponds
    /// to 0.4 seconds of animation.
    /// </summary>
    private const float EXP_GAUGE_SPAN = 1.0f;

    /// <summary>
    /// Anchor object taken from the compound prefab and re-parented under the menu anchor in
    /// InitMenu. Because it no longer sits under this object, OnDestroy has to destroy it
    /// explicitly.
    /// </summary>
    private GameObject parent;

    private GameObject panelBaseCardSelect;
    private GameObject panelMaterialCardSelect;
    private GameObject panelCardCompound;
    private GameObject panelArousal;
    private GameObject panelArousalItem;
    private GameObject panelTab;
    private GameObject TrainingRoot;
    private GameObject TrainingWindow;

    /// <summary>
    /// Component on the compound panel's Base object that shows the base card with the pending exp
    /// and rank gain; MenuSelect feeds it on every rebuild.
    /// </summary>
    private TrainingBaseCardObject baseCardObj;

    /// <summary>
    /// User card id of the chosen base; MenuBaseSelect resets it to 0 while no base is chosen.
    /// </summary>
    private int baseCardId;
    private CardInfo baseCardInfo;
    /// <summary>
    /// Committed material ids, sent with the compound request. The buf_ list below holds the
    /// in-progress selection from the material list until OnSelectMaterialCardConfirm copies it
    /// over, so backing out of the list leaves this list untouched.
    /// </summary>
    private List<int> materialCardIds;
    private List<int> buf_materialCardIds;
    /// <summary>
    /// Infos of the materials, built in coRequestComposite before the request is sent, while those
    /// cards still exist on the user's side.
    /// </summary>
    private List<CardInfo> materialInfoList;

    /// <summary>
    /// Committed zenny cost, experience gain and rank gain for the current materials. Each has a
    /// buf_ counterpart that OnSelectMaterialCard fills while the list is open.
    /// </summary>
    private int useCurrencyNum;
    private int buf_useCurrencyNum;
    private int addExp;
    private int buf_addExp;
    private int addRank;
    private int buf_addRank;

    /// <summary>
    /// Current screen. It is written only through ChangeState, so the active panels always match
    /// it.
    /// </summary>
    public TRAINING_STATE state;

    private CardList cardListObject;

    private List<GameObject> TrainingScene;

    /// <summary>
    /// Progress fraction inside the current level, before and after compounding: (card exp − level
    /// start) / (next level start − level start). It defaults to 1 when the level has no span. The
    /// two values set where the gauge starts and where it stops.
    /// </summary>
    private float before_per;
    private float after_per;
    /// <summary>
    /// Card infos captured around the request so the animation can compare rank, level, copy flag
    /// and stats between old and new.
    /// </summary>
    private CardInfo beforeInfo;
    private CardInfo afterInfo;

    /// <summary>
    /// Number of materials the last request consumed. It is saved before materialCardIds is
    /// cleared, so the animation knows how many HitEffect slots to play.
    /// </summary>
    private int animMatCount;

    /// <summary>
    /// Number of material slots on the compound panel; it also bounds the item slots that
    /// MenuEvolution clears.
    /// </summary>
    public static readonly int MATERIAL_NUM_MAX = 5;
    /// <summary>
    /// Highest rank. Rank gains are clamped to it, and evolution and the evolution tab require it.
    /// </summary>
    public static readonly int RANK_MAX = 5;
    /// <summary>
    /// Multiplier on composite_exp when a material has the same type as the base. The product is
    /// truncated to int, so 45 becomes 67 (67.5 cut down).
    /// </summary>
    public static readonly float SAME_TYPE_BONUS = 1.5f;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Cleanup when the screen object is destroyed, whether by BackToCardTop or by one of the side
    /// menu handlers.
    /// </summary>
    void OnDestroy()
    {
        if (cardListObject != null)
        {
            cardListObject.DestroyObject();
        }

        // parent was moved under the menu anchor, so destroying this object alone would leave the
        // panels on screen.
        Destroy(parent);

        // Hands the side menu buttons back to the main object, undoing ChangeSideMenu.
        ResetSideMenu();
    }

    /// <summary>
    /// Builds the screen: moves the prefab's Anchor under the menu anchor, caches the five panels
    /// and the tab bar, wires buttons and labels, points the side menu and the platform back button
    /// at this object, and opens the base selection.
    /// </summary>
    private void InitMenu()
    {
        // 親オブジェクト取得
        var pRoot = GameObject.Find("CardCompoundRoot");
        var pParent = main.Find("Anchor(Menu)", "UI Root (2D)");
        parent = Util.Find(pRoot, "Anchor", true);

        panelBaseCardSelect = Util.Find(parent, "Panel(BaseCardSelect)", true);
        panelMaterialCardSelect = Util.Find(parent, "Panel(MaterialCardSelect)", true);
        panelCardCompound = Util.Find(parent, "Panel(CardCompound)", true);
        panelArousal = Util.Find(parent, "Panel(Arousal)", true);
        panelArousalItem = Util.Find(parent, "Panel(ArousalItem)", true);
        panelTab = Util.Find(parent, "PanelTab", true);
        // The reparenting has to happen before pRoot is destroyed on the next step; otherwise the
        // Anchor and all panels would be destroyed along with their root.
        parent.transform.parent = pParent.transform;

        Destroy(pRoot);

        var baseObj = Util.Find(panelCardCompound, "Base", true);
        // Reuses an existing TrainingBaseCardObject on Base or adds one, so baseCardObj is set
        // from here on.
        baseCardObj = baseObj.GetComponent<TrainingBaseCardObject>();
        if (baseCardObj == null)
        {
            baseCardObj = baseObj.AddComponent<TrainingBaseCardObject>();
        }

        ButtonLinkInit();

        // From here the side menu buttons send their messages to this object's handlers, such as
        // OnButtonTop, at the end of the class.
        ChangeSideMenu();
        // Every panel's back button routes to OnButtonBack, which decides from the current state
        // what back means.
        var button = Util.Find(panelBaseCardSelect, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonBack", gameObject);
        button = Util.Find(panelMaterialCardSelect, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonBack", gameObject);
        button = Util.Find(panelCardCompound, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonBack", gameObject);
        button = Util.Find(panelArousal, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonBack", gameObject);
        button = Util.Find(panelArousalItem, "Button_Back", true);
        main.SetButtonMessage(button, "OnButtonBack", gameObject);

        main.objectPanelMenu20Deck.SetActive(false);
        main.objectPanelBack20Deck.SetActive(false);

        SetCommonLabel();

        // Entering BASE_SELECT builds the base card list; SetPanelTab hides the tab bar for this
        // state.
        ChangeState(TRAINING_STATE.BASE_SELECT);

        // The platform back button also goes to OnButtonBack until BackToCardTop points it
        // elsewhere.
        BackButtonController.SetTarget(gameObject, "OnButtonBack");

        TutorialPanel.checkTutorial(TutorialPanel.TutorialSituation.Training);
    }

    /// <summary>
    /// Fills the static captions of all panels once from the message master; each label path is
    /// relative to the panel passed last. The compound and evolution panels share one layout, so
    /// they get the same captions except for their titles and material heading.
    /// </summary>
    private void SetCommonLabel()
    {
        main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_BASE_SELECT_1"), panelBaseCardSelect);
        main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_BASE_SELECT_2"), panelBaseCardSelect);

        main.SetLabelText("Title/aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_MATERIAL_SELECT_1"), panelMaterialCardSelect);
        main.SetLabelText("Title/aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_MATERIAL_SELECT_2"), panelMaterialCardSelect);
        main.SetLabelText("box/LabelTotal", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "USE_ZENNY"), panelMaterialCardSelect);
        main.SetLabelText("box/LabelEXP", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "GET_EXP"), panelMaterialCardSelect);
        main.SetLabelText("box/LabelLV", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV"), panelMaterialCardSelect);

        main.SetLabelText("aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_CONFIRM_1"), panelCardCompound);
        main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_CONFIRM_2"), panelCardCompound);
        main.SetLabelText("TitleBase/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "BASE_CARD"), panelCardCompound);
        main.SetLabelText("TitleMaterial/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "MATERIAL_CARD"), panelCardCompound);
        main.SetLabelText("TitleMoney/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "USE_ZENNY"), panelCardCompound);
        main.SetLabelText("Money/LabelZenny01", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "HAS_ZENNY"), panelCardCompound);
        main.SetLabelText("Base/HP_ATK/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP"), panelCardCompound);
        main.SetLabelText("Base/HP_ATK/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK"), panelCardCompound);
        main.SetLabelText("Base/HP_ATK/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF"), panelCardCompound);
        main.SetLabelText("Base/LV/LabelLV", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV"), panelCardCompound);
        main.SetLabelText("Base/LV/LabelEXP_after1", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "LV_NEXT"), panelCardCompound);

        main.SetLabelText("aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_EVOLUTION_1"), panelArousal);
        main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_EVOLUTION_2"), panelArousal);
        main.SetLabelText("TitleBase/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "BASE_CARD"), panelArousal);
        main.SetLabelText("TitleMaterial/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "MATERIAL_ITEM"), panelArousal);
        main.SetLabelText("TitleMoney/Label", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "USE_ZENNY"), panelArousal);
        main.SetLabelText("Money/LabelZenny01", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "HAS_ZENNY"), panelArousal);
        main.SetLabelText("Base/HP_ATK/LabelHP", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "HP"), panelArousal);
        main.SetLabelText("Base/HP_ATK/LabelATK", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "ATK"), panelArousal);
        main.SetLabelText("Base/HP_ATK/LabelDEF", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "DEF"), panelArousal);
        main.SetLabelText("Base/LV/LabelLV", MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, "LV"), panelArousal);
        main.SetLabelText("Base/LV/LabelEXP_after1", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "LV_NEXT"), panelArousal);

        main.SetLabelText("aLabel_menuTitle", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_EVOLUTION_ITEM_1"), panelArousalItem);
        main.SetLabelText("aLabel_menuTitle2", MasterMessage.GetMessage(MasterMessage.Situation.CardTraining, "TITLE_EVOLUTION_ITEM_2"), panelArousalItem);
    }

    /// <summary>
    /// Binds the action buttons by method name and sets their captions. Of the five tab buttons,
    /// only 01_Button_Strengthening and 02_Button_ArousalOn get a handler. The other three only
    /// show the current or locked tab through SetPanelTab and receive just a caption.
    /// </summary>
    private void ButtonLinkInit()
    {
        var button = Util.Find(panelCardCompound, "Button_Start", true);
        main.SetButtonMessage(button, "OnButtonTrainingStart", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "TRAINING"), button);
        button = Util.Find(panelCardCompound, "Info/Material/BG", true);
        main.SetButtonMessage(button, "OnButtonMaterialCardSelect", gameObject);

        button = Util.Find(panelMaterialCardSelect, "ButtonClear", true);
        main.SetButtonMessage(button, "OnSelectMaterialCardClear", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "CLEAR"), button);

        button = Util.Find(panelMaterialCardSelect, "ButtonOK", true);
        main.SetButtonMessage(button, "OnSelectMaterialCardConfirm", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK"), button);

        button = Util.Find(panelArousal, "Button_ItemList", true);
        main.SetButtonMessage(button, "OnButtonMaterialList", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "MATERIAL_ITEM_LIST"), button);

        button = Util.Find(panelArousal, "Button_Start", true);
        main.SetButtonMessage(button, "OnButtonEvolutionStart", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "EVOLUTION"), button);

        button = Util.Find(panelTab, "01_Button_Strengthening", true);
        main.SetButtonMessage(button, "OnSelectTabTraining", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "TRAINING"), button);
        button = Util.Find(panelTab, "01_Button_nowStrengthening", true);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "TRAINING"), button);
        button = Util.Find(panelTab, "02_Button_nowArousal", true);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "EVOLUTION"), button);
        button = Util.Find(panelTab, "02_Button_ArousalOff", true);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "EVOLUTION"), button);
        button = Util.Find(panelTab, "02_Button_ArousalOn", true);
        main.SetButtonMessage(button, "OnSelectTabEvolution", gameObject);
        main.SetLabelText("Label", MasterMessage.GetMessage(MasterMessage.Situation.Button, "EVOLUTION"), button);
    }

    /// <summary>
    /// Points the six side menu buttons at this object, so their messages reach the menu handlers
    /// in this class instead of the main object.
    /// </summary>
    private void ChangeSideMenu()
    {
        UIButtonMessage buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
    }

    /// <summary>
    /// Points the same six buttons back at MainObject. When MainObject cannot be found under
    /// MainRoot, nothing changes and the targets keep pointing at this object.
    /// </summary>
    private void ResetSideMenu()
    {
        GameObject MainObject = Util.Find(GameObject.Find("MainRoot"), "MainObject", false);
        if (MainObject != null)
        {
            UIButtonMessage buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button0_top", true).GetComponent<UIButtonMessage>();
            buttonMessage.target = MainObject;
            buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button1_street", true).GetComponent<UIButtonMessage>();
            buttonMessage.target = MainObject;
            buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button2_Fighter", true).GetComponent<UIButtonMessage>();
            buttonMessage.target = MainObject;
            buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button3_Team", true).GetComponent<UIButtonMessage>();
            buttonMessage.target = MainObject;
            buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button4_Shop", true).GetComponent<UIButtonMessage>();
            buttonMessage.target = MainObject;
            buttonMessage = Util.Find(main.objectPanelMenu00Menu, "Button5_other", true).GetComponent<UIButtonMessage>();
            buttonMessage.target = MainObject;
        }
    }

    /// <summary>
    /// Shows a one-button dialog, polls each frame until a button is selected, then destroys the
    /// dialog. The texts come from the message master through the callers.
    /// </summary>
    private IEnumerator coShowDialog1(string text, string button)
    {
        var dialog = DialogPanel1.ShowDialogBox(Util.FindActive("DialogCamera", true));
        dialog.messageText = text;
        dialog.SetButtonText(button);
        while (dialog.selectedButton == DialogPanel1.Button.NONE)
        {
            yield return 0;
        }

        Destroy(dialog.gameObject);
    }

    /// <summary>
    /// Two-button variant. The chosen side runs its callback through onSelect, then the coroutine
    /// polls selectedButton and destroys the dialog. Every caller in this class passes both
    /// callbacks.
    /// </summary>
    private IEnumerator coShowDialog2(string text, string buttonLeft, string buttonRight, Action actLeft = null, Action actRight = null)
    {
        var dialog = DialogPanel2.ShowDialogBox(Util.FindActive("DialogCamera", true));
        dialog.messageText = text;
        dialog.SetButtonText(buttonLeft, buttonRight);
        dialog.onSelect += (button) =>
        {
            if (button == DialogPanel2.Button.Left)
            {
                actLeft();
            }
            else if (button == DialogPanel2.Button.Right)
            {
                actRight();
            }
        };

        while (dialog.selectedButton == DialogPanel2.Button.NONE)
        {
            yield return 0;
        }

        Destroy(dialog.gameObject);
    }

    /// <summary>
    /// Single entry point for screen changes: store the state, then let MenuReset rebuild the
    /// panels for it. MenuEvolution can call back in here while a rebuild is running, and the last
    /// call decides the screen.
    /// </summary>
    public void ChangeState(TRAINING_STATE nextState)
    {
        state = nextState;

        MenuReset();
    }

    /// <summary>
    /// Sends the compound request and prepares everything the animation needs. The old gauge
    /// fraction and the material infos are taken first, because after the response the base card
    /// has new experience and the materials are gone. On a request error the error dialog is shown
    /// and the state stays SELECT. If reloading the card, deck and currency lists fails, the forced
    /// return-to-title dialog is shown instead. On success the committed selection is cleared and
    /// the state becomes ANIMATION.
    /// </summary>
    private IEnumerator coRequestComposite()
    {
        //ロード画像を出す
        WebUtil.SetWaitPanel(true);

        //経験値ゲージ算出用情報
        beforeInfo = baseCardInfo;
        var card = UserData.UserCardFromUserCardID(baseCardId);
        MasterDB.CardLevel level = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, beforeInfo.level);
        MasterDB.CardLevel next = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, beforeInfo.level + 1);
        before_per = 1.0f;
        // Guards against a zero or negative span between the two level rows; in that case the
        // gauge counts as full. Example: level starts at 100, next level at 250, card has 160 exp,
        // giving (160 − 100) / 150 = 0.4.
        if ((next.require_exp - level.require_exp) > 0)
        {
            before_per = (float)(card.user_card_exp - level.require_exp) / (float)(next.require_exp - level.require_exp);
        }

        materialInfoList = new List<CardInfo>();
        // Ids whose info cannot be built are left out of materialInfoList but are still sent in
        // the request.
        foreach (var id in materialCardIds)
        {
            var info = MasterUtil.makeCardInfoFromUserCardID(id);
            if (info != null)
            {
                materialInfoList.Add(info);
            }
        }

        WebFunc.UserCardCompositeA(baseCardId, materialCardIds.ToArray());
        // Polls until the communication finishes. A response code of 0 means success; any other
        // code goes to the error dialog and ends the coroutine.
        while (WebUtil.WaitCheck(true))
        {
            yield return 0; //待ち
        }

        int ret = WebUtil.ResponseData(WebUtil.GetComData);

        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }
        // Reloads the card, deck and currency lists, so the local card exp, level and zenny match
        // the server before afterInfo is built from them.
        Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]
            {
				Sollavo.Lib.Web.Api.User.Data.Type.CardList,
                Sollavo.Lib.Web.Api.User.Data.Type.DeckList,
				Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList
            }
        );

        while (WebUtil.WaitCheck(true))
        {
            yield return 0; //待ち
        }

        int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);

        // A failed reload ends the coroutine without changing state, after the forced-return
        // dialog closes.
        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetForseMoveToTitleDialog();
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        UserData.GetDeckHPATK();

        main.StatusUpdate(true);

        //合成後のカード情報取得
        animMatCount = materialCardIds.Count;
        // The count was taken just before this clear. The committed cost, exp and rank reset to
        // zero, so returning to SELECT shows no pending materials.
        materialCardIds.Clear();
        useCurrencyNum = 0;
        addExp = 0;
        addRank = 0;

        // Built from the reloaded data, so it carries the new level, rank, stats and copy flag.
        afterInfo = MasterUtil.makeCardInfoFromUserCardID(baseCardId);

        //経験値ゲージ算出用情報
        card = UserData.UserCardFromUserCardID(baseCardId);
        level = MasterDB.GetCardLevelById(afterInfo.rarity, afterInfo.cardMode, afterInfo.level);
        next = MasterDB.GetCardLevelById(afterInfo.rarity, afterInfo.cardMode, afterInfo.level + 1);
        // Same fraction as before_per, but for the new level; the gauge animation stops at this
        // point.
        after_per = 1.0f;
        if ((next.require_exp - level.require_exp) > 0)
        {
            after_per = (float)(card.user_card_exp - level.require_exp) / (float)(next.require_exp - level.require_exp);
        }

        //ロード閉じる
        WebUtil.SetWaitPanel(false);

        // baseCardInfo still holds the old card here; coTrainingAnimation replaces it with
        // afterInfo when it finishes.
        ChangeState(TRAINING_STATE.ANIMATION);
    }

    /// <summary>
    /// Runs the same request-and-reload sequence as coRequestComposite, but for evolution, where
    /// only the base card is sent. No gauge fractions are computed because the evolution animation
    /// has no experience gauge. The error paths match the compound request. On success the state
    /// becomes EVOLUTION_ANIMATION.
    /// </summary>
    private IEnumerator coRequestEvolution()
    {
        //ロード画像を出す
        WebUtil.SetWaitPanel(true);

        beforeInfo = baseCardInfo;

        WebFunc.UserCardEvolutionA(baseCardId);
        while (WebUtil.WaitCheck(true))
        {
            yield return 0; //待ち
        }

        int ret = WebUtil.ResponseData(WebUtil.GetComData);

        if (ret != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(ret);
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }
        Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]
            {
				Sollavo.Lib.Web.Api.User.Data.Type.CardList,
                Sollavo.Lib.Web.Api.User.Data.Type.DeckList,
				Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList
            }
        );

        while (WebUtil.WaitCheck(true))
        {
            yield return 0; //待ち
        }

        int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);

        if (code != 0)
        {
            WebUtil.SetWaitPanel(false);
            main.SetForseMoveToTitleDialog();
            while (main.ErrorDialogState)
            {
                yield return 0;
            }
            yield break;
        }

        UserData.GetDeckHPATK();

        main.StatusUpdate(true);

        //合成後のカード情報取得
        animMatCount = materialCardIds.Count;
        materialCardIds.Clear();
        useCurrencyNum = 0;
        addExp = 0;
        addRank = 0;

        afterInfo = MasterUtil.makeCardInfoFromUserCardID(baseCardId);
        // The base is replaced right away rather than at the end of the animation;
        // coEvolutionAnimation only reads afterInfo.
        baseCardInfo = afterInfo;

        ///ロード閉じる
        WebUtil.SetWaitPanel(false);

        ChangeState(TRAINING_STATE.EVOLUTION_ANIMATION);
    }

    // 強化アニメーション
    private IEnumerator coTrainingAnimation()
    {
        // Plays the compound result in stages while taps are blocked: material hit effects, clone
        // tag removal, new rank stars, the level gauge, then the exit. The zenny labels first show
        // zero cost and the reloaded balance.
        Util.Find(panelCardCompound, "LV/BarEXP/BarExpUp", true).GetComponent<UISlider>().sliderValue = 0;
        main.SetLabelText("Info/Money/01_TotalZenny", "0", panelCardCompound);
        main.SetLabelText("Info/Money/01_Zenny01", UserData.userData.info.zenny.ToString(), panelCardCompound);
        main.InvalidTap(true);

        var bk = Util.Find(panelCardCompound, "Panel(bk)", true);
        AudioToolkitRequest.PlaySE("se_cd_01");

        var animList = new List<GameObject>();
        // One hit effect per consumed material, in slots 01 up to animMatCount; each matching
        // material card is hidden as its effect starts. animMatCount is at least 1 on this path
        // because OnButtonTrainingStart refuses an empty material list, so animList[0] exists.
        for (int i = 1; i <= animMatCount; i++)
        {
            var obj = Util.Find(panelCardCompound, string.Format("HitEffect{0:00}", i), true);
            obj.SetActive(true);
            obj.animation.Play("Transformation");
            animList.Add(obj);
            var cardObj = Util.Find(panelCardCompound, string.Format("Material/CardObject{0:00}", i), true);
            cardObj.SetActive(false);
        }

        // Only the first effect is waited on; all of them were started in the same frame with the
        // same clip.
        while (animList[0].animation.IsPlaying("Transformation"))
        {
            yield return 0;
        }

        for (int i = 1; i <= animMatCount; i++)
        {
            var obj = animList[i - 1];
            obj.animation.Play(string.Format("Hit{0:00}", i));
        }

        // Each effect is hidden as soon as its own Hit clip ends. The loop exits on the first
        // frame where none is playing.
        while (true)
        {
            bool isEnd = true;
            for (int i = 1; i <= animMatCount; i++)
            {
                var obj = animList[i - 1];
                if (obj.animation.IsPlaying(string.Format("Hit{0:00}", i)))
                {
                    isEnd = false;
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            if (isEnd)
            {
                break;
            }

            yield return 0;
        }

        // Runs only when the card lost its copy flag in this compound.
        if (beforeInfo.isCopy && !afterInfo.isCopy)
        {
            AudioToolkitRequest.PlaySE("se_cd_07");
            var clone = Util.Find(panelCardCompound, "Clone", true);
            clone.animation.Play("CloneTagBreak");
            while (clone.animation.IsPlaying("CloneTagBreak"))
            {
                yield return 0;
            }
            clone.SetActive(false);
        }

        //進化アニメーション
        if (beforeInfo.rank < afterInfo.rank)
        {
            // Stars up to the old rank shake, and the newly earned ones switch on. For rank 2 to
            // 4, stars 1–2 shake and stars 3–4 play StarOn. Star objects that cannot be found are
            // skipped.
            AudioToolkitRequest.PlaySE("se_cd_03");
            animList = new List<GameObject>();
            for (int i = 1; i <= afterInfo.rank; i++)
            {
                var star = Util.Find(panelCardCompound, "Rank/Stars/Star_anim" + i, true);
                if (star == null) { continue; }
                star.SetActive(true);
                if (i <= beforeInfo.rank)
                {
                    animList.Add(star);
                    star.animation.Play("StarShake" + (i / 2 == 0 ? "1" : "2"));
                }
                else
                {
                    animList.Add(star);
                    Util.Find(star, "StarOn", true).SetActive(true);
                    star.animation.Play("StarOn");
                }
            }

            if (animList.Count > 0)
            {
                // Waits on the first star only.
                while (animList[0].animation.isPlaying)
                {
                    yield return 0;
                }
            }

            //ランク上限値反映
            main.SetLabelText("Base/LV/01_LabelLV_max_pre", afterInfo.cardMaxLevel.ToString(), panelCardCompound);
            // Hides the bonus labels and shows stats for the new rank at the old level, because
            // the level gain is revealed later by the gauge.
            Util.Find(panelCardCompound, "Base/HP_ATK/01_LabelHP_bonus", true).SetActive(false);
            Util.Find(panelCardCompound, "Base/HP_ATK/01_LabelATK_bonus", true).SetActive(false);
            Util.Find(panelCardCompound, "Base/HP_ATK/01_LabelDEF_bonus", true).SetActive(false);
            var info = MasterDBUtil.MakeCardInfo(afterInfo.cardID, beforeInfo.level, afterInfo.rank, afterInfo.isCopy,afterInfo.isMyCard);
            main.SetLabelText("Base/HP_ATK/01_LabelHP_pre", info.hp == 0 ? "-" : info.hp.ToString(), panelCardCompound);
            main.SetLabelText("Base/HP_ATK/01_LabelATK_pre", info.atk == 0 ? "-" : info.atk.ToString(), panelCardCompound);
            main.SetLabelText("Base/HP_ATK/01_LabelDEF_pre", info.def == 0 ? "-" : info.def.ToString(), panelCardCompound);

            AudioToolkitRequest.PlaySE("se_cd_05");
            var breakthrough = Util.Find(panelCardCompound, "Rank/Breakshrough", true);
            breakthrough.SetActive(true);
            panelCardCompound.animation.Play("Breakthrough");
            while (panelCardCompound.animation.IsPlaying("Breakthrough"))
            {
                yield return 0;
            }
            breakthrough.SetActive(false);
        }

        // The backdrop slides in fully before the gauge starts.
        bk.SetActive(true);
        panelCardCompound.animation.Play("CardBK_in");
        while (panelCardCompound.animation.IsPlaying("CardBK_in"))
        {
            yield return 0;
        }

        var effect = Util.Find(panelCardCompound, "Rise", true);
        effect.SetActive(true);
        effect.animation.Play("CardRise");

        // Gauge state. nowLevel steps from the old level toward afterInfo.level, and nowLevelExp
        // and nextExp bound the current level. lastExp is the final exp, and time starts at
        // before_per so the gauge resumes where the card was. The next-level lookup is capped at
        // cardMaxLevel, so at the cap nextExp equals nowLevelExp.
        int nowLevel = beforeInfo.level;
        int nowLevelExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, nowLevel).require_exp;
        int nextExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, Mathf.Min(afterInfo.cardMaxLevel, nowLevel + 1)).require_exp;
        int dispExp = (int)Mathf.Lerp(nowLevelExp, nextExp, before_per);
        int lastExp = UserData.UserCardFromUserCardID(baseCardId).user_card_exp;
        float scale = before_per;
        float time = before_per / EXP_GAUGE_SPAN * EXP_GAUGE_SPAN;

        var slider = Util.Find(panelCardCompound, "LV/BarEXP/BarExpNow", true).GetComponent<UISlider>();
        // Each frame advances time by deltaTime, and every EXP_GAUGE_SPAN of time crosses one
        // level. Example: before_per 0.4 at level 10, ending at level 12 with after_per 0.25.
        // After 0.6 s the gauge wraps to level 11 with a popup, one second later it reaches level
        // 12, and it stops once scale reaches 0.25, about 0.25 s after that.
        while (true)
        {
            AudioToolkitRequest.PlaySE("se_cd_04");
            // A tap skips to the final values: level, stats, exp still needed for the next level,
            // a gained count of zero, and the gauge at after_per. The level-up popup plays only if
            // the level actually rose.
            if (Input.GetMouseButtonDown(0))
            {
                dispExp = lastExp;
                nextExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, Mathf.Min(afterInfo.cardMaxLevel, afterInfo.level + 1)).require_exp;
                main.SetLabelText("Base/LV/01_LabelLV_pre", afterInfo.level.ToString(), panelCardCompound);
                main.SetLabelText("Base/HP_ATK/01_LabelHP_pre", afterInfo.hp == 0 ? "-" : afterInfo.hp.ToString(), panelCardCompound);
                main.SetLabelText("Base/HP_ATK/01_LabelATK_pre", afterInfo.atk == 0 ? "-" : afterInfo.atk.ToString(), panelCardCompound);
                main.SetLabelText("Base/HP_ATK/01_LabelDEF_pre", afterInfo.def == 0 ? "-" : afterInfo.def.ToString(), panelCardCompound);
                main.SetLabelText("Base/LV/01_LabelEXP_next", (nextExp - dispExp).ToString(), panelCardCompound);
                main.SetLabelText("Base/LV/01_labelEXP_up", (lastExp - dispExp).ToString(), panelCardCompound);
                if (nowLevel < afterInfo.level)
                {
                    StartCoroutine(coShowLevelUp());
                }
                slider.sliderValue = after_per;
                break;
            }

            time += Time.deltaTime;

            // Crossing a level boundary: time wraps back by one second and nowLevel advances.
            if (time >= EXP_GAUGE_SPAN)
            {
                float beforeTime = time;
                time -= 1.0f;
                nowLevel++;
                // Once nowLevel would pass the final level, it is held there and time is restored.
                // time then equals beforeTime, so no extra popup or label change follows, and time
                // stays past the span until the stop check ends the loop.
                if (nowLevel > afterInfo.level)
                {
                    nowLevel = afterInfo.level;
                    nowLevelExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, nowLevel).require_exp;
                    nextExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, Mathf.Min(afterInfo.cardMaxLevel, nowLevel + 1)).require_exp;
                    time = beforeTime;
                }

                var info = MasterDBUtil.MakeCardInfo(afterInfo.cardID, nowLevel, afterInfo.rank, afterInfo.isCopy, afterInfo.isMyCard);

                nowLevelExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, nowLevel).require_exp;
                nextExp = MasterDB.GetCardLevelById(beforeInfo.rarity, beforeInfo.cardMode, Mathf.Min(afterInfo.cardMaxLevel, nowLevel + 1)).require_exp;
                // time differs from beforeTime only when a real level was gained on this step.
                if (time != beforeTime)
                {
                    StartCoroutine(coShowLevelUp());
                    main.SetLabelText("Base/LV/01_LabelLV_pre", nowLevel.ToString(), panelCardCompound);
                    main.SetLabelText("Base/HP_ATK/01_LabelHP_pre", info.hp == 0 ? "-" : info.hp.ToString(), panelCardCompound);
                    main.SetLabelText("Base/HP_ATK/01_LabelATK_pre", info.atk == 0 ? "-" : info.atk.ToString(), panelCardCompound);
                    main.SetLabelText("Base/HP_ATK/01_LabelDEF_pre", info.def == 0 ? "-" : info.def.ToString(), panelCardCompound);
                }
                // A level whose next lookup returns the same require_exp, as at the max-level cap,
                // has no span. The gauge is emptied, both exp labels read 0 and the loop ends.
                if (nextExp == nowLevelExp)
                {
                    dispExp = nowLevelExp;
                    scale = 0.0f;
                    slider.sliderValue = scale;
                    main.SetLabelText("Base/LV/01_LabelEXP_next", "0", panelCardCompound);
                    main.SetLabelText("Base/LV/01_labelEXP_up", "0", panelCardCompound);
                    break;
                }
            }

            // Within a level the shown exp is interpolated: nowLevelExp 100, nextExp 250 and scale
            // 0.4 give dispExp 160.
            scale = time / EXP_GAUGE_SPAN;
            dispExp = (int)Mathf.Lerp(nowLevelExp, nextExp, scale);

            // At the final level the gauge stops at after_per, and the exact final exp replaces
            // the interpolated value, so int truncation cannot leave a stray remainder in the
            // labels.
            if (nowLevel == afterInfo.level && scale >= after_per)
            {
                scale = after_per;
                dispExp = lastExp;
            }

            main.SetLabelText("Base/LV/01_LabelEXP_next", (nextExp - dispExp).ToString(), panelCardCompound);
            main.SetLabelText("Base/LV/01_labelEXP_up", (lastExp - dispExp).ToString(), panelCardCompound);

            if (nowLevel == afterInfo.level && scale >= after_per)
            {
                slider.sliderValue = after_per;
                break;
            }

            slider.sliderValue = scale;
            yield return 0;
        }

        // After the gauge, the rise effect stops and the coroutine waits for any running level-up
        // popup; coShowLevelUp deactivates that popup itself.
        effect.animation.Stop("CardRise");
        effect.SetActive(false);
        GameObject levelUp = Util.Find(panelCardCompound, "Base/LevelUp", true);
        while (levelUp.activeSelf)
        {
            yield return 0;
        }

        panelCardCompound.animation.Play("CardBK_out");
        while (panelCardCompound.animation.IsPlaying("CardBK_out"))
        {
            yield return 0;
        }

        bk.SetActive(false);

        // When the tab bar is visible and the card has just reached max rank and max level, the
        // unlock effect plays on the tab bar, where SetPanelTab then switches on the evolution
        // tab.
        if (panelTab.activeSelf && afterInfo.rank == RANK_MAX && afterInfo.level == afterInfo.cardMaxLevel)
        {
            panelTab.animation.Play("AwakeUnlockEffect");
            while (panelTab.animation.isPlaying)
            {
                yield return 0;
            }
        }

		main.InvalidTap(false);

        // The result becomes the new base, so a further compound starts from it. SELECT rebuilds
        // the panel with the cleared materials.
        baseCardInfo = afterInfo;
        ChangeState(TRAINING_STATE.SELECT);
    }

    /// <summary>
    /// Shows the level-up badge and plays its clips. If the clips are still running from a previous
    /// level, they are stopped and restarted, so quick successive level gains restart the popup.
    /// levelUp stays active until both clips end, and coTrainingAnimation waits on that.
    /// </summary>
    private IEnumerator coShowLevelUp()
    {
        var levelUp = Util.Find(panelCardCompound, "Base/LevelUp", true);
        levelUp.SetActive(true);
        if (panelCardCompound.animation.IsPlaying("CardLevelUp")) { panelCardCompound.animation.Stop("CardLevelUp"); }
        var level = Util.Find(panelCardCompound, "Base/LV/01_LabelLV_pre", true);
        if (level.animation.IsPlaying("LvUpNum")) { level.animation.Stop("LvUpNum"); }
        AudioToolkitRequest.PlaySE("se_cd_06");
        panelCardCompound.animation.Play("CardLevelUp");
        level.animation.Play("LvUpNum");
        while (panelCardCompound.animation.IsPlaying("CardLevelUp") || level.animation.IsPlaying("LvUpNum"))
        {
            yield return 0;
        }
        levelUp.SetActive(false);
    }

    /// <summary>
    /// Plays the evolution result: five source effects with their item slots hidden, then a card
    /// effect. After about 1.67 s (10/6 seconds summed from deltaTime) the stats switch to
    /// afterInfo and a second card effect plays. Then taps are re-enabled, all seven effect objects
    /// are hidden and the screen returns to BASE_SELECT.
    /// </summary>
    private IEnumerator coEvolutionAnimation()
    {
        main.SetLabelText("Info/Money/01_TotalZenny", "0", panelArousal);
        main.SetLabelText("Info/Money/01_Zenny01", UserData.userData.info.zenny.ToString(), panelArousal);
        main.InvalidTap(true);

        AudioToolkitRequest.PlaySE("se_cd_01");

        var animList = new List<GameObject>();
        // All five slots animate, however many items the recipe needed.
        for (int i = 1; i <= 5; i++)
        {
            var obj = Util.Find(panelArousal, string.Format("AnimAll/AwakeEffect_{0:00}", i), true);
            obj.SetActive(true);
            obj.animation.Play(string.Format("AwakeSorceEffect_{0:00}", i));
            animList.Add(obj);
            var cardObj = Util.Find(panelArousal, string.Format("Material/ItemObject{0:00}", i), true);
            cardObj.SetActive(false);
        }

        bool isAnimationPlaying = true;
        // The wait yields before checking, so the clips get at least one frame to start before
        // isPlaying is read.
        while (isAnimationPlaying)
        {
            yield return 0;
            isAnimationPlaying = false;
            animList.ForEach(obj =>
            {
                if (obj.animation.isPlaying) { isAnimationPlaying = true; }
            });
        }

        var effect = Util.Find(panelArousal, "AnimAll/AwakeEffect_06", true);
        effect.SetActive(true);
        effect.animation.Play("AwakeCardEffect_01");

        float frameCount = 0.0f;
        while (frameCount < (10.0f / 6.0f))
        {
            frameCount += Time.deltaTime;
            yield return 0;
        }

        Util.Find(panelArousal, "Base/HP_ATK/01_LabelHP_bonus", true).SetActive(false);
        Util.Find(panelArousal, "Base/HP_ATK/01_LabelATK_bonus", true).SetActive(false);
        Util.Find(panelArousal, "Base/HP_ATK/01_LabelDEF_bonus", true).SetActive(false);
        main.SetLabelText("Base/HP_ATK/01_LabelHP_pre", afterInfo.hp == 0 ? "-" : afterInfo.hp.ToString(), panelArousal);
        main.SetLabelText("Base/HP_ATK/01_LabelATK_pre", afterInfo.atk == 0 ? "-" : afterInfo.atk.ToString(), panelArousal);
        main.SetLabelText("Base/HP_ATK/01_LabelDEF_pre", afterInfo.def == 0 ? "-" : afterInfo.def.ToString(), panelArousal);

        effect = Util.Find(panelArousal, "AnimAll/AwakeEffect_07", true);
        effect.SetActive(true);
        effect.animation.Play("AwakeCardEffect_02");

        while (effect.animation.IsPlaying("AwakeCardEffect_02"))
        {
            yield return 0;
        }
        
		main.InvalidTap(false);

        for (int i = 1; i <= 7; i++)
        {
            var obj = Util.Find(panelArousal, string.Format("AnimAll/AwakeEffect_{0:00}", i), true);
            obj.SetActive(false);
        }

        ChangeState(TRAINING_STATE.BASE_SELECT);
        yield break;
    }

    /// <summary>
    /// Routes to the builder for the current state, then refreshes the tab bar, which depends on
    /// both the state and baseCardInfo.
    /// </summary>
    private void MenuReset()
    {
        switch (state)
        {
            case TRAINING_STATE.BASE_SELECT:
                MenuBaseSelect();
                break;
            case TRAINING_STATE.SELECT:
                MenuSelect();
                break;
            case TRAINING_STATE.MATERIAL_SELECT:
                MenuMaterialSelect();
                break;
            case TRAINING_STATE.ANIMATION:
                MenuAnimation();
                break;
            case TRAINING_STATE.EVOLUTION:
                MenuEvolution();
                break;
            case TRAINING_STATE.EVOLUTION_ANIMATION:
                MenuEvolutionAnimation();
                break;
            case TRAINING_STATE.EVOLUTION_MATERIAL:
                MenuEvolutionMaterial();
                break;
        }
        SetPanelTab();
    }

    /// <summary>
    /// Shows only the base list and forgets the previous base and materials. The list reports the
    /// pick through OnSelectBaseCard and allows a single selection.
    /// </summary>
    private void MenuBaseSelect()
    {
        panelBaseCardSelect.SetActive(true);
        panelMaterialCardSelect.SetActive(false);
        panelCardCompound.SetActive(false);
        panelArousal.SetActive(false);
        panelArousalItem.SetActive(false);

        baseCardId = 0;
        baseCardInfo = null;
        materialCardIds = new List<int>();

        var listObj = Util.Find(panelBaseCardSelect, "CardList", true);
        cardListObject = listObj.GetComponent<CardList>();
        if (cardListObject == null)
        {
            cardListObject = listObj.AddComponent<CardList>();
        }

        cardListObject.Init(CardList.SELECT_CASE.COMPOSITE_BASE, OnSelectBaseCard, null, 1);
    }

    /// <summary>
    /// Builds the compound confirmation panel from committed values only, so leaving the material
    /// list without confirming shows the earlier selection again.
    /// </summary>
    private void MenuSelect()
    {
        panelBaseCardSelect.SetActive(false);
        panelMaterialCardSelect.SetActive(false);
        panelCardCompound.SetActive(true);
        panelArousal.SetActive(false);
        panelArousalItem.SetActive(false);

        //ベースカード
        var baseObj = Util.Find(panelCardCompound, "Base", true);
        baseCardObj.SetUserCardId(baseCardId);
        baseCardObj.SetAddParam(addExp, addRank, false);

        //カードリスト
        int i = 1;
        // Material slots are filled in order from 01. An id without a slot object is skipped but
        // still counted.
        foreach (int id in materialCardIds)
        {
            string path = string.Format("Info/Material/CardObject{0:00}", i);
            GameObject cardLink = Util.Find(panelCardCompound, path, false);
            if (cardLink != null)
            {
                CardInfo Matinfo = MasterUtil.makeCardInfoFromUserCardID(id);
                CardFace cardFace = Util.Find(cardLink, "CardFace", true).GetComponent<CardFace>();
                cardFace.autoResourceControl = false;
                cardFace.SetCardInfo(Matinfo, true);
                main.SetSingleTouchEvent(cardLink, "OnButtonMaterialCardSelect", this.gameObject);
                cardLink.SetActive(true);
            }
            i++;
        }

        // Slots after the last material, up to MATERIAL_NUM_MAX, are hidden, which clears
        // leftovers from an earlier selection.
        for (; i <= MATERIAL_NUM_MAX; i++)
        {
            string path = string.Format("Info/Material/CardObject{0:00}", i);
            GameObject cardLink = Util.Find(panelCardCompound, path, false);
            if (cardLink != null)
            {
                cardLink.SetActive(false);
            }
        }

        GameObject material_empty = Util.Find(panelCardCompound, "Info/Material/Label", false);
        material_empty.SetActive(materialCardIds.Count <= 0);

        //進化予測
        int nextRank = baseCardInfo.rank + addRank;
        // The rank preview is bounded by RANK_MAX, matching the clamp OnSelectMaterialCard applies
        // to addRank.
        if (nextRank > RANK_MAX)
        {
            nextRank = RANK_MAX;
        }
        //-星
        GameObject star_in = Util.Find(panelCardCompound, "Base/Rank/Stars", true);
        // For each rank slot, StarOn shows ranks already owned, and StarCheck, restarted as a
        // ping-pong alpha tween, marks the ranks this compound would add. Base rank 2 with addRank
        // 2 shows StarOn at 1–2 and StarCheck at 3–4.
        for (int i2 = 1; i2 <= RANK_MAX; i2++)
        {
            GameObject offStar = Util.Find(star_in, string.Format("StarOff{0:00}", i2), true);
            offStar.SetActive(true);

            GameObject onStar = Util.Find(star_in, string.Format("Star_anim{0:0}", i2), true);
            GameObject star = Util.Find(onStar, "StarOn", true);
            star.SetActive(i2 <= baseCardInfo.rank);

            GameObject check = Util.Find(onStar, "StarCheck", true);
            check.GetComponent<UIInternalNode>().nodeColor = new Color(1f, 1f, 1f, 1f);
            check.SetActive((baseCardInfo.rank < i2) && (i2 <= nextRank));
            var tween = Util.FindAndGetComponent<TweenAlpha>(check, "StarOn");
            UITweener.Begin<TweenAlpha>(Util.Find(check, "StarOn", true), tween.duration);
            tween.style = UITweener.Style.PingPong;
        }

        GameObject info = Util.Find(panelCardCompound, "Info/Money", true);
        main.SetLabelText("01_TotalZenny", useCurrencyNum.ToString(), info);
        main.SetLabelText("01_Zenny01", UserData.userData.info.zenny.ToString(), info);

        // The remaining zenny after the cost gets a color-tag prefix: one tag when nothing is
        // spent, another when the balance stays positive, and none at zero or below. Example: 1000
        // with a cost of 300 shows the second tag and 700.
        int reduceZenny = UserData.userData.info.zenny - useCurrencyNum;
        string remainZenny = (UserData.userData.info.zenny == reduceZenny ? "[FFFFFF]" : reduceZenny > 0 ? "[FFFF00]" : string.Empty) + reduceZenny.ToString();
        main.SetLabelText("01_Zenny02", remainZenny, info);
    }

    /// <summary>
    /// Opens the material list with the base card's id, info and type, so the list can treat the
    /// base and same-type cards by its own rules, and preselects the committed materials. Changes
    /// come back through OnSelectMaterialCard, up to MATERIAL_NUM_MAX cards.
    /// </summary>
    private void MenuMaterialSelect()
    {
        panelBaseCardSelect.SetActive(false);
        panelMaterialCardSelect.SetActive(true);
        panelCardCompound.SetActive(false);
        panelArousal.SetActive(false);
        panelArousalItem.SetActive(false);

        var listObj = Util.Find(panelMaterialCardSelect, "CardList", true);
        cardListObject = listObj.GetComponent<CardList>();
        if (cardListObject == null)
        {
            cardListObject = listObj.AddComponent<CardList>();
        }

        cardListObject.baseUserCardId = baseCardId;
        cardListObject.baseCardInfo = MasterUtil.makeCardInfoFromUserCardID(baseCardId);
        cardListObject.baseCardType = baseCardInfo.type;
        cardListObject.Init(CardList.SELECT_CASE.COMPOSITE_MATERIAL, null, OnSelectMaterialCard, MATERIAL_NUM_MAX);
        cardListObject.InitSelectCardIds(materialCardIds);

        UserData.UserCard card = UserData.UserCardFromUserCardID(baseCardId);
        // Predicted level after the committed exp, capped at the card's stored level maximum.
        // OnSelectMaterialCard recomputes the same labels while the selection changes.
        int preLevel = MasterDB.GetCardLevel(baseCardInfo.rarity, baseCardInfo.cardMode, card.user_card_exp + addExp, card.user_card_level_max);

        // ゼニー
        main.SetLabelText("01_LabelTotal", useCurrencyNum.ToString(), panelMaterialCardSelect);
        // 経験値
        main.SetLabelText("01_LabelEXP", addExp.ToString(), panelMaterialCardSelect);
        // 現在のレベル
        main.SetLabelText("01_LabelLVnow", baseCardInfo.level.ToString(), panelMaterialCardSelect);
        // 強化後のレベル
        main.SetLabelText("01_LabelLVup", preLevel.ToString(), panelMaterialCardSelect);
    }

    private void MenuAnimation()
    {
        StartCoroutine(coTrainingAnimation());
    }

    /// <summary>
    /// Evolution is offered only at max rank and max level. Otherwise the method falls back to
    /// SELECT through ChangeState, and that inner call rebuilds the panels and tab bar.
    /// </summary>
    private void MenuEvolution()
    {
        bool isTrainingMax = (baseCardInfo.rank == RANK_MAX) && (baseCardInfo.level == baseCardInfo.cardMaxLevel);
        if (!isTrainingMax)
        {
            ChangeState(TRAINING_STATE.SELECT);
            return;
        }

        panelBaseCardSelect.SetActive(false);
        panelMaterialCardSelect.SetActive(false);
        panelCardCompound.SetActive(false);
        panelArousal.SetActive(true);
        panelArousalItem.SetActive(false);

        //ベースカード
        var baseObj = Util.Find(panelArousal, "Base", true);
        var baseCard = baseObj.GetComponent<TrainingBaseCardObject>();
        baseCard.SetUserCardId(baseCardId);
        // Shows the base with one pending rank and no exp gain.
        baseCard.SetAddParam(0, 1, true);

        int useZenny = 0;
        // Recipe rows are sorted by currency id, highest first, so the item slots come out in a
        // fixed order. The row with currency id 2 is read as the zenny cost and takes no slot.
        var evoInfo = MasterDBEvolutionMaterial.ByCardRarityAndType(baseCardInfo.rarity, baseCardInfo.type);
        evoInfo.Sort((a, b) => b.currency_id - a.currency_id);

        int i = 1;
        foreach (var row in evoInfo)
        {
            if (row.currency_id == 2)
            {
                useZenny = row.currency_num;
                continue;
            }

            int num;
            // TryGetValue leaves num at 0 for an item the user does not own.
            UserData.userData.info.arousalItem.TryGetValue(row.currency_id, out num);

            var currency = MasterDB.GetCurrencyImageById(row.currency_id);
            // Each unit of an item takes its own slot, white if owned and gray otherwise: needing
            // 3 while owning 1 gives one white and two gray slots. Slots past the last ItemObject
            // are skipped while i keeps counting.
            for (var q = 1; q <= row.currency_num; q++)
            {
                string path = string.Format("Info/Material/ItemObject{0:00}", i);
                GameObject cardLink = Util.Find(panelArousal, path, false);
                if (cardLink != null)
                {
                    var sprite = Util.Find(cardLink, "offset/image", true).GetComponent<UISprite>();
                    sprite.spriteName = currency.image;
                    sprite.MakePixelPerfect();
                    sprite.color = (num >= q) ? Color.white : Color.gray;
                    cardLink.SetActive(true);
                }
                i++;
            }
        }

        for (; i <= MATERIAL_NUM_MAX; i++)
        {
            string path = string.Format("Info/Material/ItemObject{0:00}", i);
            GameObject cardLink = Util.Find(panelArousal, path, false);
            if (cardLink != null)
            {
                cardLink.SetActive(false);
            }
        }

        //-星
        GameObject star_in = Util.Find(panelArousal, "Base/Rank/Stars", true);
        // All stars are lit, because this panel is only reached at RANK_MAX.
        for (int i2 = 1; i2 <= RANK_MAX; i2++)
        {
            GameObject offStar = Util.Find(star_in, string.Format("StarOff{0:00}", i2), true);
            offStar.SetActive(true);

            GameObject onStar = Util.Find(star_in, string.Format("Star_anim{0:0}", i2), true);
            GameObject star = Util.Find(onStar, "StarOn", true);
            star.SetActive(true);
        }

        GameObject info = Util.Find(panelArousal, "Info/Money", true);
        main.SetLabelText("01_TotalZenny", useZenny.ToString(), info);
        main.SetLabelText("01_Zenny01", UserData.userData.info.zenny.ToString(), info);

        // Same remaining-zenny coloring as MenuSelect, using the recipe's zenny cost.
        int reduceZenny = UserData.userData.info.zenny - useZenny;
        string remainZenny = (UserData.userData.info.zenny == reduceZenny ? "[FFFFFF]" : reduceZenny > 0 ? "[FFFF00]" : string.Empty) + reduceZenny.ToString();
        main.SetLabelText("01_Zenny02", remainZenny, info);
    }

    private void MenuEvolutionAnimation()
    {
        StartCoroutine(coEvolutionAnimation());
    }

    /// <summary>
    /// Lists owned counts for every currency in the master table that has a box on the item panel.
    /// The box name pads the id to five digits, so id 12 gives BoxItem00012, and currencies without
    /// a box are skipped.
    /// </summary>
    private void MenuEvolutionMaterial()
    {
        panelBaseCardSelect.SetActive(false);
        panelMaterialCardSelect.SetActive(false);
        panelCardCompound.SetActive(false);
        panelArousal.SetActive(false);
        panelArousalItem.SetActive(true);

        foreach (var dat in MasterDB.table_currency.Keys)
        {
            var currencyId = dat;
            var item = Util.Find(panelArousalItem, string.Format("Panel(ItemList)/BoxItem{0:00000}", currencyId), false);
            if (item == null)
            {
            }
            else
            {
                var currency = MasterDB.GetCurrencyById(currencyId);
                main.SetLabelText("label_ItemName", currency.currency_name, item);
                int iNum;
                UserData.userData.info.arousalItem.TryGetValue(currencyId, out iNum);
                main.SetLabelText("label_ItemNum", iNum.ToString(), item);
            }
        }
    }

    /// <summary>
    /// Leaves the screen. The back button is pointed at the main object's deck-back handler, the
    /// main object is told to return, and destroying this object runs OnDestroy's cleanup.
    /// </summary>
    private void BackToCardTop()
    {
        BackButtonController.Reset();
        BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonDeckBack");
        main.mainObj.OnButtonTrainingBack();

		Destroy(gameObject);
    }

    /// <summary>
    /// The tab bar appears only in the compound and evolution states and their animations, and only
    /// for base cards with a rarity value of 3 or above. Inside it, the training pair marks which
    /// mode is current. The evolution tab is clickable only while training a card at max rank and
    /// level; otherwise the locked version shows.
    /// </summary>
    private void SetPanelTab()
    {
        if (state != TRAINING_STATE.SELECT && state != TRAINING_STATE.EVOLUTION && state != TRAINING_STATE.ANIMATION && state != TRAINING_STATE.EVOLUTION_ANIMATION)
        {
            panelTab.SetActive(false);
            return;
        }
        if ((int)baseCardInfo.rarity < 3)
        {
            panelTab.SetActive(false);
            return;
        }
        panelTab.SetActive(true);

        GameObject button = null;
        var isTraining = (state == TRAINING_STATE.SELECT || state == TRAINING_STATE.ANIMATION);
        var isEvolution = (state == TRAINING_STATE.EVOLUTION || state == TRAINING_STATE.EVOLUTION_ANIMATION);
        var isTrainingMax = (baseCardInfo.rank == RANK_MAX) && (baseCardInfo.level == baseCardInfo.cardMaxLevel);
        button = Util.Find(panelTab, "01_Button_Strengthening", true);
        button.SetActive(isEvolution);
        button = Util.Find(panelTab, "01_Button_nowStrengthening", true);
        button.SetActive(isTraining);
        button = Util.Find(panelTab, "02_Button_nowArousal", true);
        button.SetActive(isEvolution);
        button = Util.Find(panelTab, "02_Button_ArousalOff", true);
        button.SetActive(isTraining && !isTrainingMax);
        button = Util.Find(panelTab, "02_Button_ArousalOn", true);
        button.SetActive(isTraining && isTrainingMax);
    }

    /// <summary>
    /// Back walks one step up the flow. During ANIMATION and EVOLUTION_ANIMATION nothing matches,
    /// so back cannot interrupt an animation.
    /// </summary>
    private void OnButtonBack()
    {
        switch (state)
        {
            case TRAINING_STATE.BASE_SELECT:
                BackToCardTop();
                break;
            case TRAINING_STATE.SELECT:
            case TRAINING_STATE.EVOLUTION:
                ChangeState(TRAINING_STATE.BASE_SELECT);
                break;
            case TRAINING_STATE.MATERIAL_SELECT:
                ChangeState(TRAINING_STATE.SELECT);
                break;
            case TRAINING_STATE.EVOLUTION_MATERIAL:
                ChangeState(TRAINING_STATE.EVOLUTION);
                break;
        }
    }

    /// <summary>
    /// Copies the committed ids into the buffer before opening the list, so confirming right away
    /// keeps the current material ids.
    /// </summary>
    public void OnButtonMaterialCardSelect()
    {
        buf_materialCardIds = new List<int>();
        foreach (int id in materialCardIds)
        {
            buf_materialCardIds.Add(id);
        }
        ChangeState(TRAINING_STATE.MATERIAL_SELECT);
    }

    /// <summary>
    /// A new base card starts with empty materials and zero cost, exp and rank, both committed and
    /// buffered, before the compound panel opens.
    /// </summary>
    public void OnSelectBaseCard(int userCardId)
    {
        baseCardId = userCardId;
        AudioToolkitRequest.PlaySE("se_tap_01"); //カードを選択しました

        baseCardInfo = MasterUtil.makeCardInfoFromUserCardID(baseCardId);

        materialCardIds = new List<int>();
        useCurrencyNum = 0;
        buf_useCurrencyNum = 0;
        addExp = 0;
        buf_addExp = 0;
        addRank = 0;
        buf_addRank = 0;

        ChangeState(TRAINING_STATE.SELECT);
    }

    /// <summary>
    /// Called by the material list with its full selected id list; the buffered totals are rebuilt
    /// from scratch on each call, and the base card is skipped if present. Each material costs the
    /// base level's base_composite_currency_num plus its own level's
    /// material_composite_currency_num, for example 50 + 30 = 80. Its composite_exp is multiplied
    /// by SAME_TYPE_BONUS when the types match.
    /// </summary>
    public void OnSelectMaterialCard(List<int> cardIdList)
    {
        MasterDB.CardLevel level = MasterDB.GetCardLevelById(baseCardInfo.rarity, baseCardInfo.cardMode, baseCardInfo.level);
        buf_materialCardIds = new List<int>();
        buf_useCurrencyNum = 0;
        buf_addExp = 0;
        buf_addRank = 0;

        foreach (int id in cardIdList)
        {
            if (id != baseCardId)
            {
                buf_materialCardIds.Add(id);

                CardInfo Matinfo = MasterUtil.makeCardInfoFromUserCardID(id);
                MasterDB.CardLevel mat_level = MasterDB.GetCardLevelById(Matinfo.rarity, Matinfo.cardMode, Matinfo.level);
                buf_useCurrencyNum += level.base_composite_currency_num + mat_level.material_composite_currency_num;
                int exp = mat_level.composite_exp;
                if (baseCardInfo.type == Matinfo.type)
                {
                    exp = (int)(exp * Training.SAME_TYPE_BONUS);
                }
                buf_addExp += exp;
                // Rank gain: a copy of the same card adds its own rank. The running total is
                // clamped so base plus gain never exceeds RANK_MAX; base rank 3 with gains 2 and 1
                // is cut from 3 to 2.
                int rank = 0;
                if (baseCardInfo.cardID == Matinfo.cardID)
                {
                    rank = Matinfo.rank;
                }
                else if (Matinfo.cardMode == 3) //不思議カードなら★1
                {
                    rank = 1;
                }
                if (rank > 0)
                {
                    buf_addRank += rank;
                    if (baseCardInfo.rank + buf_addRank > RANK_MAX)
                    {
                        buf_addRank = (RANK_MAX - baseCardInfo.rank);
                    }
                }
            }
        }

        //他アイテムを考慮する必要がないので、簡易算出にとどめる
        UserData.UserCard card = UserData.UserCardFromUserCardID(baseCardId);
        var rare = MasterDBCardRarity.ByCardRarity((int)baseCardInfo.rarity, baseCardInfo.cardMode);
        // The level cap used for the preview grows by 5 per rank above 1, including the pending
        // gain. For card_level_max 30, rank 3 and gain 2, the cap is 30 + 4 × 5 = 50.
        int maxLevel = rare.card_level_max + (baseCardInfo.rank - 1 + buf_addRank) * 5;
        int preLevel = MasterDB.GetCardLevel(baseCardInfo.rarity, baseCardInfo.cardMode, card.user_card_exp + buf_addExp, maxLevel);
        main.SetLabelText("01_LabelTotal", buf_useCurrencyNum.ToString(), panelMaterialCardSelect);
        main.SetLabelText("01_LabelEXP", buf_addExp.ToString(), panelMaterialCardSelect);
        main.SetLabelText("01_LabelLVup", preLevel.ToString(), panelMaterialCardSelect);
    }

    /// <summary>
    /// Commits the buffered selection and totals, then returns to SELECT, whose panel reads only
    /// the committed values.
    /// </summary>
    public void OnSelectMaterialCardConfirm()
    {
        materialCardIds = new List<int>();
        foreach (int id in buf_materialCardIds)
        {
            materialCardIds.Add(id);
        }
        useCurrencyNum = buf_useCurrencyNum;
        addExp = buf_addExp;
        addRank = buf_addRank;
        buf_materialCardIds.Clear();

        ChangeState(TRAINING_STATE.SELECT);
    }

    /// <summary>
    /// Only clears the list's selection; the committed values stay as they are until OK is pressed.
    /// </summary>
    public void OnSelectMaterialCardClear()
    {
        cardListObject.SelectIdsClear();
    }

    //"強化する" 
    private void OnButtonTrainingStart()
    {
        // Checks run in this order, and each one shows a one-button dialog and stops: max level
        // with no rank to gain, no materials, then too little zenny. Max level is still allowed
        // when materials add rank, because rank raises the level cap.
        if (baseCardInfo.level == baseCardInfo.cardMaxLevel && addRank == 0)
        {
            string message = MasterDB.GetMessageCardTrainingByCode("LEVEL_ALREADY_MAX");
            string button = MasterDB.GetMessageButtonByCode("ACCEPT");
            StartCoroutine(coShowDialog1(message, button));
            return;
        }

        if (materialCardIds == null || materialCardIds.Count == 0)
        {
            string message = MasterDB.GetMessageCardTrainingByCode("NO_MATERIAL");
            string button = MasterDB.GetMessageButtonByCode("ACCEPT");
            StartCoroutine(coShowDialog1(message, button));
            return;
        }

        if (UserData.userData.info.zenny < useCurrencyNum)
        {
            string message = MasterDB.GetMessageCardTrainingByCode("NO_ZENNY");
            string button = MasterDB.GetMessageButtonByCode("ACCEPT");
            StartCoroutine(coShowDialog1(message, button));
            return;
        }

        ShowConfirmDialog();
    }

    private void ShowConfirmDialog()
    {
        string message = string.Format(MasterDB.GetMessageCardTrainingByCode("CONFIRM"), baseCardInfo.name);
        string buttonLeft = MasterDB.GetMessageButtonByCode("NO");
        string buttonRight = MasterDB.GetMessageButtonByCode("YES");
        StartCoroutine(coShowDialog2(message, buttonLeft, buttonRight, OnButtonConfirmCancel, OnButtonConfirmOK));
    }

    /// <summary>
    /// A second confirmation is asked when any material has a rarity value of 3 or more; finding
    /// the first such card is enough.
    /// </summary>
    private void OnButtonConfirmOK()
    {
        bool isRare = false;
        foreach (int id in materialCardIds)
        {
            var info = MasterUtil.makeCardInfoFromUserCardID(id);
            if ((int)info.rarity >= 3)
            {
                //ヒーロー以上素材使用時は再確認ダイアログ表示
                isRare = true;
                break;
            }
        }

        if (isRare)
        {
            string message = MasterDB.GetMessageCardTrainingByCode("RARE");
            string buttonLeft = MasterDB.GetMessageButtonByCode("NO");
            string buttonRight = MasterDB.GetMessageButtonByCode("YES");
            StartCoroutine(coShowDialog2(message, buttonLeft, buttonRight, OnButtonConfirmCancel, OnButtonRareConfirmOK));
        }
        else
        {
            StartCoroutine(coRequestComposite());
        }
    }

    private void OnButtonRareConfirmOK()
    {
        StartCoroutine(coRequestComposite());
    }

    private void OnButtonConfirmCancel()
    {
        // do nothing
    }

    /// <summary>
    /// Requires max rank and max level, then checks each recipe row: currency id 2 against zenny,
    /// the others against owned item counts. The first shortfall shows a dialog and stops.
    /// </summary>
    private void OnButtonEvolutionStart()
    {
        if (baseCardInfo.rank != RANK_MAX || baseCardInfo.level < baseCardInfo.cardMaxLevel)
        {
            string message = MasterDB.GetMessageCardTrainingByCode("NOT_TRAINING_END");
            string button = MasterDB.GetMessageButtonByCode("ACCEPT");
            StartCoroutine(coShowDialog1(message, button));
            return;
        }

        var evoInfo = MasterDBEvolutionMaterial.ByCardRarityAndType(baseCardInfo.rarity, baseCardInfo.type);
        foreach (var row in evoInfo)
        {
            int num = 0;
            if (row.currency_id == 2)
            {
                if (UserData.userData.info.zenny < row.currency_num)
                {
                    string message = MasterDB.GetMessageCardTrainingByCode("NO_ZENNY");
                    string button = MasterDB.GetMessageButtonByCode("ACCEPT");
                    StartCoroutine(coShowDialog1(message, button));
                    return;
                }
            }
            else
            {
                UserData.userData.info.arousalItem.TryGetValue(row.currency_id, out num);
                if (num < row.currency_num)
                {
                    string message = MasterDB.GetMessageCardTrainingByCode("SHORT_MATERIAL");
                    string button = MasterDB.GetMessageButtonByCode("ACCEPT");
                    StartCoroutine(coShowDialog1(message, button));
                    return;
                }
            }
        }

        ShowEvolutionConfirmDialog();
    }

    private void ShowEvolutionConfirmDialog()
    {
        string message = string.Format(MasterDB.GetMessageCardTrainingByCode("CONFIRM_EVOLUTION"), baseCardInfo.name);
        string buttonLeft = MasterDB.GetMessageButtonByCode("NO");
        string buttonRight = MasterDB.GetMessageButtonByCode("YES");
        StartCoroutine(coShowDialog2(message, buttonLeft, buttonRight, OnButtonConfirmCancel, OnButtonEvolutionConfirmOK));
    }

    private void OnButtonEvolutionConfirmOK()
    {
        StartCoroutine(coRequestEvolution());
    }

    private void OnSelectTabTraining()
    {
        ChangeState(TRAINING_STATE.SELECT);
    }

    /// <summary>
    /// If the card is not at max, MenuEvolution sends the screen straight back to SELECT.
    /// </summary>
    private void OnSelectTabEvolution()
    {
        ChangeState(TRAINING_STATE.EVOLUTION);
    }

    private void OnButtonMaterialList()
    {
        ChangeState(TRAINING_STATE.EVOLUTION_MATERIAL);
    }

    private void OnButtonMaterialListClose()
    {
        ChangeState(TRAINING_STATE.EVOLUTION);
    }

    //メニューUI用-----
    private void OnButtonTop()
    {
        // Each side menu handler forwards the request to the main object and then destroys this
        // screen, so OnDestroy hands the side menu buttons back.
        main.mainObj.OnButtonTop();

		Destroy(gameObject);
    }
    private void OnButtonQuest()
    {
        main.mainObj.OnButtonQuest();

		Destroy(gameObject);
    }
    private void OnButtonDeck()
    {
        // The deck button goes through BackToCardTop, so the platform back button is retargeted as
        // well.
        BackToCardTop();
    }
    private void OnButtonFriend()
    {
        main.mainObj.OnButtonFriend();

		Destroy(gameObject);
    }
    private void OnButtonChallenge()
    {
        main.mainObj.OnButtonChallenge();

		Destroy(gameObject);
    }
    private void OnButtonBattleRoad()
    {
        main.mainObj.OnButtonBattleRoad();

		Destroy(gameObject);
    }
    private void OnButtonGacha()
    {
        main.mainObj.OnButtonGacha();

		Destroy(gameObject);
    }
    private void OnButtonOther()
    {
        main.mainObj.OnButtonOther();

		Destroy(gameObject);
    }
    //------------------
    public enum TRAINING_STATE
    {
        /// <summary>
        /// BASE_SELECT is the entry state and the target of back from SELECT and EVOLUTION; the two
        /// animation states accept no back action.
        /// </summary>
        BASE_SELECT,
        SELECT,
        MATERIAL_SELECT,
        ANIMATION,
        EVOLUTION,
        EVOLUTION_ANIMATION,
        EVOLUTION_MATERIAL,
    }

}
