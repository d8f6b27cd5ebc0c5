/*
 * Fills the event top panel from an event API response and two downloaded textures, then wires the
 * panel's buttons to message handlers on this same object. TopPageLoader adds this component and
 * calls Init once its panels are ready. Init keeps the loader, the two sub-panels and the
 * response, then runs the setters in a fixed sequence. Each setter finds its child by name, logs
 * and gives up if it is absent, and adds any missing NGUI component. Leaving through the arcade
 * button or a hooked main menu button first runs HookProc, which destroys the loader's panels and
 * gives the main menu buttons back to the main object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BraleTor.Event 
{
	public class TopPage : MonoBehaviour 
	{
		// =================================================
		// クラス変数

		// ローダー
		private TopPageLoader _Loader = null;

		// 通信結果
		Sollavo.Lib.Web.Api.Quest.Special.Event.ResponseJson _ApiResponse = null;

		// 報酬一覧画面
		private RewardPanel _RewardPanel = null;

		// 概要・詳細画面
		private DetailPanel _DetailPanel = null;

		// =================================================
		// メソッド

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(
			TopPageLoader loader,
			DetailPanel detailPanel,
			RewardPanel rewardPanel,
			Sollavo.Lib.Web.Api.Quest.Special.Event.ResponseJson response, 
			Texture2D imgTex,
			Texture2D bannerTex
		) {
			// Both the loader and the response are required, because HookProc calls the loader's
			// Destroy and the setters read the response. If either is null, nothing is stored or
			// set, so the panel keeps its scene contents and the buttons stay unwired. The two
			// sub-panels may be null, since their open handlers check for that.
			if( loader == null ) {
				DebugTool.Log( "ローダーがいません" );
				return;
			}
			if( response == null ) {
				DebugTool.Log( "イベント情報が取得できていません" );
				return;
			}
			_Loader = loader;
			_DetailPanel = detailPanel;
			_RewardPanel = rewardPanel;
			_ApiResponse = response;

			// いろいろセットする
			SetConstLabels();
			// The reward list is read from the stored field, while the remaining setters take
			// their values from the argument; both refer to the same response object.
			SetRewardCard( _ApiResponse.rewards );
			SetTopImage( imgTex );
			SetBannerImage( bannerTex );
			SetDetailDialog( response.text );
			SetLaboCoin( response.currencyId, response.currencyNum );
			SetTermDate( response.begin, response.end );
			// The buttons are wired last, after all the content has been set.
			SetButtonLink();

		}


		/// <summary>
		/// 定数文言などをセットする
		/// </summary>
		protected void SetConstLabels() {
			// ラボへボタンの文言
			UILabel laboLinkLabel = Util.FindAndGetComponent<UILabel>( gameObject, "LABOLink/Label" );
			// Without a LABOLink/Label child, the button keeps the text it has in the scene.
			if( laboLinkLabel != null ) {
				laboLinkLabel.text = MasterDB.GetMessageQuestByCode( "EVENT_TOP_LINK_LABEL" );
			}
		}

		/// <summary>
		/// 報酬一覧詳細ボタンにセットするカードを設定する
		/// </summary>
		protected void SetRewardCard( List<Sollavo.Lib.Web.Api.Quest.Special.Event.BattleLoadEventCompReward> rewards ) {

			MasterDBCardInfo.Row bestCardInfo = null;
			MasterDB.RewardCard bestCard = null;

			// Picks the highest-rarity card among rewards of type 1, skipping any reward whose
			// reward card row or card info row is missing. The comparison is strict, so ties keep
			// the earlier reward: rarities 3, 5, 5 select the second reward.
			foreach( var r in rewards ) {
				if( r.rewardType == 1 ) {
					MasterDB.RewardCard rCard = MasterDB.GetRewardCardById( r.rewardId );
					if( rCard != null ) {
						System.Int64 cardId = rCard.card_id;
						MasterDBCardInfo.Row cardInfo = MasterDBCardInfo.ByCardID( cardId );
						if( cardInfo != null ) {
							if( bestCardInfo == null || bestCardInfo.rarity_id < cardInfo.rarity_id ) {
								bestCardInfo = cardInfo;
								bestCard = rCard;
							}
						}
					}
				}
			}
			// Reached for an empty list, or for one with no usable card rewards; the CardFace
			// object is then left as it is.
			if( bestCard == null ) {
				DebugTool.Log( "報酬カードの情報が見つかりません" );
				return;
			}

			// The card's level and rank come from the reward card row; the card info row was used
			// only to compare rarity.
			CardInfo info = MasterDBUtil.MakeCardInfo( bestCard.card_id, bestCard.card_level, bestCard.rank );
			GameObject targetObj = Util.Find( gameObject, "CardFace", true );
			if( targetObj == null ) {
				DebugTool.Log( "報酬一覧へボタンに表示するCardFaceが見つかりません" );
				return;
			}
			main.SetCardFaceDirect( targetObj, info, true );
		}

		/// <summary>
		/// バナーをセットする
		/// </summary>
		protected void SetBannerImage( Texture2D tex ) {
			
			// tex is null when the loader's banner download failed, and in that case the widget is
			// simply assigned null.
			GameObject bannerObj = Util.Find( gameObject, "banner", true );
			if( bannerObj == null ) {
				DebugTool.Log( "バナー用オブジェクトがみつかりません" );
				return;
			}
			UITexture uiTex = bannerObj.GetComponent<UITexture>();
			// A UITexture is added on the fly so the banner can still be shown when the scene
			// object lacks one.
			if( uiTex == null ) {
				DebugTool.Log( "【イベントバナー】UITextureをアタッチします" );
				uiTex = bannerObj.AddComponent<UITexture>();
			}
			uiTex.mainTexture = tex;
		}

		/// <summary>
		/// 画像をセットする
		/// </summary>
		protected void SetTopImage( Texture2D tex ) {
			
			// Same pattern as the banner, for the EventTopImg object; a failed image download also
			// arrives here as null.
			GameObject imgObj = Util.Find( gameObject, "EventTopImg",true );
			if( imgObj == null ) {
				DebugTool.Log( "画像用オブジェクトがみつかりません" );
				return;
			}
			UITexture uiTex = imgObj.GetComponent<UITexture>();
			if( uiTex == null ) {
				DebugTool.Log( "【イベント画像】UITextureをアタッチします" );
				uiTex = imgObj.AddComponent<UITexture>();
			}
			uiTex.mainTexture = tex;
		}

		/// <summary>
		/// 詳細文言をセットする
		/// </summary>
		protected void SetDetailDialog( string text ) {
		}

		/// <summary>
		/// コインの情報を入力する
		/// </summary>
		protected void SetLaboCoin( int currencyId, int currencyNum ) {

			// MedalInfo is found once and handed down as the root, so the three child lookups
			// search only inside it. If it is missing, none of the three setters run.
			GameObject medalInfoObj = Util.Find( gameObject, "MedalInfo",true );
			if( medalInfoObj == null ) {
				DebugTool.Log( "メダル用オブジェクトがみつかりません" );
				return;
			}

			// セットする        
			SetLaboCoinLabel( medalInfoObj, currencyId );
			SetLaboCoinNum( medalInfoObj, currencyNum );
			SetLaboCoinImage( medalInfoObj, currencyId );          
		}

		/// <summary>
		/// ラボコイン(メダル)のラベルをセット
		/// </summary>
		protected void SetLaboCoinLabel( GameObject root, int currencyId ) {
			GameObject targetObj = Util.Find( root, "Label",true );
			if( targetObj == null ) {
				DebugTool.Log( "獲得コインの名前設定ラベルが見つかりません" );
				return;
			}
			UILabel uiLabel = targetObj.GetComponent<UILabel>();
			if( uiLabel == null ) {
				DebugTool.Log( "UILabelをアタッチします" );
				uiLabel = targetObj.AddComponent<UILabel>();
			}

			// The currency row is looked up by the same id that SetLaboCoinImage uses for the
			// sprite.
			MasterDB.Currency myCurrency = MasterDB.GetCurrencyById( currencyId );

			// The EVENT_TOP_MEDAL_LABEL template gets the currency's name as its only argument, at
			// {0}.
			uiLabel.text = string.Format( MasterDB.GetMessageQuestByCode( "EVENT_TOP_MEDAL_LABEL" ), myCurrency.currency_name );
		}

		/// <summary>
		/// ラボコイン(メダル)の数値ラベルをセット
		/// </summary>
		protected void SetLaboCoinNum( GameObject root, int currencyNum ) {
			GameObject targetObj = Util.Find( root, "LabelMedalNum",true );
			if( targetObj == null ) {
				DebugTool.Log( "獲得コインの数設定ラベルが見つかりません" );
				return;
			}
			UILabel uiLabel = targetObj.GetComponent<UILabel>();
			if( uiLabel == null ) {
				DebugTool.Log( "UILabelをアタッチします" );
				uiLabel = targetObj.AddComponent<UILabel>();
			}

			// Plain ToString with no digit grouping, so 12000 shows as "12000".
			uiLabel.text = currencyNum.ToString();
		}

		/// <summary>
		/// ラボコイン(メダル)の画像をセット
		/// </summary>
		protected void SetLaboCoinImage( GameObject root, int currencyId ) {
			GameObject targetObj = Util.Find( root, "BattleCoinSR",true );
			if( targetObj == null ) {
				DebugTool.Log( "獲得コインの名前設定ラベルが見つかりません" );
				return;
			}
			UISprite uiSprite = targetObj.GetComponent<UISprite>();
			if( uiSprite == null ) {
				DebugTool.Log( "UISpriteをアタッチします" );
				uiSprite = targetObj.AddComponent<UISprite>();
			}

			// The sprite name comes from the currency image row. This code sets no atlas, so the
			// name is resolved against whatever atlas the UISprite already uses.
			MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById( currencyId );

			uiSprite.spriteName = currencyImage.image;
		}

		/// <summary>
		/// バトルキャンペーンの文言をセットする
		/// 日時で文言を生成してセットする
		/// </summary>
		protected void SetTermDate( string begin , string end ) {
			GameObject detailLabelObj = Util.Find( gameObject, "LabelPeriod",true );
			if( detailLabelObj == null ) {
				DebugTool.Log( "獲得コインの名前設定ラベルが見つかりません" );
				return;
			}
			UILabel uiLabel = detailLabelObj.GetComponent<UILabel>();
			if( uiLabel == null ) {
				DebugTool.Log( "UILabelをアタッチします" );
				uiLabel = detailLabelObj.AddComponent<UILabel>();
			}

			string beginText = string.Empty;
			string endText = string.Empty;
			// DateTime.Parse follows the current culture. Only year, month and day are kept, and
			// they are not zero-padded, so a month of 4 and a day of 1 give 4月1日 after the year;
			// the time of day is dropped.
			try {
				System.DateTime beginTime = System.DateTime.Parse( begin );
				System.DateTime endTime = System.DateTime.Parse( end );

				string template = "{0}年{1}月{2}日";
				beginText = string.Format( template, beginTime.Year, beginTime.Month, beginTime.Day );
				endText = string.Format( template, endTime.Year, endTime.Month, endTime.Day );

			} catch( System.Exception e ) {
				DebugTool.LogError( "日時変換エラー" );
				DebugTool.LogError( e.Message );
			}

			// The EVENT_TERM template takes the begin text at {0} and the end text at {1}.
			uiLabel.text = string.Format( MasterDB.GetMessageQuestByCode( "EVENT_TERM" ), beginText, endText );
		}

		/// <summary>
		/// ボタンのリンクをセットする
		/// </summary>
		protected void SetButtonLink() {

			// ラボへボタン
			SetLinkLabo();

			// アーケードへボタン
			SetLinkArcade();

			// 報酬一覧ボタン
			SetLinkReward();

			// 詳細ボタン
			SetLinkDetail();
		}
		/// <summary>
		/// ラボボタンを設定する
		/// </summary>
		protected void SetLinkLabo() {
			// Each link setter reuses an existing UIButtonMessage or adds one, then overwrites its
			// target and function name. A press sends that method name to this object as a
			// message, so the string must match a method here exactly, and private methods are
			// reachable this way.
			GameObject targetObj = Util.Find( gameObject, "LABOLink",true );
			if( targetObj == null ) {
				DebugTool.Log( "ラボへボタンが見つかりません" );
				return;
			}
			UIButtonMessage uiBtn = targetObj.GetComponent<UIButtonMessage>();
			if( uiBtn == null ) {
				uiBtn = targetObj.AddComponent<UIButtonMessage>();
			}
			
			uiBtn.target = gameObject;
			uiBtn.functionName = "GoToLabo";
		}

		/// <summary>
		/// アーケードボタンを設定する
		/// </summary>
		protected void SetLinkArcade() {
			GameObject targetObj = Util.Find( gameObject, "StartBtn",true );
			if( targetObj == null ) {
				DebugTool.Log( "アーケードへボタンが見つかりません" );
				return;
			}
			UIButtonMessage uiBtn = targetObj.GetComponent<UIButtonMessage>();
			if( uiBtn == null ) {
				uiBtn = targetObj.AddComponent<UIButtonMessage>();
			}

			uiBtn.target = gameObject;
			uiBtn.functionName = "GoToArcade";
		}

		/// <summary>
		/// 報酬一覧ボタンを設定する
		/// </summary>
		protected void SetLinkReward() {
			// Names with numeric prefixes, such as "05 RewardBtn", must match the scene hierarchy
			// character for character.
			GameObject targetObj = Util.Find( gameObject, "05 RewardBtn",true );
			if( targetObj == null ) {
				DebugTool.Log( "報酬詳細ボタンが見つかりません" );
				return;
			}
			UIButtonMessage uiBtn = targetObj.GetComponent<UIButtonMessage>();
			if( uiBtn == null ) {
				uiBtn = targetObj.AddComponent<UIButtonMessage>();
			}

			uiBtn.target = gameObject;
			uiBtn.functionName = "GoToRewardPanel";
		}
		/// <summary>
		/// 詳細ボタンを設定する
		/// </summary>
		protected void SetLinkDetail() {
			GameObject targetObj = Util.Find( gameObject, "02 EventDetailBtn",true );
			if( targetObj == null ) {
				DebugTool.Log( "詳細ボタンが見つかりません" );
				return;
			}
			UIButtonMessage uiBtn = targetObj.GetComponent<UIButtonMessage>();
			if( uiBtn == null ) {
				uiBtn = targetObj.AddComponent<UIButtonMessage>();
			}
			
			uiBtn.target = gameObject;
			uiBtn.functionName = "GoToDetailPanel";
		}



		/// <summary>
		/// ホックプロック、ローダーのほう
		/// </summary>
		private void HookProc() {
			// Releases the event screen: the loader destroys its top, reward and detail panels,
			// including the one this component sits on. Unity's Destroy takes effect at the end of
			// the frame, so the rest of this method and the caller's follow-up SendMessage still
			// run.
			_Loader.Destroy();
			GameObject button = Util.Find( 
				main.objectPanelMenu00Menu, 
				"Anchor_Panel(MainMenu)/offset_Button/UITable", 
				true);
			DebugTool.Assert( button != null, "not found menu 00 ui table" );

			GameObject target;
			// Points each main menu button back at its normal handler on main.mainObj, undoing the
			// hooks that TopPageLoader.HookMainMenu attached to this panel; any button not found
			// is skipped.
			target = Util.Find( button, "Button0_top", true );
			if( target != null ) {
				main.SetButtonMessage( target, "OnButtonTop", main.mainObj.gameObject );
			}
			target = Util.Find( button, "Button1_street", true );
			if( target != null ) {
				main.SetButtonMessage( target, "OnButtonQuest", main.mainObj.gameObject );
			}
			
			target = Util.Find( button, "Button2_Fighter", true );
			if( target != null ) {
				main.SetButtonMessage( target, "OnButtonBattleRoad", main.mainObj.gameObject );
			}
			target = Util.Find( button, "Button3_Team", true );
			if( target != null ) {
				main.SetButtonMessage( target, "OnButtonDeck", main.mainObj.gameObject );
			}
			target = Util.Find( button, "Button4_Shop", true );
			if( target != null ) {
				main.SetButtonMessage( target, "OnButtonGacha", main.mainObj.gameObject );
			}
			target = Util.Find( button, "Button5_other", true );
			if( target != null ) {
				main.SetButtonMessage( target, "OnButtonOther", main.mainObj.gameObject );
			}
	
		}
		/// <summary>
		/// The Hook methods are the targets of the main menu buttons while this screen is open.
		/// Each one tears the screen down first, then forwards the message that button normally
		/// sends, so the menu still reacts on the same click. HookFriend forwards
		/// OnButtonBattleRoad.
		/// </summary>
		private void HookTop() {
			HookProc();
			main.mainObj.SendMessage( "OnButtonTop" );
		}
		private void HookStreet() {
			HookProc();
			main.mainObj.SendMessage( "OnButtonQuest" );
		}
		private void HookDeck() {
			HookProc();
			main.mainObj.SendMessage( "OnButtonDeck" );
		}
		private void HookFriend() {
			HookProc();
			main.mainObj.SendMessage( "OnButtonBattleRoad" );
		}
		private void HookShop() {
			HookProc();
			main.mainObj.SendMessage( "OnButtonGacha" );
		}
		private void HookOther() {
			HookProc();
			main.mainObj.SendMessage( "OnButtonOther" );
		}

		/// <summary>
		/// アーケードボタンからの移動
		/// </summary>
		private void GoToArcade() {
			// Leaving for the arcade also tears the screen down before main is asked to show the
			// special select screen.
			HookProc();
			// アーケードへ
			main.mainObj.SendMessage( "OnShowSpecialSelect" );
		}
		/// <summary>
		/// 報酬一覧ボタンからの移動
		/// </summary>
		private void GoToRewardPanel() {
			// The reward list and the detail panel open on top of this screen without tearing it
			// down. The null checks cover sub-panels that Init received as null.
			if( _RewardPanel != null ) {
				_RewardPanel.PanelOpen();
			}
		}
		/// <summary>
		/// 詳細ページからの移動
		/// </summary>
		private void GoToDetailPanel() {
			if( _DetailPanel != null ) {
				_DetailPanel.PanelOpen();
			}
		}
	}
}
