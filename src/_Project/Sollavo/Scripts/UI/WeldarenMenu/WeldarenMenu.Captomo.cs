/*
 * Drives the Captomo list screens of WeldarenMenu. It builds one cloned row per entry of
 * m_CaptomoList, remembers the tapped row in the m_SelectCaptomoList fields, and chains
 * confirmation popups that call the /friend/attribute and /friend/release endpoints. It also
 * handles login, the two-step logout and the profile icon picker. The picker first asks for a
 * total, then pages the preset list in batches of up to 100 into m_DownLoadIconList before it
 * builds buttons. Each server callback treats code 20000 as success and otherwise shows
 * ErrorDisplayCode or ErrorDisplayMessage, and each popup that is opened registers a close handler
 * with BackButtonController that its close path removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class WeldarenMenu : MonoBehaviour
{
	/// <summary>
	/// Builds the list from m_CaptomoList by cloning the hidden ItemCaptomoList template once per
	/// entry, then repositions the grid and swaps the top panel for the list panel. With a null or
	/// empty list no rows are made, but the panel still opens and the wait indicator is still
	/// cleared.
	/// </summary>
	private void UpdateFriendList()
	{
		DebugTool.Log("UpdateFriendList-Start");
		ClearFrientList();
		GameObject gameObject = Util.Find(objectMenu99WeldarenCaptomoList01, "UIList", true);
		GameObject gameObject2 = Util.Find(objectMenu99WeldarenCaptomoList01, "ItemCaptomoList", true);
		// The template stays hidden; only its clones are shown.
		gameObject2.SetActive(false);
		if (m_CaptomoList != null && m_CaptomoList.Count > 0)
		{
			for (int i = 0; i < m_CaptomoList.Count; i++)
			{
				// This zero-padded index is the suffix for every object in the row: i = 7 gives
				// "0000000007" and a row named "Button_0000000007". OnButtonSelectCaptomoList
				// strips the 7-character "Button_" prefix to get this suffix back and find the
				// row's labels, so the prefix and the suffixed names must stay in step.
				string text = string.Format("{0:D10}", i);
				DebugTool.Log("UpdateFriendList-uniqueName=[" + text + "]");
				// Each entry is read by the keys icon, unique_id, nickname, accord_at and
				// attribute below.
				JsonData jsonData = (JsonData)m_CaptomoList[i];
				GameObject gameObject3 = main.mainObj.CloneObject(gameObject2);
				gameObject3.name = "Button_" + text;
				UITexture[] componentsInChildren = gameObject3.GetComponentsInChildren<UITexture>(true);
				if (componentsInChildren != null && componentsInChildren.Length > 0)
				{
					// The first UITexture under the row is cloned as IconFace_<suffix>, and its
					// image is loaded in the background by GetDelayLoadIcon, so the row can show
					// before the image arrives.
					GameObject gameObject4 = main.mainObj.CloneObject(componentsInChildren[0].gameObject);
					gameObject4.name = "IconFace_" + text;
					UITexture texture = gameObject4.GetComponent<UITexture>();
					StartCoroutine(GetDelayLoadIcon(texture, jsonData["icon"].ToString()));
				}
				// Tapping the row sends OnButtonSelectCaptomoList to this menu with the row as its
				// argument.
				main.SetButtonMessage(gameObject3, "OnButtonSelectCaptomoList", base.gameObject);
				GameObject gameObject5 = Util.Find(gameObject3, "LabelUnique", true);
				GameObject gameObject6 = main.mainObj.CloneObject(gameObject5);
				gameObject6.name = "LabelUnique_" + text;
				// This label text is later read back as m_SelectCaptomoListUniqueId, which the
				// favourite and release requests send.
				gameObject6.GetComponent<UILabel>().text = jsonData["unique_id"].ToString();
				// The unsuffixed template label is hidden so that only the suffixed copy shows.
				gameObject5.SetActive(false);
				GameObject gameObject7 = Util.Find(gameObject3, "LabelName", true);
				GameObject gameObject8 = main.mainObj.CloneObject(gameObject7);
				gameObject8.name = "LabelName_" + text;
				gameObject8.GetComponent<UILabel>().text = jsonData["nickname"].ToString();
				gameObject7.SetActive(false);
				// Both the template IconSFS and its copy end up hidden; nothing in this method
				// turns them on.
				GameObject gameObject9 = Util.Find(gameObject3, "IconSFS", true);
				gameObject9.SetActive(false);
				GameObject gameObject10 = main.mainObj.CloneObject(gameObject9);
				gameObject10.name = "IconSFS_" + text;
				gameObject10.SetActive(false);
				GameObject gameObject11 = Util.Find(gameObject3, "IconNew", true);
				gameObject11.SetActive(false);
				GameObject go = main.mainObj.CloneObject(gameObject11);
				go.name = "IconNew_" + text;
				go.SetActive(false);
				// The New marker's copy is shown only when IsNewData accepts the accord_at value.
				if (IsNewData(jsonData["accord_at"].ToString(), 1))
				{
					go.SetActive(true);
				}
				else
				{
					go.SetActive(false);
				}
				// int.Parse throws on a non-numeric attribute, which stops the build partway
				// through the list.
				int num = int.Parse(jsonData["attribute"].ToString());
				GameObject gameObject12 = Util.Find(gameObject3, "LabelFavorit", true);
				GameObject gameObject13 = main.mainObj.CloneObject(gameObject12);
				gameObject13.name = "LabelFavorit_" + text;
				// Attribute 2 marks a favourite. OnButtonSelectCaptomoList later tests whether
				// this LabelFavorit copy is active to choose between List02 and List01, and 2 is
				// also the value that OnButtonWeldarenCaptomoFavorit01Yes sends.
				if (num == 2)
				{
					gameObject13.SetActive(true);
				}
				else
				{
					gameObject13.SetActive(false);
				}
				gameObject3.SetActive(true);
			}
		}
		// Setting repositionNow and then calling Reposition lays out the rows that were just
		// cloned.
		UIGrid component = gameObject.GetComponent<UIGrid>();
		component.repositionNow = true;
		component.Reposition();
		gameObject.SetActive(true);
		SetConnectWait(false);
		objectMenu99WeldarenCaptomoTop.SetActive(false);
		objectMenu99WeldarenCaptomoList01.SetActive(true);
		DebugTool.Log("UpdateFriendList-End");
	}

	/// <summary>
	/// Returns from the list panel to the top panel and drops the back-button target.
	/// </summary>
	private void OnButtonWeldarenCaptomoList01Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList01Back-Start");
		objectMenu99WeldarenCaptomoList01.SetActive(false);
		objectMenu99WeldarenCaptomoTop.SetActive(true);
		DebugTool.Log("OnButtonWeldarenCaptomoList01Back-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Options popup for an entry that is not a favourite; while it is open, the device back button
	/// goes to OnButtonWeldarenCaptomoList01Close.
	/// </summary>
	private void OpenWeldarenCaptomoList01()
	{
		DebugTool.Log("OpenWeldarenCaptomoList01-Start");
		objectWeldarenCaptomoList01.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoList01-End");
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenCaptomoList01Close");
	}

	private void OnButtonWeldarenCaptomoList01Close()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList01Close-Start");
		objectWeldarenCaptomoList01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList01Close-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// The back target is removed before moving to the Captalk screen with the selected entry's
	/// unique id.
	/// </summary>
	private void OnButtonWeldarenCaptomoList01Captalk()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList01Captalk-Start");
		BackButtonController.Remove();
		MoveWeldarenCaptalk(m_SelectCaptomoListUniqueId);
		objectWeldarenCaptomoList01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList01Captalk-End");
	}

	/// <summary>
	/// Replaces the options popup's back target with the favourite confirmation's, so that back now
	/// closes the confirmation.
	/// </summary>
	private void OnButtonWeldarenCaptomoList01Favorit()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList01Favorit-Start");
		OpenWeldarenCaptomoFavorit01();
		objectWeldarenCaptomoList01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList01Favorit-End");
		BackButtonController.Remove();
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenCaptomoFavorit01Back");
	}

	private void OnButtonWeldarenCaptomoList01CaptomoRelease()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList01CaptomoRelease-Start");
		OpenWeldarenCaptomoRelease01();
		objectWeldarenCaptomoList01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList01CaptomoRelease-End");
		BackButtonController.Remove();
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenCaptomoRelease01Back");
	}

	/// <summary>
	/// Options popup for a favourite entry, chosen when the row's LabelFavorit copy is active.
	/// </summary>
	private void OpenWeldarenCaptomoList02()
	{
		DebugTool.Log("OpenWeldarenCaptomoList02-Start");
		objectWeldarenCaptomoList02.SetActive(true);
		DebugTool.Log("OpenWeldarenCaptomoList02-End");
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenCaptomoList02Close");
	}

	private void OnButtonWeldarenCaptomoList02Close()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList02Close-Start");
		objectWeldarenCaptomoList02.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList02Close-End");
		BackButtonController.Remove();
	}

	private void OnButtonWeldarenCaptomoList02Captalk()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList02Captalk-Start");
		MoveWeldarenCaptalk(m_SelectCaptomoListUniqueId);
		objectWeldarenCaptomoList02.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList02Captalk-End");
	}

	/// <summary>
	/// Opens the confirmation that comes before sending attribute "1" in
	/// OnButtonWeldarenCaptomoFavorit03Yes.
	/// </summary>
	private void OnButtonWeldarenCaptomoList02Favorit_Off()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoList02Favorit_Off-Start");
		OpenWeldarenCaptomoFavorit03();
		objectWeldarenCaptomoList02.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoList02Favorit_Off-End");
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenCaptomoFavorit03Back");
	}

	/// <summary>
	/// Fills the confirmation with the selected name and icon before showing it.
	/// </summary>
	private void OpenWeldarenCaptomoFavorit01()
	{
		DebugTool.Log("OpenWeldarenCaptomoFavorit01-Start");
		CreateCaptomoListInfo(objectWeldarenCaptomoFavorit01);
		objectWeldarenCaptomoFavorit01.SetActive(true);
		objectWeldarenCaptomoList01.SetActive(false);
		DebugTool.Log("OpenWeldarenCaptomoFavorit01-End");
	}

	private void OnButtonWeldarenCaptomoFavorit01Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit01Back-Start");
		objectWeldarenCaptomoFavorit01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit01Back-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Sends attribute "2" for the selected unique id; WeldarenFriendFavorit handles the reply.
	/// </summary>
	private void OnButtonWeldarenCaptomoFavorit01Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit01Yes-Start");
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "unique_id", m_SelectCaptomoListUniqueId },
			{ "attribute", "2" }
		};
		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/friend/attribute", parameters, WeldarenFriendFavorit);
		objectWeldarenCaptomoFavorit01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit01Yes-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Callback for the favourite request. Code 20000 opens the done popup, while other codes or a
	/// failed call show an error; the wait indicator is cleared on every path.
	/// </summary>
	private void WeldarenFriendFavorit(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenFriendFavoritRelease-Start");
		DebugTool.Log("WeldarenFriendFavorit-result=[" + result + "]");
		if (result)
		{
			if ((int)data["code"] == 20000)
			{
				OpenWeldarenCaptomoFavorit02();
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
		DebugTool.Log("WeldarenFriendFavoritRelease-End");
	}

	private void OpenWeldarenCaptomoFavorit02()
	{
		DebugTool.Log("OpenWeldarenCaptomoFavorit02-Start");
		SetConnectWait(false);
		objectWeldarenCaptomoFavorit02.SetActive(true);
		objectWeldarenCaptomoFavorit01.SetActive(false);
		DebugTool.Log("OpenWeldarenCaptomoFavorit02-End");
	}

	/// <summary>
	/// The done popup's confirm hands over to OnButtonCaptomoList, then hides itself.
	/// </summary>
	private void OnButtonWeldarenCaptomoFavorit02Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit02Yes-Start");
		OnButtonCaptomoList();
		objectWeldarenCaptomoFavorit02.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit02Yes-End");
	}

	private void OpenWeldarenCaptomoFavorit03()
	{
		DebugTool.Log("OpenWeldarenCaptomoFavorit03-Start");
		CreateCaptomoListInfo(objectWeldarenCaptomoFavorit03);
		objectWeldarenCaptomoFavorit03.SetActive(true);
		objectWeldarenCaptomoList02.SetActive(false);
		DebugTool.Log("OpenWeldarenCaptomoFavorit03-End");
	}

	private void OnButtonWeldarenCaptomoFavorit03Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit03Back-Start");
		objectWeldarenCaptomoFavorit03.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit03Back-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Sends attribute "1" for the selected id, where the favourite flow sends "2"; the reply goes
	/// to WeldarenFriendFavoritRelease.
	/// </summary>
	private void OnButtonWeldarenCaptomoFavorit03Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit03Yes-Start");
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "unique_id", m_SelectCaptomoListUniqueId },
			{ "attribute", "1" }
		};
		SetConnectWait(true);
		WeldarenFunc.GetAPIResult("/friend/attribute", parameters, WeldarenFriendFavoritRelease);
		objectWeldarenCaptomoFavorit03.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit03Yes-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Same result handling as WeldarenFriendFavorit, but success leads to the Favorit04 done
	/// popup.
	/// </summary>
	private void WeldarenFriendFavoritRelease(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenFriendFavoritRelease-Start");
		DebugTool.Log("WeldarenFriendFavoritRelease-result=[" + result + "]");
		if (result)
		{
			if ((int)data["code"] == 20000)
			{
				OpenWeldarenCaptomoFavorit04();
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
		DebugTool.Log("WeldarenFriendFavoritRelease-End");
	}

	private void OpenWeldarenCaptomoFavorit04()
	{
		DebugTool.Log("OpenWeldarenCaptomoFavorit04-Start");
		SetConnectWait(false);
		objectWeldarenCaptomoFavorit04.SetActive(true);
		objectWeldarenCaptomoList02.SetActive(false);
		DebugTool.Log("OpenWeldarenCaptomoFavorit04-End");
	}

	private void OnButtonWeldarenCaptomoFavorit04Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit04Yes-Start");
		OnButtonCaptomoList();
		objectWeldarenCaptomoFavorit04.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoFavorit04Yes-End");
	}

	private void OpenWeldarenCaptomoRelease01()
	{
		DebugTool.Log("OpenWeldarenCaptomoRelease01-Start");
		CreateCaptomoListInfo(objectWeldarenCaptomoRelease01);
		objectWeldarenCaptomoRelease01.SetActive(true);
		objectWeldarenCaptomoList01.SetActive(false);
		DebugTool.Log("OpenWeldarenCaptomoRelease01-End");
	}

	private void OnButtonWeldarenCaptomoRelease01Back()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoRelease01Back-Start");
		objectWeldarenCaptomoRelease01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoRelease01Back-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// The release request carries only the selected unique id.
	/// </summary>
	private void OnButtonWeldarenCaptomoRelease01Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoRelease01Yes-Start");
		SetConnectWait(true);
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "unique_id", m_SelectCaptomoListUniqueId }
		};
		WeldarenFunc.GetAPIResult("/friend/release", parameters, WeldarenFriendRelease);
		objectWeldarenCaptomoRelease01.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoRelease01Yes-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Same result handling as the favourite callbacks, but success leads to the Release02 done
	/// popup.
	/// </summary>
	private void WeldarenFriendRelease(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenFriendRelease-Start");
		DebugTool.Log("WeldarenFriendRelease-result=[" + result + "]");
		if (result)
		{
			if ((int)data["code"] == 20000)
			{
				OpenWeldarenCaptomoRelease02();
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
		DebugTool.Log("WeldarenFriendRelease-End");
	}

	private void OpenWeldarenCaptomoRelease02()
	{
		DebugTool.Log("OpenWeldarenCaptomoRelease02-Start");
		SetConnectWait(false);
		objectWeldarenCaptomoRelease02.SetActive(true);
		objectWeldarenCaptomoRelease01.SetActive(false);
		DebugTool.Log("OpenWeldarenCaptomoRelease02-End");
	}

	private void OnButtonWeldarenCaptomoRelease02Yes()
	{
		DebugTool.Log("OnButtonWeldarenCaptomoRelease02Yes-Start");
		OnButtonCaptomoList();
		objectWeldarenCaptomoRelease02.SetActive(false);
		DebugTool.Log("OnButtonWeldarenCaptomoRelease02Yes-End");
	}

	/// <summary>
	/// Recovers the row suffix from the tapped button's name and copies that row's id, name and
	/// icon texture into the m_SelectCaptomoList fields, which the later popups and requests use.
	/// </summary>
	private void OnButtonSelectCaptomoList(GameObject obj)
	{
		// Substring(7) drops "Button_"; a name shorter than 7 characters would throw.
		string text = obj.name.Substring(7);
		GameObject gameObject = Util.Find(obj, "LabelUnique_" + text, true);
		m_SelectCaptomoListUniqueId = gameObject.GetComponent<UILabel>().text;
		GameObject gameObject2 = Util.Find(obj, "LabelName_" + text, true);
		m_SelectCaptomoListName = gameObject2.GetComponent<UILabel>().text;
		GameObject gameObject3 = Util.Find(obj, "IconFace_" + text, true);
		UITexture component = gameObject3.GetComponent<UITexture>();
		// Reset first so that a row whose icon has no material leaves null, not the previous
		// selection's texture.
		m_SelectCaptomoListTex = null;
		if (component.material != null)
		{
			m_SelectCaptomoListTex = component.material.mainTexture;
		}
		DebugTool.Log("OnButtonSelectRecvRequest-Select No                     =[" + text + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectCaptomoListUniqueId   =[" + m_SelectCaptomoListUniqueId + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectCaptomoListName       =[" + m_SelectCaptomoListName + "]");
		DebugTool.Log("OnButtonSelectRecvRequest-m_SelectCaptomoListTex        =[" + m_SelectCaptomoListTex + "]");
		GameObject gameObject4 = Util.Find(obj, "LabelFavorit_" + text, true);
		// Rows whose LabelFavorit copy is active open List02; all other rows open List01.
		if (NGUITools.GetActive(gameObject4))
		{
			OpenWeldarenCaptomoList02();
		}
		else
		{
			OpenWeldarenCaptomoList01();
		}
	}

	/// <summary>
	/// Copies the selected name and texture into the given popup's LabelName and IconFaceTexture;
	/// MarkAsChanged makes NGUI redraw the texture widget.
	/// </summary>
	private void CreateCaptomoListInfo(GameObject obj)
	{
		DebugTool.Log("CreateCaptomoListInfo-m_SelectCaptomoListName=[" + m_SelectCaptomoListName + "]");
		DebugTool.Log("CreateCaptomoListInfo-m_SelectCaptomoListTex =[" + m_SelectCaptomoListTex + "]");
		GameObject gameObject = Util.Find(obj, "LabelName", true);
		gameObject.GetComponent<UILabel>().text = m_SelectCaptomoListName;
		GameObject gameObject2 = Util.Find(obj, "IconFaceTexture", true);
		UITexture component = gameObject2.GetComponent<UITexture>();
		// Assigning to material.mainTexture changes that material itself, so any widget that
		// shares it shows the same texture.
		component.material.mainTexture = m_SelectCaptomoListTex;
		gameObject2.SetActive(true);
		component.MarkAsChanged();
	}

	/// <summary>
	/// Resets main.weldaren_state to 0 before restarting at the Weldaren top screen.
	/// </summary>
	private void OnButtonCP()
	{
		DebugTool.Log("OnButtonCP-Start");
		main.weldaren_state = 0;
		StartWeldarenTop();
		DebugTool.Log("OnButtonCP-End");
	}

	private void OnButtonCPDetail()
	{
		BackButtonController.SetTarget(base.gameObject, "OnButtonCPDetailClose");
		objectWeldarenCPPopup.SetActive(true);
	}

	private void OnButtonCPDetailClose()
	{
		BackButtonController.Remove();
		objectWeldarenCPPopup.SetActive(false);
	}

	/// <summary>
	/// Opens a fixed external page in the system browser; nothing comes back to the menu.
	/// </summary>
	private void OnButtonNew()
	{
		DebugTool.Log("OnButtonNew-Start");
		string text = "http://www.portal.example/pc/r/?id=351";
		Application.OpenURL(text);
		DebugTool.Log("OnButtonNew-End");
	}

	private void OnButtonIDPW()
	{
		DebugTool.Log("OnButtonIDPW-Start");
		string text = "http://www.portal.example/pc/r/?id=352";
		Application.OpenURL(text);
		DebugTool.Log("OnButtonIDPW-End");
	}

	/// <summary>
	/// Reads and trims the id and password inputs; if either is empty, the method returns with no
	/// request and no message.
	/// </summary>
	private void OnButtonLogin()
	{
		DebugTool.Log("OnButtonLogin-Start");
		GameObject gameObject = Util.Find(objectMenu99WeldarenLogin, "InputID", true);
		UIInput component = gameObject.GetComponent<UIInput>();
		string cogid = component.text.Trim();
		GameObject gameObject2 = Util.Find(objectMenu99WeldarenLogin, "InputPass", true);
		UIInput component2 = gameObject2.GetComponent<UIInput>();
		string text = component2.text.Trim();
		DebugTool.Log("main#OnButtonWeldarenLogin-cogid=[" + cogid + "]");
		if (cogid.Length == 0 || text.Length == 0)
		{
			return;
		}
		SetConnectWait(true);
		// Login also passes the contents user id and the device id taken from WeldarenFunc.
		WeldarenFunc.Login(cogid, text, WeldarenFunc.GetContentsUserId(), WeldarenFunc.GetDeviceId(), delegate(bool result, JsonData data, string message, bool isMaintenance)
		{
			if (result)
			{
				// The wait is cleared on entry, then raised again on success, so it stays up while
				// the session is saved and the home screen opens.
				SetConnectWait(false);
				if ((int)data["code"] == 20000)
				{
					SetConnectWait(true);
					// The session and cog id are saved before SaveWeldarenLogin starts as a
					// coroutine; MoveWeldarenHome runs without waiting for that coroutine.
					WeldarenFunc.SaveLoginSession(data);
					WeldarenFunc.SaveCogId(cogid);
					StartCoroutine(SaveWeldarenLogin(WeldarenFunc.GetDeviceId()));
					MoveWeldarenHome();
				}
				else
				{
					// A non-20000 code logs out through WeldarenFunc before the error code is
					// shown.
					WeldarenFunc.Logout();
					ErrorDisplayCode((int)data["code"], message);
				}
			}
			else
			{
				SetConnectWait(false);
				ErrorDisplayMessage(message, isMaintenance);
			}
		});
		DebugTool.Log("OnButtonLogin-End");
	}

	private void OpenWeldarenLogonError()
	{
		DebugTool.Log("OpenWeldarenLogonError-Start");
		objectWeldarenLogonError.SetActive(true);
		DebugTool.Log("OpenWeldarenLogonError-End");
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenLogonErrorClose");
	}

	private void OnButtonWeldarenLogonErrorClose()
	{
		DebugTool.Log("OnButtonWeldarenLogonErrorClose-Start");
		objectWeldarenLogonError.SetActive(false);
		DebugTool.Log("OnButtonWeldarenLogonErrorClose-End");
		BackButtonController.Remove();
	}

	/// <summary>
	/// Logout takes two steps: Logout1 asks, Execute calls WeldarenFunc.Logout and shows Logout2,
	/// and closing Logout2 returns through main.mainObj.OnButtonCOGCABack.
	/// </summary>
	private void OnButtonLogout()
	{
		DebugTool.Log("OnButtonLogout-Start");
		objectWeldarenLogout1.SetActive(true);
		DebugTool.Log("OnButtonLogout-End");
	}

	private void OnButtonWeldarenLogout1Close()
	{
		DebugTool.Log("OnButtonWeldarenLogout1Close-Start");
		objectWeldarenLogout1.SetActive(false);
		DebugTool.Log("OnButtonWeldarenLogout1Close-End");
	}

	private void OnButtonWeldarenLogoutExecute()
	{
		DebugTool.Log("OnButtonWeldarenLogoutExecute-Start");
		objectWeldarenLogout1.SetActive(false);
		WeldarenFunc.Logout();
		objectWeldarenLogout2.SetActive(true);
		DebugTool.Log("OnButtonWeldarenLogoutExecute-End");
	}

	private void OnButtonWeldarenLogout2Close()
	{
		DebugTool.Log("OnButtonWeldarenLogout2Close-Start");
		objectWeldarenLogout2.SetActive(false);
		main.mainObj.OnButtonCOGCABack();
		DebugTool.Log("OnButtonWeldarenLogout2Close-End");
	}

	/// <summary>
	/// Starts the icon picker. It resets the paging counters and m_DownLoadIconList, so a reopened
	/// picker starts again from offset 0, then asks for the total for resource type "11".
	/// </summary>
	private void OnButtonIconChange()
	{
		DebugTool.Log("OnButtonIconChange-Start");
		SetConnectWait(true);
		m_DownLoadIconCnt = 0;
		m_DownLoadIconOffset = 0;
		m_ActiveDownLoadIconCnt = 0;
		m_DownLoadIconCompleteCnt = 0;
		m_DownLoadIconList.Clear();
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "resource_type", "11" }
		};
		WeldarenFunc.GetAPIResult("/resource/preset/total", parameters, WeldarenGetResourcePresetTotal);
		DebugTool.Log("OnButtonIconChange-End");
		BackButtonController.SetTarget(base.gameObject, "OnButtonWeldarenIconSelectBack");
	}

	/// <summary>
	/// Stores the total and requests the first page of at most 100. For example, a total of 250
	/// with 0 completed gives offset 0 and count 100.
	/// </summary>
	private void WeldarenGetResourcePresetTotal(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetResourcePresetTotal-Start");
		DebugTool.Log("WeldarenGetResourcePresetTotal-result=[" + result + "]");
		if (result)
		{
			if ((int)data["code"] == 20000)
			{
				DebugTool.Log("WeldarenGetResourcePresetTotal-total=[" + data["total"] + "]");
				m_DownLoadIconCnt = int.Parse(data["total"].ToString());
				DebugTool.Log("WeldarenGetResourcePresetTotal-totalInt=[" + m_DownLoadIconCnt + "]");
				int num = m_DownLoadIconCnt - m_DownLoadIconCompleteCnt;
				DebugTool.Log("WeldarenGetResourcePresetTotal-Start Download count=[" + num + "]");
				if (100 < num)
				{
					m_ActiveDownLoadIconCnt = 100;
				}
				else
				{
					m_ActiveDownLoadIconCnt = num;
				}
				Dictionary<string, object> parameters = new Dictionary<string, object>
				{
					{ "resource_type", "11" },
					{ "offset", m_DownLoadIconOffset.ToString() },
					{ "count", m_ActiveDownLoadIconCnt.ToString() }
				};
				DebugTool.Log("WeldarenGetResourcePresetTotal-Start Download offset=[" + m_DownLoadIconOffset + "]");
				DebugTool.Log("WeldarenGetResourcePresetTotal-Start Download count=[" + m_ActiveDownLoadIconCnt + "]");
				WeldarenFunc.GetAPIResult("/resource/preset/list", parameters, WeldarenGetResourcePresetList);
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
		DebugTool.Log("WeldarenGetResourcePresetTotal-End");
	}

	/// <summary>
	/// Merges each page into m_DownLoadIconList keyed by resource_id, so a repeated id overwrites
	/// the earlier url. It then adds the requested count to the completed count and either builds
	/// the picker or asks for the next page. With a total of 250, pages of 100, 100 and 50 bring
	/// the completed count to 250.
	/// </summary>
	private void WeldarenGetResourcePresetList(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenGetResourcePresetList-Start");
		if (result)
		{
			if ((int)data["code"] == 20000)
			{
				JsonData jsonData = data["resources"];
				for (int i = 0; i < jsonData.Count; i++)
				{
					m_DownLoadIconList[jsonData[i]["resource_id"].ToString()] = jsonData[i]["resource_url"].ToString();
				}
				// The count added is the one requested, not the number of resources returned in
				// the page.
				m_DownLoadIconCompleteCnt += m_ActiveDownLoadIconCnt;
				// Only exact equality ends the paging. A total of 0 gives a first page of count 0,
				// and 0 completed then matches at once, which builds an empty picker.
				if (m_DownLoadIconCompleteCnt == m_DownLoadIconCnt)
				{
					GetProfileIconList();
				}
				else
				{
					int num = m_DownLoadIconCnt - m_DownLoadIconCompleteCnt;
					DebugTool.Log("WeldarenGetResourcePresetList-Start Download count=[" + num + "]");
					if (100 < num)
					{
						m_ActiveDownLoadIconCnt = 100;
					}
					else
					{
						m_ActiveDownLoadIconCnt = num;
					}
					// The next page starts where the completed count ends, for example offset 200
					// after two pages of 100.
					m_DownLoadIconOffset = m_DownLoadIconCompleteCnt;
					Dictionary<string, object> parameters = new Dictionary<string, object>
					{
						{ "resource_type", "11" },
						{ "offset", m_DownLoadIconOffset.ToString() },
						{ "count", m_ActiveDownLoadIconCnt.ToString() }
					};
					DebugTool.Log("WeldarenGetResourcePresetList-Start Download offset=[" + m_DownLoadIconOffset + "]");
					DebugTool.Log("WeldarenGetResourcePresetList-Start Download count=[" + m_ActiveDownLoadIconCnt + "]");
					WeldarenFunc.GetAPIResult("/resource/preset/list", parameters, WeldarenGetResourcePresetList);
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
		DebugTool.Log("WeldarenGetResourcePresetList-End");
	}

	/// <summary>
	/// Destroys earlier picker items except the ItemBase template, then clones one button per
	/// downloaded resource, named Button_&lt;resource_id&gt;.
	/// </summary>
	private void GetProfileIconList()
	{
		GameObject gameObject = Util.Find(objectMenu99WeldarenIconSelect, "UITable", true);
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			GameObject gameObject2 = gameObject.transform.GetChild(i).gameObject;
			DebugTool.Log("GetProfileIconList-childName=[" + gameObject2.name + "]");
			if (gameObject2.name != "ItemBase")
			{
				// Object.Destroy takes effect at the end of the frame, so the children keep their
				// places and the index loop visits each one.
				UnityEngine.Object.Destroy(gameObject2);
			}
		}
		GameObject gameObject3 = Util.Find(objectMenu99WeldarenIconSelect, "ItemBase", true);
		gameObject3.SetActive(false);
		foreach (KeyValuePair<string, string> downLoadIcon in m_DownLoadIconList)
		{
			GameObject gameObject4 = main.mainObj.CloneObject(gameObject3);
			gameObject4.name = "Button_" + downLoadIcon.Key;
			UITexture[] componentsInChildren = gameObject4.GetComponentsInChildren<UITexture>(true);
			if (componentsInChildren != null && componentsInChildren.Length > 0)
			{
				GameObject gameObject5 = main.mainObj.CloneObject(componentsInChildren[0].gameObject);
				gameObject5.name = "IconFace_" + downLoadIcon.Key;
				UITexture component = gameObject5.GetComponent<UITexture>();
				// Each icon gets its own material copy, so setting mainTexture for one icon leaves
				// the others unchanged.
				Material material = UnityEngine.Object.Instantiate(component.material) as Material;
				component.material = material;
				StartCoroutine(GetDelayProfileIcon(component, downLoadIcon.Value));
				// A clone is wired and shown only when the template has a UITexture; otherwise it
				// stays inactive.
				main.SetButtonMessage(gameObject4, "OnButtonSelectIcon", base.gameObject);
				gameObject4.SetActive(true);
			}
		}
		UITable component2 = gameObject.GetComponent<UITable>();
		component2.repositionNow = true;
		component2.Reposition();
		objectMenu99WeldarenHome.SetActive(false);
		objectMenu99WeldarenIconSelect.SetActive(true);
		SetConnectWait(false);
	}

	/// <summary>
	/// Waits for the download, then loads the image into a new texture; LoadImageIntoTexture takes
	/// the size from the image, so 128x128 is only the starting size.
	/// </summary>
	private IEnumerator GetDelayProfileIcon(UITexture spriteIcon, string url)
	{
		WWW www = new WWW(url);
		yield return www;
		Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		www.LoadImageIntoTexture(tex);
		if (null != tex)
		{
			spriteIcon.material.mainTexture = tex;
			spriteIcon.gameObject.SetActive(true);
		}
		// Disposes the WWW once its image has been loaded into the texture.
		www.Dispose();
	}

	/// <summary>
	/// The text after "Button_" is the resource_id, which is sent as icon_id to /profile/modify.
	/// </summary>
	private void OnButtonSelectIcon(GameObject obj)
	{
		SetConnectWait(true);
		string text = obj.name.Substring(7);
		DebugTool.Log("OnButtonSelectIcon-OnButtonResourceId=[" + text + "]");
		Dictionary<string, object> parameters = new Dictionary<string, object>
		{
			{ "icon_id", text }
		};
		WeldarenFunc.GetAPIResult("/profile/modify", parameters, WeldarenSetProfileDataForIcon);
	}

	/// <summary>
	/// On success, clears the wait, returns home and hides the picker.
	/// </summary>
	private void WeldarenSetProfileDataForIcon(bool result, JsonData data, string message, bool isMaintenance)
	{
		DebugTool.Log("WeldarenSetProfileDataForIcon-Start");
		DebugTool.Log("WeldarenSetProfileDataForIcon-result=[" + result + "]");
		if (result)
		{
			if ((int)data["code"] == 20000)
			{
				SetConnectWait(false);
				MoveWeldarenHome();
				objectMenu99WeldarenIconSelect.SetActive(false);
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
		DebugTool.Log("WeldarenSetProfileDataForIcon-End");
	}
}
