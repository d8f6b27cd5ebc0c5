/*
 * Drives the Weldaren menu's received-invite list and its detail screen, the notification settings
 * screen, the friend-request dialogs, and the entry, maintenance and error screens. It does this
 * by switching panel objects on and off and exchanging data with the server. Server calls come in
 * two styles. WeldarenFunc.GetAPIResult takes a WeldarenApiDelegate callback that treats code
 * 20000 as success. The coroutines instead issue a Sollavo request, poll WebUtil.WaitCheck each
 * frame and read a result code where 0 means success. SetConnectWait blocks the screen across a
 * whole chain of steps, such as the two-step settings load, and is lifted at the chain's end. The
 * invite list is fetched in pages of at most 100 and built by cloning a hidden template row; the
 * row's cloned labels hold the values that the tap handler copies into m_SelectInvite* fields for
 * the detail screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sollavo.Lib.Web;
using Sollavo.Lib.Web.Api;
using LitJson;

/// <summary>
///  キャプリンク メニュークラス
/// </summary>
public partial class WeldarenMenu : MonoBehaviour {

	//
	// 受信依頼取得ネットワーク処理 : コールバック
	//
	private void WeldarenGetContentInviteList(bool result, JsonData data, String message, bool isMaintenance)
	{
		// Callback for /content/invite/list that takes in one page of invites. If more remain, it
		// requests the next page with itself as the callback, so each page re-enters here until
		// m_InviteInfoCompleteCnt reaches m_InviteInfoCnt. m_InviteInfoCnt must already hold the
		// total and m_ActiveInviteInfoCnt the size of the page just requested.
		WeldarenApiDelegate callback;

		DebugTool.Log ("WeldarenGetContentInviteList-Start");

		if (result)
		{
			DebugTool.Log ("WeldarenGetContentInviteList-result=["+ result +"]");
			// A transport success can still carry a server error. Only code 20000 counts as
			// success; any other code goes to ErrorDisplayCode and paging stops.
			if((int)data["code"] == 20000)
			{
				// Every invite in the page is appended in order, so m_InviteInfoList grows across
				// pages and row order follows the server's order.
				JsonData arrayObjects = data["content_invites"];
				for(int i=0;i<arrayObjects.Count;i++)
				{
					DebugTool.Log ("WeldarenGetContentInviteList-Add=["+ arrayObjects[i] +"]");
					m_InviteInfoList.Add(arrayObjects[i]);
				}

				// Progress advances by the count requested for this page, not by
				// arrayObjects.Count. With a total of 250 it goes 100, then 200, then 250, which
				// equals m_InviteInfoCnt and triggers rendering.
				m_InviteInfoCompleteCnt += m_ActiveInviteInfoCnt;

				if(m_InviteInfoCompleteCnt == m_InviteInfoCnt)
				{
					UpdateContentInviteList();
				}
				else
				{
					int inviteInfoRemCnt =  m_InviteInfoCnt - m_InviteInfoCompleteCnt;
					DebugTool.Log ("WeldarenGetContentInviteList-Start Download count=["+ inviteInfoRemCnt +"]");
					// Next page size is the remainder capped at 100: a remainder of 150 gives 100
					// and 50 gives 50. A remainder of exactly 100 takes the else branch and also
					// gives 100.
					if(100 > inviteInfoRemCnt)
					{
						m_ActiveInviteInfoCnt = inviteInfoRemCnt;
					}
					else
					{
						m_ActiveInviteInfoCnt = 100;			//	処理制限数(100件)/通信
					}
					// The next offset is the number already counted, so pages are contiguous:
					// offset 100, then 200, in the 250 example.
					m_InviteInfoOffset = m_InviteInfoCompleteCnt;
					// Offset and count are sent to the server as strings.
					Dictionary<string, object> parameters = new Dictionary<string, object>()
					{
						{ "offset", m_InviteInfoOffset.ToString() },
						{ "count", m_ActiveInviteInfoCnt.ToString() }
					};

					DebugTool.Log ("WeldarenGetFriendList-Start Download offset=["+ m_InviteInfoOffset.ToString() +"]");
					DebugTool.Log ("WeldarenGetFriendList-Start Download count=["+ m_ActiveInviteInfoCnt.ToString() +"]");
					callback = WeldarenGetContentInviteList;
					WeldarenFunc.GetAPIResult("/content/invite/list", parameters, callback);
				}
			}
			else
			{
				ErrorDisplayCode((int)data["code"],message);
			}
		}
		else
		{
			// Transport-level failures go to ErrorDisplayMessage together with the maintenance
			// flag, while server codes go to ErrorDisplayCode.
			ErrorDisplayMessage(message,isMaintenance);
		}

		DebugTool.Log ("WeldarenGetContentInviteList-End");
	}


	private void ClearContentInviteList()
	{
		// Removes every generated row under UIList but keeps the template child named
		// ItemCaptomoList. Unity's Destroy takes effect at the end of the frame, so childCount and
		// the child indices stay stable while this loop runs.
		GameObject listRoot= Util.Find(object00Menu99WeldarenInfo01, "UIList", true);
		for (int rowListCnt = 0; rowListCnt < listRoot.transform.childCount; rowListCnt++)
		{
			GameObject itemChild = listRoot.transform.GetChild(rowListCnt).gameObject;

			DebugTool.Log ("ClearContentInviteList-childName=["+ itemChild.name +"]");
			if(itemChild.name != "ItemCaptomoList")
			{
				Destroy(itemChild);
			}
		}
		// The template is hidden so it never appears as a row itself; each clone is activated on
		// its own in UpdateContentInviteList.
		GameObject itemParent= Util.Find(object00Menu99WeldarenInfo01, "ItemCaptomoList", true);
		itemParent.SetActive (false);
	}

	private void UpdateContentInviteList()
	{
		// Rebuilds the whole list from m_InviteInfoList: it clears old rows, clones the template
		// once per invite and fills the clone. It then swaps to the info screen and leaves grid
		// layout to a coroutine.
		DebugTool.Log ("UpdateContentInviteList-Start");

		ClearContentInviteList();

		GameObject listRoot= Util.Find(object00Menu99WeldarenInfo01, "UIList", true);
		GameObject itemParent= Util.Find(object00Menu99WeldarenInfo01, "ItemCaptomoList", true);

		// With a null or empty list no rows are made, but the screen still switches and the layout
		// coroutine still runs, so an empty list is shown.
		if (m_InviteInfoList != null && m_InviteInfoList.Count > 0)
		{
			for (int rowListCnt = 0; rowListCnt < m_InviteInfoList.Count; rowListCnt++)
			{
				// A ten-digit zero-padded index serves as the name suffix, e.g. row 3 becomes
				// 0000000003. OnButtonSelectInviteInfo relies on this suffix to find a row's parts
				// again.
				string filledCntInvite = String.Format("{0:D10}", rowListCnt);
				DebugTool.Log ("UpdateFriendList-uniqueName=["+ filledCntInvite +"]");

				JsonData jData = (JsonData)m_InviteInfoList[rowListCnt];
				DebugTool.Log("UpdateContentInviteList-unique_id=[" + jData["unique_id"].ToString() + "]");
				DebugTool.Log("UpdateContentInviteList-nickname=[" + jData["nickname"].ToString() + "]");
				DebugTool.Log("UpdateContentInviteList-message =[" + jData["message"].ToString() + "]");

				// Each row starts as a copy of the template and is named Button_ plus the suffix;
				// the tap handler strips exactly these seven prefix characters.
				GameObject cloneItemCaptomoList = main.mainObj.CloneObject (itemParent);
				cloneItemCaptomoList.name = "Button_" + filledCntInvite;

				// Face
				UITexture[] iconFaceTex = cloneItemCaptomoList.GetComponentsInChildren<UITexture>(true);
				// The first UITexture in the row, inactive ones included, is taken as the face
				// icon and cloned under the suffixed name. Its image is fetched by the
				// GetDelayLoadIcon coroutine, so the picture can appear after the row does.
				if( iconFaceTex != null && 0 < iconFaceTex.Length)
				{
					GameObject cloneFace = main.mainObj.CloneObject(iconFaceTex[0].gameObject);
					cloneFace.name = "IconFace_" + filledCntInvite;
					UITexture tex = cloneFace.GetComponent<UITexture>();
					StartCoroutine(GetDelayLoadIcon(tex,jData["icon"].ToString()));
				}

				// Tapping the row sends OnButtonSelectInviteInfo to this component with the row
				// object as argument.
				main.SetButtonMessage (cloneItemCaptomoList, "OnButtonSelectInviteInfo", gameObject);

				// Each label takes the same steps: clone the template label, give the clone the
				// suffixed name, set its text, then deactivate the template label inside the row.
				// The tap handler finds these clones by name under the row.
				GameObject labelUnique_Parent= Util.Find(cloneItemCaptomoList, "LabelUnique", true);
				GameObject labelUnique_Clone = main.mainObj.CloneObject(labelUnique_Parent);
				labelUnique_Clone.name = "LabelUnique_" + filledCntInvite;
				UILabel labelUnique = labelUnique_Clone.GetComponent<UILabel>();
				// The unique_id is stored unfiltered, and the tap handler copies it as-is into
				// m_SelectInviteUniqueId.
				labelUnique.text = jData["unique_id"].ToString();
				labelUnique_Parent.SetActive(false);


				GameObject labelName_Parent= Util.Find(cloneItemCaptomoList, "LabelName", true);
				GameObject labelName_Clone = main.mainObj.CloneObject(labelName_Parent);
				labelName_Clone.name = "LabelName_" + filledCntInvite;
				UILabel labelName = labelName_Clone.GetComponent<UILabel>();
				// The nickname passes through Util.RemoveInvalidCharacter with the label's font
				// and a full-width ？ as the replacement argument, as do the comment and message
				// texts below.
				labelName.text = Util.RemoveInvalidCharacter(jData["nickname"].ToString(),labelName.font,"？");
				labelName_Parent.SetActive(false);

				GameObject labelComment_Parent= Util.Find(cloneItemCaptomoList, "LabelComment", true);
				GameObject labelComment_Clone = main.mainObj.CloneObject(labelComment_Parent);
				labelComment_Clone.name = "LabelComment_" + filledCntInvite;
				string contentId = jData["content_id"].ToString();
				// The shown title is a master text template formatted with the content's name as
				// argument {0}. The raw content_id is kept in its own label, so the selection
				// carries the id and not only the formatted text.
				string labelTitle = MasterDB.GetMessageWeldarenByCode("WELDAREN_INVITE_TITLE");
				string contentName = WeldarenFunc.GetContentName(contentId);
				string comment = string.Format(labelTitle, contentName);
				UILabel labelComment = labelComment_Clone.GetComponent<UILabel>();
				labelComment.text = Util.RemoveInvalidCharacter(comment,labelComment.font,"？");
				labelComment_Parent.SetActive(false);

				GameObject labelContentId_Parent= Util.Find(cloneItemCaptomoList, "LabelContentId", true);
				GameObject labelContentId_Clone = main.mainObj.CloneObject(labelContentId_Parent);
				labelContentId_Clone.name = "LabelContentId_" + filledCntInvite;
				UILabel labelContentId = labelContentId_Clone.GetComponent<UILabel>();
				labelContentId.text = contentId;
				labelContentId_Parent.SetActive(false);

				GameObject labelMessage_Parent= Util.Find(cloneItemCaptomoList, "LabelMessage", true);		//	request_comment
				GameObject labelMessage_Clone = main.mainObj.CloneObject(labelMessage_Parent);
				labelMessage_Clone.name = "LabelMessage_" + filledCntInvite;
				UILabel labelMessage = labelMessage_Clone.GetComponent<UILabel>();
				labelMessage.text = Util.RemoveInvalidCharacter(jData["message"].ToString(),labelMessage.font,"？");
				labelMessage_Parent.SetActive(false);

				GameObject rankLabelCreatedat_Parent= Util.Find(cloneItemCaptomoList, "LabelCreatedat", true);
				GameObject rankLabelCreatedat_Clone = main.mainObj.CloneObject(rankLabelCreatedat_Parent);
				rankLabelCreatedat_Clone.name = "LabelCreatedat_" + filledCntInvite;
				UILabel labelCreatedat = rankLabelCreatedat_Clone.GetComponent<UILabel>();
				// created_at is shown through GetTimeString, while the same raw value feeds
				// IsNewData below.
				labelCreatedat.text = GetTimeString(jData["created_at"].ToString());
				rankLabelCreatedat_Parent.SetActive(false);

				// The template new-marker is hidden before cloning and the clone is forced off, so
				// the marker shows only when IsNewData returns true.
				GameObject iconNew_Parent= Util.Find(cloneItemCaptomoList, "IconNew", true);
				iconNew_Parent.SetActive(false);
				GameObject iconNew_Clone = main.mainObj.CloneObject(iconNew_Parent);
				iconNew_Clone.name = "IconNew_" + filledCntInvite;
				iconNew_Clone.SetActive(false);

				if(IsNewData(jData["created_at"].ToString(),1) == true)
				{
					iconNew_Clone.SetActive(true);
				}
				else
				{
					iconNew_Clone.SetActive(false);
				}
						
				// The row is activated last, after all its parts are filled; the template itself
				// stays inactive.
				cloneItemCaptomoList.SetActive(true);
			}
		}

		// Home is hidden and the invite list screen shown even when there were no invites.
		objectMenu99WeldarenHome.SetActive(false);
		object00Menu99WeldarenInfo01.SetActive(true);

		// Layout runs in a coroutine because the grid has to reposition after the new rows exist
		// and the destroyed ones are gone.
		StartCoroutine(UpdateContentInviteListAfter());
	}


	// 更新処理後処理
	private IEnumerator UpdateContentInviteListAfter()
	{
		// 一瞬早いので処理を待つ
		yield return 0;

		// After one frame the rows destroyed by ClearContentInviteList no longer exist, so
		// Reposition lays out only the new clones.
		GameObject baseGrid = Util.Find(object00Menu99WeldarenInfo01, "UIList", true);
		UIGrid gridComp = baseGrid.GetComponent<UIGrid>();
		gridComp.repositionNow = true;
		gridComp.Reposition();

		// If the scroll panel is found, its drag amount and local position are reset, so the list
		// opens at its start rather than at the previous scroll position.
		UIDraggablePanel scrollView = Util.FindAndGetComponent<UIDraggablePanel>(object00Menu99WeldarenInfo01, "PanelCaptalkList");
		if (scrollView != null)
		{
			scrollView.SetDragAmount(0f, 0f, true);

			scrollView.repositionClipping = true;
			scrollView.gameObject.transform.localPosition = Vector3.zero;
		}

		// 一瞬早いので処理を待つ
		yield return 0;

		// A second frame passes before the connect-wait is lifted, so the block lasts until the
		// layout changes have had a frame to apply.
		SetConnectWait(false);

		DebugTool.Log ("UpdateContentInviteList-End");
	}

	//
	//	受信依頼ボタン押下
	//
	private void OnButtonSelectInviteInfo(GameObject obj)
	{
		// The row name is Button_ plus the ten-digit suffix. Substring(7) drops the prefix, so
		// Button_0000000003 gives 0000000003, which then locates this row's cloned labels.
		string filledCntInvite = obj.name.Substring(7);

		GameObject labelUniqueParent = Util.Find (obj, "LabelUnique_"+filledCntInvite, true);
		UILabel labelUniqueComp = labelUniqueParent.GetComponent<UILabel> ();
		string uniqueName = labelUniqueComp.text;
		m_SelectInviteUniqueId = uniqueName;			//	x-xxxx-xxxxのようなハイフン付き文字列		コピー用に保持

		GameObject labelNameParent = Util.Find (obj, "LabelName_"+filledCntInvite, true);
		UILabel labelNameComp = labelNameParent.GetComponent<UILabel> ();
		m_SelectInviteName = labelNameComp.text;		//	フレンド名		移動先画面へ引き継ぐため保持

		GameObject face = Util.Find(obj, "IconFace_"+filledCntInvite, true);
		UITexture tex = face.GetComponent<UITexture>();
		// The material is cleared first, so a row without a material does not keep the previous
		// selection's material.
		m_SelectInviteTexMaterial = null;
		if (tex.material != null)
		{
			m_SelectInviteTexMaterial = tex.material;	//	Faceアイコン画像モデル		移動先画面へ引き継ぐため保持
		}

		GameObject labelTitleParent = Util.Find (obj, "LabelComment_"+filledCntInvite, true);
		UILabel labelTitleComp = labelTitleParent.GetComponent<UILabel> ();
		m_SelectInviteTitle = labelTitleComp.text;		//	受信内容（カプ通新規実績解除 : Ｘｘｘｘ）		移動先画面へ引き継ぐため保持

		GameObject labelCommentParent = Util.Find (obj, "LabelMessage_"+filledCntInvite, true);
		UILabel labelCommentComp = labelCommentParent.GetComponent<UILabel> ();
		m_SelectInviteMessage = labelCommentComp.text;		//	受信依頼メッセージ		移動先画面へ引き継ぐため保持

		GameObject newData = Util.Find(obj, "IconNew_"+filledCntInvite, true);
		// Records whether this row's new-marker clone is active; MoveWeldarenInfo02 mirrors it on
		// the detail screen.
		m_SelectInviteNew = NGUITools.GetActive(newData);

		GameObject labelContentIdParent = Util.Find (obj, "LabelContentId_"+filledCntInvite, true);
		UILabel labelContentIdComp = labelContentIdParent.GetComponent<UILabel> ();
		m_SelectInviteContentId = labelContentIdComp.text;		//	受信内容ID		移動先画面へ引き継ぐため保持

		GameObject labelContentCreatedat_Parent = Util.Find(obj, "LabelCreatedat_"+filledCntInvite, true);
		UILabel labelCreatedatComp = labelContentCreatedat_Parent.GetComponent<UILabel>();
		// The created-at text is the already formatted string from the row, so the detail screen
		// shows exactly what the list showed.
		m_SelectInviteCreatedat = labelCreatedatComp.text;

		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteUniqueId   =["+ m_SelectInviteUniqueId   +"]");
		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteName       =["+ m_SelectInviteName       +"]");
		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteTexMaterial=["+ m_SelectInviteTexMaterial+"]");
		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteTitle      =["+ m_SelectInviteTitle      +"]");
		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteMessage    =["+ m_SelectInviteMessage    +"]");
		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteNew        =["+ m_SelectInviteNew        +"]");
		DebugTool.Log ("OnButtonSelectRecvRequest-m_SelectInviteContentId  =["+ m_SelectInviteContentId  +"]");

		// All m_SelectInvite* fields are set before the detail screen reads them.
		MoveWeldarenInfo02();
	}

	//
	//	受信依頼詳細画面 表示
	//
	private void MoveWeldarenInfo02()
	{
		// Fills the detail screen only from the m_SelectInvite* fields set by
		// OnButtonSelectInviteInfo, so it must run after that handler. It then swaps the list
		// screen for the detail screen.
		GameObject infLabelName = Util.Find(object00Menu99WeldarenInfo02, "LabelName", true);
		UILabel nameComp = infLabelName.GetComponent<UILabel>();
		nameComp.text = m_SelectInviteName;

		GameObject infIconFaceTex = Util.Find(object00Menu99WeldarenInfo02, "IconFaceTexture", true);
		UITexture rankIconFaceTex = infIconFaceTex.GetComponent<UITexture>();
		rankIconFaceTex.gameObject.SetActive(false);
		rankIconFaceTex.material = m_SelectInviteTexMaterial;
		rankIconFaceTex.gameObject.SetActive(true);

		GameObject infLabelCommnet = Util.Find(object00Menu99WeldarenInfo02, "LabelInfo", true);
		UILabel commantComp1 = infLabelCommnet.GetComponent<UILabel>();
		// The title and message are filtered again against this screen's own label fonts.
		commantComp1.text = Util.RemoveInvalidCharacter(m_SelectInviteTitle,commantComp1.font,"？");			//	実績解除内容名

		GameObject infLabelComment = Util.Find(object00Menu99WeldarenInfo02, "LabelComment", true);
		UILabel commantComp2 = infLabelComment.GetComponent<UILabel>();
		commantComp2.text = Util.RemoveInvalidCharacter(m_SelectInviteMessage,commantComp2.font,"？");			//	招待通知内容

		GameObject infLabelIconNew = Util.Find(object00Menu99WeldarenInfo02, "IconNew", true);
		infLabelIconNew.gameObject.SetActive(m_SelectInviteNew);

		GameObject infLabelCreatedat = Util.Find(object00Menu99WeldarenInfo02, "LabelCreatedat", true);
		UILabel createdatLabelComp = infLabelCreatedat.GetComponent<UILabel>();
		createdatLabelComp.text = m_SelectInviteCreatedat;

		object00Menu99WeldarenInfo01.SetActive(false);
		object00Menu99WeldarenInfo02.SetActive(true);
	}

	//
	//	受信依頼画面 戻るボタン押下
	//
	private void OnButtonWeldarenInfo01Back()
	{
		DebugTool.Log ("OnButtonWeldarenInfo01Back-Start");

		// Leaves the list and returns to home. After Reset, the back button is pointed at main's
		// OnButtonCOGCABack, the same target StartWeldarenTop sets for the login screen.
		object00Menu99WeldarenInfo01.SetActive(false);
		objectMenu99WeldarenHome.SetActive(true);

		DebugTool.Log ("OnButtonWeldarenInfo01Back-End");

		BackButtonController.Reset();
		BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonCOGCABack");
	}

	//
	//	通知設定ボタン押下時
	//
	private void OnButtonSetting()
	{
		DebugTool.Log ("OnButtonSetting-Start");

		// The settings load is asynchronous, so the back target below is set before
		// WeldarenNotifyDeviceSetting actually shows the settings screen.
		MoveWeldarenSetting();

		DebugTool.Log ("OnButtonSetting-End");

		BackButtonController.SetTarget (gameObject, "OnButtonWeldarenSettingBack");
	}

	//
	//	サービス画面 通知設定をタップしたときの表示切替
	//
	private void MoveWeldarenSetting()
	{
		// 通信中待機処理
		SetConnectWait(true);
		// The connect-wait set here stays on through both load steps. WeldarenNotifyDeviceSetting
		// lifts it, or GetWeldarenPushSetting lifts it earlier if step 1 fails.
		StartCoroutine(GetWeldarenPushSetting());
	}

	// 認証情報を保存する
	private IEnumerator SaveWeldarenLogin(string deviceId)
	{
		// Sends the login request for deviceId and polls each frame until WebUtil.WaitCheck
		// reports the request finished.
		Sollavo.Lib.Web.Api.Weldaren.Request.WeldarenLogin(deviceId);
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}

		// A non-zero result shows the error dialog and waits until it closes; the connect-wait is
		// lifted on both outcomes.
		int result = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Weldaren.Response.GetWeldarenLogin);
		if (0 != result)
		{
			// ネットワークエラーで進まない場合ダイアログ
			main.SetErrorDialog(result);
			while (main.ErrorDialogState)
			{
				yield return 0;
			}
		}

		// 画面ブロック解除
		SetConnectWait(false);
	}




	/// <summary>
	///  通知設定情報取得（サーバーから）Step.1（アプリPush通知送信設定）
	/// </summary>
	private IEnumerator GetWeldarenPushSetting(){
		DebugTool.Log ("GetWeldarenPushSetting-Start");

		// Polls each frame until the push-setting request ends, then reads its result code.
		Sollavo.Lib.Web.Api.Weldaren.Request.PushSetting();
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}

		int result = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Weldaren.Response.GetPushSetting);
		if (0 != result)
		{
			SetConnectWait(false);

			// Result 1400 opens the error screen, 1401 the maintenance screen, and any other code
			// the error dialog, waiting while it is open. In every failure case step 2 is never
			// requested.
			if (result == 1400) {
				//  通信拒否していたら、キャプリンク新規画面へ
				Open00WeldarenWeldarenerror();
			} else if (result == 1401) {
				OpenWeldarenMaintenance ();
			} else {
				// ネットワークエラーで進まない場合ダイアログ
				main.SetErrorDialog (result);
				while (main.ErrorDialogState) {
					yield return 0;
				}
			}
			yield break;
		}
		// A push value of 0 means off and any other value on. Notify is false, so only the switch
		// sprites change and nothing is sent back.
		int allValue = Sollavo.Lib.Web.Api.Weldaren.Response.pushSetting.push;
		bool allFlg = true;
		if(allValue == 0)
		{
			allFlg = false;
		}
		PushChangeButtonWeldarenSetting(allFlg,false);

		// Step.2（Weldaren側メール受信設定）
		WeldarenApiDelegate callback;
		callback = WeldarenNotifyDeviceSetting;
		// Step 2 starts only after step 1 succeeds and sends no parameters; its callback finishes
		// the screen switch.
		WeldarenFunc.GetAPIResult("/notify/device/setting", null, callback);

		DebugTool.Log ("GetWeldarenPushSetting-End");
	}

	//
	//	通知設定情報取得（サーバーから）Step.2（Weldaren側メール受信設定）
	//
	private void WeldarenNotifyDeviceSetting(bool result, JsonData data, String message, bool isMaintenance)
	{
		DebugTool.Log ("WeldarenNotifyDeviceSetting-Start");

		if (result)
		{
			DebugTool.Log ("WeldarenNotifyDeviceSetting-result=["+ result +"]");

			if((int)data["code"] == 20000)
			{
				// The all value goes through ToString and int.Parse, so a number or a numeric
				// string is accepted; 0 is off, anything else on.
				int allValue = int.Parse(data["all"].ToString());
				bool allFlg = true;
				if(allValue == 0)
				{
					allFlg = false;
				}
				MailChangeButtonWeldarenSetting(allFlg,false);
				// The settings screen replaces home only when both load steps have succeeded.
				objectMenu99WeldarenHome.SetActive(false);
				object00Menu99WeldarenSetting.SetActive(true);
			}
			else
			{
				ErrorDisplayCode((int)data["code"],message);
			}
		}
		else
		{
			ErrorDisplayMessage(message,isMaintenance);
		}
		// 通信中待機情報解除
		SetConnectWait(false);

		DebugTool.Log ("WeldarenNotifyDeviceSetting-End");
	}

	//
	//	通知設定画面 戻るボタン押下
	//
	private void OnButtonWeldarenSettingBack()
	{
		DebugTool.Log ("OnButtonWeldarenSettingBack-Start");

		// Returns from settings to home and removes the back target set in OnButtonSetting.
		object00Menu99WeldarenSetting.SetActive(false);
		objectMenu99WeldarenHome.SetActive(true);

		DebugTool.Log ("OnButtonWeldarenSettingBack-End");

		BackButtonController.Remove();
	}

	//
	//	サービス画面 Push通知設定変更スイッチ操作
	//
	private void OnButtonWeldarenSettingToggle(GameObject obj)
	{
		DebugTool.Log ("OnButtonWeldarenSettingToggle-Start");

		// Each state shows one 1-sprite and the opposite 2-sprite, and a tapped 2-sprite sets the
		// state in its name. For example, tapping Mail_Sprite (ImgOn2), visible while mail is off,
		// turns mail on. Names are trimmed before matching, and unknown names do nothing.
		string btnName = obj.name.Trim();
		switch(btnName)
		{
			case "Mail_Sprite (ImgOn2)":
				// メール受信設定 : 通知設定画面
				MailChangeButtonWeldarenSetting(true,true);
			break;
			case "Mail_Sprite (ImgOff2)":
				// メール受信設定 : 通知設定画面
				MailChangeButtonWeldarenSetting(false,true);
			break;
			case "Push_Sprite (ImgOn2)":
				PushChangeButtonWeldarenSetting(true,true);
			break;
			case "Push_Sprite (ImgOff2)":
				PushChangeButtonWeldarenSetting(false,true);
			break;
			default:
			break;
		}

		DebugTool.Log ("OnButtonWeldarenSettingToggle-End");
	}

	//
	//	通知設定画面 内メール設定切り替え
	//
	private void MailChangeButtonWeldarenSetting(bool state,bool notify)
	{
		GameObject mailOn1 = Util.Find(object00Menu99WeldarenSetting, "Mail_Sprite (ImgOn1)", true);
		GameObject mailOff1 = Util.Find(object00Menu99WeldarenSetting, "Mail_Sprite (ImgOff1)", true);
		GameObject mailOn2 = Util.Find(object00Menu99WeldarenSetting, "Mail_Sprite (ImgOn2)", true);
		GameObject mailOff2 = Util.Find(object00Menu99WeldarenSetting, "Mail_Sprite (ImgOff2)", true);

		// The mail state is sent to the server as the string 1 or 0.
		string numData = string.Empty;

		// State true shows On1 and Off2 and hides On2 and Off1; false is the mirror image.
		if(state == true)
		{
			DebugTool.Log ("MailChangeButtonWeldarenSetting-true");
			mailOn1.SetActive(true);
			mailOn2.SetActive(false);
			mailOff1.SetActive(false);
			mailOff2.SetActive(true);
			numData = "1";
		}
		else
		{
			DebugTool.Log ("MailChangeButtonWeldarenSetting-false");
			mailOn1.SetActive(false);
			mailOn2.SetActive(true);
			mailOff1.SetActive(true);
			mailOff2.SetActive(false);
			numData = "0";
		}

		// Only user toggles pass notify true. The load path passes false, so showing the server's
		// value does not send it back.
		if(notify == true)
		{
			// One switch writes the same value to all six categories, so per-category mail
			// settings are overwritten together.
			Dictionary<string, object> parameters = new Dictionary<string, object>()
			{
				{ "all", numData },
				{ "profile", numData },
				{ "friend", numData },
				{ "timeline", numData },
				{ "chat", numData },
				{ "game", numData }
			};

			// The sprites have already switched before this request goes out; the connect-wait
			// blocks further taps until the callback runs.
			SetConnectWait(true);

			WeldarenApiDelegate callback;
			callback = WeldarenNotifyDeviceSettingModify;
			WeldarenFunc.GetAPIResult("/notify/device/setting/modify", parameters, callback);
		}
	}

	//
	//	Weldaren側通知ON/OFF 設定変更 : コールバック
	//
	private void WeldarenNotifyDeviceSettingModify(bool result, JsonData data, String message, bool isMaintenance)
	{
		DebugTool.Log ("WeldarenNotifyDeviceSettingModify-Start");

		if (result)
		{
			DebugTool.Log ("WeldarenNotifyDeviceSettingModify-result=["+ result +"]");

			if((int)data["code"] == 20000)
			{
				// On success the settings panel is refreshed and the wait lifted; error branches
				// pass the code or message to the error display methods.
				UIPanel settingPanel = object00Menu99WeldarenSetting.GetComponent<UIPanel>();
				settingPanel.Refresh();

				SetConnectWait(false);
			}
			else
			{
				ErrorDisplayCode((int)data["code"],message);
			}
		}
		else
		{
			ErrorDisplayMessage(message,isMaintenance);
		}

		DebugTool.Log ("WeldarenNotifyDeviceSettingModify-End");
	}


	//
	//	通知設定画面 内Push設定切り替え
	//
	private void PushChangeButtonWeldarenSetting(bool state,bool notify)
	{
		GameObject pushOn1 = Util.Find(object00Menu99WeldarenSetting, "Push_Sprite (ImgOn1)", true);
		GameObject pushOff1 = Util.Find(object00Menu99WeldarenSetting, "Push_Sprite (ImgOff1)", true);
		GameObject pushOn2 = Util.Find(object00Menu99WeldarenSetting, "Push_Sprite (ImgOn2)", true);
		GameObject pushOff2 = Util.Find(object00Menu99WeldarenSetting, "Push_Sprite (ImgOff2)", true);

		// Unlike the mail setting, the push state is sent as an integer 1 or 0 together with the
		// device id.
		int numData = 0;

		if(state == true)
		{
			DebugTool.Log ("PushChangeButtonWeldarenSetting-true");
			pushOn1.SetActive(true);
			pushOn2.SetActive(false);
			pushOff1.SetActive(false);
			pushOff2.SetActive(true);
			numData = 1;
		}
		else
		{
			DebugTool.Log ("PushChangeButtonWeldarenSetting-false");
			pushOn1.SetActive(false);
			pushOn2.SetActive(true);
			pushOff1.SetActive(true);
			pushOff2.SetActive(false);
			numData = 0;
		}

		if(notify == true)
		{
			SetConnectWait(true);
			StartCoroutine(SetWeldarenPushSettingModify(WeldarenFunc.GetDeviceId(),numData));
		}
	}

	/// <summary>
	/// Web API よりPush通知設定変更時の処理。
	/// </summary>
	private IEnumerator SetWeldarenPushSettingModify(string deviceId, int push){
		DebugTool.Log ("SetWeldarenPushSettingModify-Start");
		DebugTool.Log ("SetWeldarenPushSettingModify-deviceId=["+ deviceId +"]");
		DebugTool.Log ("SetWeldarenPushSettingModify-push    =["+ push     +"]");

		// Sends the new push state for this device and polls each frame until the request ends.
		Sollavo.Lib.Web.Api.Weldaren.Request.PushSettingModify(deviceId,push);
		while (WebUtil.WaitCheck(true))
		{
			yield return 0;
		}

		int result = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Weldaren.Response.GetPushSettingModify);
		// Failures are handled as in GetWeldarenPushSetting: 1400 opens the error screen, 1401
		// maintenance, and other codes the error dialog. In those cases the panel is not
		// refreshed.
		if (0 != result)
		{
			SetConnectWait(false);
			if (result == 1400)
			{
				//  通信拒否していたら、キャプリンク新規画面へ
				Open00WeldarenWeldarenerror();
			}
			else if (result == 1401)
			{
				OpenWeldarenMaintenance ();
			}
			else
			{
				main.SetErrorDialog(result);
				while (main.ErrorDialogState)
				{
					yield return 0;
				}
			}
			yield break;		// 戻らない場合処理を終了
		}
		UIPanel settingPanel = object00Menu99WeldarenSetting.GetComponent<UIPanel>();
		settingPanel.Refresh();

		SetConnectWait(false);

		DebugTool.Log ("SetWeldarenPushSettingModify-End");
	}



	private void OnButtonAccount()
	{
		DebugTool.Log ("OnButtonAccount-Start");

		DebugTool.Log ("OnButtonAccount-End");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-確認確 レイアウトオープン
	/// </summary>
	private void OpenWeldarenCaptomoRequest02()
	{
		DebugTool.Log ("OpenWeldarenCaptomoRequest02-Start");
		objectWeldarenCaptomoRequest02.SetActive(true);
		DebugTool.Log ("OpenWeldarenCaptomoRequest02-End");

		// Each Request02–07 dialog opens by activating its object and registering its matching
		// close handler as back target. Each close handler deactivates the dialog and calls
		// BackButtonController.Remove.
		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptomoRequest02Close");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-確認 実行ボタン押下時
	/// </summary>
	private void OnButtonWeldarenCaptomoRequestExecute()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequestExecute-Start");

		// The wait is set and the confirmation dialog closed, which also removes its back target,
		// before the request is sent.
		SetConnectWait (true);
		OnButtonWeldarenCaptomoRequest02Close ();

		// The request names its target only by the unique_id in m_FriendProfileData, which must be
		// filled before this button is used.
		Dictionary<string, object> parameters = new Dictionary<string, object>()
		{
			{ "unique_id", m_FriendProfileData["unique_id"] }
		};
		DebugTool.Log("OnButtonWeldarenCaptomoRequestExecute-unique_id=[" + m_FriendProfileData["unique_id"] + "]");

		WeldarenApiDelegate callback = WeldarenSendFriendRequest;
		WeldarenFunc.GetAPIResult("/friend/request", parameters, callback);

		DebugTool.Log ("OnButtonWeldarenCaptomoRequestExecute-End");
	}

	//
	//	キャプテンモード見直し-フレンド追加-フレンド依頼 API問い合わせ : コールバック
	//
	private void WeldarenSendFriendRequest(bool result, JsonData data, String message, bool isMaintenance)
	{
		DebugTool.Log ("WeldarenSendFriendRequest-Start");

		if (result)
		{
			DebugTool.Log ("WeldarenSendFriendRequest-result=["+ result +"]");

			// On code 20000 the completion dialog opens; the friend and request totals and limits
			// in the response are only logged.
			if((int)data["code"] == 20000)
			{
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-total=[" 			+ data["friend_total"] 				+	"]");
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-limit=["			+ data["friend_limit"]    			+	"]");
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-limit=[" 			+ data["request_total"] 			+	"]");
				DebugTool.Log("WeldarenGetProfileDataByRequestUser-limit=[" 			+ data["request_limit"]    			+	"]");
				//	CP 遷移
				OpenWeldarenCaptomoRequest03();
			}
			else
			{
				ErrorDisplayCode((int)data["code"],message);
			}
		}
		else
		{
			ErrorDisplayMessage(message,isMaintenance);
		}
		// The wait is lifted on every outcome of the friend request.
		SetConnectWait (false);

		DebugTool.Log ("WeldarenSendFriendRequest-End");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-確認画面 レイアウトクローズ
	/// </summary>
	private void OnButtonWeldarenCaptomoRequest02Close()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest02Close-Start");
		objectWeldarenCaptomoRequest02.SetActive(false);
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest02Close-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-完了画面 レイアウトオープン
	/// </summary>
	private void OpenWeldarenCaptomoRequest03()
	{
		DebugTool.Log ("OpenWeldarenCaptomoRequest03-Start");

		// Clears the ID text box on the Request00 screen, so the next search starts empty after a
		// successful request.
		GameObject rankTextParentNote = Util.Find(objectMenu99WeldarenCaptomoRequest00, "FrameInput", true);
		UIInput rankTextBoxComp = rankTextParentNote.GetComponent<UIInput>();
		rankTextBoxComp.text = string.Empty;

		objectWeldarenCaptomoRequest03.SetActive(true);
		DebugTool.Log ("OpenWeldarenCaptomoRequest03-End");

		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptomoRequest03Close");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-完了画面 レイアウトクローズ
	/// </summary>
	private void OnButtonWeldarenCaptomoRequest03Close()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest03Close-Start");
		objectWeldarenCaptomoRequest03.SetActive(false);
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest03Close-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-依頼受領エラー画面 レイアウトオープン
	/// </summary>
	private void OpenWeldarenCaptomoRequest04()
	{
		DebugTool.Log ("OpenWeldarenCaptomoRequest04-Start");
		objectWeldarenCaptomoRequest04.SetActive(true);
		DebugTool.Log ("OpenWeldarenCaptomoRequest04-End");
		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptomoRequest04Close");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-依頼受領エラー画面 レイアウトクローズ
	/// </summary>
	private void OnButtonWeldarenCaptomoRequest04Close()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest04Close-Start");
		objectWeldarenCaptomoRequest04.SetActive(false);
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest04Close-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-フレンド数エラー画面レイアウトオープン
	/// </summary>
	private void OpenWeldarenCaptomoRequest05()
	{
		DebugTool.Log ("OpenWeldarenCaptomoRequest05-Start");
		objectWeldarenCaptomoRequest05.SetActive(true);
		DebugTool.Log ("OpenWeldarenCaptomoRequest05-End");

		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptomoRequest05Close");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-フレンド数エラー画面 レイアウトクローズ
	/// </summary>
	private void OnButtonWeldarenCaptomoRequest05Close()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest05Close-Start");
		objectWeldarenCaptomoRequest05.SetActive(false);
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest05Close-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-依頼数エラー画面 レイアウトオープン
	/// </summary>
	private void OpenWeldarenCaptomoRequest06()
	{
		DebugTool.Log ("OpenWeldarenCaptomoRequest06-Start");
		objectWeldarenCaptomoRequest06.SetActive(true);
		DebugTool.Log ("OpenWeldarenCaptomoRequest06-End");
		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptomoRequest06Close");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-依頼数エラー画面 レイアウトクローズ
	/// </summary>
	private void OnButtonWeldarenCaptomoRequest06Close()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest06Close-Start");
		objectWeldarenCaptomoRequest06.SetActive(false);
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest06Close-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-検索IDが異常 レイアウトオープン
	/// </summary>
	private void OpenWeldarenCaptomoRequest07()
	{
		DebugTool.Log ("OpenWeldarenCaptomoRequest07-Start");
		objectWeldarenCaptomoRequest07.SetActive(true);
		DebugTool.Log ("OpenWeldarenCaptomoRequest07-End");
		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenCaptomoRequest07Close");
	}

	/// <summary>
	/// キャプテンモード見直し-フレンド追加-検索IDが異常 レイアウトクローズ
	/// </summary>
	private void OnButtonWeldarenCaptomoRequest07Close()
	{
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest07Close-Start");
		objectWeldarenCaptomoRequest07.SetActive(false);
		DebugTool.Log ("OnButtonWeldarenCaptomoRequest07Close-End");
		BackButtonController.Remove();
	}


	/// <summary>
	/// キャプリンクトップを開く.
	/// </summary>
	private void StartWeldarenTop()
	{
		// Chooses between three entry cases. A positive main.weldaren_state with an empty
		// WeldarenFunc.GetCogId shows the CP screen with an empty back target. An existing login
		// resumes and goes to home. Otherwise the login screen opens with InputID prefilled from
		// GetCogId.
		if ((0 < main.weldaren_state) && (string.IsNullOrEmpty(WeldarenFunc.GetCogId()) == true))
		{
			objectMenu99WeldarenLogin.SetActive(false);
			objectWeldarenCP.SetActive(true);
			objectMenu99WeldarenHome.SetActive(false);
			BackButtonController.SetTarget(null, string.Empty);
		}
		else
		{
			DebugTool.Log("WeldarenMenu#OnButtonLogin IsLogin true!!!");

			if (WeldarenFunc.IsLogin())
			{
				objectMenu99WeldarenLogin.SetActive(false);
				objectWeldarenCP.SetActive(false);
				// Resume is called before MoveWeldarenHome builds the home screen.
				WeldarenFunc.Resume();
				MoveWeldarenHome();
			}
			else
			{
				GameObject uiInput= Util.Find(objectMenu99WeldarenLogin, "InputID", true);
				UIInput uiTextBox = uiInput.GetComponent<UIInput>();
				uiTextBox.text = WeldarenFunc.GetCogId();		// 表示用IDを取得してフォームに渡す
				objectMenu99WeldarenLogin.SetActive(true);
				objectWeldarenCP.SetActive(false);
				objectMenu99WeldarenHome.SetActive(false);
				BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonCOGCABack");
			}
		}
	}

	private void OpenWeldarenMaintenance()
	{
		DebugTool.Log ("OpenWeldarenMaintenance-Start");
		// The timer is stopped before the maintenance screen opens, and its back target is the
		// maintenance close handler.
		StopWeldarenTimer ();
		objectWeldarenMaintenance.SetActive(true);

		DebugTool.Log ("OpenWeldarenMaintenance-End");
		BackButtonController.SetTarget(gameObject, "OnButtonWeldarenMaintenance");
	}

	/// <summary>
	/// メンテナンス画面を閉じて通常画面に戻る
	/// </summary>
	private void OnButtonWeldarenMaintenance ()
	{
		DebugTool.Log ("OnButtonWeldarenMaintenance-Start");
		objectWeldarenMaintenance.SetActive(false);
		// Closing maintenance turns the game menu view back on and exits through main's
		// OnButtonCOGCABack instead of returning to a Weldaren screen.
		GameSystemMenuView (true);

		main.mainObj.OnButtonCOGCABack ();
		DebugTool.Log ("OnButtonWeldarenMaintenance-End");
	}

	//
	//	キャプリンク新規画面 レイアウトオープン
	//
	private void Open00WeldarenWeldarenerror()
	{
		DebugTool.Log ("Open00WeldarenWeldarenerror-Start");

		// Like the maintenance screen, the error screen stops the timer first and then registers
		// its own back target.
		StopWeldarenTimer ();
		object00WeldarenWeldarenerror.SetActive(true);

		DebugTool.Log ("Open00WeldarenWeldarenerror-End");
		BackButtonController.SetTarget(gameObject, "OnButton00WeldarenWeldarenerror");
	}
}
