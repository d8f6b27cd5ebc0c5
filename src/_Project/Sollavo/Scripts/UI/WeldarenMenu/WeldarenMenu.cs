/*
 * Drives the trophy part of the Weldaren menu. A chain of API callbacks fills _ContentDictionary
 * with download URLs and achievements, and then the menu builds list items and shows the content,
 * reward, detail and clear panels. The chain starts at OnButtonCaptrophy and goes through
 * download/urllist, the achievement string request for APP_SFBATTLE, the paged relation call for
 * all contents, and then the paged list call for APP_SFBATTLE alone. The two paged calls share
 * _ApiResponseTotal and _ApiResponseCount, and each failure branch in the chain ends the connect
 * wait. Once a full load succeeds, _InisializeAchievement makes later taps skip the chain.
 */
using Weldaren;
using Weldaren.Data;
using Weldaren.FrontApi.content;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using RewardType = BraleTor.RewardType;

public partial class WeldarenMenu : MonoBehaviour
{
    #region それ以外 

    //--------------------------------------------------------------------
    // 勝利インスタンスリスト生成
    //--------------------------------------------------------------------
    private void CreateCaptrophyListItems(List<WeldarenContentInfo> list)
	{
		// Instantiates one item per content under PanelCaptrophy/UIList and appends it to
		// _TrophyListItems. That list is created once and never cleared here, so a second call
		// adds items next to the first set. A null list or a missing prefab logs an error and
		// returns before anything is made.
		if (list == null) {
			DebugTool.LogError("list null");
			return;
		}

		if (_ObjectCaptrophyListItemPrefab == null) {
			DebugTool.LogError("プレハブが設定されていません");
			return;
		}

		UnityEngine.GameObject parent = Util.Find (objectCaptrophy, "PanelCaptrophy/UIList", true);

		if (_TrophyListItems == null) {
			_TrophyListItems = new List<WeldarenTrophyListItem> ();
		}


        int idx    = 3;                       // 通常コンテンツのはじめの三つがカプトロフィトップとアプトロフィーと記憶の古城のボタンだから
        int sfsIdx = CaptrophyListItemStartNumberMy;   // センゴクホートレスのカプトロフィーだけはcapl-lineのバグみたいなよくわからない仕様でknのランキングに含まれる…

        // Worked numbering: for contents A, APP_SFBATTLE, B, the items are named with 3,
        // CaptrophyListItemStartNumberMy and 4, because each counter advances only for its own
        // kind.
        foreach (WeldarenContentInfo info in list) {
			UnityEngine.GameObject obj = Util.Instantiate<UnityEngine.GameObject>(_ObjectCaptrophyListItemPrefab);
			obj.transform.parent = parent.transform;
			// Setting parent keeps the world transform, so local position and scale are reset
			// afterwards to put the item at the parent's origin at unit size.
			obj.transform.localPosition = UnityEngine.Vector3.zero;
			obj.transform.localScale = UnityEngine.Vector3.one;

            //--------------------------------------------------------------------
            // ここでSFSのカプトロフィーとそれ以外で振り直し
            if (info.ContentId.Equals("APP_SFBATTLE")) {
                obj.name = string.Format(CaptrophyListItemName, sfsIdx);
                ++sfsIdx;
            } else {
                obj.name = string.Format(CaptrophyListItemName, idx);
                ++idx;
            }

            //--------------------------------------------------------------------

            obj.SetActive(true);

			// The item draws nothing until its UpdateView is called with this menu.
			WeldarenTrophyListItem item = Util.AddComponentIfNotExist<WeldarenTrophyListItem> (obj);
			item.ContentInfo = info;
			_TrophyListItems.Add (item);
		}
	}

