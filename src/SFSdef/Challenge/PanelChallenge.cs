/*
 * Lists the player's challenges as cloned rows in a scrollable grid and handles what happens when
 * one is chosen. Each enable fetches the challenge list from the server, builds rows from
 * Challenge.Response.challenges, applies the current filter delegate and repositions the grid.
 * Each disable destroys the rows, restores the default filter and drops the cached list. Every
 * server call follows one pattern: issue a request, yield until WebUtil.WaitCheck is false, then
 * read the result code and show an error dialog on any nonzero code.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Challenge;
using Sollavo.Lib.Web.Api.Reward;


public class PanelChallenge : MonoBehaviour
{
	/// <summary>
	/// One-shot handler for the back button: it runs once and is then cleared, so later presses go
	/// home unless a caller sets it again.
	/// </summary>
	public Action onButtonBack;

	private GameObject objMain_;
	GameObject objMain { get { if (objMain_ == null) { objMain_ = transform.FindChild("Main").gameObject; } return objMain_; } set { objMain_ = value; } }

	private GameObject objDialog_;
	GameObject objDialog { get { if (objDialog_ == null) { objDialog_ = transform.FindChild("Dialog").gameObject; } return objDialog_; } set { objDialog_ = value; } }

	private GameObject objChallengeItemRoot_;
	GameObject objChallengeItemRoot { get { if (objChallengeItemRoot_ == null) { objChallengeItemRoot_ = Util.Find(objMain, "UIList/UIGrid", true); } return objChallengeItemRoot_; } set { objChallengeItemRoot_ = value; } }

	private GameObject objChallengeItemBase_;
	GameObject objChallengeItemBase { get { if (objChallengeItemBase_ == null) { objChallengeItemBase_ = Util.Find(objChallengeItemRoot, "ItemBase", true); } return objChallengeItemBase_; } set { objChallengeItemBase_ = value; } }

	public Action InitializeFilter;
	public Action RefreshFilter;


	/// <summary>
	/// Clearing the cached references makes each lazy getter look its object up again under this
	/// panel's own hierarchy.
	/// </summary>
	void Awake () {
		objMain = null;
		objDialog = null;
		objChallengeItemRoot = null;
		objChallengeItemBase = null;

		main.SetButtonMessage(Util.Find(objMain, "Button_Back/Background", true), "OnButtonBack", this.gameObject);

		main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageChallengeByCode("TOP_TITLE"), this.gameObject);
		main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageChallengeByCode("TOP_SUB_TITLE"), this.gameObject);
	}

	void OnEnable () {
		// Fills in the default filter only when either delegate is missing. SetFilterForArena must
		// therefore be called before the panel is enabled to take effect, and nulling both with
		// SetFilterOff beforehand is undone here.
		if ((InitializeFilter == null) || (RefreshFilter == null)) {
			SetFilterDefault();
		}
		StartCoroutine(CoInitializeChallengeItems());

		BackButtonController.SetTarget(this.gameObject, "OnButtonBack");
	}

	void OnDisable () {
		ClearChallengeItems();
		SetFilterDefault();

		Sollavo.Lib.Web.Api.Challenge.Response.challenges = null;
	}

	void OnButtonBack () {
		BackButtonController.Remove();
		if (onButtonBack != null) {
			onButtonBack();
			onButtonBack = null;
		} else {
			main.GoToHome();
		}
	}

	public string SEChallengeClear = "se_success";

	IEnumerator CoInitializeChallengeItems () {
		ScrollTop();
		ClearChallengeItems();

		Sollavo.Lib.Web.Api.User.Request.GetUserData(
			new Sollavo.Lib.Web.Api.User.Data.Type[] {
				Sollavo.Lib.Web.Api.User.Data.Type.ChallengeList
			}
		);

		while (WebUtil.WaitCheck()) { yield return 0; }

		int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			// A failed list fetch leads to the forced return-to-title dialog. The coroutine waits
			// for that dialog to close and builds no rows.
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState) { yield return 0; }
			yield break;
		}

		int i = 0;
		foreach (Sollavo.Lib.Web.Api.Challenge.Challenge c in Sollavo.Lib.Web.Api.Challenge.Response.challenges) {
			AddChallengeItem(c, ++i);
		}

		if (InitializeFilter != null) {
			InitializeFilter();
			// Waits a frame after the filter has toggled rows, then repositions so the grid lays
			// out only the rows left active.
			yield return 0;
		}

		objChallengeItemRoot.GetComponent<UIGrid>().Reposition();
		WebUtil.SetWaitPanel(false);
	}

	public IEnumerator CoRefreshChallengeItems () {
		ClearChallengeItems();
		// Destroy only takes effect at the end of the frame, so yielding here keeps the old rows
		// from sitting beside the new ones.
		yield return 0;

		int i = 0;
		foreach (Sollavo.Lib.Web.Api.Challenge.Challenge c in Sollavo.Lib.Web.Api.Challenge.Response.challenges) {
			AddChallengeItem(c, ++i);
		}

		if (RefreshFilter != null) {
			RefreshFilter();
			yield return 0;
		}

		objChallengeItemRoot.GetComponent<UIGrid>().Reposition();
	}

	void AddChallengeItem (Sollavo.Lib.Web.Api.Challenge.Challenge challenge, int n) {
		// Clones the hidden ItemBase template into the grid with the template's local transform,
		// so each row starts where the template sits until the grid repositions it.
		GameObject obj = Instantiate(objChallengeItemBase) as GameObject;
		obj.transform.parent = objChallengeItemRoot.transform;
		obj.transform.localPosition = objChallengeItemBase.transform.localPosition;
		obj.transform.localRotation = objChallengeItemBase.transform.localRotation;
		obj.transform.localScale = objChallengeItemBase.transform.localScale;
		// Cleared challenges get names in the 1000 range and uncleared ones in the 2000 range. The
		// 3rd challenge is Item:1003 if cleared and Item:2003 if not, so ordering by name groups
		// cleared rows first and keeps server order inside each group.
		obj.name = string.Format("Item:{0:D4}", (challenge.IsClear ? 1 : 2) * 1000 + n);
		obj.GetComponent<ChallengeListItem>().SetInfo(challenge);
		obj.SetActive(true);
	}

	void ClearChallengeItems () {
		foreach (GameObject i in Util.GetAllChild(objChallengeItemRoot)) {
			// The template must survive so later rebuilds can clone it again.
			if (i.gameObject.name == "ItemBase") { continue; }
			Destroy(i);
		}
	}

	void ScrollTop () {
		Util.GetComponent<UIScrollBar>(gameObject.transform.FindChild("Main/UIPanel (Scroll Bar)").gameObject, true).scrollValue = 0.0f;
	}

	public void SetFilterOff () {
		InitializeFilter = null;
		RefreshFilter = null;
	}

	public void SetFilterDefault () {
		InitializeFilter = () => { FilterByChallengeCourseTypes(ChallengeHelper.DefaultChallengeCourseTypes); };
		RefreshFilter = () => { FilterByChallengeCourseTypes(ChallengeHelper.DefaultChallengeCourseTypes); };
	}

	public void SetFilterForArena () {
		InitializeFilter = () => { FilterByChallengeCourseTypes(ChallengeHelper.ArenaChallengeCourseTypes); };
		RefreshFilter = () => { FilterByChallengeCourseTypes(ChallengeHelper.ArenaChallengeCourseTypes); };
	}

	void FilterByChallengeCourseTypes (List<ChallengeCourseType> challengeCourseTypes) {
		foreach (GameObject i in Util.GetAllChild(objChallengeItemRoot)) {
			if (i.gameObject.name == "ItemBase") { continue; }
			// Rows whose course type is in the list stay active and all others are hidden rather
			// than destroyed, so a filter change needs no rebuild.
			i.SetActive(challengeCourseTypes.Contains(i.GetComponent<ChallengeListItem>().GetChallengeCourseType()));
		}
	}

	public void ShowDialog (Challenge challenge) {
		// A cleared challenge is first posted to the server, and the dialog opens only on success.
		// An uncleared one opens the confirm dialog straight away.
		if (challenge.IsClear) {
			StartCoroutine(CoChallengeClear(challenge));
		} else {
			objDialog.GetComponent<PanelChallengeDialog>().SetInfo(challenge);
		}
	}

	IEnumerator CoChallengeConfirm (Challenge challenge) {
		Request.ChallengeChallengeConfirm(challenge);

		while (WebUtil.WaitCheck()) { yield return 0; }

		int code = WebUtil.ResponseData(Response.GetChallengeConfirm);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) { yield return 0; }
			yield break;
		}

		objDialog.GetComponent<PanelChallengeDialog>().SetInfo(challenge);

		yield return 0;

		WebUtil.SetWaitPanel(false);

		yield return StartCoroutine(CoRefreshChallengeItems());
	}

	IEnumerator CoChallengeClear (Challenge challenge) {
		Request.ChallengeChallengeClear(challenge);

		while (WebUtil.WaitCheck()) { yield return 0; }

		int code = WebUtil.ResponseData(Response.GetChallengeClear);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) { yield return 0; }
			yield break;
		}

		objDialog.GetComponent<PanelChallengeDialog>().SetInfo(challenge);

		yield return 0;

		WebUtil.SetWaitPanel(false);

		AudioToolkitRequest.PlaySE(SEChallengeClear);

		yield return StartCoroutine(CoRefreshChallengeItems());

		// After the clear succeeds, the battle-road bonus data is fetched again; a failure here
		// leads to the forced return-to-title dialog.
		Sollavo.Lib.Web.Api.User.Request.GetUserData(
			new Sollavo.Lib.Web.Api.User.Data.Type[] {
				Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
			}
		);

		while (WebUtil.WaitCheck()) { yield return 0; }

		code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState) { yield return 0; }
			yield break;
		}

		WebUtil.SetWaitPanel(false);
	}

	public void ChallengeClick (Challenge challenge) {
		// CLICK challenges go through the server. Other challenges jump to the screen named by
		// their link string, and a link matching none of these does nothing.
		if (challenge.ChallengeType == ChallengeType.CLICK) {
			StartCoroutine(CoChallengeClick(challenge));
		} else if (challenge.ChallengeLink == "VS") {
			main.GoToVs();
		} else if (challenge.ChallengeLink == "TAG") {
			main.GoToTag();
		} else if (challenge.ChallengeLink == "QUEST") {
			main.GoToQuest();
		} else if (challenge.ChallengeLink == "SPECIAL_QUEST") {
			main.GoToSpecialQuest();
		} else if (challenge.ChallengeLink == "WELDAREN") {
			main.weldaren_state = 1;
			main.mainObj.OnButtonCOGCAPIPE();
		} else if (challenge.ChallengeLink == "TRAINING") {
			main.GoToTraining();
		} else if (challenge.ChallengeLink == "LABO") {
			main.GoToLabo();
		} else if (challenge.ChallengeLink == "FRIEND") {
			main.GoToFriend();
		} else if (challenge.ChallengeLink == "DECK") {
			main.GoToDeck();
		} else if (challenge.ChallengeLink == "TUTORIAL_1") {
			main.GoToTutorialCharaType();
		} else if (challenge.ChallengeLink == "TUTORIAL_2") {
			main.GoToTutorialCardType();
		}
	}

	IEnumerator CoChallengeClick (Challenge challenge) {
		Request.ChallengeChallengeClick(challenge);

		while (WebUtil.WaitCheck()) { yield return 0; }

		int code = WebUtil.ResponseData(Response.GetChallengeClick);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) { yield return 0; }
			yield break;
		}

		// The list is refreshed before the wait panel is hidden and before any link is opened.
		yield return StartCoroutine(CoRefreshChallengeItems());

		WebUtil.SetWaitPanel(false);

		// Opens the link only when the whole string is an http or https address, optionally
		// preceded by s, built solely from the listed URL characters. A screen keyword such as
		// QUEST fails the match and opens nothing.
		if (Regex.IsMatch(challenge.ChallengeLink, @"^s?https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+$")) {
			Application.OpenURL(challenge.ChallengeLink);
		}
	}
}
