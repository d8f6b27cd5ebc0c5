/*
 * Builds and shows the marathon episode list. Instantiate creates one inactive clone of the panel
 * prefab, reached through the static GameObj and Instance, which OnDestroy clears again. Show
 * stores the marathon row, and Refresh removes the old rows. A coroutine then fills the coin box,
 * clones the hidden ItemBase template once per episode, and one frame later activates the panel
 * and repositions the table. Unlocked rows get a load button whose click reads the episode order
 * back out of the row's name and passes it to MarathonHelper.CoLoadEpisode; locked rows show their
 * currency cost instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarathonEpisodePanel : MonoBehaviour {
	static GameObject _GameObj;
	static MarathonEpisodePanel _Instance;
	
	MasterDBMarathon.Row _Marathon = null;

	public static GameObject GameObj {
		get {
			return _GameObj;
		}
	}

	public static MarathonEpisodePanel Instance {
		get {
			return _Instance;
		}
	}

	/// <summary>
	/// Does nothing while a clone exists. The clone is parented under parent with the prefab's
	/// local position and scale, and stays inactive until CoShow activates it.
	/// </summary>
	public static void Instantiate(GameObject parent) {
		if (_GameObj != null) {
			return;
		}

		GameObject prefab = Util.Find("UIRootMarathon", "Camera/Anchor(Menu)/PanelMarathonEpisode", true);
		_GameObj = GameObject.Instantiate(prefab) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = prefab.transform.localPosition;
		_GameObj.transform.localScale = prefab.transform.localScale;
		_GameObj.name = "PanelMarathonEpisode";
		_GameObj.SetActive(false);
		_Instance = _GameObj.GetComponent<MarathonEpisodePanel>();
	}

	/// <summary>
	/// Unity destroys the object at the end of the frame; the static references are cleared in
	/// OnDestroy, not here.
	/// </summary>
	public static void Destroy() {
		if (_GameObj == null) {
			return;
		}

		GameObject.Destroy(_GameObj);
	}

	void Awake() {
		// The template row stays hidden; only its clones are shown, and Refresh skips it by name.
		transform.FindChild("ListRoot/Panel/UITable/ItemBase").gameObject.SetActive(false);

		main.SetButtonMessage(transform.FindChild("ButtonPanel/Button_Back/Background").gameObject, "OnButtonClose", gameObject);
		
		string titleText = MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "EPISODE_TITLE");
		main.SetLabelText("BG/messageTitle", titleText, gameObject);
		
		string coinText = MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "EPISODE_COIN_HAS");
		main.SetLabelText("CoinNumBox/Label", coinText, gameObject);
	}

	void OnDestroy() {
		_GameObj = null;
		_Instance = null;
	}
	
	void OnEnable() {
	}

	void OnDisable() {
	}

	public void Show(MasterDBMarathon.Row marathon) {
		_Marathon = marathon;
		Refresh();
	}
	
	void Refresh() {
		GameObject[] gos = Util.GetAllChild(transform.FindChild("ListRoot/Panel/UITable").gameObject);
		foreach(GameObject go in gos) {
			// Every row clone is removed, but the template named ItemBase must stay because
			// SetEpisodeItem copies it for each episode.
			if(go.name.Equals("ItemBase")) continue;
			GameObject.Destroy(go);
		}
		// The coroutine runs on the top panel because this panel may still be inactive, and Unity
		// cannot start a coroutine on an inactive object.
		MarathonTopPanel.Instance.StartCoroutine(CoShow());
	}
	
	IEnumerator CoShow() {
		GameObject objCoin = transform.FindChild("CoinNumBox/Coin").gameObject;
		Vector3 tmpScale = objCoin.transform.localScale;
		objCoin.GetComponent<UISprite>().spriteName = MasterDB.GetCurrencyImageById(_Marathon.currency_id).image;
		objCoin.transform.localScale = tmpScale;
		main.SetLabelText("CoinNumBox/CoinNum", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.GetCurrencyNum.ToString(), gameObject);
		
		List<MasterDBMarathonEpisode.Row> episodes = MasterDBMarathonEpisode.GetByMarathon(_Marathon);
		int count = 0;
		foreach(MasterDBMarathonEpisode.Row episode in episodes) {
			SetEpisodeItem(episode, ++count);
		}
		
		// Destroy takes effect only at the end of the frame, so waiting one frame lets the old
		// rows go away before the table is repositioned.
		yield return 0;
		
		gameObject.SetActive(true);
		transform.FindChild("ListRoot/Panel/UITable").GetComponent<UITable>().Reposition();
		
		BackButtonController.SetTarget(gameObject, "OnButtonClose");
	}
	
	void SetEpisodeItem(MasterDBMarathonEpisode.Row episode, int count) {
		GameObject obj = transform.FindChild("ListRoot/Panel/UITable/ItemBase").gameObject;
		GameObject item = GameObject.Instantiate(obj) as GameObject;
		item.transform.parent = obj.transform.parent;
		item.transform.localPosition = obj.transform.localPosition;
		item.transform.localRotation = obj.transform.localRotation;
		item.transform.localScale = obj.transform.localScale;
		//名称変更したらソートされる
		item.name = string.Format("Item:{0:D4}:{1:D4}", episode.episode_order, count); 
		// An episode is playable when its order is at or below the user's EpisodeOrder. For
		// example, with EpisodeOrder 2, orders 1 and 2 get a load button, while order 3 shows the
		// unlock text and its price.
		if(episode.episode_order <= Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.EpisodeOrder) {
			main.SetLabelText("ItemTitleLabel", episode.episode_name, item);
			GameObject button = item.transform.FindChild("Button").gameObject;
			GameObject currency = item.transform.FindChild("Currency").gameObject;
			button.SetActive(true);
			currency.SetActive(false);
			main.SetButtonMessage(button, "OnButtonLoad", gameObject);
		} else {
			main.SetLabelText("ItemTitleLabel", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "EPISODE_UNLOCK"), item);
			GameObject button = item.transform.FindChild("Button").gameObject;
			GameObject currency = item.transform.FindChild("Currency").gameObject;
			button.SetActive(false);
			currency.SetActive(true);
			
			MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById(_Marathon.currency_id);
			currency.transform.FindChild("IconCurrency").GetComponent<UISprite>().spriteName = currencyImage.image;
			// Sizes the cost icon from the currency image row's challenge reward width and height.
			currency.transform.FindChild("IconCurrency").localScale = new Vector3(currencyImage.challenge_reward_width * 1.0f, currencyImage.challenge_reward_height * 1.0f, 1.0f);
			main.SetLabelText("Label", "x " + episode.currency_num, currency);
		}
		item.SetActive(true);
	}

	public void OnButtonLoad(GameObject button) {
		// Relies on the row naming in SetEpisodeItem. A row named Item:0003:0001 splits into Item,
		// 0003 and 0001, so values[1] gives episode order 3, and the list position is not used.
		string[] values = button.transform.parent.name.Split(new char[] { ':' });
		int episodeOrder = int.Parse(values[1]);
		MarathonTopPanel.Instance.StartCoroutine(MarathonHelper.CoLoadEpisode(_Marathon, episodeOrder, Sollavo.Lib.Web.Api.Marathon.Response.userMarathon));
	}
	
	public void OnButtonClose() {
		BackButtonController.Remove();
		Hide();
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