    /// <summary>
    /// Keys contents by content_id. A known id refreshes the existing object in place, so the URL
    /// and achievements already attached to it survive, and a new id gets a new entry.
    /// </summary>
    private void SetContentInfo(JsonData data)
    {
		if (_ContentDictionary == null) {
			_ContentDictionary = new Dictionary<string, Weldaren.Data.WeldarenContentInfo> ();
		}

        // The dictionary is created before the null check, so even a null call leaves an empty
        // dictionary that SetUrl and SetAchievement can use.
        if (data == null) {
            DebugTool.LogError("JsonData に Null が渡されました");
            return;
        }

        // 結果取得
        string content_id = (string)data["content_id"];

		if (_ContentDictionary.ContainsKey (content_id)) {
			_ContentDictionary [content_id].SetContentList (data);
		} else {
			WeldarenContentInfo info = new WeldarenContentInfo ();
			info.SetContentList (data);
			_ContentDictionary.Add (content_id, info);
		}
	}

	/// <summary>
	/// Routes one relation entry to the content with the same content_id. It does nothing before
	/// the dictionary exists or while the achievement string is missing, since GetPresent needs
	/// that string. An unknown content_id is logged and the entry is dropped.
	/// </summary>
	private void SetAchievement(Weldaren.FrontApi.content.achievement.Relation.Response.achievement_list data)
	{
		if (_ContentDictionary == null) {
			return;
		}

		// 結果取得
		if (data == null) {
			return;
		}

		if(_AchievementString == null){
			DebugTool.LogError( "アチーブメントBIT管理文字列がない！" );
			return;
		}

		if (_ContentDictionary.ContainsKey (data.content_id)) {
			_ContentDictionary [data.content_id].SetAchievement (data,_AchievementString);
		} else {
			DebugTool.LogError( string.Format( "存在しないコンテンツのアチーブメント情報がありました[content_id:{0}]",data.content_id ) );
		}
	}
    /// <summary>
    /// Follows the same guards as the relation overload, but it never reads a content id from the
    /// entry. Every entry is attached to APP_SFBATTLE, and if that content is absent the entry is
    /// logged and dropped.
    /// </summary>
    private void SetAchievement(Weldaren.FrontApi.content.achievement.List.Response.achievement_list data)
    {
        if (_ContentDictionary == null)
        {
            return;
        }

        if (data == null)
        {
            return;
        }

        if (_AchievementString == null)
        {
            DebugTool.LogError("アチーブメントBIT管理文字列がない！");
            return;
        }

        string sfsId = "APP_SFBATTLE";
        if (_ContentDictionary.ContainsKey(sfsId))
        {
            _ContentDictionary[sfsId].SetAchievement(data, _AchievementString);
        }
        else
        {
            DebugTool.LogError(string.Format("存在しないコンテンツのアチーブメント情報がありました[content_id:{0}]", sfsId));
        }
    }

    /// <summary>
    /// Uses the same lookup rule as SetAchievement: the URL goes to the matching content, and
    /// unknown ids are logged and dropped.
    /// </summary>
    private void SetUrl( Weldaren.FrontApi.content.download.Urllist.Response.download_list data )
	{
		if (_ContentDictionary == null) {
			return;
		}

		// 結果取得
		if (data == null) {
			return;
		}

		if (_ContentDictionary.ContainsKey (data.content_id)) {
			_ContentDictionary [data.content_id].SetContentDownloadUrllist (data);
		} else {
			DebugTool.LogError( string.Format( "存在しないコンテンツのアチーブメント情報がありました[content_id:{0}]", data.content_id ) );
		}
	}

    private void ShowCaptrophyRewardList(WeldarenContentInfo info)
	{
		// Swaps the content list for the achievement panel and rebuilds the items for this
		// content. It then lays out the table, places the draggable panel and sets its scroll
		// before pointing the back button at OnButtonCaptrophyRewardBack.
		if (info == null) {
			return;
		}

        // カプトロフィー選択肢ビューを非表示にして、達成条件一覧ビューを表示する
        objectCaptrophy.SetActive (false); 
		objectAchieveConditions.SetActive (true);

		SetCaptrophyRewardView (info, true);

		UITable table = Util.FindAndGetComponent<UITable> (objectAchieveConditions, "PanelCaptrophy/UIList");
		// Reposition runs after the items are created, so the table lays out the new children.
		table.Reposition ();

		UIDraggablePanel panel = Util.FindAndGetComponent<UIDraggablePanel>(objectAchieveConditions, "PanelCaptrophy");
		panel.gameObject.transform.localPosition = new Vector3 (-386, 114, 0);
		panel.SetDragAmount (1.0f, 0.0f, true);
		panel.repositionClipping = true;

        BackButtonController.SetTarget(gameObject, "OnButtonCaptrophyRewardBack");
    }

