/*
 * Shows a tower event's top screen from one panel cloned out of a template in the "UIRootTower"
 * object; the clone and its component live in static fields until the object is destroyed.
 * Instantiate makes the hidden clone, and Show checks the event before running CoShow. CoShow
 * starts the top-image and banner downloads, fills the term and strong-character labels, sets what
 * is visible for the play term, then activates the panel a frame later and registers it with
 * BackButtonController. Button presses wired in Awake arrive as messages at the public handlers,
 * which open the detail or reward panels or leave for quest selection, gacha or home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Sollavo.Lib.Web.Api.Info;
using SfsCharacterStrongCampaign;
using BraleTor;
using UnityEngine;

public class TowerTopPanel : MonoBehaviour {
	private static GameObject _GameObj;
	public static GameObject GameObj {
		get { return _GameObj; }
	}
	private static TowerTopPanel _Instance;
	public static TowerTopPanel Instance {
		get { return _Instance; }
	}

	/// <summary>
	/// Event from the latest Show call; the image loaders and the reward and ad handlers read it,
	/// so they need Show to have run first.
	/// </summary>
	private MasterDBGameEvent.Row _GameEvent;

	/// <summary>
	/// Returns early when a clone already exists, so repeated calls keep one panel; OnDestroy
	/// resets the fields so a later call can build a new one.
	/// </summary>
	public static void Instantiate( GameObject parent ) {
		if( _GameObj != null ) {
			return;
		}

		GameObject template = Util.Find( "UIRootTower", "Camera/Anchor(Menu)/PanelTowerTop", true );
		_GameObj = UnityEngine.Object.Instantiate( template ) as GameObject;
		// Reparenting keeps the world position, so the template's local position and scale are
		// copied afterwards to reproduce its layout under the new parent.
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = template.transform.localPosition;
		_GameObj.transform.localScale = template.transform.localScale;
		// Unity appends "(Clone)" to instantiated names; restoring the template name keeps
		// name-based lookups matching.
		_GameObj.name = template.name;
		_GameObj.SetActive( false );
		_Instance = _GameObj.GetComponent<TowerTopPanel>();
	}

	/// <summary>
	/// Object.Destroy takes effect at the end of the frame, so GameObj and Instance stay non-null
	/// until OnDestroy clears them.
	/// </summary>
	public static void Destroy() {
		if( _GameObj == null )
		{
			return;
		}

		Destroy( _GameObj );
	}

	/// <summary>
	/// The message names must match the public handler methods below, and each child path must
	/// exist or FindChild returns null and the call throws.
	/// </summary>
	void Awake() {
		main.SetButtonMessage( this.transform.FindChild( "Btn/02 EventDetailBtn" ).gameObject, "OnButtonEventDetail", this.gameObject );
		main.SetButtonMessage( this.transform.FindChild( "Btn/05 RewardBtn" ).gameObject, "OnButtonReward", this.gameObject );
		main.SetButtonMessage( this.transform.FindChild( "StartBtn" ).gameObject, "OnButtonQuest", this.gameObject );
		main.SetButtonMessage( this.transform.FindChild( "banner" ).gameObject, "OnAd", this.gameObject );
	}

	void OnDestroy() {
		_GameObj = null;
		_Instance = null;
	}

	void OnEnable() {}

	void OnDisable() {}

	/// <summary>
	/// The event is stored first; outside its show term, or for any type other than 3, only the
	/// not-open dialog appears and the panel is not shown.
	/// </summary>
	public IEnumerator Show( MasterDBGameEvent.Row gameEvent ) {
		_GameEvent = gameEvent;
		if( _GameEvent.IsShowTerm() == false || _GameEvent.game_event_type != 3 ) {
			main.SetTowerEventNotOpenDialog();
			yield break;
		}

		yield return main.mainObj.StartCoroutine( CoShow() );
	}

	/// <summary>
	/// The loaders are started without waiting, so the labels are set at once and the images appear
	/// whenever their downloads finish, possibly after the panel is visible.
	/// </summary>
	private IEnumerator CoShow() {
		main.mainObj.StartCoroutine( CoLoadMainImage() );

		// TOP情報
		main.SetLabelText( "LabelPeriod", string.Format( MasterMessage.GetMessage( MasterMessage.Situation.Tower, "TOP_EVENT_TERM" ),
		                                                 _GameEvent.game_event_play_begin.Month, _GameEvent.game_event_play_begin.Day, _GameEvent.game_event_play_begin.ToString( "ddd", new System.Globalization.CultureInfo( "ja-JP" ) ), _GameEvent.game_event_play_begin.Hour, _GameEvent.game_event_play_begin.Minute,
		                                                 _GameEvent.game_event_play_end.Month, _GameEvent.game_event_play_end.Day, _GameEvent.game_event_play_end.ToString( "ddd", new System.Globalization.CultureInfo( "ja-JP" ) ), _GameEvent.game_event_play_end.Hour, _GameEvent.game_event_play_end.Minute ),
		                   this.transform.FindChild( "EventInfo" ).gameObject );

		// 強キャラ情報
		main.mainObj.StartCoroutine( CoLoadAd() );

		main.SetLabelText( "Hint/LabelPara", MasterMessage.GetMessage (MasterMessage.Situation.Tower, "TOP_STRONG_TYPE"), this.gameObject);//属性表記-キャラ
		main.SetLabelText( "Hint/Labelx", MasterMessage.GetMessage (MasterMessage.Situation.Tower, "TOP_STRONG_METHOD"), this.gameObject);//倍率方法表記-条件・倍
		main.SetLabelText( "Hint/LabelBai", MasterMessage.GetMessage (MasterMessage.Situation.Tower, "TOP_STRONG_UNIT"), this.gameObject);//一段目、二段目 は

		CharacterStrongCampaignManager manager = CharacterStrongCampaignManager.GetInstance();
		List<CharacterStrongCampaignInfo> strongCamps = manager.GetOpenAllCampaigns( 4 );
		if(0 < strongCamps.Count) {
			// Only the first campaign's rate is shown, divided by 1000, e.g. 1500 becomes "1.5".
			main.SetLabelText( "Hint/LabelNum", (strongCamps[0].rate / 1000f).ToString(), this.gameObject );

			main.SetLabelText( "Hint/Item:01/LabelName", MasterDB.GetCharacterName( strongCamps[0].charaId ), this.gameObject );
			UISprite charaImg = transform.FindChild( "Hint/Item:01/CharaImg/Sprite (RYU_list)" ).GetComponent<UISprite>();
			// The sprite name is the CharacterType enum name of the character id plus "_list"; the
			// scale then takes the sprite's inner width and height, e.g. 64 by 48 gives (64, 48,
			// 1).
			charaImg.spriteName = ((CharacterType)strongCamps[0].charaId).ToString() + "_list";
			charaImg.gameObject.transform.localScale = new Vector3( charaImg.sprite.inner.width, charaImg.sprite.inner.height, 1f );
			
			
			// The second and third slots are filled only when the list has two or three entries;
			// otherwise that whole item is hidden.
			if(1 < strongCamps.Count) {
				main.SetLabelText( "Hint/Item:02/LabelName", MasterDB.GetCharacterName( strongCamps[1].charaId ), this.gameObject );
				charaImg = transform.FindChild( "Hint/Item:02/CharaImg/Sprite (RYU_list)" ).GetComponent<UISprite>();
				charaImg.spriteName = ((CharacterType)strongCamps[1].charaId).ToString() + "_list";
				charaImg.gameObject.transform.localScale = new Vector3( charaImg.sprite.inner.width, charaImg.sprite.inner.height, 1f );
				charaImg.gameObject.SetActive(true);
			} else {
				transform.FindChild ("Hint/Item:02").gameObject.SetActive(false);
			}
			
			if(2 < strongCamps.Count) {
				main.SetLabelText( "Hint/Item:03/LabelName", MasterDB.GetCharacterName( strongCamps[2].charaId ), this.gameObject );
				charaImg = transform.FindChild( "Hint/Item:03/CharaImg/Sprite (RYU_list)" ).GetComponent<UISprite>();
				charaImg.spriteName = ((CharacterType)strongCamps[2].charaId).ToString() + "_list";
				charaImg.gameObject.transform.localScale = new Vector3( charaImg.sprite.inner.width, charaImg.sprite.inner.height, 1f );
				charaImg.gameObject.SetActive(true);
			} else {
				transform.FindChild ("Hint/Item:03").gameObject.SetActive(false);
			}
		} else {
			transform.FindChild( "Hint" ).gameObject.SetActive( false );
		}

		// Overrides the earlier hide: the hint shows only during the play term and with at least
		// one campaign.
		transform.FindChild( "Hint" ).gameObject.SetActive( _GameEvent.IsPlayTerm() && 0 < strongCamps.Count );
		// Outside the play term the banner and start button are hidden, so OnAd and OnButtonQuest
		// get no presses from them.
		transform.FindChild( "banner" ).gameObject.SetActive( _GameEvent.IsPlayTerm() );
		transform.FindChild( "StartBtn" ).gameObject.SetActive( _GameEvent.IsPlayTerm() );

		yield return 0;
		this.gameObject.SetActive( true );

		BackButtonController.SetTarget( this.gameObject, "BackHome" );
	}

	/// <summary>
	/// Polls the request each frame; on success the downloaded texture is copied with Instantiate,
	/// the original destroyed and the copy set on "EventTopImg", while on error the texture is left
	/// as it was. The request is disposed in both cases.
	/// </summary>
	private IEnumerator CoLoadMainImage() {
		Texture2D texture = null;
		WWW www = NGUITools.OpenURL( WebFunc.GetImageUrl( "/TopImage/" + _GameEvent.game_event_main_img + ".png" ) );
		while( !www.isDone ) {
			yield return 0;
		}

		if( www.error == null ) {
			Texture2D loaded = www.texture;
			texture = Instantiate( loaded ) as Texture2D;
			UnityEngine.Object.Destroy( loaded );
			transform.FindChild( "EventTopImg" ).GetComponent<UITexture>().mainTexture = texture;
		}
		www.Dispose();
	}

	/// <summary>
	/// Same steps as CoLoadMainImage, for the "/Banner/" image shown on "banner".
	/// </summary>
	private IEnumerator CoLoadAd() {
		Texture2D texture = null;
		WWW www = NGUITools.OpenURL( WebFunc.GetImageUrl( "/Banner/" + _GameEvent.game_event_ad_img + ".png" ) );
		while( !www.isDone ) {
			yield return 0;
		}

		if( www.error == null ) {
			Texture2D loaded = www.texture;
			texture = Instantiate( loaded ) as Texture2D;
			UnityEngine.Object.Destroy( loaded );
			transform.FindChild( "banner" ).GetComponent<UITexture>().mainTexture = texture;
		}
		www.Dispose();
	}

	public void OnButtonEventDetail() {
		TowerDetailPanel.Instance.Show();
	}

	public void OnButtonReward() {
		TowerRewardPanel.Instance.Show( _GameEvent );
	}

	/// <summary>
	/// Resets the back button state before handing over to tower selection on Quest2.
	/// </summary>
	public void OnButtonQuest() {
		BackButtonController.Reset();
		main.mainObj.GetComponent<Quest2>().OnShowTowerSelect(); 
	}

	public void OnAd() {
		// Only the link value "GACHA" has an action; any other value makes a banner press do
		// nothing.
		switch( _GameEvent.game_event_ad_link ) {
		case "GACHA":
			main.GoToGacha();
			break;
		}
	}

	public void BackHome() {
		BackButtonController.Remove();
		main.GoToHome();
	}

	/// <summary>
	/// Only deactivates; the clone and static references stay for the next Show.
	/// </summary>
	public void Hide() {
		this.gameObject.SetActive( false );
	}
}
