/*
 * Builds the event top screen. It requests event data from the API, additively loads the Event2
 * scene, moves that scene's top, reward and detail panels under the main UI's Anchor(Menu), and
 * downloads the event image and banner. It then attaches and initialises the panel components.
 * Load is a coroutine and keeps the panel references that Destroy deletes when TopPage leaves the
 * screen. A failed step hides the loading panel and stops, and any panels already moved stay where
 * they are. At the end it redirects the main menu buttons to TopPage's hook methods and switches
 * the main state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BraleTor.Event 
{
	public class TopPageLoader 
	{
		// =================================================
		// クラス変数

		// 通信結果
		Sollavo.Lib.Web.Api.Quest.Special.Event.ResponseJson _ApiResponse = null;

		//コッチのほうもしっかり落とす
		private GameObject _TopPagePanel = null;

		// 報酬一覧画面
		private GameObject _RewardPanel = null;

		//概要、詳細画面
		private GameObject _DetailPanel = null;

		// ================================================= 
		// 2D化処理

		public IEnumerator Load()
		{
			_TopPagePanel = null;
			
			main.SetNowLodingPanel( true );
			
			// APIマスターデータチェック
			Sollavo.Lib.Web.Api.Quest.Special.Event.Request();
			// WaitCheck is polled once per frame until the request has finished.
			while( Sollavo.Lib.Web.Api.Base.WaitCheck( true ) )
			{
				yield return null;
			}
			_ApiResponse = null;
			int apiCode = Sollavo.Lib.Web.Api.Quest.Special.Event.Receive( ref _ApiResponse );
			main.SetWaitPanel( false );
			// A non-zero code or a missing response ends loading before any scene is loaded.
			if( apiCode != 0 || _ApiResponse == null ) {
				DebugTool.LogError( "API呼び出しの結果がエラーになっています。code = " + apiCode );
				DebugTool.LogError( "マラソンイベントの表示を中止しました" );
				main.SetNowLodingPanel( false );
				yield break;
			}

			// WAITつける
			yield return null;

			//加算型で定義します
			AsyncOperation async = Application.LoadLevelAdditiveAsync( "Event2" );
			// Yielding the AsyncOperation resumes the coroutine once the additive load has
			// completed.
			yield return async;

			//シーンから持ってくるのじゃなくて、コードからの操作に変更する
			GameObject menu = main.Find( "Anchor(Menu)", "UI Root (2D)" );
			if( menu == null ) {
				DebugTool.LogError( "Anchor(Menu)がみつかりませんでした" );
				main.SetNowLodingPanel( false );
				yield break;
			}

			// UIRootQuestEvent is the loaded scene's root; its panels are taken out of it, and the
			// root itself is destroyed further down.
			GameObject SceneTop = Util.FindActive( "UIRootQuestEvent", true );
			if( SceneTop == null ) {
				main.SetNowLodingPanel( false );
				yield break;
			}
			GameObject AnchorMenu = Util.Find( SceneTop , "Anchor(Menu)" , true );
			if( AnchorMenu == null ) {
				main.SetNowLodingPanel( false );
				yield break;
			}

			// TOPパネル
			_TopPagePanel = Util.Find( AnchorMenu , "PanelQuestEventTop" , true );
			if( _TopPagePanel == null ) {
				main.SetNowLodingPanel( false );
				yield break;
			}
			// メニュー直下に持ってくる
			_TopPagePanel.transform.parent = menu.transform;
			_TopPagePanel.SetActive( false );

			// 報酬一覧パネル
			_RewardPanel = Util.Find( AnchorMenu , "PanelQuestEventRewards" , true );
			if( _RewardPanel == null ) {
				main.SetNowLodingPanel( false );
				yield break;
			}
			// メニュー直下に持ってくる
			_RewardPanel.transform.parent = menu.transform;
			_RewardPanel.SetActive( false );

			// 概要・詳細画面
			_DetailPanel = Util.Find( AnchorMenu , "PanelQuestEventDetail" , true );
			if( _DetailPanel == null ) {
				main.SetNowLodingPanel( false );
				yield break;
			}
			// メニュー直下に持ってくる
			_DetailPanel.transform.parent = menu.transform;
			_DetailPanel.SetActive( false );

			yield return null;

			// シーンオブジェクトの破棄
			GameObject.Destroy( SceneTop );
			yield return null;

			// 画像はシーンロードの後にいれておく(遅延ロード)
			Texture2D imgTex = null;
			// The download is polled once per frame until it is done. On success, the texture is
			// copied with Instantiate and the WWW's own texture is destroyed, so the copy outlives
			// Dispose. On error the texture stays null, and TopPage receives null.
			WWW www = NGUITools.OpenURL( WebFunc.GetImageUrl( _ApiResponse.img ) );
			while( !www.isDone ) { yield return null; }
			if( www.error == null ) {
				Texture2D loaded = www.texture;
				imgTex = UnityEngine.Object.Instantiate( loaded ) as Texture2D;
				UnityEngine.Object.Destroy( loaded );
			} else {
				DebugTool.Log( string.Format( "[Quest Event Top] fail image load url:_{0}" , WebFunc.GetImageUrl( _ApiResponse.img ) ) );
			}
			www.Dispose();

			// バナー画像
			Texture2D bannerTex = null;
			// Same download pattern as the event image, this time for the banner.
			www = NGUITools.OpenURL( WebFunc.GetImageUrl( _ApiResponse.banner ) );
			while( !www.isDone ) { yield return null; }
			if( www.error == null ) {
				Texture2D loaded = www.texture;
				bannerTex = UnityEngine.Object.Instantiate( loaded ) as Texture2D;
				UnityEngine.Object.Destroy( loaded );
			} else {
				DebugTool.Log( string.Format( "[Quest Event Banner] fail image load url:_{0}" , WebFunc.GetImageUrl( _ApiResponse.banner ) ) );
			}
			www.Dispose();

			// 概要・詳細パネル
			DetailPanel dPanel = Util.AddComponentIfNotExist<DetailPanel>( _DetailPanel );
			dPanel.Apply();

			// 報酬パネル
			RewardPanel rPanel = _RewardPanel.GetComponent<RewardPanel>();
			if( rPanel == null ) {
				rPanel = _RewardPanel.AddComponent<RewardPanel>();
			}
			yield return main.mainObj.StartCoroutine( rPanel.Apply( _ApiResponse.rewards ) );

			//メインの動作を追加する
			TopPage topPage = _TopPagePanel.GetComponent<TopPage>();
			if( topPage == null ) {
				topPage = _TopPagePanel.AddComponent<TopPage>();
			}
			// Init runs before the panel is activated, so the screen appears with its content
			// already set.
			topPage.Init( this, dPanel , rPanel, _ApiResponse, imgTex, bannerTex );
			_TopPagePanel.SetActive( true );

			//メインメニューのボタンにホックつける
			HookMainMenu();

			// ステートを変更する
			main.state = (int)main.MAINSTATE.QUESTEVENT;
			main.mainObj.MenuReset( true, false );

			// ムービー再生
			int seeMovie = PlayerPrefsManager.GetInt( "QuestMovieEvent" , 0 );
			// A stored value of 0, which is also the default when the QuestMovieEvent key is
			// absent, plays the skit and leaves the loading panel on. Any other value hides the
			// loading panel directly.
			if( seeMovie == 0 ) {
				EvnoLix.MovieSkit.SkitPlay( new List<int>() { 1, 1 } );
			} else {
				main.SetNowLodingPanel(false);
			}
		}


		/// <summary>
		/// 初期化時の生成物を破棄する
		/// </summary>
		public void Destroy() {
			// Each reference is nulled after destruction, so a second call does nothing for that
			// panel, and neither does a call made before Load reached it.
			if( _TopPagePanel != null ) {
				GameObject.Destroy( _TopPagePanel );
				_TopPagePanel = null;
			}

			if( _RewardPanel != null ) {
				GameObject.Destroy( _RewardPanel );
				_RewardPanel = null;
			}

			if( _DetailPanel != null ) {
				GameObject.Destroy( _DetailPanel );
				_DetailPanel = null;
			}
		}
		/// <summary>
		/// メインメニューのボタンをクリックしたらホック関数にリンクするのとメインのボタン動作を実行させる
		/// </summary>
		private void HookMainMenu() {
			// The buttons get the top panel as their message target, so clicks reach the Hook
			// methods of the TopPage on it. A missing table logs an error and leaves every button
			// unchanged; a missing button is skipped.
			GameObject button = Util.Find( 
				main.objectPanelMenu00Menu, 
				"Anchor_Panel(MainMenu)/offset_Button/UITable", 
				true);
			if( button == null ) {
				DebugTool.LogError( "not found menu 00 ui table" );
				return;
			}

			GameObject target;
			target = Util.Find( button, "Button0_top", true );
			if( target != null ) {
				main.SetButtonMessage( target, "HookTop", _TopPagePanel );
			}

			target = Util.Find( button, "Button1_street", true );
			if( target != null ) {
				main.SetButtonMessage( target, "HookStreet", _TopPagePanel );
			}

			target = Util.Find( button, "Button2_Deck", true );
			if( target != null ) {
				main.SetButtonMessage( target, "HookDeck", _TopPagePanel );
			}

			target = Util.Find( button, "Button3_Friend", true );
			if( target != null ) {
				main.SetButtonMessage( target, "HookFriend", _TopPagePanel );
			}

			target = Util.Find( button, "Button4_Shop", true );
			if( target != null ) {
				main.SetButtonMessage( target, "HookShop", _TopPagePanel );
			}

			target = Util.Find( button, "Button5_other", true );
			if( target != null ) {
				main.SetButtonMessage( target, "HookOther", _TopPagePanel );
			}

		}
	}
}
