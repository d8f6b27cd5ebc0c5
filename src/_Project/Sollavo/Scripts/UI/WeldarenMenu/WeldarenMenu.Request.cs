/*
 * Runs the friend screens of this menu: looking up a user by ID, listing and answering received
 * friend requests, and loading the full friend list, along with the error dialogs that end those
 * flows. Each network step turns on the connect wait and calls WeldarenFunc.GetAPIResult with a
 * path, headers and a callback. The callback checks the call result first and then whether the
 * response code is 20000 before it updates any panel; other outcomes go to ErrorDisplayCode or
 * ErrorDisplayMessage. Request rows are cloned from a hidden template, and their pieces are
 * renamed with a ten-digit index so that a tap can find them again. The chosen row's ID, name and
 * icon material are kept in fields for the approve and deny dialogs. The friend list is fetched in
 * pages of at most 100, tracked by shared counters, then reordered and passed to UpdateFriendList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using LitJson;

public partial class WeldarenMenu : MonoBehaviour
{
	/// <summary>
	/// Closes the first error dialog and returns to the previous screen by showing the game system
	/// menu again and then calling the main object's OnButtonCOGCABack.
	/// </summary>
	void OnButton00WeldarenWeldarenerror()
	{
		DebugTool.Log("OnButton00WeldarenWeldarenerror-Start");
		object00WeldarenWeldarenerror.SetActive(false);
		GameSystemMenuView(true);
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log("OnButton00WeldarenWeldarenerror-End");
	}

	void Open01WeldarenWeldarenerror()
	{
		DebugTool.Log("Open01WeldarenWeldarenerror-Start");
		// The menu's timer is stopped before the dialog shows. The back target string names the
		// close handler below, so the back button does the same as tapping the dialog's button.
		StopWeldarenTimer();
		object01WeldarenWeldarenerror.SetActive(true);
		DebugTool.Log("Open01WeldarenWeldarenerror-End");
		BackButtonController.SetTarget(this.gameObject, "OnButton01WeldarenWeldarenerror");
	}

	void OnButton01WeldarenWeldarenerror()
	{
		DebugTool.Log("OnButton01WeldarenWeldarenerror-Start");
		object01WeldarenWeldarenerror.SetActive(false);
		GameSystemMenuView(true);
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log("OnButton01WeldarenWeldarenerror-End");
	}

	void Open00WeldarenWeldarenSessionError()
	{
		DebugTool.Log("Open00WeldarenWeldarenSessionError-Start");
		// Same pattern as the other error dialogs, but for a session error.
		StopWeldarenTimer();
		object00WeldarenWeldarenSessionError.SetActive(true);
		DebugTool.Log("Open00WeldarenWeldarenSessionError-End");
		BackButtonController.SetTarget(this.gameObject, "OnButton00WeldarenWeldarenSessionError");
	}

	void OnButton00WeldarenWeldarenSessionError()
	{
		DebugTool.Log("OnButton00WeldarenWeldarenSessionError-Start");
		object00WeldarenWeldarenSessionError.SetActive(false);
		GameSystemMenuView(true);
		// This handler differs from the other error close handlers only in this call: Logout runs
		// before the main back handler is called.
		WeldarenFunc.Logout();
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log("OnButton00WeldarenWeldarenSessionError-End");
	}

	void OnButtonCaptomoRequest()
	{
		DebugTool.Log("OnButtonCaptomoRequest-Start");
		objectMenu99WeldarenCaptomoTop.SetActive(false);
		// The search panel shows the player's own ID in LabelCaptomopass and starts with an empty
		// input label.
		main.SetLabelText("LabelCaptomopass", WeldarenFunc.GetMyUniqueId(), objectMenu99WeldarenCaptomoRequest00);
		main.SetLabelText("LabelInput", string.Empty, objectMenu99WeldarenCaptomoRequest00);

		GameObject inputObj = Util.Find(objectMenu99WeldarenCaptomoRequest00, "FrameInput", true);
		UIInput inputTextBox = inputObj.GetComponent<UIInput>();
		// Submitting the input only reaches OnFrameInputSubmit, which just logs. A search starts
		// only from OnButtonCaptomoRequestSearch.
		inputTextBox.onSubmit += OnFrameInputSubmit;

		objectMenu99WeldarenCaptomoRequest00.SetActive(true);
		DebugTool.Log("OnButtonCaptomoRequest-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoRequest00Back");
	}

	void OnFrameInputSubmit(string text)
	{
		DebugTool.Log("WeldarenMenu-OnFrameInputSubmit!!!!=[" + text + "]");
	}

	void OnButtonCaptomoRequestSearch()
	{
		DebugTool.Log("OnButtonCaptomoRequestSearch-Start");
		GameObject inputObj = Util.Find(objectMenu99WeldarenCaptomoRequest00, "FrameInput", true);
		UIInput inputTextBox = inputObj.GetComponent<UIInput>();
		// The typed ID is trimmed and upper-cased before use, so " ab12 " is compared and sent as
		// "AB12".
		string inputText = inputTextBox.text.Trim();
		inputText = inputText.ToUpper();
		// An empty entry, or one equal to the player's own ID, opens panel Request06 and sends no
		// request.
		if(inputText.Length == 0){
			OpenWeldarenCaptomoRequest06();
			return;
		}
		string myUniqueId = WeldarenFunc.GetMyUniqueId();
		if(myUniqueId.CompareTo(inputText) == 0){
			OpenWeldarenCaptomoRequest06();
			return;
		}

		Dictionary<string, object> headers = new Dictionary<string, object>() {
			{"unique_id", inputText}
		};
		// On the success path the connect wait stays on until GetProfileRequestUserIcon has
		// finished the icon download.
		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/profile", headers, WeldarenGetProfileDataByRequestUser);
		DebugTool.Log("OnButtonCaptomoRequestSearch-End");
	}

	//プロフィールデータの情報
	void WeldarenGetProfileDataByRequestUser(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetProfileDataByRequestUser-Start");
		// Only a true result with code 20000 fills the found-user panel. The whole response is
		// kept in m_FriendProfileData, and the panel itself opens from the icon coroutine. Any
		// other code goes to ErrorDisplayCode, and a failed call goes to ErrorDisplayMessage.
		if(result){
			DebugTool.Log("WeldarenGetProfileDataByRequestUser-result=[" + result + "]");
			if((int)data["code"] == 20000){
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-unique_id=[" + data["unique_id"] + "]");
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-icon=[" + data["icon"] + "]");
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-nickname=[" + data["nickname"] + "]");
				main.SetLabelText("LabelName", (string)data["nickname"], objectWeldarenCaptomoRequest02);
				m_FriendProfileData = data;
				GameObject spriteObj = Util.Find(objectWeldarenCaptomoRequest02, "IconFaceTexture2", true);
				UITexture spriteIcon = spriteObj.GetComponent<UITexture>();
				StartCoroutine(GetProfileRequestUserIcon(spriteIcon, (string)data["icon"]));
			} else {
				ErrorDisplayCode((int)data["code"], message);
			}
		} else {
			ErrorDisplayMessage(message, isMaintenance);
		}
		DebugTool.Log("WeldarenGetProfileDataByRequestUser-End");
	}

	IEnumerator GetProfileRequestUserIcon(UITexture spriteIcon, string url)
	{
		// Waits for the download, puts the image on the found user's UITexture, then opens panel
		// Request02 and ends the connect wait. The panel opens after the download however the
		// image load turned out.
		WWW www = new WWW(url);
		yield return www;
		DebugTool.Log("GetProfileRequestUserIcon-url=[" + url + "]");
		DebugTool.Log("GetProfileRequestUserIcon-Download-End!!!!!");
		// LoadImageIntoTexture resizes the texture to match the downloaded image, so 128x128 is
		// only the starting size.
		Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		www.LoadImageIntoTexture(tex);
		if(tex != null){
			spriteIcon.material.mainTexture = tex;
			spriteIcon.gameObject.SetActive(true);
		}

		www.Dispose();
		OpenWeldarenCaptomoRequest02();
		SetConnectWait(false);
	}

	void OnButtonWeldarenCaptomoRequest00Back()
	{
		// Returns from the search panel to the friend top panel and removes the search panel's
		// back-button target.
		DebugTool.Log("OnButtonWeldarenCaptomoRequest00Back-Start");
		objectMenu99WeldarenCaptomoRequest00.SetActive(false);
		objectMenu99WeldarenCaptomoTop.SetActive(true);
		DebugTool.Log("OnButtonWeldarenCaptomoRequest00Back-End");
		BackButtonController.Remove();
	}

	void OnButtonCaptomoOK()
	{
		// Loads the received friend request list. Dialogs 02 and 06 also call this method to
		// reload the list after a reply. Reset clears the earlier back targets before the
		// approval-list back handler is registered.
		DebugTool.Log("OnButtonCaptomoOK-Start");
		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/friend/request/receive/list", null, WeldarenGetFriendRecvList);
		DebugTool.Log("OnButtonCaptomoOK-End");
		BackButtonController.Reset();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApprovalBack");
	}

	void ClearFriendRecvList()
	{
		// Removes the rows built for an earlier list but keeps the template child named
		// ItemCaptomoList, then hides that template. Destroy takes effect only at the end of the
		// frame, so childCount does not shrink during the loop and the indexes stay valid.
		GameObject parent = Util.Find(objectMenu99WeldarenCaptomoApproval, "UIList", true);
		for (int i = 0; i < parent.transform.childCount; ++i) 
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			// destroy only "clones"
			if (child.name != "ItemCaptomoList") { 
				UnityEngine.Object.Destroy(child);
			}
		}
		GameObject baseButtonObj2 = Util.Find(objectMenu99WeldarenCaptomoApproval, "ItemCaptomoList", true);
		baseButtonObj2.SetActive(false);
	}

	//受け取ったフレンドリクエスト一覧
	void WeldarenGetFriendRecvList(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetFriendRecvList-Start");
		DebugTool.Log("WeldarenGetFriendRecvList-result=[" + result + "]");

		// Old rows are cleared on every response, including errors, so a failed reload leaves the
		// list empty.
		ClearFriendRecvList();
		GameObject parenGrid = Util.Find(objectMenu99WeldarenCaptomoApproval, "UIList", true);
		if(result){
			if((int)data["code"] == 20000){
				GameObject baseButtonObj = Util.Find(objectMenu99WeldarenCaptomoApproval, "ItemCaptomoList", true);
				baseButtonObj.SetActive(false);
				JsonData dataFiends = null;
				// friend_request_receives is read only when count is above 0. Otherwise dataFiends
				// stays null and the not-found branch runs.
				if((int)data["count"] > 0) {
					dataFiends = data["friend_request_receives"];
				}
				if(dataFiends != null && dataFiends.Count > 0){
					for(int i = 0; i < dataFiends.Count; i++){
						// The ten-digit index becomes the suffix of every renamed piece of the
						// row. For example, i = 3 gives "0000000003" and a row named
						// "Button_0000000003"; OnButtonSelectRecvRequest depends on this naming.
						string uniqueName = string.Format("{0:D10}", i);
						DebugTool.Log("WeldarenGetFriendRecvList-uniqueName=[" + uniqueName + "]");
						GameObject baseNewObj2 = null;
						baseNewObj2 = main.mainObj.CloneObject(baseButtonObj);
						baseNewObj2.name = "Button_" + uniqueName;
						// The row's first UITexture is cloned and renamed IconFace_ plus the
						// suffix. Its icon loads in GetDelayLoadIcon, so the row can appear before
						// its icon does.
						UITexture[] aTexList = baseNewObj2.GetComponentsInChildren<UITexture>(true);
						if(aTexList != null && aTexList.Length > 0){
							GameObject baseTexObj = null;
							baseTexObj = main.mainObj.CloneObject(aTexList[0].gameObject);
							baseTexObj.name = "IconFace_" + uniqueName;
							UITexture baseTex  =  baseTexObj.GetComponent<UITexture>();
							StartCoroutine(GetDelayLoadIcon(baseTex, dataFiends[i]["icon"].ToString()));
						}
						// A tap on the row calls OnButtonSelectRecvRequest on this object, which
						// expects the row object itself, named Button_ plus the suffix.
						main.SetButtonMessage(baseNewObj2, "OnButtonSelectRecvRequest", this.gameObject );

						// Each label is cloned, renamed with the suffix and filled from the entry,
						// and the original label is hidden. As a result, lookups by LabelUnique_
						// or LabelName_ plus the suffix find the filled copy.
						GameObject baseLabel0 = Util.Find(baseNewObj2, "LabelUnique", true);
						GameObject baseLabelObj0 = null;
						baseLabelObj0 = main.mainObj.CloneObject(baseLabel0);
						baseLabelObj0.name = "LabelUnique_" + uniqueName;
						UILabel baseLabelObj3 = baseLabelObj0.GetComponent<UILabel>();
						baseLabelObj3.text = dataFiends[i]["unique_id"].ToString();
						baseLabel0.SetActive(false);

						GameObject baseLabel1 = Util.Find(baseNewObj2, "LabelName", true);
						GameObject baseLabelObj1 = null;
						baseLabelObj1 = main.mainObj.CloneObject(baseLabel1);
						baseLabelObj1.name = "LabelName_" + uniqueName;
						UILabel baseLabelObj4 = baseLabelObj1.GetComponent<UILabel>();
						baseLabelObj4.text = dataFiends[i]["nickname"].ToString();
						baseLabel1.SetActive(false);

						// The IconSFS copy is renamed but always left hidden here.
						GameObject baseSFSObj0 = Util.Find(baseNewObj2, "IconSFS", true);
						GameObject baseSFSObj1 = null;
						baseSFSObj1 = main.mainObj.CloneObject(baseSFSObj0);
						baseSFSObj1.name = "IconSFS_" + uniqueName;
						baseSFSObj1.SetActive(false);

						// The original IconNew is hidden, and its suffixed copy is shown only when
						// IsNewData accepts the entry's request_at value.
						GameObject baseNewObj3 = Util.Find(baseNewObj2, "IconNew", true);
						baseNewObj3.SetActive(false);
						GameObject baseNewObj4 = main.mainObj.CloneObject(baseNewObj3);
						baseNewObj4.name = "IconNew_" + uniqueName;
						if(IsNewData(dataFiends[i]["request_at"].ToString(), 1)){
							baseNewObj4.SetActive(true);
						} else {
							baseNewObj4.SetActive(false);
						}
						baseNewObj2.SetActive(true);
					}
				} else {
					DebugTool.Log("WeldarenGetFriendRecvList-RecvData Not Found!!!");
					objectMenu99WeldarenCaptomoTop.SetActive(false);
					objectMenu99WeldarenCaptomoApproval.SetActive(true);
				}
				// The UIGrid on UIList lays out the rows once all the clones exist.
				UIGrid tableBase = parenGrid.GetComponent<UIGrid>();
				tableBase.repositionNow = true;
				tableBase.Reposition();

				objectMenu99WeldarenCaptomoTop.SetActive(false);
				objectMenu99WeldarenCaptomoApproval.SetActive(true);
			} else {
				ErrorDisplayCode((int)data["code"], message);
			}
		} else {
			ErrorDisplayMessage(message, isMaintenance);
		}
		SetConnectWait(false);
		DebugTool.Log("WeldarenGetFriendRecvList-End");
	}


	IEnumerator GetDelayLoadIcon(UITexture spriteIcon, string url)
	{
		// Works like GetProfileRequestUserIcon, but gives the row its own copy of the material
		// before setting the texture. The new texture then changes only this row's icon and not a
		// material that the template or other rows point at. This coroutine does not touch the
		// connect wait.
		WWW www = new WWW(url);
		yield return www;

		Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		www.LoadImageIntoTexture(tex);
		if(tex != null){

			Material material = UnityEngine.Object.Instantiate(spriteIcon.material) as Material;
			spriteIcon.material = material;
			spriteIcon.material.mainTexture = tex;
			spriteIcon.gameObject.SetActive(true);
		}

		www.Dispose();
	}

	void OnButtonSelectRecvRequest(GameObject obj)
	{
		// Gets the row's suffix by dropping the seven-character "Button_" prefix, so
		// "Button_0000000003" gives "0000000003". The suffixed children are then read into the
		// m_SelectRecvRequest fields used by the approve and deny dialogs.
		string name = obj.name.Substring(7);
		GameObject labelObjUnique = Util.Find(obj, "LabelUnique_" + name, true);
		string uniqueId = labelObjUnique.GetComponent<UILabel>().text;
		m_SelectRecvRequestUniqueId = uniqueId;
		GameObject labelObjName = Util.Find(obj, "LabelName_" + name, true);
		m_SelectRecvRequestName = labelObjName.GetComponent<UILabel>().text;
		GameObject spriteObj = Util.Find(obj, "IconFace_" + name, true);
		UITexture spriteIcon = spriteObj.GetComponent<UITexture>();
		// Reset to null first so that a row with no material does not keep the material of the
		// previous selection.
		m_SelectRecvRequestTexMaterial = null;
		if(spriteIcon.material != null){
			m_SelectRecvRequestTexMaterial = spriteIcon.material;
		}
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectRecvRequestUniqueId   =[" + m_SelectRecvRequestUniqueId + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectRecvRequestName       =[" + m_SelectRecvRequestName + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectRecvRequestTexMaterial=[" + m_SelectRecvRequestTexMaterial + "]");

		OpenWeldarenCaptomoApproval01();
	}

	void OpenWeldarenCaptomoApproval01()
	{
		// First dialog for a chosen request. Its Yes leads to the approve confirmation (07), its
		// No leads to the deny confirmation (05), and both close this dialog.
		DebugTool.Log("OpenWeldarenCaptomoApproval01-Start");
		CreateCaptomoApprovalSelectInfo(objectWeldarenCaptomoApproval01);
		objectWeldarenCaptomoApproval01.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval01-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApproval01Back");
	}

	void OnButtonWeldarenCaptomoApproval01Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval01Back-Start");
		objectWeldarenCaptomoApproval01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval01Back-End");
		BackButtonController.Remove();
	}

	void OnButtonWeldarenCaptomoApproval01Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval01Yes-Start");
		OpenWeldarenCaptomoApproval07();
		objectWeldarenCaptomoApproval01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval01Yes-End");
	}

	void OnButtonWeldarenCaptomoApproval01No()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval01No-Start");
		OpenWeldarenCaptomoApproval05();
		objectWeldarenCaptomoApproval01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval01No-End");
	}

	void OpenWeldarenCaptomoApproval02()
	{
		DebugTool.Log("OpenWeldarenCaptomoApproval02-Start");
		// Shown after an approval succeeds. The back button is pointed at the same handler as Yes,
		// which reloads the request list.
		objectWeldarenCaptomoApproval02.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval02-End");
		BackButtonController.Remove();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApproval02Yes");
	}

	void OnButtonWeldarenCaptomoApproval02Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval02Yes-Start");
		objectWeldarenCaptomoApproval02.SetActive(false);
		OnButtonCaptomoOK();
		DebugTool.Log("OnButtonWeldarenCaptomoApproval02Yes-End");
	}

	void OpenWeldarenCaptomoApproval03()
	{
		DebugTool.Log("OpenWeldarenCaptomoApproval03-Start");
		// A plain notice dialog whose back button and Yes both only close it; dialog 04 works the
		// same way.
		objectWeldarenCaptomoApproval03.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval03-End");
		BackButtonController.Remove();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApproval03Yes");
	}

	void OnButtonWeldarenCaptomoApproval03Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval03Yes-Start");
		objectWeldarenCaptomoApproval03.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval03Yes-End");
		BackButtonController.Remove();
	}

	void OpenWeldarenCaptomoApproval04()
	{
		DebugTool.Log("OpenWeldarenCaptomoApproval04-Start");
		objectWeldarenCaptomoApproval04.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval04-End");
		BackButtonController.Remove();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApproval04Yes");
	}

	void OnButtonWeldarenCaptomoApproval04Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval04Yes-Start");
		objectWeldarenCaptomoApproval04.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval04Yes-End");
		BackButtonController.Remove();
	}

	void OpenWeldarenCaptomoApproval05()
	{
		DebugTool.Log("OpenWeldarenCaptomoApproval05-Start");
		// The deny confirmation is filled from the stored selection before it shows.
		CreateCaptomoApprovalSelectInfo(objectWeldarenCaptomoApproval05);
		objectWeldarenCaptomoApproval05.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval05-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApproval05Back");
	}

	void OnButtonWeldarenCaptomoApproval05Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval05Yes-Start");

		// Sends the deny reply for m_SelectRecvRequestUniqueId and closes the confirmation at
		// once, without waiting for the reply.
		Dictionary<string, object> headers = new Dictionary<string, object>() {
			{"unique_id", m_SelectRecvRequestUniqueId},
			{"reply", "2"} // 0=承認保留、1=承認、2=拒否
		};

		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/friend/request/reply", headers, WeldarenSetFriendRequestDeny);
		objectWeldarenCaptomoApproval05.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval05Yes-End");
		BackButtonController.Remove();
	}

	//フレンド申請応答の拒否
	void WeldarenSetFriendRequestDeny(bool result, JsonData data, string message, bool isMaintenance)
	{
		// Code 20000 opens dialog 06, whose Yes reloads the request list. The connect wait is
		// ended on every path.
		DebugTool.Log("WeldarenSetFriendRequestDeny-Start");
		if(result){
			DebugTool.Log("WeldarenSetFriendRequestDeny-result=[" + result + "]");
			if((int)data["code"] == 20000){
				OpenWeldarenCaptomoApproval06();
			} else {
				ErrorDisplayCode((int)data["code"], message);
			}
		} else {
			ErrorDisplayMessage(message, isMaintenance);
		}
		SetConnectWait(false);
		DebugTool.Log("WeldarenSetFriendRequestDeny-End");
	}

	void OnButtonWeldarenCaptomoApproval05Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval05Back-Start");
		objectWeldarenCaptomoApproval05.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval05Back-End");
		BackButtonController.Remove();
	}

	void OpenWeldarenCaptomoApproval06()
	{
		DebugTool.Log("OpenWeldarenCaptomoApproval06-Start");
		// No back-button target is set here, so dialog 06 closes only through its Yes handler.
		objectWeldarenCaptomoApproval06.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval06-End");
	}

	void OnButtonWeldarenCaptomoApproval06Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval06Yes-Start");
		objectWeldarenCaptomoApproval06.SetActive(false);
		OnButtonCaptomoOK();
		DebugTool.Log("OnButtonWeldarenCaptomoApproval06Yes-End");
	}

	void OpenWeldarenCaptomoApproval07()
	{
		DebugTool.Log("OpenWeldarenCaptomoApproval07-Start");
		// Remove drops dialog 01's back target first, because Yes on dialog 01 hides that dialog
		// without removing its target.
		CreateCaptomoApprovalSelectInfo(objectWeldarenCaptomoApproval07);
		objectWeldarenCaptomoApproval07.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoApproval07-End");
		BackButtonController.Remove();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoApproval07Back");
	}

	void OnButtonWeldarenCaptomoApproval07Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval07Yes-Start");

		// Sends the approve reply for the stored ID and closes the confirmation at once.
		// WeldarenSetFriendRequestAllow opens dialog 02 on success.
		Dictionary<string, object> headers = new Dictionary<string, object>() {
			{"unique_id", m_SelectRecvRequestUniqueId},
			{"reply", "1"} // 0=承認保留、1=承認、2=拒否
		};
		
		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/friend/request/reply", headers, WeldarenSetFriendRequestAllow);
		objectWeldarenCaptomoApproval07.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval07Yes-End");
		BackButtonController.Remove();
	}

	//フレンド申請応答の承認
	void WeldarenSetFriendRequestAllow(bool result, JsonData data, string message, bool isMaintenance)
	{
		// Code 20000 opens dialog 02; other outcomes go to the error displays. The connect wait is
		// ended on every path.
		DebugTool.Log("WeldarenSetFriendRequestAllow-Start");
		if(result){
			DebugTool.Log("WeldarenSetFriendRequestAllow-result=[" + result + "]");
			if((int)data["code"] == 20000){
				OpenWeldarenCaptomoApproval02();
			} else {
				ErrorDisplayCode((int)data["code"], message);
			}
		} else {
			ErrorDisplayMessage(message, isMaintenance);
		}
		SetConnectWait(false);
		DebugTool.Log("WeldarenSetFriendRequestAllow-End");
	}

	void OnButtonWeldarenCaptomoApproval07Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApproval07Back-Start");
		objectWeldarenCaptomoApproval07.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoApproval07Back-End");
		BackButtonController.Remove();
	}

	void CreateCaptomoApprovalSelectInfo(GameObject obj)
	{
		// Fills a dialog's LabelName and IconFaceTexture from the selection stored by
		// OnButtonSelectRecvRequest. The stored material is instantiated so the dialog has its own
		// copy instead of sharing the row's, and MarkAsChanged makes NGUI redraw the texture.
		GameObject nameObj = Util.Find(obj, "LabelName", true);
		nameObj.GetComponent<UILabel>().text = m_SelectRecvRequestName;
		GameObject faceIconObj = Util.Find(obj, "IconFaceTexture", true);
		UITexture targetTex  = faceIconObj.GetComponent<UITexture>();
		Material material = UnityEngine.Object.Instantiate(m_SelectRecvRequestTexMaterial) as Material;
		targetTex.material = material;
		targetTex.material.mainTexture = material.mainTexture;
		faceIconObj.SetActive(true);
		targetTex.MarkAsChanged();
	}

	void OnButtonWeldarenCaptomoApprovalBack()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoApprovalBack-Start");
		// Leaves the request list for the top panel. Reset clears all back targets, so the top
		// panel's back handler is registered fresh.
		objectMenu99WeldarenCaptomoApproval.SetActive(false);
		objectMenu99WeldarenCaptomoTop.SetActive(true);
		DebugTool.Log("OnButtonWeldarenCaptomoApprovalBack-End");
		BackButtonController.Reset();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoTopBack");
	}

	void OnButtonCaptomoList()
	{
		DebugTool.Log("OnButtonCaptomoList-Start");
		// Starts loading the whole friend list. It resets the page counters and the stored list
		// and hides UIList while pages load, then asks /friend/total so the page requests know how
		// many entries to fetch.
		m_CaptomoCnt = 0;
		m_CaptomoCompleteCnt = 0;
		m_ActiveCaptomoCnt = 0;
		m_CaptomoOffset = 0;
		m_CaptomoList.Clear();
		GameObject parentOjb = Util.Find(objectMenu99WeldarenCaptomoList01, "UIList", true);
		parentOjb.SetActive(false);

		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/friend/total", null, WeldarenGetFriendTotal);
		DebugTool.Log("OnButtonCaptomoList-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoList01Back");
	}

	//フレンド数を取得
	void WeldarenGetFriendTotal(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetFriendTotal-Start");
		DebugTool.Log("WeldarenGetFriendTotal-result=[" + result + "]");
		if(result){
			DebugTool.Log("WeldarenGetFriendTotal-result=[" + result + "]");
			if((int)data["code"] == 20000){
				DebugTool.Log("WeldarenGetFriendTotal-total=[" + data["total"] + "]");
				// The total becomes m_CaptomoCnt. A total of 0 clears the old rows, ends the
				// connect wait and shows the empty list panel.
				m_CaptomoCnt = int.Parse(data["total"].ToString());

				DebugTool.Log("WeldarenGetFriendTotal-totalInt=[" + m_CaptomoCnt + "]");
				if(m_CaptomoCnt > 0){
					// m_CaptomoCompleteCnt is 0 here, so the first page asks for offset 0 and at
					// most 100 entries; a total of 250 gives count 100.
					int startCount = m_CaptomoCnt - m_CaptomoCompleteCnt;
					DebugTool.Log("WeldarenGetFriendTotal-Start Download count=[" + startCount + "]");
					if (100 < startCount){
						m_ActiveCaptomoCnt = 100;
					} else {
						m_ActiveCaptomoCnt = startCount;
					}

					Dictionary<string, object> headers = new Dictionary<string, object>() {
						{"offset", m_CaptomoOffset.ToString()},
						{"count", m_ActiveCaptomoCnt.ToString()}
					};
					DebugTool.Log("WeldarenGetFriendTotal-Start Download offset=[" + m_CaptomoOffset.ToString() + "]");
					DebugTool.Log("WeldarenGetFriendTotal-Start Download count=[" + m_ActiveCaptomoCnt.ToString() + "]");
					WeldarenFunc.GetAPIResult("/friend/list", headers, WeldarenGetFriendList);
				} else {
					ClearFrientList();
					SetConnectWait(false);
					objectMenu99WeldarenCaptomoTop.SetActive(false);
					objectMenu99WeldarenCaptomoList01.SetActive(true);
				}
			} else {
				ErrorDisplayCode((int)data["code"], message);
			}
		} else {
			ErrorDisplayMessage(message, isMaintenance);
		}
		DebugTool.Log("WeldarenGetFriendTotal-End");
	}

	//フレンド一覧を取得
	void WeldarenGetFriendList(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetFriendList-Start");
		DebugTool.Log("WeldarenGetFriendList-result=[" + result + "]");
		if(result){
			if((int)data["code"] == 20000){
				// Each page is appended to m_CaptomoList, and then the requested count, not the
				// number of entries received, is added to m_CaptomoCompleteCnt. With a total of
				// 250 the pages are offset 0/count 100, 100/100 and 200/50. After the third page
				// the counter reaches 250, which equals the total, and SortFriendList runs.
				JsonData messages = data["friends"];
				for(int i = 0; i < messages.Count; i++){
					DebugTool.Log("WeldarenGetFriendList-Add=[" + messages[i] + "]");
					m_CaptomoList.Add(messages[i]);
				}

				m_CaptomoCompleteCnt = m_CaptomoCompleteCnt + m_ActiveCaptomoCnt;
				if(m_CaptomoCompleteCnt == m_CaptomoCnt){
					SortFriendList();
				} else {
					int startCount = m_CaptomoCnt - m_CaptomoCompleteCnt;
					DebugTool.Log("WeldarenGetFriendList-Start Download count=[" + startCount + "]");
					if (100 < startCount) {
						m_ActiveCaptomoCnt = 100;
					} else {
						m_ActiveCaptomoCnt = startCount;
					}
					m_CaptomoOffset = m_CaptomoCompleteCnt;

					Dictionary<string, object> headers = new Dictionary<string, object>() {
						{"offset", m_CaptomoOffset.ToString()},
						{"count", m_ActiveCaptomoCnt.ToString()}
					};
					DebugTool.Log("WeldarenGetFriendList-Start Download offset=[" + m_CaptomoOffset.ToString() + "]");
					DebugTool.Log("WeldarenGetFriendList-Start Download count=[" + m_ActiveCaptomoCnt.ToString() + "]");
					// The next page uses this same method as its callback, so the chain keeps
					// going until the counters match.
					WeldarenFunc.GetAPIResult("/friend/list", headers, WeldarenGetFriendList);
				}
			} else {
				ErrorDisplayCode((int)data["code"], message);
			}
		} else {
			ErrorDisplayMessage(message, isMaintenance);
		}
		DebugTool.Log("WeldarenGetFriendList-End");
	}

	void ClearFrientList()
	{
		// Clears the friend list panel in the same way ClearFriendRecvList clears the request
		// list, and also logs each child's name.
		GameObject parent = Util.Find(objectMenu99WeldarenCaptomoList01, "UIList", true);
		for (int i = 0; i < parent.transform.childCount; ++i) 
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			DebugTool.Log("ClearFrientList-childName=[" + child.name + "]");
			// destroy only "clones"
			if (child.name != "ItemCaptomoList") { 
				UnityEngine.Object.Destroy (child);
			}
		}
		GameObject baseButtonObj2 = Util.Find(objectMenu99WeldarenCaptomoList01, "ItemCaptomoList", true);
		baseButtonObj2.SetActive(false);
	}

	void SortFriendList()
	{
		// Reorders m_CaptomoList so that entries whose attribute is 2 come first and the rest
		// follow. Each group keeps the order it arrived in, and the list then goes to
		// UpdateFriendList.
		ArrayList listCash   = new ArrayList(); 
		ArrayList listNoCash = new ArrayList(); 

		for (int i = 0; i < m_CaptomoList.Count; ++i) {
			JsonData data = (JsonData)m_CaptomoList[i];
			if ((int)data["attribute"] == 2) {
				listCash.Add(data);
			} else {
				listNoCash.Add(data);
			}
		}
		m_CaptomoList.Clear();

		for (int i = 0; i < listCash.Count; ++i) {
			m_CaptomoList.Add(listCash[ i ]);
		}
		for (int i = 0; i < listNoCash.Count; ++i) {
			m_CaptomoList.Add(listNoCash[ i ]);
		}
		UpdateFriendList();
	}
}
