/*
 * Drives the chat, content and invitation screens of WeldarenMenu through server requests and
 * their callbacks. Most actions call WeldarenFunc.GetAPIResult with a path, a parameter dictionary
 * and a WeldarenApiDelegate callback. Each callback checks the transport result, then treats a
 * body "code" of 20000 as success, and otherwise shows an error through ErrorDisplayCode or
 * ErrorDisplayMessage. A connect-wait flag is raised before most requests, checked by the reload
 * button, and cleared by some callbacks. Content and invitation totals are fetched first, then the
 * records are fetched in batches of at most 100, each reply asking for the next batch. The
 * websocket path fetches a server list, then tries each server in turn until one opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Weldaren;
using WebSocketSharp;
using System;


public partial class WeldarenMenu : MonoBehaviour
{
////////////////////////////////////////////////////////////
	//Captalk Chat

	//Reload
	private void CaptalkReload() 
	{
		DebugTool.Log("CaptalkReload-Start");

		// Asks only for the newest chat id of this room ("id_type" 1 with m_CaptalkId), so
		// WeldarenGetChatLastIdDataUpdate can skip refetching messages when nothing has changed.
		Dictionary<string, object> param = new Dictionary<string, object>() 
		{
			{"id_type",     "1"},
			{"id",          m_CaptalkId},
		};
		DebugTool.Log("CaptalkReload-m_CaptalkId=[" + m_CaptalkId + "]");
		WeldarenFunc.GetAPIResult("/chat/last_id", param, new WeldarenApiDelegate(WeldarenGetChatLastIdDataUpdate));

		DebugTool.Log("CaptalkReload-End");
	}

	//Input Form Reset
	private void CaptalkInputFormReset() 
	{
		// Util.Find with true searches the captalk panel for the comment input frame. Clearing its
		// UIInput text empties the box the user types into.
		GameObject objectCaptalkInput = Util.Find(object00Menu99WeldarenCaptalk01, "SlicedSprite (FrameCommentInput)", true);
		UIInput objectInput = objectCaptalkInput.GetComponent<UIInput>();
		objectInput.text = "";
	}

	//Chat Reload
	private void WeldarenGetChatLastIdDataUpdate(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenGetChatLastId-Start");

		if(result) 
		{
			DebugTool.Log("WeldarenGetChatLastIdDataUpdate-result=["+result+"]");
			// 20000 is the success code every callback in this file tests before reading other
			// fields of the reply.
			if((int)data["code"] == 20000) 
			{
				DebugTool.Log("WeldarenGetChatLastIdDataUpdate-last_chat_id=["+data["last_chat_id"]+"]");
				int lastId = int.Parse(data["last_chat_id"].ToString());
				// When the server's newest id matches the one already shown, there is nothing to
				// fetch. The connect-wait flag is cleared here only on this path; the fetch path
				// leaves it as it is.
				if(m_CaptalkLastMessageId == lastId) 
				{
					DebugTool.Log("WeldarenGetChatLastIdDataUpdate-No Update End");
					SetConnectWait(false);
					return;
				}
				else 
				{
					PrepareChat();

					m_CaptalkLastMessageId = int.Parse(data["last_chat_id"].ToString());
					// Points the window at the last ten messages. For example, a last id of 25
					// gives an offset of 16, so ids 16 through 25 are requested. A last id of 4
					// gives -5, which the check below raises to 1.
					m_CaptalkChatOffset = m_CaptalkLastMessageId - 10 + 1;
					if (m_CaptalkChatOffset <= 0)
					{
						m_CaptalkChatOffset = 1;
					}

					Dictionary<string, object> param = new Dictionary<string, object>() 
					{
						{"id_type",     "1"},
						{"id",          m_CaptalkId},
						{"offset_id",   m_CaptalkChatOffset},
						{"count",       10},
					};
					// The dictionary already holds its own boxed copy of the offset, so this
					// decrement does not change the request. With a last id of 25, the request
					// still says 16 while the field becomes 15, one below the first fetched id.
					m_CaptalkChatOffset--;

					m_CaptalkScrollDown = true;
					GetChat(param);
				}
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
		DebugTool.Log("WeldarenGetChatLastIdDataUpdate-End");
	}

	//Reload Button
	private void OnButtonWeldarenCaptalkReload() 
	{
		DebugTool.Log("OnButtonWeldarenCaptalkReload-Start");

		// Rejects repeated taps while a request is pending. The flag is raised before
		// CaptalkReload so that a second tap returns here.
		if(IsConnectWait()) 
		{
			DebugTool.Log("OnButtonWeldarenCaptalkReload-IsConnect return!!!");
			return;
		}
		SetConnectWait(true);

		CaptalkReload();

		DebugTool.Log("OnButtonWeldarenCaptalkReload-End");
	}

	//Return Button
	private void OnButtonWeldarenCaptalkReturn() 
	{
		DebugTool.Log("OnButtonWeldarenCaptalkReturn-Start");
		// While _Backable is false, the return button does nothing at all, and the timer keeps
		// running.
		if (!_Backable)
		{
			return; 
		}

		// Stops the timer before the chat panel is hidden. The menu is then shown, the chat panel
		// is deactivated, and OnButtonCaptalk runs last.
		StopWeldarenTimer();

		GameSystemMenuView(true);
		object00Menu99WeldarenCaptalk01.SetActive(false);
		OnButtonCaptalk();

		DebugTool.Log("OnButtonWeldarenCaptalkReturn-End");
	}

	//Show Balloon Button
	private void OnButtonWeldarenCaptalkBalloon() 
	{
		DebugTool.Log("OnButtonWeldarenCaptalkBalloon-Start");

		// Shows the PanelTalkdelete panel. OnButtonWeldarenCaptalkTalkDelete hides the same panel
		// before it opens the inquiry page.
		GameObject objectCaptalkBalloon = Util.Find(object00Menu99WeldarenCaptalk01, "PanelTalkdelete", true);
		objectCaptalkBalloon.SetActive(true);

		DebugTool.Log("OnButtonWeldarenCaptalkBalloon-End");
	}

	//A support button for menu talk removal
	private void OnButtonWeldarenCaptalkTalkDelete() 
	{
		DebugTool.Log("OnButtonWeldarenCaptalkTalkDelete-Start");

		GameObject objectCaptalkBalloon = Util.Find(object00Menu99WeldarenCaptalk01, "PanelTalkdelete", true);
		objectCaptalkBalloon.SetActive(false);

		// The query carries the player's unique id, the client version and "ios" when the platform
		// id equals WeldarenPlatform.IOS. Any other platform id is sent as "android".
		string url = string.Format("https://support.example/mail/inquiry/?title=sfb&id={0}&os={1}&ver={2}",
			WeldarenFunc.GetMyUniqueId(),
			WeldarenFunc.GetPlatformId() == (int)Weldaren.WeldarenPlatform.IOS ? "ios" : "android",
			GameSetting.ClientVersion
		);
		Application.OpenURL(url);

		DebugTool.Log("OnButtonWeldarenCaptalkTalkDelete-End");
	}

	//Update Time of Talk
	private string GetTimeString(string updateTime) 
	{
		DateTime localTime = DateTime.Now;
		// ParseExact needs exactly this layout and throws FormatException on any other string. The
		// null provider means the current culture is used. The parsed value is compared with the
		// local clock as it stands, with no time-zone conversion.
		DateTime timeToDisplay = DateTime.ParseExact(updateTime, "yyyy-MM-dd HH:mm:ss", null);
		if (localTime.Date == timeToDisplay.Date) 
		{
			// A time from today shows only hours and minutes. A time earlier this year adds month
			// and day without leading zeros. An older time shows only year, month and day.
			return string.Format("{0:HH:mm}", timeToDisplay);
		}
		else if (localTime.Year == timeToDisplay.Year) 
		{
			return string.Format("{0:M/d HH:mm}", timeToDisplay);
		}
		else 
		{
			return string.Format("{0:yyyy/M/d}", timeToDisplay);
		}
	}

	//Start WebSocket
	public void startWebSocket()
	{
		// The silent wait stays raised if the list arrives and the coroutine starts. It is cleared
		// on the failure paths here, and later by WebSocketData when the timer type is 1.
		SetConnectSilentWait( true );
		WeldarenFunc.GetWeldarenApi().Get("/resource/wsserver/list", null,
				(WeldarenResult result) => 
				{
					// 200 is the HTTP status of the list request. The body's "code" is checked
					// separately for 20000, and both failures use error code 99999 with different
					// texts.
					if (result.Code == 200)
					{
						JsonData data = JsonMapper.ToObject(result.Response);
						if ((int)data["code"] == 20000)
						{
							StartCoroutine (connectWebSocket (data));
						}
						else
						{
							SetConnectSilentWait( false );
							ErrorDisplayCode(99999, "web socket error1");
						}
					}
					else
					{
						SetConnectSilentWait( false );
						ErrorDisplayCode(99999, "web socket error2");
					}
				}
		);
	}

	// Connect server
	public IEnumerator connectWebSocket(JsonData data) 
	{
		for (var i = 0; i < (int)data["total"]; i++)
		{
			var ip = (string)data ["wsservers"] [i] ["host"];
			var url = string.Format ("ws://{0}:{1}{2}", ip, (int)data ["wsservers"] [i] ["port"], (string)data ["wsservers"] [i] ["path"]);

			WeldarenFunc.GetWeldarenApi().WebSocketStart (url,
				(WeldarenResult result) => 
				{
					if (result.Code == 200)
					{
						JsonData data2 = JsonMapper.ToObject (result.Response);
							WebSocketData (data2);
					}
					else
					{
						ErrorDisplayCode(99999, "web socket error3");
					}
				}
			);

			// yield return 0 waits one frame, so the socket state is polled once per frame until
			// it leaves Connecting.
			while (WeldarenFunc.GetWeldarenApi().WebSocketGetState () == WebSocketState.Connecting)
			{
				yield return 0;
			}

			if (WeldarenFunc.GetWeldarenApi().WebSocketGetState () == WebSocketState.Open)
			{
				break;
			}
		}

		// After the loop the state belongs to the last server attempted. Device registration
		// happens only when that socket is open; otherwise one error is shown for the whole list.
		if (WeldarenFunc.GetWeldarenApi().WebSocketGetState () != WebSocketState.Open)
		{
			ErrorDisplayCode(99999, "Connet WebSocket is ERROR");
		}
		else
		{
			WeldarenFunc.GetWeldarenApi().WebSocketDeviceRegister ();
		}
	}

	public void WebSocketData(JsonData data) 
	{
		// Timer type 2 renders the incoming messages. Type 1 only clears the silent wait and
		// raises m_DisplayingList. Any other value ignores the data.
		if (m_WeldarenTimerType == 2)
		{
			// Caution: ExecuteOnMainThred doesn't work with coroutine, so the coroutine have to be called in Action() explicitly
			ExecuteOnMainThread.Enqueue(() => { StartCoroutine(DisplayAllFriendMessages(data)); });
		}
		else if (m_WeldarenTimerType == 1)
		{
			SetConnectSilentWait( false );

			m_DisplayingList = true;
		}
	}

	//Read latest Chat Data
	public IEnumerator DisplayAllFriendMessages(JsonData data)
	{
		// Yielding on the started coroutine makes this one finish only after
		// DisplayChatByWebSocket has finished. The false argument is passed through as it stands.
		yield return StartCoroutine (DisplayChatByWebSocket (data, false));
	}

	// Check if the log is new or not
	bool IsNewData(string dateTime, int day) 
	{
		DateTime localTime = DateTime.Now;
		DateTime updateTime = DateTime.ParseExact(dateTime, "yyyy-MM-dd HH:mm:ss", null);
		// The cutoff is the current moment minus day days. For day 3, anything at or after exactly
		// 72 hours ago counts as new. Day 0 accepts only times at or after now.
		DateTime refDate = DateTime.Now;
		refDate = refDate.AddDays(day * -1);
		bool isNew = false;
		if (updateTime >= refDate) 
		{
			isNew = true;
		}
		return isNew;
	}

////////////////////////////////////////////////////////////
	//Content List

	//Content Get Total Count
	private void InitContentList() 
	{
		DebugTool.Log("InitContentList-Start");

		// All four counters are reset before the total is requested, because
		// WeldarenGetContentTotal and WeldarenGetContentList compute offsets and batch sizes from
		// them.
		m_ContentListCnt = 0;
		m_ContentListCompleteCnt = 0;
		m_ActiveContentListCnt = 0;
		m_ContentListOffset = 0;
		SetConnectWait(true);

		WeldarenFunc.GetAPIResult("/content/total", null, new WeldarenApiDelegate(WeldarenGetContentTotal));

		DebugTool.Log("InitContentList-End");
	}
	// Update content row
	private void WeldarenGetContentTotal(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenGetContentTotal-Start");
		DebugTool.Log("WeldarenGetContentTotal-result=[" + result + "]");

		if (result) 
		{
			if ((int)data["code"] == 20000) 
			{
				DebugTool.Log("WeldarenGetContentTotal-total=[" + data["total"] + "]");
				m_ContentListCnt = int.Parse(data["total"].ToString());
				DebugTool.Log("WeldarenGetContentTotal-totalInt=[" + m_ContentListCnt + "]");

				// Batches are capped at 100. A total of 250 is fetched as offset 0 with count 100,
				// then offset 100 with count 100, then offset 200 with count 50. A total of 0
				// skips the list and goes straight to the profile request.
				if(0 < m_ContentListCnt) 
				{
					int iTemp2 = m_ContentListCnt - m_ContentListCompleteCnt;
					DebugTool.Log("WeldarenGetContentTotal-Start Download count=[" + iTemp2 + "]");
					if(100 < iTemp2) 
					{
						m_ActiveContentListCnt = 100;
					}
					else 
					{
						m_ActiveContentListCnt = iTemp2;
					}

					Dictionary<string, object> param = new Dictionary<string, object>() 
					{
						{"offset",   m_ContentListOffset.ToString()},
						{"count",    m_ActiveContentListCnt.ToString()},
					};
					DebugTool.Log("WeldarenGetContentTotal-Start Download offset=[" + m_ContentListOffset.ToString() +"]");
					DebugTool.Log("WeldarenGetContentTotal-Start Download count=[" + m_ActiveContentListCnt.ToString() +"]");

					WeldarenFunc.GetAPIResult("/content/list", param, new WeldarenApiDelegate(WeldarenGetContentList));
				}
				else
				{
					DebugTool.Log("WeldarenGetContentTotal-No Data");
					WeldarenFunc.GetAPIResult("/profile", null, new WeldarenApiDelegate(WeldarenGetProfileData));
				}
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
		DebugTool.Log("WeldarenGetContentTotal-End");
	}

	//Get Content List
	private void WeldarenGetContentList(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenGetContentList-Start");

		if (result) 
		{
			DebugTool.Log("WeldarenGetContentList-result=[" + result + "]");
			if ((int)data["code"] == 20000) 
			{
				JsonData jsonDataNEW = data["contents"];

				for(int ii = 0; ii < jsonDataNEW.Count; ii++) 
				{
					DebugTool.Log("WeldarenGetContentList-Add=[" + jsonDataNEW[ii] + "]");
					// Each record is stored through WeldarenFunc.SetContentListRecord and then
					// passed to SetContentInfo, in the order the server returned them.
					WeldarenFunc.SetContentListRecord(jsonDataNEW[ii]);
					SetContentInfo(jsonDataNEW[ii]);
				}

				// Progress grows by the count that was requested, not by how many records arrived.
				// The profile is fetched only when the sum equals the total exactly.
				m_ContentListCompleteCnt += m_ActiveContentListCnt;
				if(m_ContentListCompleteCnt == m_ContentListCnt) 
				{
					DebugTool.Log("WeldarenGetContentList-DownloadEnd m_ContentListCompleteCnt=[" + m_ContentListCompleteCnt +"]");
					WeldarenFunc.GetAPIResult("/profile", null, new WeldarenApiDelegate(WeldarenGetProfileData));
				}
				else 
				{
					int iTemp2 = m_ContentListCnt - m_ContentListCompleteCnt;
					DebugTool.Log("WeldarenGetContentList-Start Download count=[" + iTemp2 + "]");
					if(100 < iTemp2) 
					{
						m_ActiveContentListCnt = 100;
					}
					else 
					{
						m_ActiveContentListCnt = iTemp2;
					}

					// The next offset is the number already counted as complete, so batches follow
					// on with no gap or overlap, for example 100 and then 200.
					m_ContentListOffset = m_ContentListCompleteCnt;
					Dictionary<string, object> param = new Dictionary<string, object>() 
					{
						{"offset",   m_ContentListOffset.ToString()},
						{"count",    m_ActiveContentListCnt.ToString()},
					};
					DebugTool.Log("WeldarenGetFriendList-Start Download offset=[" + m_ContentListOffset.ToString() +"]");
					DebugTool.Log("WeldarenGetFriendList-Start Download count=[" + m_ActiveContentListCnt.ToString() +"]");

					WeldarenFunc.GetAPIResult("/content/list", param, new WeldarenApiDelegate(WeldarenGetContentList));
				}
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
		DebugTool.Log("WeldarenGetContentList-End");
	}

////////////////////////////////////////////////////////////
	//Information Reload Button
	private void OnButtonWeldarenInfo01Reload() 
	{
		DebugTool.Log("OnButtonWeldarenInfo01Reload-Start");
		// Reloading reruns OnButtonInfo, which resets the invitation counters and list and starts
		// again from the total.
		OnButtonInfo();

		DebugTool.Log("OnButtonWeldarenInfo01Reload-End");
	}

	//Information Detail Back Button
	private void OnButtonWeldarenInfo02Back() 
	{
		DebugTool.Log("OnButtonWeldarenInfo02Back-Start");
		// The detail panel is hidden before the list is reloaded, so the list is what shows when
		// the reply arrives.
		object00Menu99WeldarenInfo02.SetActive(false);
		OnButtonInfo();

		DebugTool.Log("OnButtonWeldarenInfo02Back-End");
	}

	//Information Detail Delete Button
	private void OnButtonWeldarenInfo02Delete() 
	{
		DebugTool.Log("OnButtonWeldarenInfo02Delete-Start");
		OpenWeldarenCaptomoInvitationDelete1();
		DebugTool.Log("OnButtonWeldarenInfo02Delete-End");
	}

////////////////////////////////////////////////////////////
	//Open Captalk invitation list
	private void OnButtonInvite() 
	{
		DebugTool.Log("OnButtonInvite-Start");
		// The back-button target is replaced at once, before the list reply arrives. Back
		// therefore leads to OnButtonWeldarenCaptomoInvitationBack even while the request is
		// pending.
		SetConnectWait(true);

		WeldarenFunc.GetAPIResult("/content/invite/available/list", null, new WeldarenApiDelegate(WeldarenContentInviteAvailableList));
		DebugTool.Log("OnButtonInvite-End");
		BackButtonController.Reset();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoInvitationBack");
	}
	//Clear invitation list on screen
	private void ClearContentInviteAvailableList() 
	{
		GameObject goInvitationList = Util.Find(objectMenu99WeldarenCaptomoInvitation, "UIList", true);
		// Every child except the template "ItemCaptomoList" is destroyed. Unity's Destroy is
		// deferred to the end of the frame, so childCount and the indices stay the same while this
		// loop runs.
		for(int ii=0; ii<goInvitationList.transform.childCount; ii++) 
		{
			GameObject goChild = goInvitationList.transform.GetChild(ii).gameObject;
			if(goChild.name != "ItemCaptomoList") 
			{
				Destroy(goChild);
			}
		}
		GameObject goInvitationModel = Util.Find(objectMenu99WeldarenCaptomoInvitation, "ItemCaptomoList", true);
		goInvitationModel.SetActive(false);
	}
	//Show invitation list
	private void WeldarenContentInviteAvailableList(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenContentInviteAvailableList-Start");

		// The old rows are cleared even when the request failed, so a failure leaves an empty list
		// rather than stale rows.
		ClearContentInviteAvailableList();
		GameObject goInvitationList = Util.Find(objectMenu99WeldarenCaptomoInvitation, "UIList", true);
		GameObject goInvitationModel = Util.Find(objectMenu99WeldarenCaptomoInvitation, "ItemCaptomoList", true);
		goInvitationModel.SetActive(false);

		if(result) 
		{
			DebugTool.Log("WeldarenContentInviteAvailableList-result=[" + result + "]");
			if ((int)data["code"] == 20000) 
			{
				JsonData jsonDataNEW = null;
				// The "content_invites" array is read only when "count" is positive. Otherwise
				// jsonDataNEW stays null and the no-data branch runs.
				if((int)data["count"] > 0)
					jsonDataNEW = data["content_invites"];
				if (null != jsonDataNEW && 0 < jsonDataNEW.Count) 
				{
					for(int ii = 0; ii < jsonDataNEW.Count; ii++) 
					{
						// A zero-padded index names every piece of a row. Index 3 gives
						// "0000000003", so the row becomes "Button_0000000003" and its labels and
						// icon share the same suffix.
						String uniqueName = String.Format("{0:D10}", ii);
						DebugTool.Log("WeldarenContentInviteAvailableList-uniqueName=[" + uniqueName + "]");
						GameObject goInvitationLine = main.mainObj.CloneObject(goInvitationModel);
						goInvitationLine.name = "Button_" + uniqueName;
						UITexture[] innerTextures = goInvitationLine.GetComponentsInChildren<UITexture>(true);
						if (innerTextures != null && innerTextures.Length > 0) 
						{
							// The first UITexture under the row, inactive ones included, is cloned
							// as the icon. The image is then loaded in a coroutine from the "icon"
							// value of the record.
							GameObject goIconFace = main.mainObj.CloneObject(innerTextures[0].gameObject);
							goIconFace.name = "IconFace_" + uniqueName;
							UITexture textureIconFace = goIconFace.GetComponent<UITexture>();
							StartCoroutine(GetDelayLoadIcon(textureIconFace, jsonDataNEW[ii]["icon"].ToString()) );
						}

						main.SetButtonMessage(goInvitationLine, "OnButtonSelectInvite", this.gameObject);

						GameObject LabelUniqueOLD = Util.Find(goInvitationLine, "LabelUnique", true);
						// The clone gets a suffixed name and the record's value, and the template
						// label inside the row is hidden. OnButtonSelectInvite later finds the
						// clones by these suffixed names.
						GameObject LabelUniqueCLONE = main.mainObj.CloneObject(LabelUniqueOLD);
						LabelUniqueCLONE.name = "LabelUnique_" + uniqueName;
						UILabel UILabelUnique = LabelUniqueCLONE.GetComponent<UILabel>();
						UILabelUnique.text = "" + jsonDataNEW[ii]["unique_id"].ToString();
						LabelUniqueOLD.SetActive(false);

						GameObject LabelNameOLD = Util.Find(goInvitationLine, "LabelName", true);
						GameObject LabelNameCLONE = main.mainObj.CloneObject(LabelNameOLD);
						LabelNameCLONE.name = "LabelName_" + uniqueName;
						UILabel UILabelName = LabelNameCLONE.GetComponent<UILabel>();
						UILabelName.text = "" + jsonDataNEW[ii]["nickname"].ToString();
						LabelNameOLD.SetActive(false);

						goInvitationLine.SetActive(true);
					}
				}
				else 
				{
					DebugTool.Log("WeldarenContentInviteAvailableList-Recv NoData!!!");
					// Both branches end by switching from the top panel to the invitation list, so
					// an empty list is shown the same way as a full one.
					objectMenu99WeldarenCaptomoTop.SetActive(false);
					objectMenu99WeldarenCaptomoInvitation.SetActive(true);
				}

				UIGrid UIGridInvitationList = goInvitationList.GetComponent<UIGrid>();
				// The grid is laid out again after the rows have been added or removed.
				UIGridInvitationList.repositionNow = true;
				UIGridInvitationList.Reposition();

				objectMenu99WeldarenCaptomoTop.SetActive(false);
				objectMenu99WeldarenCaptomoInvitation.SetActive(true);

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
		// The wait is cleared on every path of this callback, success and error alike.
		SetConnectWait(false);

		DebugTool.Log("WeldarenContentInviteAvailableList-End");
	}
	// Select the invitation list
	private void OnButtonSelectInvite(GameObject obj)
	{
		// Seven characters are skipped, the length of "Button_", which leaves the ten-digit index
		// shared by the row's cloned label and icon names.
		string strIndex = obj.name.Substring(7);

		GameObject LabelUniqueOLD = Util.Find(obj, "LabelUnique_" + strIndex, true);
		string strUnique = LabelUniqueOLD.GetComponent<UILabel>().text;
		m_SelectInviteUniqueId = strUnique;

		GameObject LabelNameOLD = Util.Find(obj, "LabelName_" + strIndex, true);
		string strName = LabelNameOLD.GetComponent<UILabel>().text;
		m_SelectInviteName = strName;

		GameObject goIconFace = Util.Find(obj, "IconFace_" + strIndex, true);
		goIconFace.SetActive(false);
		UITexture textureIconFace = goIconFace.GetComponent<UITexture>();
		// The material is reset first, so a row whose icon has no material yet leaves the
		// selection without one rather than keeping the previous row's.
		m_SelectInviteTexMaterial = null;
		if(null != textureIconFace.material) 
		{
			m_SelectInviteTexMaterial = textureIconFace.material;
		}
		goIconFace.SetActive(true);

		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectInviteUniqueId   =[" + m_SelectInviteUniqueId + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectInviteName       =[" + m_SelectInviteName + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectInviteTexMaterial=["+m_SelectInviteTexMaterial+"]");

		MoveWeldarenCaptomoInvitation();
	}
	//Show invitation
	private void MoveWeldarenCaptomoInvitation() 
	{
		//Name
		GameObject LabelNameOLD = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "LabelName", true);
		UILabel UILabeName = LabelNameOLD.GetComponent<UILabel>();
		UILabeName.text = m_SelectInviteName;

		//Icon
		GameObject goIconFace = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "IconFaceTexture", true);
		UITexture textureIconFace = goIconFace.GetComponent<UITexture>();
		textureIconFace.gameObject.SetActive(false);
		// The icon is switched off before its material is set and on again afterwards, with the
		// material taken from the selected row.
		textureIconFace.material = m_SelectInviteTexMaterial;
		textureIconFace.gameObject.SetActive(true);

		//Message
		//Master-DB
		GameObject goCapCapmoInv2Lavel = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "Label", true);
		UILabel UILabelMsg = goCapCapmoInv2Lavel.GetComponent<UILabel>();
		// The message label starts with the text stored under WELDAREN_INVITE_DEFAULT.
		// OnButtonWeldarenCaptomoInvitation1Execute later sends whatever text this label holds.
		UILabelMsg.text = MasterDB.GetMessageWeldarenByCode("WELDAREN_INVITE_DEFAULT");
		goCapCapmoInv2Lavel.SetActive(true);

		{
			//Invitation List
			objectMenu99WeldarenCaptomoInvitation.SetActive(false);

			//Invitation
			objectMenu99WeldarenCaptomoInvitation2.SetActive(true);

			// While this panel is open, the back button leads to
			// OnButtonWeldarenCaptomoInvitation2Back.
			BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoInvitation2Back");
		}
	}

	//Back to Captomo List top
	private void OnButtonWeldarenCaptomoInvitationBack() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationBack-Start");
		objectMenu99WeldarenCaptomoInvitation.SetActive(false);
		objectMenu99WeldarenCaptomoTop.SetActive(true);
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationBack-End");
		BackButtonController.Reset();
		// The back-button target is reset and pointed at the top screen's handler, since the
		// invitation list is no longer shown.
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoTopBack");
	}
	// Return Invitation
	private void OnButtonWeldarenCaptomoInvitation2Back() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation2Back-Start");
		// OnButtonInvite runs before this panel is hidden. It re-requests the list, and the list
		// panel is shown only when the reply arrives.
		OnButtonInvite();
		objectMenu99WeldarenCaptomoInvitation2.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation2Back-End");
	}

	// Open Delete comfirmation window
	private void OpenWeldarenCaptomoInvitationDelete1() 
	{
		DebugTool.Log("OpenWeldarenCaptomoInvitationDelete1-Start");
		objectWeldarenCaptomoInvitationDelete1.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoInvitationDelete1-End");
	}
	//Confirm deletion
	private void OnButtonWeldarenCaptomoInvitationDelete1Execute() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete1Execute-Start");
		objectWeldarenCaptomoInvitationDelete1.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete1Execute-ContentId=[" + m_SelectInviteContentId + "]");

		// m_SelectInviteContentId is read here as it stands; nothing in this file assigns it. The
		// request pairs it with the selected unique id.
		Dictionary<string, object> param = new Dictionary<string, object>() 
		{
			{"unique_id",    m_SelectInviteUniqueId},
			{"content_id",    m_SelectInviteContentId},
		};

		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/content/invite/remove", param, new WeldarenApiDelegate(WeldarenSendContentInviteRemove));
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete1Execute-End");
	}
	//I run the deletion
	private void WeldarenSendContentInviteRemove(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenSendContentInvite-Start");

		if (result) 
		{
			if ((int)data["code"] == 20000) 
			{
				// Only a successful removal opens the completion window. Closing that window
				// reloads the information list.
				OpenWeldarenCaptomoInvitationDelete2();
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
		SetConnectWait(false);

		DebugTool.Log("WeldarenSendContentInvite-End");
	}
	//Close Deletion window
	private void OnButtonWeldarenCaptomoInvitationDelete1Close() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete1Close-Start");
		objectWeldarenCaptomoInvitationDelete1.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete1Close-End");
	}

	// Open deletion finish window
	private void OpenWeldarenCaptomoInvitationDelete2() 
	{
		DebugTool.Log("OpenWeldarenCaptomoInvitationDelete2-Start");
		objectWeldarenCaptomoInvitationDelete2.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoInvitationDelete2-End");
	}
	// Close deletion finish window
	private void OnButtonWeldarenCaptomoInvitationDelete2Close() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete2Close-Start");
		objectWeldarenCaptomoInvitationDelete2.SetActive(false);

		// The detail panel is hidden and the information list is reloaded, so the removed
		// invitation drops out of the list.
		object00Menu99WeldarenInfo02.SetActive(false);
		OnButtonInfo();

		DebugTool.Log("OnButtonWeldarenCaptomoInvitationDelete2Close-End");
	}

	// Open Invite from decision Window
	private void OnButtonWeldarenCaptomoInvitation2BtnSend() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation2BtnSend-Start");
		OpenWeldarenCaptomoInvitation1();
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation2BtnSend-End");
	}

	//Open invitation confirmation window
	private void OpenWeldarenCaptomoInvitation1() 
	{
		DebugTool.Log("OpenWeldarenCaptomoInvitation1-Start");
		// While the confirm window is open, the back button closes it through
		// OnButtonWeldarenCaptomoInvitation1Close.
		objectWeldarenCaptomoInvitation1.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoInvitation1-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoInvitation1Close");
	}
	//Invite execution
	private void OnButtonWeldarenCaptomoInvitation1Execute() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation1Execute-Start");
		objectWeldarenCaptomoInvitation1.SetActive(false);
		GameObject LabelMessageOLD = Util.Find(objectMenu99WeldarenCaptomoInvitation2, "Label", true);
		UILabel UILabeMsg = LabelMessageOLD.GetComponent<UILabel>();
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation1Execute-message=["+UILabeMsg.text+"]");

		// The content id is fixed. The message is taken from the label at the moment of sending,
		// so it is whatever that label holds then.
		Dictionary<string, object> param = new Dictionary<string, object>() 
		{
			{"unique_id",    m_SelectInviteUniqueId},
			{"content_id",   "APP_SFBATTLE"},
			{"message",      UILabeMsg.text},
		};

		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/content/invite", param, new WeldarenApiDelegate(WeldarenSendContentInvite));
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation1Execute-End");
		// The back-button target is removed once the request is sent, because the confirm window
		// is already closed.
		BackButtonController.Remove();
	}
	//I sent an invitation
	private void WeldarenSendContentInvite(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenSendContentInvite-Start");

		if(result) 
		{
			DebugTool.Log("WeldarenSendContentInvite-result=[" + result + "]");
			if ((int)data["code"] == 20000) 
			{
				DebugTool.Log("WeldarenSendContentInvite-post_id=[" + data["post_id"] + "]");
				DebugTool.Log("WeldarenSendContentInvite-message=["+data["message"]+"]");
				// A success opens the completion window. An error leaves the invitation panel
				// open, since only the confirm window has been closed.
				OpenWeldarenCaptomoInvitation2();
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
		SetConnectWait(false);

		DebugTool.Log("WeldarenSendContentInvite-End");
	}
	//Close Confirmation window
	private void OnButtonWeldarenCaptomoInvitation1Close() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation1Close-Start");
		objectWeldarenCaptomoInvitation1.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation1Close-End");
		BackButtonController.Remove();
	}

	//Open confirmation window of invite completed
	private void OpenWeldarenCaptomoInvitation2() 
	{
		DebugTool.Log("OpenWeldarenCaptomoInvitation2-Start");
		objectWeldarenCaptomoInvitation2.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoInvitation2-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoInvitation2Close");
	}
	//Close confirmation window of invite completed
	private void OnButtonWeldarenCaptomoInvitation2Close() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation2Close-Start");
		objectWeldarenCaptomoInvitation2.SetActive(false);
		// Both the completion window and the invitation panel are closed. OnButtonInvite then
		// reloads the list from the server.
		objectMenu99WeldarenCaptomoInvitation2.SetActive(false);
		OnButtonInvite();
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation2Close-End");
	}

	//Open confirmation window of error
	private void OpenWeldarenCaptomoInvitation3() 
	{
		DebugTool.Log("OpenWeldarenCaptomoInvitation3-Start");
		// Opens the error confirmation window and points the back button at its close handler.
		objectWeldarenCaptomoInvitation3.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoInvitation3-End");
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenCaptomoInvitation3Close");
	}
	//Close confirmation window of error
	private void OnButtonWeldarenCaptomoInvitation3Close() 
	{
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation3Close-Start");
		objectWeldarenCaptomoInvitation3.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoInvitation3Close-End");
		BackButtonController.Remove();
	}

////////////////////////////////////////////////////////////
	//Button Information
	private void OnButtonInfo() 
	{
		DebugTool.Log("OnButtonInfo-Start");

		// The counters and m_InviteInfoList are cleared before the total is requested, so a reload
		// starts from offset 0.
		m_InviteInfoCnt = 0;
		m_InviteInfoCompleteCnt = 0;
		m_ActiveInviteInfoCnt = 0;
		m_InviteInfoOffset = 0;
		m_InviteInfoList.Clear();
		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/content/invite/total", null, new WeldarenApiDelegate(WeldarenGetContentInviteTotal));

		DebugTool.Log("OnButtonInfo-End");
		BackButtonController.Reset();
		BackButtonController.SetTarget(this.gameObject, "OnButtonWeldarenInfo01Back");

	}
	//Get total of Information
	private void WeldarenGetContentInviteTotal(bool result, JsonData data, string message, bool isMaintenance) 
	{
		DebugTool.Log("WeldarenGetContentInviteTotal-Start");
		if (result) 
		{
			DebugTool.Log("WeldarenGetContentInviteTotal-result=[" + result + "]");
			if ((int)data["code"] == 20000) 
			{
				DebugTool.Log("WeldarenGetContentInviteTotal-total=[" + data["total"] + "]");
				m_InviteInfoCnt = int.Parse(data["total"].ToString());
				DebugTool.Log("WeldarenGetContentInviteTotal-totalInt=[" + m_InviteInfoCnt + "]");
				// Uses the same batch rule as the content list, at most 100 per request. For
				// example, a total of 130 is first requested as offset 0 with count 100.
				if(0 < m_InviteInfoCnt) 
				{
					int iTemp2 = m_InviteInfoCnt - m_InviteInfoCompleteCnt;
					DebugTool.Log("WeldarenGetContentInviteTotal-Start Download count=[" + iTemp2 + "]");
					if(100 < iTemp2) 
					{
						m_ActiveInviteInfoCnt = 100;
					}
					else 
					{
						m_ActiveInviteInfoCnt = iTemp2;
					}
					Dictionary<string, object> param = new Dictionary<string, object>() 
					{
						{"offset",   m_InviteInfoOffset.ToString()},
						{"count",    m_ActiveInviteInfoCnt.ToString()},
					};
					DebugTool.Log("WeldarenGetContentInviteTotal-Start Download offset=[" + m_InviteInfoOffset.ToString() +"]");
					DebugTool.Log("WeldarenGetContentInviteTotal-Start Download count=[" + m_ActiveInviteInfoCnt.ToString() +"]");
					WeldarenFunc.GetAPIResult("/content/invite/list", param, new WeldarenApiDelegate(WeldarenGetContentInviteList));
				}
				else 
				{
					DebugTool.Log("WeldarenGetContentInviteTotal-No Data");
					// With no invitations, the list is cleared, the home panel is swapped for the
					// information panel, and the wait is lowered. The batch path leaves the wait
					// to the list callback.
					ClearContentInviteList();
					objectMenu99WeldarenHome.SetActive(false);
					object00Menu99WeldarenInfo01.SetActive(true);
					SetConnectWait(false);
				}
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

		DebugTool.Log("WeldarenGetContentInviteTotal-End");
	}
}