    /// <summary>
    /// With no items yet, it builds them. With items and initialize true, it destroys and rebuilds
    /// them. With items and initialize false, it keeps them and only refreshes the item views, the
    /// header and the download button.
    /// </summary>
    private void SetCaptrophyRewardView(WeldarenContentInfo info, bool initialize=false)
	{
		if(_RewardListItems == null){
			CreateCaptrophyRewardListItems(info.AchievementList, info.ContentId);
		}
		else if(initialize){
			ResetCaptrophyRewardView();
			CreateCaptrophyRewardListItems(info.AchievementList, info.ContentId);
		}

		UnityEngine.GameObject icon = Util.Find (objectAchieveConditions, "Subtitle/IconFaceTexture", true);
		// The icon is hidden in both branches. GetDelayLoadIcon receives the texture and
		// ContentURL, which is the icon URL of the content's last added achievement.
		if (info.ContentURL == null) {
			icon.SetActive (false);
		} else {
			UITexture texture = icon.GetComponent<UITexture> ();
			icon.SetActive (false);
			StartCoroutine (GetDelayLoadIcon (texture, info.ContentURL));
		}

		// Each achievement item redraws itself from its AchievementInfo, with this menu passed in.
		foreach (WeldarenAchievementListItem item in _RewardListItems) {
			item.UpdateView (this);
		}

		Util.FindAndGetComponent<UILabel> (objectAchieveConditions, "LabelContentName").text = info.ContentFullname;
		// Both download objects are hidden when SetUrl never supplied a DlUrl or when the content
		// is APP_SFBATTLE.
		if (info.DlUrl == null || info.ContentId == "APP_SFBATTLE") {
			Util.Find (objectAchieveConditions, "Subtitle/SlicedSprite (BtnDL)", true).SetActive (false);
			Util.Find (objectAchieveConditions, "Subtitle/BtnDL", true).SetActive (false);
		} else {
			Util.Find (objectAchieveConditions, "Subtitle/SlicedSprite (BtnDL)", true).SetActive (true);
			icon = Util.Find (objectAchieveConditions, "Subtitle/BtnDL", true);
			icon.SetActive (true);
			var listener = Util.AddComponentIfNotExist<UIEventListener> (icon);
			// The listener component is reused, and assigning onClick replaces any handler set for
			// an earlier content, so the button opens only this info's DlUrl.
			listener.onClick = (UnityEngine.GameObject p) => {
				Application.OpenURL (info.DlUrl);
			};
		}
	}

	/// <summary>
	/// Deactivates and then destroys every achievement item, and sets the list to null so the next
	/// CreateCaptrophyRewardListItems allocates a new one. Destroy takes effect later in the frame,
	/// so the items are hidden first to vanish at once.
	/// </summary>
	private void ResetCaptrophyRewardView()
	{
		if (_RewardListItems == null) {
			DebugTool.LogError ("カプトロフィーリストが設定されていません");
			return;
		}

		foreach (WeldarenAchievementListItem item in _RewardListItems) {
			item.gameObject.SetActive (false);
			UnityEngine.Object.Destroy (item.gameObject);
		}
		_RewardListItems.Clear ();
		_RewardListItems = null;
	}

