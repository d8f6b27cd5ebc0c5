/*
 * Drives a chat feature's two screens: a list of group conversations and a single conversation
 * view. SortMargeCaptalkList asks for the newest message of each visible group through
 * GetLastMessage, which turns a callback-style GET into a coroutine. It copies the results into
 * the group records, and DisplayCaptalkList builds one cloned row per record. Picking a row stores
 * the group id in m_CaptalkId and requests the last chat id. That id sets a ten-message window,
 * which GetChat fetches and DisplayChat renders, then marks as read. The fields
 * m_CaptalkChatOffset, m_CaptalkLastMessageId and m_CaptalkScrollDown carry paging state between
 * these callbacks and MoveChatScroll, which loads older pages, while the connect-wait flags and
 * the timer are started and stopped around each request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class WeldarenMenu : MonoBehaviour
{
#region CaptalkList

    /// <summary>
    /// ソ℡・り・ト・ｻ▲ネ・゙ネ・ヌネ・」ネ・ュネ・」・ッ
    /// </summary>
    private IEnumerator SortMargeCaptalkList()
    {
        // errorFlg records that some group's request failed. The other locals are written by the
        // GetLastMessage callback and read after each yield, so after a failure they still hold
        // the values of the request that failed.
        bool errorFlg = false;
        int error = 0;
        string errormessage = string.Empty;
        int ismainte = 0;
        int code = 0;
        string message = string.Empty;
        string createdat = string.Empty;

        // First pass over every group record: only records with id_type 1 and visible 1 are
        // requested. Each request is awaited before the next starts, so they run one after
        // another.
        for (int joinIndex = 0; joinIndex < m_CaptalkGroupList.Count; joinIndex++)
        {
            JsonData groupRecord = (JsonData)m_CaptalkGroupList[joinIndex];
            if ((int)groupRecord["id_type"] == 1 && (int)groupRecord["visible"] == 1)
            {
                // Requests start at last_chat_id when it is positive, otherwise at 1, and ask for
                // a single chat. For example, last_chat_id 42 gives offset_id 42 and count 1;
                // last_chat_id 0 gives offset_id 1.
                int chatOffset = 1;
                if ((int)groupRecord["last_chat_id"] > 0)
                {
                    chatOffset = (int)groupRecord["last_chat_id"];
                }

                // id_type and id are sent as strings, while offset_id and count are sent as ints.
                Dictionary<string, object> param = new Dictionary<string, object>() {
                            { "id_type", "1" },
                            { "id", (string)groupRecord["id"] },
                            { "offset_id", chatOffset },
                            { "count", 1 }};

                // Yielding on StartCoroutine resumes this coroutine only after GetLastMessage has
                // finished and invoked the callback, so the locals below are filled before they
                // are tested.
                yield return StartCoroutine(
                    GetLastMessage(
                        param,
                        (res) =>
                        {
                            // These casts need all six keys to be present. Every branch of
                            // GetLastMessage adds error, code, ismainte, errormessage, message and
                            // createdat.
                            error = (int)res["error"];
                            code = (int)res["code"];
                            ismainte = (int)res["ismainte"];
                            errormessage = (string)res["errormessage"];
                            message = (string)res["message"];
                            createdat = (string)res["createdat"];
                        }
                    )
                );

                // On success the group record is rewritten in place under the field names that
                // DisplayCaptalkList reads (message, unique_id, icon, nickname, createdat,
                // unread), so group records can be shown as list rows.
                if (error == 0)
                {
                    groupRecord["message"] = message;
                    groupRecord["unique_id"] = (string)groupRecord["id"];
                    groupRecord["icon"] = (string)groupRecord["owner_icon"];
                    groupRecord["nickname"] = (string)groupRecord["group_name"];
                    groupRecord["createdat"] = createdat;

                    // The unread flag compares the record's own ids, not the fetched chat. For
                    // example, last_chat_id 42 with read_chat_id 40 gives unread 1, and 42 with 42
                    // gives 0.
                    if ((int)groupRecord["last_chat_id"] == (int)groupRecord["read_chat_id"])
                    {
                        groupRecord["unread"] = 0;

                    }
                    else
                    {
                        groupRecord["unread"] = 1;
                    }
                }
                else
                {
                    // break stops at the first failure: later groups are not requested, and
                    // records already rewritten keep their new fields.
                    errorFlg = true;
                    break;
                }
            }
        }

        // Failure path: the error is shown as a plain message when the status meant maintenance
        // (ismainte 1 comes from HTTP 291 in GetLastMessage), otherwise by code. Then the emptied
        // list screen is shown and timer 1 is restarted.
        if (errorFlg == true)
        {
            m_CaptalkList.Clear();
            if (ismainte == 1)
            {
                this.ErrorDisplayMessage(errormessage, true);
            }
            else
            {
                this.ErrorDisplayCode(code, errormessage);
            }

            ClearCaptalkList();
            object00Menu99WeldarenCaptalkList01.SetActive(true);
            objectMenu99WeldarenHome.SetActive(false);
            SetConnectWait(false);

            StartWeldarenTimer(1);
            yield break;
        }

        // Second pass applies the same id_type and visible filter, so m_CaptalkList gets exactly
        // the records updated above, in group-list order.
        for (int i = 0; i < m_CaptalkGroupList.Count; i++)
        {
            JsonData listRecord = (JsonData)m_CaptalkGroupList[i];
            if ((int)listRecord["id_type"] == 1 && (int)listRecord["visible"] == 1)
            {
                m_CaptalkList.Add(m_CaptalkGroupList[i]);
            }
        }

        // With no visible groups, the same empty-screen switch as the error path runs, but no
        // message is shown.
        if (m_CaptalkList.Count == 0)
        {
            ClearCaptalkList();
            object00Menu99WeldarenCaptalkList01.SetActive(true);
            objectMenu99WeldarenHome.SetActive(false);
            SetConnectWait(false);

            StartWeldarenTimer(1);
            yield break;
        }

        // DisplayCaptalkList performs the screen switch, clears the wait indicator and starts
        // timer 1 itself.
        DisplayCaptalkList();
    }

    /// <summary>
    /// Adapts the callback-based Get into a coroutine. The callback fills chatResult and clears
    /// loop; the coroutine polls loop once per frame and then passes the dictionary to success.
    /// </summary>
    private IEnumerator GetLastMessage(Dictionary<string, object> param,
        System.Action<Dictionary<string, object>> success)
    {
        bool loop = true;
        Dictionary<string, object> chatResult = new Dictionary<string, object>();
        WeldarenFunc.GetWeldarenApi().Get("/chat/list", param,
            (Weldaren.WeldarenResult result) =>
            {
                // Success needs HTTP 200 and a non-empty body. Only then is the body parsed with
                // LitJson, and application code 20000 means the request succeeded.
                if (result.Code == 200
                    && 0 < result.Response.Length)
                {
                    JsonData data = JsonMapper.ToObject(result.Response);
                    if ((int)data["code"] == 20000)
                    {
                        string msgBuf = string.Empty;
                        string createBuf = string.Empty;
                        // With count 0, message and createdat stay empty strings. Otherwise only
                        // chats[0] is read, which matches the count of 1 sent by
                        // SortMargeCaptalkList.
                        if (0 < (int)data["count"])
                        {
                            msgBuf = (string)data["chats"][0]["message"];
                            createBuf = (string)data["chats"][0]["created_at"];
                        }

                        chatResult.Add("error", (int)0);
                        chatResult.Add("errormessage", string.Empty);
                        chatResult.Add("ismainte", (int)0);

                        chatResult.Add("code", (int)data["code"]);
                        chatResult.Add("message", msgBuf);
                        chatResult.Add("createdat", createBuf);
                    }
                    else
                    {
                        chatResult.Add("error", (int)1);
                        // detail_message is optional; when it is absent the error message is
                        // empty.
                        chatResult.Add("errormessage", data.Contains("detail_message") ? data["detail_message"].ToString() : string.Empty);
                        chatResult.Add("ismainte", (int)0);

                        chatResult.Add("code", (int)data["code"]);
                        chatResult.Add("message", string.Empty);
                        chatResult.Add("createdat", string.Empty);
                    }
                }
                else
                {
                    chatResult.Add("error", (int)1);
                    chatResult.Add("errormessage", string.Empty);
                    // HTTP status 291 is the only case flagged as maintenance; any other transport
                    // failure reports its status as the code.
                    if (result.Code == 291)
                    {
                        chatResult.Add("ismainte", (int)1);
                    }
                    else
                    {
                        chatResult.Add("ismainte", (int)0);
                    }

                    chatResult.Add("code", (int)result.Code);
                    chatResult.Add("message", string.Empty);
                    chatResult.Add("createdat", string.Empty);
                }
                // loop is cleared only after chatResult holds all six keys, so the polling loop
                // never releases a half-filled dictionary.
                loop = false;
            }
        );

        while (loop) yield return null;

        // success receives the same dictionary the callback filled; it is called once, after the
        // wait ends.
        success(chatResult);
    }

    /// <summary>
    /// ・ォ・ォ・ュ負｣ネ」・ッ
    /// </summary>
    private void ClearCaptalkList()
    {
        // Removes every child of UIList except the template named ItemCaptomoList. Unity's Destroy
        // takes effect later in the frame, so childCount and the child indexes stay unchanged
        // while this loop runs.
        GameObject goParent = Util.Find(object00Menu99WeldarenCaptalkList01, "UIList", true);

        // ・ヌネ・ー・ケeGrid・ヒネ・未ネ・ュ・夊・・オ・ケネ・ゥネ・ケネ・カ
        for (int i = 0; i < goParent.transform.childCount; i++)
        {
            GameObject child = goParent.transform.GetChild(i).gameObject;

            DebugTool.Log("ClearCaptalkList-childName=[" + child.name + "]");

            // Itemそ度ELementテル「」・澆違・
            if (child.name != "ItemCaptomoList")
            {
                Destroy(child);
            }
        }

        // Itemそ度ELementテル「」・吾シ・・・ュ・ュ・ラ・ケネ・ャネ・ス・ッネ・セ・吾「・ク
        GameObject goCaptomoListItem = Util.Find(object00Menu99WeldarenCaptalkList01, "ItemCaptomoList", true);
        // The template is left inactive so it never shows as a row itself; DisplayCaptalkList
        // clones it.
        goCaptomoListItem.SetActive(false);
    }

    /// <summary>
    /// ・ォ・ォ・ュ負｢・触ネ・・ケネ・淞ネ・淞ネ・キ・キオ栖ミ・団
    /// </summary>
    private void DisplayCaptalkList()
    {
        DebugTool.Log("DisplayCaptalkList-Start");

        // ・ォ・ォ・ュ負｣ネ」・ッ
        ClearCaptalkList();

        // goParent is the grid whose UIGrid is repositioned after every row has been added.
        GameObject goParent = Util.Find(object00Menu99WeldarenCaptalkList01, "UIList", true);

        // Itemそ度ELementテル「」・吾シ・・・ュ・ュ・ラ・ケネ・ャネ・メノ悟・・ス・ッノ悟」・イネ・゙ネ・ヲネ・ケネ・ゥネ・ケネ・カ
        GameObject goCaptomoListItem = Util.Find(object00Menu99WeldarenCaptalkList01, "ItemCaptomoList", true);
        goCaptomoListItem.SetActive(false);

        if (m_CaptalkList != null)
        {
            if (m_CaptalkList.Count > 0)
            {
                for (int i = 0; i < m_CaptalkList.Count; i++)
                {
                    JsonData record = (JsonData)m_CaptalkList[i];


                    // The row suffix is the list index zero-padded to 10 digits; for example, i =
                    // 7 gives "0000000007". OnButtonSelectCaptalkList strips the 7-character
                    // "Button_" prefix to get this suffix back.
                    string uniqueName = string.Format("{0:D10}", i);
                    DebugTool.Log("DisplayCaptalkList-uniqueName=[" + uniqueName + "]");

                    // Itemそ度ELementテル「」「｢「ア「ゥ「ヘ「ヌオース・ス・ス
                    GameObject generateObj = main.mainObj.CloneObject(goCaptomoListItem);

                    // ・ォ・ォ・ュ負｢「ア「ゥ「ヘ「ヌオース・ス・ス
                    generateObj.name = "Button_" + uniqueName;

                    // ・忰｡・そ行・ォネ・ゅ・ス・ゥネ・ス・アネ・キネ・ヒネ・。
                    UITexture[] uiTextureArray = generateObj.GetComponentsInChildren<UITexture>(true);
                    // Only the first UITexture found, inactive ones included, is cloned as the
                    // row's icon. A template without a UITexture gets no icon.
                    if (uiTextureArray != null && uiTextureArray.Length > 0)
                    {
                        // ItemFacePanel・ス・ス
                        GameObject iconObj = main.mainObj.CloneObject(uiTextureArray[0].gameObject);

                        // ・ォ・ス・ゥネ・ス・アネ・キ
                        iconObj.name = "IconFace_" + uniqueName;

                        UITexture uiTextureIcon = iconObj.GetComponent<UITexture>();
                        // The icon loads in a separate coroutine that is not awaited, so rows
                        // finish and show before their icons arrive.
                        StartCoroutine(GetDelayLoadIcon(uiTextureIcon, record["icon"].ToString()));
                    }

                    // ネ・ケネ・ヲネ・ウイ・ッネ・セ・ッネ・ソ」「゙オ「忰｡・頁魔皮儺・・恵クキオ栖ミ・ッ
                    main.SetButtonMessage(generateObj, "OnButtonSelectCaptalkList", gameObject);

                    // LabelUnique
                    GameObject labelObj = Util.Find(generateObj, "LabelUnique", true);
                    // Each label follows the same pattern: the template child is cloned, the clone
                    // gets a row-specific name and text, and the original is hidden. The unique_id
                    // written here is what OnButtonSelectCaptalkList reads back to know which
                    // group was picked.
                    GameObject uniqueLabelObj = main.mainObj.CloneObject(labelObj);
                    uniqueLabelObj.name = "LabelUnique_" + uniqueName;
                    uniqueLabelObj.GetComponent<UILabel>().text = record["unique_id"].ToString();
                    labelObj.SetActive(false);


                    // LabelName
                    GameObject labelNameOrgObj = Util.Find(generateObj, "LabelName", true);
                    GameObject uniqueLabelNameObj = main.mainObj.CloneObject(labelNameOrgObj);
                    uniqueLabelNameObj.name = "LabelName_" + uniqueName;
                    UILabel uilabelName = uniqueLabelNameObj.GetComponent<UILabel>();
                    // Characters the label's font cannot draw are replaced with "？".
                    uilabelName.text = Util.RemoveInvalidCharacter(record["nickname"].ToString(), uilabelName.font, "？");
                    labelNameOrgObj.SetActive(false);

                    // LabelComment
                    GameObject labelCommentOrgObj = Util.Find(generateObj, "LabelComment", true);
                    GameObject uniqueLabelCommentObj = main.mainObj.CloneObject(labelCommentOrgObj);
                    uniqueLabelCommentObj.name = "LabelComment_" + uniqueName;
                    UILabel uilabelComment = uniqueLabelCommentObj.GetComponent<UILabel>();
                    uilabelComment.text = Util.RemoveInvalidCharacter(record["message"].ToString(), uilabelComment.font, "？");
                    labelCommentOrgObj.SetActive(false);

                    // The time label and the new icon use the record's updated_at, not the
                    // createdat copied from the last message.
                    string timeString = GetTimeString(record["updated_at"].ToString());
                    // LabelLastLoginNum
                    GameObject labelLastLoginNumOrgObj = Util.Find(generateObj, "LabelLastLoginNum", true);
                    GameObject uniqueLabelLastLoginNumObj = main.mainObj.CloneObject(labelLastLoginNumOrgObj);
                    uniqueLabelLastLoginNumObj.name = "LabelLastLoginNum_" + uniqueName;
                    uniqueLabelLastLoginNumObj.GetComponent<UILabel>().text = timeString;
                    labelLastLoginNumOrgObj.SetActive(false);

                    // OnIconNew
                    GameObject uiIconNewObject = Util.Find(generateObj, "IconNew", true);
                    // The template icon is hidden before cloning, and the clone is then shown only
                    // when IsNewData(updated_at, 1) is true.
                    uiIconNewObject.SetActive(false);

                    GameObject uniqueIconNewObj = main.mainObj.CloneObject(uiIconNewObject);
                    uniqueIconNewObj.name = "IconNew_" + uniqueName;
                    if (IsNewData(record["updated_at"].ToString(), 1) == true)
                    {
                        uniqueIconNewObj.SetActive(true);
                    }
                    else
                    {
                        uniqueIconNewObj.SetActive(false);
                    }

                    // OnIconUnRead
                    int unread = (int)record["unread"];
                    // unread is the 0 or 1 set by SortMargeCaptalkList; only 1 shows the clone's
                    // unread icon.
                    GameObject uiIconUnreadObject = Util.Find(generateObj, "IconUnread", true);
                    GameObject uniqueIconUnreadObj = main.mainObj.CloneObject(uiIconUnreadObject);
                    uniqueIconUnreadObj.name = "IconUnread_" + uniqueName;
                    uiIconUnreadObject.SetActive(false);
                    if (unread == 1)
                    {
                        uniqueIconUnreadObj.SetActive(true);
                    }
                    else
                    {
                        uniqueIconUnreadObj.SetActive(false);
                    }

                    // ・ォネ・ー・ケeGrid・ォ・ヲネ・醍・ネ・シ・ゥ
                    generateObj.SetActive(true);
                }
            }
        }

        // The grid is repositioned once, after all rows exist, so layout includes every row.
        UIGrid uiGrid = goParent.GetComponent<UIGrid>();
        uiGrid.repositionNow = true;
        uiGrid.Reposition();

        
        // Finishing the list clears the wait indicator, swaps from the home object to the list,
        // and starts timer 1.
        SetConnectWait(false);

        objectMenu99WeldarenHome.SetActive(false);
        object00Menu99WeldarenCaptalkList01.SetActive(true);

        StartWeldarenTimer(1);

        DebugTool.Log("DisplayCaptalkList-End");
    }

    /// <summary>
    /// Chat・ォ・ォ・ュ負｢・触ネ・・ヌネ・ヲネ・ェネ・ー・ス・ァ
    /// </summary>
    private void CallBackTimerWeldarenCaptalk()
    {
        // Timer callback for the list screen: while a request is pending it restarts the timer
        // with argument 2 instead of reloading.
        DebugTool.Log("CallBackTimerWeldarenCaptalk-Start");

        if (IsConnectWait() == true)
        {
            DebugTool.Log("CallBackTimerWeldarenCaptalk-IsConnection Skip Timer!!!");

            // ・ソソ・ヌ・淌・吾」ネ・ミ・キネ・ゥイ・ッネ・セ・杉・吾フネ・猊睇シ・梧卞侵ネ・ソイ・ソ・ソ・ミネ・ラネ・」
            StopWeldarenTimer();

            StartWeldarenTimer(2);

            return;
        }

        // With no request pending, the list is reloaded as if the reload button had been pressed.
        OnButtonWeldarenCaptalkReload();

        DebugTool.Log("CallBackTimerWeldarenCaptalk-End");
    }

    /// <summary>
    /// ・ォ・ォ・ュ負｢・触ネ・・ヌネ・ヲネ・ェネ・・
    /// </summary>
    /// <param name="obj"></param>
    private void OnButtonSelectCaptalkList(GameObject obj)
    {
        // ・ケノ悗?凪｣ノ悟・網ル・ヲオ雌氷オ・ィ・ヲオ「・オ。
        StopWeldarenTimer();

        // The timer is stopped first so no periodic reload runs while the chat opens. For example,
        // "Button_0000000003".Substring(7) gives "0000000003", and the row's
        // "LabelUnique_0000000003" label holds the group id.
        string objName = obj.name;
        string uniqueName = objName.Substring(7);
        GameObject goLabelUnique = Util.Find(obj, "LabelUnique_" + uniqueName, true);
        string uniqueId = goLabelUnique.GetComponent<UILabel>().text;

        // Captalk・キ・始ネ・未ネ・ス・・悗蟹・吾ヲコ゚ル「ヲ負ネ・ソノ倪侵ネ・ォ・・
        MoveWeldarenCaptalk(uniqueId);


    }
#endregion


#region Captalk
    /// <summary>
    /// Captalkスミ・ヲ・ィ・ 
    /// </summary>
    public void ClearChatList()
    {
        // ヲコ℡ヲ・ォ・ォノ倪ロ負｣ネ」・ッ
        GameObject goTable = Util.Find(object00Menu99WeldarenCaptalk01, "UITable", true);
        // The table is repositioned before its old message rows are destroyed.
        UITable uiTable = goTable.GetComponent<UITable>();
        uiTable.repositionNow = true;
        uiTable.Reposition();

        // ・忰｡・そ行・ォネ・ゅ・ス・ュネ・シ・梧セ・ネ・彩・穂クキオ栖ミ・互ネ・ケネ・ゥユ団・ヲオ「・オ。
        GameObject goPanel = Util.Find(object00Menu99WeldarenCaptalk01, "PanelComment", true);
        UIDraggablePanel uiDraggablePanel = goPanel.GetComponent<UIDraggablePanel>();

        // Every table child except the templates item1 (other users' messages) and item3 (own
        // messages) is destroyed; the destruction completes later in the frame.
        for (int i = 0; i < goTable.transform.childCount; i++)
        {
            GameObject child = goTable.transform.GetChild(i).gameObject;

            DebugTool.Log("ClearChatList-childName=[" + child.name + "]");

            // Itemそ度ELementテル「」・澆違・
            if (child.name != "item1" && child.name != "item3")
            {
                Destroy(child);
            }
        }

        // Itemそ度ELementテル「」スミ・吾シ・・・ュ・ュ・ラ・ケネ・ャネ・ス・ッネ・セ・吾「・ク
        GameObject goPrefar1 = Util.Find(object00Menu99WeldarenCaptalk01, "item1", true);
        // Both templates are left inactive so only their clones show.
        goPrefar1.SetActive(false);

        // Itemそ度ELementテル「」ソリ・吾シ・・・ュ・ュ・ラ・ケネ・ャネ・ス・ッネ・セ・吾「・ク
        GameObject goPrefar2 = Util.Find(object00Menu99WeldarenCaptalk01, "item3", true);
        goPrefar2.SetActive(false);
    }

    /// <summary>
    /// ・・網ル・ィ・コ悶・・キ臆≦・
    /// </summary>
    /// <param name="visible"></param>
    public void GameSystemMenuView(bool visible)
    {
        // Shows or hides the shared common and menu panels together.
        main.objectPanelMenu00Common.SetActive(visible);
        main.objectPanelMenu00Menu.SetActive(visible);
    }



    /// <summary>
    /// ヲコ℡ヲ・ォ・ォ・ 
    /// </summary>
    public void PrepareChat()
    {
        // Resets paging to 1, empties the message table, hides the menus and clears
        // m_DisplayingMessage before a conversation loads.
        m_CaptalkChatOffset = 1;

        // Table・ヲオ「・オ。
        ClearChatList();

        // ヲコ℡ヲ・ォ・ォノ倪侵ネ・ォ・ッネ・ソヤ旭ソ暗ヤトネ・・悗ヤネ・一匹ネ・黷ネ・「・ッ
        GameSystemMenuView(false);

        m_DisplayingMessage = false;
    }
#endregion



#region Chat・ケ・キスパ蕭煙・ケヲ熙凪ハ護ケヲ熙熙ィ
    /// <summary>
    /// WeldarenMenu・ヌネ・ャネ・ス・ト・ュネ・ス・ァネ・キネ・ヒネ・。
    /// </summary>
    /// <param name="uniqueId"></param>
    private void MoveWeldarenCaptalk(string uniqueId)
    {
        // The wait indicator stays on until DisplayChat finishes rendering the first page.
        SetConnectWait(true);

        // m_CaptalkId is the group id used by every later list, read and send request.
        m_CaptalkId = uniqueId;

        // Captalk・忆ソ・ソセスミ・矧ヲ・サ・ソェネ・ォスミ・味シ・ソ・片と・ソソノ夬凪ー・つ凪スミ・氷ネ・ソヲ・セ・ 
        PrepareChat();

        Dictionary<string, object> param = new Dictionary<string, object>() {
                            { "id_type", "1" },
                            { "id", m_CaptalkId }};

        DebugTool.Log("MoveWeldarenCaptalk-unique_id=[" + uniqueId + "]");
        // The reply goes to WeldarenGetChatLastId, which starts the first page load.
        WeldarenFunc.GetAPIResult("/chat/last_id", param, WeldarenGetChatLastId);

        // Back is blocked until DisplayChat sets _Backable to true.
        _Backable = false;

        // The device back button now calls OnButtonWeldarenCaptalkReturn on this object.
        BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptalkReturn");
    }

    /// <summary>
    /// Chatwrite・ヌネ・・offsetネ・旦ォ・ス・ゥネ・ス・アネ・キヲ麓゚・皈WeldarenAPIネ・ケネ・ヲネ・ウネ・キネ・ィ」ネ・ォネ・「神
    /// </summary>
    private void WeldarenGetChatLastId(bool result, JsonData data, string message, bool isMaintenance)
    {
        DebugTool.Log("WeldarenGetChatLastId-Start");

        // Webネ・オネ・ュネ・ソ・キ・・
        if (result == true)
        {
            DebugTool.Log("WeldarenGetChatLastId-result=[" + result + "]");

            if ((int)data["code"] == 20000)
            {
                DebugTool.Log("WeldarenGetChatLastId-last_chat_id=[" + data["last_chat_id"] + "]");

                // last_chat_id is parsed from its text, so it works whether the JSON holds it as a
                // number or a string.
                m_CaptalkLastMessageId = int.Parse(data["last_chat_id"].ToString());
                // The first page is the 10 messages ending at the last id. For example, last 25
                // gives offset 16, and count 10 covers ids 16–25. Last 4 gives −5, which is
                // clamped to 1.
                m_CaptalkChatOffset = m_CaptalkLastMessageId - (10 - 1);
                if (m_CaptalkChatOffset <= 0)
                {
                    m_CaptalkChatOffset = 1;
                }

                // Captalk・ス・ぁネ・ソネ・スヲ・ケね凪濤ア・キ・督ヲ・サ皈ーモ・ス・・
                Dictionary<string, object> param = new Dictionary<string, object>() {
                            { "id_type", "1" },
                            { "id", m_CaptalkId },
                            { "offset_id", (int)m_CaptalkChatOffset },
                            { "count", 10 }};

                // Captalkスミ・ェートス
                m_CaptalkChatOffset--;
                // The offset was just lowered by one, so it now names the newest id not yet loaded
                // (16 becomes 15; a clamped 1 becomes 0, meaning nothing older is left).
                // scrollDown true makes DisplayChat mark the chat as read.
                m_CaptalkScrollDown = true;
                GetChat(param);
            }
            else
            {
                // A non-20000 code is shown by code along with the server message.
                ErrorDisplayCode((int)data["code"], message);
                
            }
        }
        else
        {
            // A transport failure is shown as a message, flagged when the server is in
            // maintenance.
            ErrorDisplayMessage(message, isMaintenance);
        }

        DebugTool.Log("WeldarenGetChatLastId-End");
    }


    /// <summary>
    /// ヲコ℡ヲ・ォ・ォ・ 
    /// </summary>
    /// <param name="param"></param>
    public void GetChat(Dictionary<string, object> param)
    {
        DebugTool.Log("GetChat-Start");

        // Shared by the first load and by paging in MoveChatScroll; the reply is handled in
        // WeldarenGetChatList.
        WeldarenFunc.GetAPIResult("/chat/list", param, WeldarenGetChatList);

        DebugTool.Log("GetChat-End");
    }

    /// <summary>
    /// ・ソ・・スヲ・ケね凪濤ア・キネ・ケネ・ヲネ・ウ
    /// </summary>
    private void WeldarenGetChatList(bool result, JsonData data, string message, bool isMaintenance)
    {
        DebugTool.Log("WeldarenGetChatList-Start");

        // Webネ・オネ・ュネ・ソ・キ・・
        if (result == true)
        {
            DebugTool.Log("WeldarenGetChatList-result=[" + result + "]");

            if ((int)data["code"] == 20000)
            {
                DebugTool.Log("WeldarenGetChatList-MoveDisplayChat Start");
                // m_CaptalkScrollDown is read when the reply arrives, so it holds whatever the
                // latest caller set before GetChat.
                StartCoroutine(DisplayChat(data, m_CaptalkScrollDown));
                DebugTool.Log("WeldarenGetChatList-MoveDisplayChat End");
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

        DebugTool.Log("WeldarenGetChatList-End");
    }
    #endregion



    #region Captalk・ォ・ォ・ 
    /// <summary>
    /// ヲコ℡ヲ・ォ・ォ・ 
    /// </summary>
    /// <param name="data"></param>
    private IEnumerator DisplayChat(JsonData data, bool scrollDown)
    {
        DebugTool.Log("DisplayChat-Start");
        DebugTool.Log("DisplayChat-scrollDown=[" + scrollDown + "]");

        // The timestamp is whole seconds since DateTime's epoch, because integer division drops
        // the fraction. MoveChatScroll compares against it to throttle paging.
        m_CaptalkCurrentTimeStamp = DateTime.Now.Ticks;
        m_CaptalkCurrentTimeStamp /= TimeSpan.TicksPerSecond;

        // UIScrollBar・赭┘BaseDialogTitleWeldaren
        UIScrollBar scrollBar = Util.FindAndGetComponent<UIScrollBar>(object00Menu99WeldarenCaptalk01, "UIPanel (Scroll Bar)");
        // The scroll handler is detached while rows are added and repositioned, so the resulting
        // scroll changes cannot start a page load. It is attached again after the build.
        scrollBar.onChange -= new UIScrollBar.OnScrollBarChange(MoveChatScroll);

        // Item・吾「ス・ゥネ・ス・アネ・キネ・ケネ・ヲネ・ウ
        GameObject baseNewObj = null;

        // item3 is the template for the user's own messages and item1 for everyone else's; both
        // are hidden so only clones show.
        GameObject baseSelfObj = Util.Find(object00Menu99WeldarenCaptalk01, "item3", true);
        baseSelfObj.SetActive(false);

        GameObject baseOtherObj = Util.Find(object00Menu99WeldarenCaptalk01, "item1", true);
        baseOtherObj.SetActive(false);

        GameObject baseTable = Util.Find(object00Menu99WeldarenCaptalk01, "UITable", true);

        DebugTool.Log("DisplayChat-GroupName=[" + data["group_name"] + "]");
        GameObject labelTitle = Util.Find(object00Menu99WeldarenCaptalk01, "LabelTitle", true);
        // The title label takes the group_name from the list response.
        labelTitle.GetComponent<UILabel>().text = data["group_name"].ToString();
        labelTitle.SetActive(true);

        // Chats are built from the last index down to 0. Row suffixes are chat_id padded to 10
        // digits; for example, 123 gives "0000000123", so all names have the same width.
        for (int i = ((int)data["count"] - 1); 0 <= i; i--)
        {
            string uniqueName = string.Format("{0:D10}", (int)data["chats"][i]["chat_id"]);
            DebugTool.Log("DisplayChat-uniqueName=[" + uniqueName + "]");
            {
                // A chat counts as the user's own when its unique_id equals the local id; only
                // other users' rows get a name label.
                string myUniqueId = WeldarenFunc.GetMyUniqueId();
                if (myUniqueId == (string)data["chats"][i]["unique_id"])
                {
                    // Item・ォ・速ヲ用・・
                    baseNewObj = main.mainObj.CloneObject(baseSelfObj);

                    baseNewObj.name = "item_" + uniqueName;
                }
                else
                {
                    // Item・ォ・速ヲ用・・
                    baseNewObj = main.mainObj.CloneObject(baseOtherObj);

                    baseNewObj.name = "item_" + uniqueName;
                    GameObject labelNameBase = Util.Find(baseNewObj, "LabelName", true);
                    GameObject newLabelName = main.mainObj.CloneObject(labelNameBase);
                    newLabelName.name = "LabelName_" + uniqueName;
                    UILabel uilabel = newLabelName.GetComponent<UILabel>();
                    uilabel.text = Util.RemoveInvalidCharacter(data["chats"][i]["nickname"].ToString(), uilabel.font, "？");
                    labelNameBase.SetActive(false);
                }
            }

            // The time label is cloned from the template, filled from created_at, and the template
            // label is hidden.
            GameObject labelTimeBase = Util.Find(baseNewObj, "LabelTime", true);
            GameObject newLabelTime = main.mainObj.CloneObject(labelTimeBase);
            newLabelTime.name = "LabelTime_" + uniqueName;
            string timeString = GetTimeString(data["chats"][i]["created_at"].ToString());
            newLabelTime.GetComponent<UILabel>().text = timeString;
            labelTimeBase.SetActive(false);


            // The comment label is written directly rather than cloned, with characters the font
            // cannot draw replaced by "？".
            GameObject labelCommentBase = Util.Find(baseNewObj, "LabelComment", true);
            UILabel uilabelName = labelCommentBase.GetComponent<UILabel>();
            uilabelName.text = Util.RemoveInvalidCharacter(data["chats"][i]["message"].ToString(), uilabelName.font, "？");


            // ・サ・ャネ・ー・ソ・キ
            UITexture[] bgspr = baseNewObj.GetComponentsInChildren<UITexture>(true);

            // The first UITexture in the row is cloned for the sender's icon. The yield waits for
            // each icon before the next row is built, so rows appear one at a time.
            if (bgspr != null && bgspr.Length > 0)
            {
                // デネ・テル「ネ・ア・ゥ
                GameObject newTex = main.mainObj.CloneObject(bgspr[0].gameObject);
                newTex.name = "IconFace_" + uniqueName;

                // ・サ・ャネ・ー・ソ・キ
                UITexture spriteIcon = newTex.GetComponent<UITexture>();

                yield return StartCoroutine(LoadChatIconTexture(spriteIcon, Convert.ToString(data["chats"][i]["icon"]), (string)data["chats"][i]["unique_id"]));
            }

            baseNewObj.SetActive(true);
        }

        // The table is laid out once, after all rows for this page are added.
        UITable uiTable = baseTable.GetComponent<UITable>();
        uiTable.repositionNow = true;
        uiTable.Reposition();

        // m_ScrollFirstMove stays false for pages loaded by scrolling and becomes true only after
        // a first-page load, which also reports the last id as read.
        m_ScrollFirstMove = false;
        if (scrollDown == true)
        {
            DebugTool.Log("DisplayChat-scrollDown-Start");
            ChatRead(m_CaptalkLastMessageId);
            m_ScrollFirstMove = true;
            DebugTool.Log("DisplayChat-scrollDown-End");
        }

        // UIScrollBar・ス・ス
        scrollBar.onChange += new UIScrollBar.OnScrollBarChange(MoveChatScroll);

        // Both list screens are hidden and the conversation screen is shown.
        object00Menu99WeldarenCaptalkList01.SetActive(false);
        objectMenu99WeldarenCaptomoList01.SetActive(false);
        object00Menu99WeldarenCaptalk01.SetActive(true);

        SetConnectWait(false);

        // Timer 2 is started for the conversation screen, back becomes allowed again, and
        // m_DisplayingMessage is cleared.
        StartWeldarenTimer(2);

        _Backable = true;
        m_DisplayingMessage = false;

        DebugTool.Log("DisplayChat-End");
    }
    #endregion

    #region UserList

    /// <summary>
    /// ヲコ℡ヲ・ォ・ォ・ 
    /// </summary>
    /// <param name="data"></param>
    private IEnumerator DisplayChatByWebSocket(JsonData data, bool scrollDown)
    {
        // Renders chats that arrive through another path. Unlike DisplayChat, it leaves the title
        // alone and always reports the last id as read. It also clears the silent wait instead of
        // the normal one.
        DebugTool.Log("DisplayChatWebSocket-Start");

        m_CaptalkCurrentTimeStamp = DateTime.Now.Ticks;
        m_CaptalkCurrentTimeStamp /= TimeSpan.TicksPerSecond;

        // UIScrollBar・赭┘BaseDialogTitleWeldaren
        UIScrollBar scrollBar = Util.FindAndGetComponent<UIScrollBar>(object00Menu99WeldarenCaptalk01, "UIPanel (Scroll Bar)");
        scrollBar.onChange -= new UIScrollBar.OnScrollBarChange(MoveChatScroll);

        // Item・吾「ス・ゥネ・ス・アネ・キネ・ケネ・ヲネ・ウ
        GameObject baseNewObj = null;

        GameObject baseSelfObj = Util.Find(object00Menu99WeldarenCaptalk01, "item3", true);
        baseSelfObj.SetActive(false);

        GameObject baseOtherObj = Util.Find(object00Menu99WeldarenCaptalk01, "item1", true);
        baseOtherObj.SetActive(false);

        GameObject baseTable = Util.Find(object00Menu99WeldarenCaptalk01, "UITable", true);

        for (int i = ((int)data["count"] - 1); 0 <= i; i--)
        {
            string uniqueName = string.Format("{0:D10}", (int)data["chats"][i]["chat_id"]);
            DebugTool.Log("DisplayChat-uniqueName=[" + uniqueName + "]");

            {
                string myUniqueId = WeldarenFunc.GetMyUniqueId();
                if (myUniqueId == (string)data["chats"][i]["unique_id"])
                {
                    // Item・ォ・速ヲ用・・
                    baseNewObj = main.mainObj.CloneObject(baseSelfObj);

                    baseNewObj.name = "item_" + uniqueName;
                }
                else if (m_CaptalkId == (string)data["chats"][i]["unique_id"])
                {

                    // Item・ォ・速ヲ用・・
                    baseNewObj = main.mainObj.CloneObject(baseOtherObj);

                    baseNewObj.name = "item_" + uniqueName;

                    GameObject labelNameBase = Util.Find(baseNewObj, "LabelName", true);
                    GameObject newLabelName = main.mainObj.CloneObject(labelNameBase);
                    newLabelName.name = "LabelName_" + uniqueName;

                    UILabel uilabel = newLabelName.GetComponent<UILabel>();
                    uilabel.text = Util.RemoveInvalidCharacter(data["chats"][i]["nickname"].ToString(), uilabel.font, "？");

                    labelNameBase.SetActive(false);
                }
                else
                {
                    continue;
                }
            }

            // Time
            GameObject labelTimeBase = Util.Find(baseNewObj, "LabelTime", true);
            // Same time-label clone pattern as in DisplayChat.
            GameObject newLabelTime = main.mainObj.CloneObject(labelTimeBase);
            newLabelTime.name = "LabelTime_" + uniqueName;
            string timeString = GetTimeString(data["chats"][i]["created_at"].ToString());
            newLabelTime.GetComponent<UILabel>().text = timeString;
            labelTimeBase.SetActive(false);



            GameObject labelCommentBase = Util.Find(baseNewObj, "LabelComment", true);
            UILabel uilabelName = labelCommentBase.GetComponent<UILabel>();
            uilabelName.text = Util.RemoveInvalidCharacter(data["chats"][i]["message"].ToString(), uilabelName.font, "？");


            // ・サ・ャネ・ー・ソ・キ
            UITexture[] bgspr = baseNewObj.GetComponentsInChildren<UITexture>(true);

            if (bgspr != null && bgspr.Length > 0)
            {
                // サ・ャネ・ー・ソ・キ
                GameObject newTex = main.mainObj.CloneObject(bgspr[0].gameObject);
                newTex.name = "IconFace_" + uniqueName;

                // ・サ・ャネ・ー・ソ・キ
                UITexture spriteIcon = newTex.GetComponent<UITexture>();

                // Icons load one by one, through the cache in LoadChatIconTexture.
                yield return StartCoroutine(LoadChatIconTexture(spriteIcon, Convert.ToString(data["chats"][i]["icon"]), (string)data["chats"][i]["unique_id"]));
            }

            baseNewObj.SetActive(true);
        }

        UITable uiTable = baseTable.GetComponent<UITable>();
        uiTable.repositionNow = true;
        uiTable.Reposition();

        m_ScrollFirstMove = false;
        // The last id is reported as read on every call, with m_ScrollFirstMove false during the
        // call and true after it.
        ChatRead(m_CaptalkLastMessageId);
        m_ScrollFirstMove = true;
 
        // UIScrollBar・ス・ス
        scrollBar.onChange += new UIScrollBar.OnScrollBarChange(MoveChatScroll);

 
        object00Menu99WeldarenCaptalkList01.SetActive(false);
        objectMenu99WeldarenCaptomoList01.SetActive(false);
        object00Menu99WeldarenCaptalk01.SetActive(true);

        // Clears the silent wait flag, the one MoveChatScroll sets, rather than the normal wait
        // indicator.
        SetConnectSilentWait(false);

        StartWeldarenTimer(2);

        _Backable = true;
        m_DisplayingMessage = false;

        DebugTool.Log("DisplayChatWebSocket-End");
    }
    /// <summary>
    /// Hides the icon until a texture is set. It gives the icon its own material copy so that
    /// setting mainTexture on one row does not change other rows that share the template material.
    /// </summary>
    private IEnumerator LoadChatIconTexture(UITexture textureIcon, string url, string userId)
    {
        DebugTool.Log("LoadChatIconTexture-Start");
        DebugTool.Log("LoadChatIconTexture-userId=[" + userId + "]");

        textureIcon.gameObject.SetActive(false);

        Material material = Instantiate(textureIcon.material) as Material;
        textureIcon.material = material;

        // The cache is keyed by icon URL. A miss downloads the image and a hit reuses the stored
        // texture, so within one page each URL is downloaded once.
        if (m_CaptalkIcon.ContainsKey(url) == false)
        {
            // WWW・赭┐ー琉・
            DebugTool.Log("LoadChatIconTexture-NoCache LoadIcon!!!!");
            // Waits for the download; GetChatIcon adds the texture to m_CaptalkIcon.
            yield return StartCoroutine(GetChatIcon(textureIcon, url, userId));
        }
        else
        {
            // ・ォネ・イ・ッネ・ソ・・赭┘擾ス・ス・ス
            DebugTool.Log("LoadChatIconTexture-Cache HitIcon!!!!");
            textureIcon.material.mainTexture = m_CaptalkIcon[url];
            textureIcon.gameObject.SetActive(true);
        }

        DebugTool.Log("LoadChatIconTexture-End");
    }

    private IEnumerator GetChatIcon(UITexture textureIcon, string url, string userId)
    {
        DebugTool.Log("GetChatIcon-Start");
        DebugTool.Log("GetChatIcon-userId=[" + userId + "]");

        // Yielding the WWW object waits until the download finishes. The 128×128 ARGB32 texture
        // without mipmaps is then filled from the downloaded image.
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
        www.LoadImageIntoTexture(tex);
        if (tex != null)
        {
            // The new texture is shown, stored in the cache under the URL, and the icon is made
            // visible.
            textureIcon.material.mainTexture = tex;

            // ・ォ・ス・イ・ッネ・ソ・・ツ
            m_CaptalkIcon.Add(url, tex);

            textureIcon.gameObject.SetActive(true);
        }
        // Dispose releases the WWW object after the image has been copied into the texture.
        www.Dispose();

        DebugTool.Log("GetChatIcon-End");
    }

    /// <summary>
    /// Checkオシ「・ォ・速ヲ用・・ツ負鬘ゥ
    /// </summary>
    /// <param name="messageId"></param>
    private void ChatRead(int messageId)
    {
        DebugTool.Log("ChatRead-Start");

        DebugTool.Log("ChatRead-messageId=[" + messageId + "]");
        // Ids of 0 or less send no read request.
        if (messageId > 0)
        {
            // Marks the conversation in m_CaptalkId as read up to messageId.
            Dictionary<string, object> param = new Dictionary<string, object>() {
                            { "id_type", "1" },
                            { "id", m_CaptalkId },
                            { "chat_id", messageId }};

            // Captalk・キ・コ゚ル「ヲ負ネ・英
            WeldarenFunc.GetAPIResult("/chat/read", param, WeldarenSendChatRead);
        }

        DebugTool.Log("ChatRead-End");
    }

    // Captalk・キ・コ゚ル「ヲ負ネ・桐ャネ・セク
    void WeldarenSendChatRead(bool result, JsonData data, string message, bool isMaintenance)
    {
        DebugTool.Log("WeldarenSendChatRead-Start");

        // Webネ・オネ・ュネ・ソ・キ・・
        if (result == true)
        {
            DebugTool.Log("WeldarenSendChatRead-result=[" + result + "]");
            // Success is only logged; the screen does not change.
            if ((int)data["code"] == 20000)
            {
                // ・ゥネ・膤CK・ツシx
                DebugTool.Log("WeldarenSendChatRead-OK");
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

        DebugTool.Log("WeldarenSendChatRead-End");
    }

     #endregion

    #region Chat（送信）
    private void OnButtonWeldarenCaptalkSend()
    {
        DebugTool.Log("OnButtonWeldarenCaptalkSend-Start");

        // The outgoing text is read from the UIInput on the comment input frame.
        GameObject gameobjInput = Util.Find(object00Menu99WeldarenCaptalk01, "SlicedSprite (FrameCommentInput)", true);
        UIInput uiInput = gameobjInput.GetComponent<UIInput>();
        string inputText = uiInput.text;
		
		// Only text of 1–128 UTF-16 characters is sent. Empty or longer input does nothing and
		// shows no message.
		if (0 < inputText.Length && inputText.Length <= 128) {
	        // ・サ・ゥ掣澆晏ヲコ℡ヲ・ォ・ォノ圷ヘ・ェ・キ?・ゥ・吾オ・ソ・ソ・ヌ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ侵ネ・ォ・・・噸msgパラメータ・ノ公を妨クキネ・ュ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ケネ・ュ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ソ・ス
	        Dictionary<string, object> param = new Dictionary<string, object>() {
	                            { "id_type", "1" },
	                            { "id", m_CaptalkId },
	                            { "message", inputText }
	        };

	        // The wait indicator set here is cleared in WeldarenSendChatMessage on every outcome.
	        SetConnectWait(true);
	        // The reply goes to WeldarenSendChatMessage.
	        WeldarenFunc.GetAPIResult("/chat/send", param, WeldarenSendChatMessage);

        }
        DebugTool.Log("OnButtonWeldarenCaptalkSend-End");
    }

    private void WeldarenSendChatMessage(bool result, JsonData data, string message, bool isMaintenance)
    {
        DebugTool.Log("WeldarenSendChatMessage-Start");

        // Webネ・オネ・ュネ・ソ・キ・・
        if (result == true)
        {
            DebugTool.Log("WeldarenSendChatMessage-result=[" + result + "]");
            if ((int)data["code"] == 20000)
            {
                DebugTool.Log("WeldarenSendChatMessage-OK");
                // The input form is reset only on success; on failure the typed text stays.
                CaptalkInputFormReset();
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

        // Runs after both the success and the error paths, so the wait from the send button is
        // always cleared.
        SetConnectWait(false);

        DebugTool.Log("WeldarenSendChatMessage-End");
    }
    #endregion

    #region Captalk・ス・ワ・ソ圾ヌ・ケイ」ネ・ヌネ・ケネ・ ス・ワ・ソ
    private void MoveChatScroll(UIScrollBar ignored)
    {
        DebugTool.Log("MoveChatScroll-Start");

        // UIScrollBar・諮た𣳾BaseDialogTitleWeldaren
        UIScrollBar scrollBar = Util.FindAndGetComponent<UIScrollBar>(object00Menu99WeldarenCaptalk01, "UIPanel (Scroll Bar)");

        // The silent wait is set at once and cleared at the end unless a page request was started,
        // in which case it stays set while that request is pending.
        SetConnectSilentWait(true);

        bool showLoading = false;

        // Paging starts only when scrollValue is exactly 0.
        if (scrollBar.scrollValue == 0f)
        {
            DateTime dt = DateTime.Now;
            long currentTimeStamp = dt.Ticks;
            currentTimeStamp /= TimeSpan.TicksPerSecond;
            // Throttle: at least 1.5 seconds must have passed, but both values are whole seconds.
            // For example, stored 100 and now 101 gives 101.5 ≤ 101, false; now 102 passes.
            if (m_CaptalkCurrentTimeStamp + 1.5 <= currentTimeStamp)
            {
                m_CaptalkCurrentTimeStamp = currentTimeStamp;
                // A positive offset means older messages remain; 0 means the first id is already
                // loaded.
                if (m_CaptalkChatOffset > 0)
                {
                    int count = 10;
                    // Loads the 10 ids ending at the offset. For example, offset 15 gives
                    // newOffset 6, ids 6–15, and the offset becomes 5. Next time, 5 gives −4,
                    // which is clamped to 1 with count 5 (ids 1–5), and the offset becomes 0.
                    int newOffset = m_CaptalkChatOffset - 10 + 1;

                    if (newOffset <= 0)
                    {
                        newOffset = 1;
                        count = m_CaptalkChatOffset;
                        m_CaptalkChatOffset = 0;
                    }
                    else
                    {
                        m_CaptalkChatOffset = newOffset - 1;
                    }

                    Dictionary<string, object> param = new Dictionary<string, object>() {
                                    { "id_type", "1" },
                                    { "id", m_CaptalkId },
                                    { "offset_id", newOffset },
                                    { "count", count }};

                    // scrollDown false keeps DisplayChat from sending a read report for older
                    // pages.
                    m_CaptalkScrollDown = false;
                    showLoading = true;

                    GetChat(param);
                }
            }
        }

        // The silent wait is cleared only when no page request was started.
        if (showLoading == false) {
            SetConnectSilentWait(false);
        }

        DebugTool.Log("MoveChatScroll-End");
    }
    #endregion
}
