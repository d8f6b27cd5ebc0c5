/*
 * Drives the marathon event's top screen as a single scene-wide panel built by the static
 * Instantiate. Show resolves the event's marathon row. If the event is outside its show term or
 * has no marathon, Show opens the not-open dialog; otherwise it fetches the user's marathon data
 * and passes CoShow to MarathonHelper to run afterwards. CoShow reads that cached response to load
 * next-episode data, start the image downloads and fill the period, coin and campaign-hint labels.
 * It also switches the play-term-only widgets before activating the panel. Button handlers open
 * the detail, episode and shop panels, or leave for quests, home or gacha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BraleTor;

public class MarathonTopPanel : MonoBehaviour {
	private static GameObject _GameObj = null;
	private static MarathonTopPanel _Instance = null;
	
	public static GameObject GameObj {
		get {
			return _GameObj;
		}
	}
	
	public static MarathonTopPanel Instance {
		get {
			return _Instance;
		}
	}
	
	/// <summary>
	/// Repeat calls return early while _GameObj is set, and OnDestroy clears both statics so the
	/// panel can be built again.
	/// </summary>
	public static void Instantiate(GameObject parent)
	{
		if (_GameObj != null) {
			return;
		}
		
		var src = Util.Find("UIRootMarathon","Camera/Anchor(Menu)/PanelMarathonTop");
		_GameObj = Object.Instantiate(src) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = src.transform.localPosition;
		_GameObj.transform.localScale = src.transform.localScale;
		_GameObj.name = "PanelMarathonTop";
		_GameObj.SetActive(false);
		_Instance = _GameObj.GetComponent<MarathonTopPanel>();

		
	}
	
	public static void Destroy() {
		if (_GameObj == null) {
			return;
		}
		Destroy(_GameObj);
	}
	
	void Awake() {

		main.SetButtonMessage(transform.FindChild("Btn/02 EventDetailBtn").gameObject, "OnButtonEventDetail", this.gameObject);
		main.SetButtonMessage(transform.FindChild("Btn/05 RewardBtn").gameObject, "OnButtonShop", this.gameObject);
		main.SetButtonMessage(transform.FindChild("Btn/06 EpisodeBtn").gameObject, "OnButtonEpisodeList", this.gameObject);

		// バトルボタン
		main.SetButtonMessage(transform.FindChild("StartBtn").gameObject, "OnButtonQuest", this.gameObject);
		
		// バナー
		main.SetButtonMessage(transform.FindChild("banner").gameObject, "OnAd", this.gameObject);
		
		// 今持ってるコインの数かな
		main.SetLabelText("MedalInfo/LabelHas", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_COIN_HAS"), gameObject);
		main.SetLabelText("MedalInfo/LabelTotalPre", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_COIN_TOTAL_PRE"), gameObject);
		main.SetLabelText("MedalInfo/LabelTotalPost", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_COIN_TOTAL_POST"), gameObject);
	}
	
	void OnDestroy() {
		_GameObj = null;
		_Instance = null;
	}
	
	void OnEnable() {
		
	}
	
	void OnDisable() {		
	}
	
	/// <summary>
	/// Both rows are set by Show and read by CoShow, the image loaders and the button handlers.
	/// </summary>
	private MasterDBGameEvent.Row _GameEvent = null;
	private MasterDBMarathon.Row _Marathon = null;
	
	public IEnumerator Show(MasterDBGameEvent.Row gameEvent)
	{
		_GameEvent = gameEvent;

		_Marathon = MasterDBMarathon.GetByGameEvent(_GameEvent);
        // The event must be in its show term and must have a marathon row; if either check fails,
        // Show stops before any request is made.
        if (!_GameEvent.IsShowTerm() || _Marathon == null) {
            main.SetMarathonEventNotOpenDialog();
            yield break;
		}
		
		// Marathonマスタのmarathon_idで取得します
		yield return main.mainObj.StartCoroutine(MarathonHelper.CoGetUserMarathon(_Marathon, CoShow()));
        
	}

	/// <summary>
	/// Runs after the user marathon data has been fetched, since every count it shows comes from
	/// Marathon.Response.userMarathon.
	/// </summary>
	public IEnumerator CoShow()
	{
		// 次のエピソードがあったらエピソード関連データを取得します
		if (Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.ExistsNextEpisode()) {
			// Episode loading is waited on before the panel continues. The two image loads that
			// follow are started without waiting and finish on their own.
			yield return main.mainObj.StartCoroutine(MarathonHelper.CoLoadEpisode(_Marathon, Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.NextEpisodeOrder, Sollavo.Lib.Web.Api.Marathon.Response.userMarathon));
		}
		
		// メイン画像をロード
		main.mainObj.StartCoroutine(CoLoadMainImage());
		
		
		// 期間ラベル
		if (_GameEvent.IsPlayTerm()) {
	        // During the play term, the label template gets ten values: month, day, Japanese
	        // weekday abbreviation, hour and minute, first for the play start and then for the
	        // play end. Outside the play term, only the show end's five values are used.
	        main.SetLabelText("LabelPeriod"
				,string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_EVENT_TERM_PLAY")
	            ,_GameEvent.game_event_play_begin.Month
	            ,_GameEvent.game_event_play_begin.Day
				,_GameEvent.game_event_play_begin.ToString("ddd",new CultureInfo("ja-JP"))
	           	,_GameEvent.game_event_play_begin.Hour
	            ,_GameEvent.game_event_play_begin.Minute
				,_GameEvent.game_event_play_end.Month
				,_GameEvent.game_event_play_end.Day
				,_GameEvent.game_event_play_end.ToString("ddd",new CultureInfo("ja-JP"))
				,_GameEvent.game_event_play_end.Hour
				,_GameEvent.game_event_play_end.Minute)
				,transform.FindChild ("EventInfo").gameObject);
		} else {
	        main.SetLabelText("LabelPeriod"
				,string.Format(MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_EVENT_TERM_SHOP")
				,_GameEvent.game_event_show_end.Month
				,_GameEvent.game_event_show_end.Day
				,_GameEvent.game_event_show_end.ToString("ddd",new CultureInfo("ja-JP"))
				,_GameEvent.game_event_show_end.Hour
				,_GameEvent.game_event_show_end.Minute)
				,transform.FindChild ("EventInfo").gameObject);
		}

		// バナー
		main.mainObj.StartCoroutine(CoLoadAd());
		
		// 交換するコインを表示
	    GameObject objCoin = transform.FindChild("MedalInfo/BattleCoinSR").gameObject;
	    Vector3 scale = objCoin.transform.localScale;
	    // The saved scale is restored after the sprite change, so the coin icon keeps its layout
	    // size.
	    objCoin.GetComponent<UISprite>().spriteName = MasterDB.GetCurrencyImageById(_Marathon.currency_id).image;
	    objCoin.transform.localScale = scale;
		
		// 所持数　現在	
		main.SetLabelText("MedalInfo/LabelMedalNum_1", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum.ToString(), gameObject);
		// 所持数　合計	
		main.SetLabelText("MedalInfo/LabelMedalNum_2", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.GetCurrencyNum.ToString(), gameObject);		

		// 特訓アビリティ強化ヒントラベル
		main.SetLabelText("Hint/LabelPara", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_STRONG_TYPE"), gameObject);
		main.SetLabelText("Hint/Labelx", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_STRONG_METHOD"), gameObject);
		// 単位ラベル
		main.SetLabelText("Hint/LabelBai", MasterMessage.GetMessage(MasterMessage.Situation.Marathon, "TOP_STRONG_UNIT"), gameObject);
		
		SfsCharacterStrongCampaign.CharacterStrongCampaignManager manager = SfsCharacterStrongCampaign.CharacterStrongCampaignManager.GetInstance();
		List<Sollavo.Lib.Web.Api.Info.CharacterStrongCampaignInfo> strongCamps = manager.GetOpenAllCampaigns(3);
		// Up to three open campaigns fill Item:01 to Item:03; with none, the whole hint block is
		// hidden.
		if( 0 < strongCamps.Count ){
			// The rate is divided by 1000 for display, so a rate of 1500 shows as 1.5.
			main.SetLabelText("Hint/LabelNum", (strongCamps[0].rate / 1000f).ToString(), gameObject);
			main.SetLabelText("Hint/Item:01/LabelName", MasterDB.GetCharacterName(strongCamps[ 0 ].charaId), gameObject);
			UISprite sprObj = transform.FindChild("Hint/Item:01/CharaImg/Sprite (RYU_list)").GetComponent<UISprite>();
			// The sprite name is the CharacterType enum name of charaId plus _list, and the scale
			// is set to the sprite's inner width and height.
			sprObj.spriteName = ((CharacterType)strongCamps[ 0 ].charaId).ToString() + "_list";
			sprObj.gameObject.transform.localScale = new Vector3( sprObj.sprite.inner.width, sprObj.sprite.inner.height, 1.0f);
			
			if( 1 < strongCamps.Count ){
				main.SetLabelText("Hint/Item:02/LabelName", MasterDB.GetCharacterName(strongCamps[ 1 ].charaId), gameObject);
				sprObj = transform.FindChild("Hint/Item:02/CharaImg/Sprite (RYU_list)").GetComponent<UISprite>();
				sprObj.spriteName = ((CharacterType)strongCamps[ 1 ].charaId).ToString() + "_list";
				sprObj.gameObject.transform.localScale = new Vector3( sprObj.sprite.inner.width, sprObj.sprite.inner.height, 1.0f);
				sprObj.gameObject.SetActive(true);
			}else{
				// With fewer than two campaigns the second slot is hidden, and the third slot
				// below follows the same rule.
				transform.FindChild("Hint/Item:02").gameObject.SetActive(false);
			}
			
			if( 2 < strongCamps.Count ){
				main.SetLabelText("Hint/Item:03/LabelName", MasterDB.GetCharacterName(strongCamps[ 2 ].charaId), gameObject);
				sprObj = transform.FindChild("Hint/Item:03/CharaImg/Sprite (RYU_list)").GetComponent<UISprite>();
				sprObj.spriteName = ((CharacterType)strongCamps[ 2 ].charaId).ToString() + "_list";
				sprObj.gameObject.transform.localScale = new Vector3( sprObj.sprite.inner.width, sprObj.sprite.inner.height, 1.0f);
				sprObj.gameObject.SetActive(true);
			}else{
				transform.FindChild("Hint/Item:03").gameObject.SetActive(false);
			}
		}else{
			// 何もなかったら、ヒント自体を非表示に
			transform.FindChild("Hint").gameObject.SetActive(false);
		}
		
		// エピソードがあるかチェック
		var episodeRow = MasterDBMarathonEpisode.GetByMarathonAndEpisodeOrder(_Marathon, 1);
		// Visibility depends only on whether an episode with order 1 exists for this marathon.
		transform.FindChild("Btn/06 EpisodeBtn").gameObject.SetActive(episodeRow != null);//これで、エピソードがない場合ボタンを表示しない
		
		// プレイ期間ならボタンとかを表示する
		transform.FindChild("Hint").gameObject.SetActive(_GameEvent.IsPlayTerm() && 0 < strongCamps.Count);
		transform.FindChild("banner").gameObject.SetActive(_GameEvent.IsPlayTerm());
		transform.FindChild("StartBtn").gameObject.SetActive(_GameEvent.IsPlayTerm());
		
		gameObject.SetActive (true);
		
		// The device back action on this screen now calls BackHome.
		BackButtonController.SetTarget(gameObject, "BackHome");
	}
	
	private IEnumerator CoLoadMainImage()
	{
		Texture2D texture = null;
		
		// Downloads the event's main image. On error the texture is left unchanged, and the WWW
		// object is disposed in both cases.
		var www = NGUITools.OpenURL(WebFunc.GetImageUrl("/TopImage/"+_GameEvent.game_event_main_img+".png"));
		while (!www.isDone) yield return 0;
		if (www.error == null)
		{
			// テクスチャの複製
			Texture2D loaded = www.texture;
			// The panel is given a copy, and the downloaded texture is destroyed before the WWW is
			// disposed.
			texture = Instantiate(loaded) as Texture2D;
			Destroy(loaded);
			transform.FindChild("EventTopImg").GetComponent<UITexture>().mainTexture = texture;
		}
		www.Dispose();
	}
	
	private IEnumerator CoLoadAd()
	{
		Texture2D texture = null;
		
		// Uses the same download, copy and dispose steps as CoLoadMainImage, applied to the
		// banner.
		var www = NGUITools.OpenURL(WebFunc.GetImageUrl("/Banner/"+_GameEvent.game_event_ad_img+".png"));
		while (!www.isDone) yield return 0;
		if (www.error == null)
		{
			// テクスチャの複製
			Texture2D loaded = www.texture;
			texture = Instantiate(loaded) as Texture2D;
			Destroy(loaded);
			transform.FindChild("banner").GetComponent<UITexture>().mainTexture = texture;
		}
		www.Dispose();
	}
	
	public void OnButtonEventDetail()
	{
		MarathonDetailPanel.Instance.Show();
	}
	
	public void OnButtonEpisodeList() {
		MarathonEpisodePanel.Instance.Show(MasterDBMarathon.GetByGameEvent(_GameEvent));
	}
	
	public void OnButtonShop() {
		MarathonShopPanel.Instance.Show(MasterDBMarathon.GetByGameEvent(_GameEvent));
	}
	
	public void OnButtonQuest() {
		// The back-button targets are reset before leaving for the marathon quest select.
		BackButtonController.Reset();
		((MonoBehaviour)main.mainObj).GetComponent<Quest2>().OnShowMarathonSelect();
	}
	
	public void OnAd()
	{
		// Only the GACHA link value does anything; any other value leaves the tap without effect.
		switch (_GameEvent.game_event_ad_link) {
		case "GACHA":
			// ガチャへ
			main.GoToGacha();
			break;
		}
	}
	
	/// <summary>
	/// Rereads both coin counts from the cached user marathon response and reactivates the panel
	/// without rerunning CoShow.
	/// </summary>
	public void ShowFromShop() {
		// 所持数　現在	
		main.SetLabelText("MedalInfo/LabelMedalNum_1", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.HasCurrencyNum.ToString(), gameObject);
		// 所持数　合計	
		main.SetLabelText("MedalInfo/LabelMedalNum_2", Sollavo.Lib.Web.Api.Marathon.Response.userMarathon.GetCurrencyNum.ToString(), gameObject);

		gameObject.SetActive (true);
	}
	
	public void BackHome() {
		BackButtonController.Remove();
		
		
		main.GoToHome();
	}
	
	public void Hide() {
		gameObject.SetActive (false);
	}
}