	private void CreateCaptrophyRewardListItems(List<WeldarenAchievementInfo> list, string contentId)
	{
		// Creates one item per achievement and tags each with the content id. Both prefabs must be
		// set even if the list holds only one kind, because IsSFS picks the prefab per
		// achievement.
		if (list == null) {
			DebugTool.LogError("list null");
			return;
		}

		if (_ObjectRewardListItemPrefab == null) {
			DebugTool.LogError("プレハブが設定されていません");
			return;
		}
		if (_ObjectRewardListItemPrefabSFS == null) {
			DebugTool.LogError("プレハブが設定されていません");
			return;
		}

		UnityEngine.GameObject parent = Util.Find (objectAchieveConditions, "PanelCaptrophy/UIList", true);

		if (_RewardListItems == null) {
			_RewardListItems = new List<WeldarenAchievementListItem> ();
		}

		// Names count up from CaptrophyListItemStartNumberMy, so three achievements get that
		// number, that number plus one and that number plus two.
		int i = CaptrophyListItemStartNumberMy;
		foreach (WeldarenAchievementInfo info in list) {
			UnityEngine.GameObject obj = null;
			if (info.IsSFS) {
				obj = Util.Instantiate<UnityEngine.GameObject>(_ObjectRewardListItemPrefabSFS);
			} else {
				obj = Util.Instantiate<UnityEngine.GameObject>(_ObjectRewardListItemPrefab);
			}
			obj.transform.parent = parent.transform;
			obj.transform.localPosition = UnityEngine.Vector3.zero;
			obj.transform.localScale = UnityEngine.Vector3.one;
			obj.name = string.Format(CaptrophyListItemName, i);
			i++;
			obj.SetActive(true);

			WeldarenAchievementListItem item = Util.AddComponentIfNotExist<WeldarenAchievementListItem> (obj);
			item.AchievementInfo = info;
			item.ContentId = contentId;
			_RewardListItems.Add (item);
		}
	}

	public void ShowAchievementDetail(WeldarenAchievementInfo info)
	{
		DebugTool.Log ("ShowAchievementDetail");
		// Fills the detail panel before activating it and then points the back button at its close
		// handler. A null info is logged and leaves the panel unchanged.
		if (info == null) {
			DebugTool.LogError ("fatal");
			return;
		}

		SetCaptrophyDetailView (info);

		objectCaptrophyDetail.SetActive (true);

		BackButtonController.SetTarget( gameObject, "OnButtonCaptrophyDetailClose" );
	}
	private void SetCaptrophyDetailView(WeldarenAchievementInfo achievement)
	{
		if (achievement == null) {
			DebugTool.LogError ("fatal");
			return;
		}

		UnityEngine.GameObject obj = Util.Find (objectCaptrophyDetail, "LabelAchieveConditions", true);
		Util.GetComponent<UILabel> (obj, true).text = achievement.AchievementText;

		// IsSFS entries have an empty RewardList, so the reward area is hidden and the condition
		// label moves to y 0. Other entries keep the label at y 70, above the reward area.
		if (achievement.IsSFS) {
			obj.transform.localPosition = new Vector3 (obj.transform.localPosition.x, 0.0f, obj.transform.localPosition.z);
			Util.Find (objectCaptrophyDetail, "Clear/Reward", true).SetActive (false);
		} else {
			obj.transform.localPosition = new Vector3 (obj.transform.localPosition.x, 70.0f, obj.transform.localPosition.z);
			Util.Find (objectCaptrophyDetail, "Clear/Reward", true).SetActive (true);

			// 報酬表示
			UnityEngine.GameObject objItem = Util.Find (objectCaptrophyDetail, "Clear/Reward/Label", true);
			UnityEngine.GameObject objGem = Util.Find (objectCaptrophyDetail, "Clear/Reward/RewardGem", true);
			// Only the first reward is shown. Type and Id go through int.Parse, which throws on
			// text that is not an integer. A Type other than CURRENCY, an unknown currency id or
			// an empty list shows the error label instead.
			if (achievement.RewardList.Count > 0) {
				WeldarenRewardInfo reward = achievement.RewardList [0];
				RewardType type = (RewardType)(int.Parse (reward.Type));
				int itemId = int.Parse (reward.Id);
				int amount = reward.Amount;
				if (type == RewardType.CURRENCY) {
					MasterDB.Currency currency = MasterDB.GetCurrencyById (itemId);
					if (currency == null) {
						SetCaptrophyDetailMissLabel (objItem, objGem);
						return;
					}
					// A currency_type of 1 shows the amount in the RewardGem object. Any other
					// type shows the currency name and amount in the plain label. In both cases
					// the other object is hidden.
					if (currency.currency_type == 1) {
						objItem.SetActive (false);
						objGem.SetActive (true);
						Util.FindAndGetComponent<UILabel> (objGem, "Label").text = string.Format (MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_DETAIL_LABEL_GEM"), amount);
					} else {
						objItem.SetActive (true);
						Util.GetComponent<UILabel> (objItem, true).text = string.Format (MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_DETAIL_LABEL_ITEM"), currency.currency_name, amount);
						objGem.SetActive (false);
					}
				} else {
					SetCaptrophyDetailMissLabel (objItem, objGem);
				}
			} else {
				SetCaptrophyDetailMissLabel (objItem, objGem);
			}
		}
	}
	/// <summary>
	/// Shows the error message in the plain label and hides the gem object. Every path that cannot
	/// show the first reward ends here.
	/// </summary>
	private void SetCaptrophyDetailMissLabel(UnityEngine.GameObject objAnyItem, UnityEngine.GameObject objGem)
	{
		objAnyItem.SetActive (true); 
		Util.GetComponent<UILabel> (objAnyItem, true).text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_DETAIL_LABEL_ERROR");
		objGem.SetActive (false);
	}

	public void ShowAchievementClear(WeldarenAchievementInfo info)
	{
		DebugTool.Log ("ShowAchievementClear");
		// Follows the same flow as ShowAchievementDetail for the clear panel, whose back target is
		// OnButtonCaptrophyClearClose.
		if (info == null) {
			DebugTool.LogError ("fatal");
			return;
		}

		SetCaptrophyClearView(info);

		objectCaptrophyClear.SetActive (true);

		BackButtonController.SetTarget( gameObject, "OnButtonCaptrophyClearClose" );
	}
	private void SetCaptrophyClearView(WeldarenAchievementInfo achievement)
	{
		if (achievement == null) {
			DebugTool.LogError ("fatal");
			return;
		}

		// Uses AchievementDetail where the detail panel uses AchievementText, and has no IsSFS
		// branch, so an IsSFS entry's empty RewardList lands on the error label.
		Util.FindAndGetComponent<UILabel> (objectCaptrophyClear, "LabelAchieveConditions").text = achievement.AchievementDetail;

		// 報酬表示
		UnityEngine.GameObject objItem = Util.Find(objectCaptrophyClear, "Clear/Reward/Label", true);
		UnityEngine.GameObject objGem = Util.Find(objectCaptrophyClear, "Clear/Reward/RewardGem", true);
		// Applies the same first-reward rules as SetCaptrophyDetailView, writing to the clear
		// panel's objects.
		if(achievement.RewardList.Count > 0){
			WeldarenRewardInfo reward = achievement.RewardList[0];
			RewardType type = (RewardType)(int.Parse(reward.Type));
			int itemId = int.Parse(reward.Id);
			int amount = reward.Amount;
			if(type == RewardType.CURRENCY){
				MasterDB.Currency currency = MasterDB.GetCurrencyById(itemId);
				if(currency == null){
					SetCaptrophyClearMissLabel(objItem, objGem);
					return;
				}
				if(currency.currency_type == 1){
					objItem.SetActive(false);
					objGem.SetActive(true);
					Util.FindAndGetComponent<UILabel>(objGem, "Label").text = string.Format(MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_DETAIL_LABEL_GEM"), amount);
				}
				else{
					objItem.SetActive(true);
					Util.GetComponent<UILabel>(objItem, true).text = string.Format(MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_DETAIL_LABEL_ITEM"), currency.currency_name, amount);
					objGem.SetActive(false);
				}
			}
			else{
				SetCaptrophyClearMissLabel(objItem, objGem);
			}
		}
		else{
			SetCaptrophyClearMissLabel(objItem, objGem);
		}
	}
	/// <summary>
	/// Clear-panel counterpart of SetCaptrophyDetailMissLabel.
	/// </summary>
	private void SetCaptrophyClearMissLabel(UnityEngine.GameObject objAnyItem, UnityEngine.GameObject objGem)
	{
		objAnyItem.SetActive(true);
		Util.GetComponent<UILabel> (objAnyItem, true).text = MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_REWARD_DETAIL_LABEL_ERROR");
		objGem.SetActive(false);
	}

    private void WeldarenGetAchievementRelation(bool result, JsonData data, string message, bool isMaintenance)
    {
        // Handles one page of the relation call for all contents. A _ApiResponseTotal of -1 means
        // no page has been seen yet, so the first page fixes the expected total. A later page that
        // reports a different total aborts with an error and ends the wait.
        if (result)
        {
            if ((int)data["code"] == 20000) {
                Weldaren.FrontApi.content.achievement.Relation.Response response = JsonUtil.ToObject<Weldaren.FrontApi.content.achievement.Relation.Response>(data);

                if (_ApiResponseTotal == -1)
                {
                    _ApiResponseTotal = response.total;
                }

                if (_ApiResponseTotal != response.total) {
                    ErrorDisplayMessage("データ取得中にWeldaren側データが更新されてしまった可能性があります。", false);
                    SetConnectWait(false);
                    return;
                }

                // Each entry is attached to its content by content_id, and then the page's count
                // is added to the running count.
                foreach (Weldaren.FrontApi.content.achievement.Relation.Response.achievement_list i in response.achievement)
                {
                    SetAchievement(i);
                }
                _ApiResponseCount += response.count;

                // Paging example: a total of 50 with pages of 20 gives running counts of 20, 40
                // and then 50. The next page is requested at echo.offset + echo.count, so 0+20 and
                // then 20+20, until the count reaches the total.
                if (_ApiResponseCount < _ApiResponseTotal)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "category", 0 },
                        { "alive", 1 },
					    { "orderby", 1 },
					    { "offset",  response.echo.offset + response.echo.count }, // ここからはじめる
					    { "count",  response.echo.count }
                    };
                    WeldarenFunc.GetAPIResult("/content/achievement/relation", param, WeldarenGetAchievementRelation);
                    return;
                }
                // The counters are reset before the list call because that call reuses the same
                // pair for its own total and count.
                _ApiResponseTotal = -1;
                _ApiResponseCount = 0;

                Dictionary<string, object> param2 = new Dictionary<string, object>()
					    {
						    { "content_id", "APP_SFBATTLE" },
						    { "category", 0 },
						    { "alive", 1 },
						    { "orderby", 1 },
						    { "offset",  0 }
					    };
					    WeldarenFunc.GetAPIResult("/content/achievement/list", param2, WeldarenGetAchievementList);
            }
            else {
                ErrorDisplayCode((int)data["code"], message);
                SetConnectWait(false);
            }
        }
        else 
        {
            ErrorDisplayMessage(message, isMaintenance);
            SetConnectWait(false);
        }
    }

    void WeldarenGetAchievementList(bool result, JsonData data, string message, bool isMaintenance){
        // Handles pages of the APP_SFBATTLE list call with the same total check and paging as the
        // relation handler. After the last page it marks the data as loaded, shows the content
        // list and ends the wait.
        if (result) {
            if ((int)data["code"] == 20000) {

                Weldaren.FrontApi.content.achievement.List.Response response = JsonUtil.ToObject<Weldaren.FrontApi.content.achievement.List.Response>(data);
                
                if (_ApiResponseTotal == -1)
                {
                    _ApiResponseTotal = response.total;
                }

                if (_ApiResponseTotal != response.total) {
                    ErrorDisplayMessage("データ取得中にWeldaren側データが更新されてしまった可能性があります。", false);
                    SetConnectWait(false);
                    return;
                }

                foreach (Weldaren.FrontApi.content.achievement.List.Response.achievement_list i in response.achievement)
                {
                    SetAchievement(i);
                }
                _ApiResponseCount += response.count;

                if (_ApiResponseCount < _ApiResponseTotal)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
						    { "content_id", "APP_SFBATTLE" },
                            { "category", 0 },
                            { "alive", 1 },
					        { "orderby", 1 },
					        { "offset",  response.echo.offset + response.echo.count }, // ここからはじめる
					        { "count",  response.echo.count }
                    };
                    WeldarenFunc.GetAPIResult("/content/achievement/list", param, WeldarenGetAchievementList);
                    return;
                }


                // Relation取得中に、動画画面に移動しアチーブメントボタンをいじると二重に通信がかかる
                // そのため二回目起動時は、いじっても通信はしない
                _InisializeAchievement = true;

                ShowCaptropyContentsList();
                SetConnectWait(false);
            }
            else {
                ErrorDisplayCode((int)data["code"], message);
                SetConnectWait(false);
            }
        }
        else {
            ErrorDisplayMessage(message, isMaintenance);
            SetConnectWait(false);
        }
    }

    private void WeldarenGetAchievement(bool result, JsonData data, string message, bool isMaintenance)
    {
        // Stores the achievement string that SetAchievement needs for GetPresent, resets the
        // paging counters and starts the relation chain without an offset or count. On any failure
        // the string is set to null, so later SetAchievement calls return early.
        if (result)
        {
            if ((int)data["code"] == 20000) {
                Weldaren.FrontApi.content.Achievement.Response response = JsonUtil.ToObject<Weldaren.FrontApi.content.Achievement.Response>(data);
                _AchievementString = response.achievement;

					Dictionary<string, object> param = new Dictionary<string, object>()
					{
						{ "category", 0 },
						{ "alive", 1 },
						{ "orderby", 1 }
					};
					_ApiResponseTotal = -1;
					_ApiResponseCount = 0;
					WeldarenFunc.GetAPIResult("/content/achievement/relation", param, WeldarenGetAchievementRelation);
            }
            else {
                _AchievementString = null;
                ErrorDisplayCode((int)data["code"], message);
                SetConnectWait(false);
            }
        }
        else
        {
            _AchievementString = null;
            ErrorDisplayMessage(message, isMaintenance);
            SetConnectWait(false);
        }
    }

    private void WeldarenGetDownloadUrlList(bool result, JsonData data, string message, bool isMaintenance)
    {
        // First step of the chain. It attaches each download URL to its content, then asks
        // /content/achievement for APP_SFBATTLE. URL entries whose content is not already in the
        // dictionary are dropped.
        if (result)
        {
            if ((int)data["code"] == 20000) {
                Weldaren.FrontApi.content.download.Urllist.Response response = JsonUtil.ToObject<Weldaren.FrontApi.content.download.Urllist.Response>(data);

                foreach (Weldaren.FrontApi.content.download.Urllist.Response.download_list i in response.url_list)
                {
                    SetUrl(i);
                }

				Dictionary<string, object> param = new Dictionary<string, object>()
				{
					{ "content_id", "APP_SFBATTLE" },
				};
				WeldarenFunc.GetAPIResult("/content/achievement", param, WeldarenGetAchievement);
            }
            else {
                ErrorDisplayCode((int)data["code"], message);
                SetConnectWait(false);
            }
        }
        else
        {
            ErrorDisplayMessage(message, isMaintenance);
            SetConnectWait(false);
        }
    }

    #endregion

    #region UIイベント
    //--------------------------------------------------------------------
    // ボタンイベント
    //--------------------------------------------------------------------

    public void OnButtonCaptrophyHelp()
	{
		DebugTool.Log ("OnButtonCaptrophyHelp");
		objectCaptrophyHelp.SetActive (true);

		BackButtonController.SetTarget( gameObject, "OnButtonCaptrophyHelpClose" );
	}

	public void OnButtonCaptrophy()
	{
		DebugTool.Log ("OnButtonCaptrophy");
		// Only a completed load of both paged calls sets _InisializeAchievement, so until then
		// each tap restarts the whole chain. After that, the stored dictionary is shown without
		// any network call.
		if (!_InisializeAchievement) {
            WeldarenFunc.GetAPIResult("/content/download/urllist", null, WeldarenGetDownloadUrlList);
            SetConnectWait (true);
		} 
		else {
			ShowCaptropyContentsList ();
		}
		// The back target is set at once, even while the chain is still loading.
		BackButtonController.SetTarget( gameObject, "OnButtonCaptrophyBack" );

	}

    public void OnButtonCaptrophyHelpClose()
	{
		// Each close handler hides its panel and removes the back-button target that its opener
		// set.
		DebugTool.Log("OnButtonCaptrophyHelpClose");
        objectCaptrophyHelp.SetActive(false);
		BackButtonController.Remove();
	}
	public void OnButtonCaptrophyCautionClose()
	{
		DebugTool.Log("OnButtonCaptrophyCautionClose");
		objectCaptrophyCaution.SetActive(false);
		BackButtonController.Remove();
	}
	public void OnButtonCaptrophyCautionLink()
	{
		DebugTool.Log("OnButtonCaptrophyCautionLink");
		Application.OpenURL(MasterDB.GetMessageWeldarenByCode("WELDAREN_TROPHY_CAUTION_LINK_URL"));
	}
    public void OnButtonCaptrophyCaution()
	{
		DebugTool.Log("OnButtonCaptrophyCaution");
		objectCaptrophyCaution.SetActive(true);
		BackButtonController.SetTarget(gameObject, "OnButtonCaptrophyCautionClose");
	}

    public void OnButtonCaptrophyBack() {
		DebugTool.Log("OnButtonCaptrophyBack");
        objectCaptrophy.SetActive(false);
        objectMenu99WeldarenHome.SetActive(true);
    }
    public void OnButtonCaptrophyItem(WeldarenContentInfo info)
	{
		// Called from a trophy list item's click handler with that item's ContentInfo.
		if (info == null) {
			DebugTool.Log ("何かおかしい");
			return;
		}
        
		ShowCaptrophyRewardList (info);
	}

	public void OnButtonCaptrophyRewardBack()
	{
		DebugTool.Log("OnButtonCaptrophyRewardBack");
		// Hides the achievement panel, shows the content list again and drops the back-button
		// target set by ShowCaptrophyRewardList.
		objectAchieveConditions.SetActive(false);
		ShowCaptropyContentsList();
		BackButtonController.Remove();
	}
	public void OnButtonCaptrophyDetailClose()
	{
		DebugTool.Log ("OnButtonCaptrophyDetailClose");
		objectCaptrophyDetail.SetActive(false);
		BackButtonController.Remove ();
	}
	public void OnButtonCaptrophyClearClose()
	{
		DebugTool.Log ("OnButtonCaptrophyClearClose");
		objectCaptrophyClear.SetActive(false);
		BackButtonController.Remove ();
	}

    #endregion

    #region プライベートメソッド 

    //--------------------------------------------------------------------
    // 通信が落ちない様にカプトロフィーのステップチェックする
    //--------------------------------------------------------------------

    private IEnumerator AchievementCheck()
    {
        // Sends the check with the id from GetMyUniqueId, then yields one frame per loop while
        // Base.WaitCheck reports the request as pending.
        Sollavo.Lib.Web.Api.Weldaren.Request.CaptrophyCheck(WeldarenFunc.GetMyUniqueId());
        while (Sollavo.Lib.Web.Api.Base.WaitCheck())
        {
            yield return 0;
        }

        WebUtil.SetWaitPanel(false);
        // A non-zero response code is only logged, and _IsAchievementCheck is cleared whatever the
        // result.
        int code = WebUtil.ResponseData(WebUtil.GetComData);
        if (code != 0)
        {
            DebugTool.LogError(string.Format("ゲームは止めないが、カプトロフィーチェックでエラー出てる: {0}", code));
        }
        _IsAchievementCheck = false;
    }
    #endregion
}
