/*
 * Plays the staged UI sequences of a versus screen: the round counter, the progress box and its
 * round icons, reward counters, game over, a challenger encounter, list/reload/button slide-ins
 * and slide-outs, and character slide-in or speech events. Base reads the character event top, the
 * status object and the select panel root from a Vs parent in its constructor, and provides
 * protected coroutine steps that find a child by name, activate it, start its Animation and yield
 * each frame until it stops. Most subclasses' Play methods chain these steps through
 * _Parent.StartCoroutine, so each step finishes before the next begins. Selected starts three
 * steps at once without waiting. Most Play methods call main.InvalidTap(true) first and
 * InvalidTap(false) before the end callback, blocking taps while the sequence runs.
 */
using Sollavo.Lib.Anim.Move;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvleRex.Anime
{
	public class Base
	{
		/// <summary>
		/// Format templates for the round counter sprites. RoundAnimeSetUp fills {0} with a value
		/// clamped to 1..5, so 3 gives "Sprite (count_s3)" and "Sprite (count_big3)". They must
		/// match the literal names it hides first.
		/// </summary>
		protected const string SPRITE_ROUND_S = "Sprite (count_s{0})";
		protected const string SPRITE_ROUND_BIG = "Sprite (count_big{0})";

		/// <summary>
		/// Character event controller taken from the parent. All character slide-ins and messages
		/// in this hierarchy are sent through it.
		/// </summary>
		protected CharacterEventSceneTop _CharaEventTop;

		/// <summary>
		/// Status taken from the parent. Round, Info.round, MainCharacterId, PlayerPoint and Coins
		/// are read from it to choose sprites, icon paths, words and counter targets.
		/// </summary>
		protected VsStatus _VsStatus;

		/// <summary>
		/// Owner used to run every nested coroutine, because this class is not a MonoBehaviour.
		/// </summary>
		protected Vs _Parent;
		/// <summary>
		/// Root that every name lookup in this hierarchy searches, apart from Start, which searches
		/// the panelRoot it is given. These references are read once in the constructor, so later
		/// reassignment of the parent's properties is not seen here.
		/// </summary>
		protected GameObject _SelectRoot;

		public Base(Vs parent)
		{
			_Parent = parent;
			_CharaEventTop = _Parent.CharaEvent;
			_VsStatus = _Parent.Status;
			_SelectRoot = _Parent.MenuSelectPanel;
		}

		#region キャラ演出
		///<summary>
		///対戦開始時用キャラ演出
		///</summary>
		///<param name="type">VsStatus.WORD_TYPE</param>
		protected void CharaEventStart( VsStatus.WORD_TYPE type, Action endAction )
		{
			// Two requests are handed over in this order: the main character slides in at slot 0,
			// then a message shows the character's name from MasterDB with the words chosen by
			// type. endAction is wrapped in a lambda and runs whenever StartAnimation invokes that
			// callback, so it can run after the calling coroutine has moved on.
			List<CharacterEventRequest> requestStack = new List<CharacterEventRequest>();
			requestStack.Add( new CharacterEventRequestCharacterInSlide( (CharacterID)_VsStatus.MainCharacterId, 0 ) );
			requestStack.Add( new CharacterEventRequestMessage( 0, MasterDB.GetCharacterById( _VsStatus.MainCharacterId ).character_name, _VsStatus.GetWords( type ), false ) );

			_CharaEventTop.StartAnimation( requestStack, () => { endAction(); } );
		}

		///<summary>
		///対戦キャラ登場のみ
		///</summary>
		protected void CharaEventOnlyApper( Action endAction )
		{
			// Same as CharaEventStart but with only the slide-in request, so no words are looked
			// up.
			List<CharacterEventRequest> requestStack = new List<CharacterEventRequest>();
			requestStack.Add( new CharacterEventRequestCharacterInSlide( (CharacterID)_VsStatus.MainCharacterId, 0 ) );

			_CharaEventTop.StartAnimation( requestStack, () => { endAction(); } );
		}

		///<summary>
		///対戦キャラ喋るだけ
		///</summary>
		///<param name="type">VsStatus.WORD_TYPE</param>
		protected void CharaEventTalk( VsStatus.WORD_TYPE type, Action endAction )
		{
			// Message only, with no slide-in, so it assumes the character is already on screen
			// from an earlier event.
			List<CharacterEventRequest> requestStack = new List<CharacterEventRequest>();
			requestStack.Add( new CharacterEventRequestMessage( 0, MasterDB.GetCharacterById( _VsStatus.MainCharacterId ).character_name, _VsStatus.GetWords( type ), false ) );

			_CharaEventTop.StartAnimation( requestStack, () => { endAction(); } );
		}
		#endregion

		/// <summary>
		/// アニメーションセットアップ
		/// </summary>
		protected Animation RoundAnimeSetUp()
		{
			// Hides all ten counter sprites, then activates exactly one small and one big sprite,
			// so leftovers from a previous round never stay visible.
			GameObject BattleCountObj = Util.Find( _SelectRoot, "BattleCount", true );
			Animation BattleCountAnime = BattleCountObj.GetComponent<Animation>();

			Util.Find( BattleCountObj, "Sprite (count_big1)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_big2)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_big3)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_big4)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_big5)", true ).SetActive( false );

			Util.Find( BattleCountObj, "Sprite (count_s1)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_s2)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_s3)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_s4)", true ).SetActive( false );
			Util.Find( BattleCountObj, "Sprite (count_s5)", true ).SetActive( false );

			// The current round picks the big sprite. Values below 1 become 1 and values above 5
			// become 5, so the formatted name always exists; for example 0 becomes 1 and 7 becomes
			// 5.
			int Round = _VsStatus.Round;
			if ( Round < 1 )
			{
				Round = 1;
			}
			else if ( Round > 5 )
			{
				Round = 5;
			}
			// Info.round picks the small sprite and is clamped the same way. With Round 2 and
			// Info.round 3, count_big2 and count_s3 end up active.
			int BackRoundIdx = _VsStatus.Info.round;
			if ( BackRoundIdx < 1 )
			{
				BackRoundIdx = 1;
			}
			else if ( BackRoundIdx > 5 )
			{
				BackRoundIdx = 5;
			}
			Util.Find( BattleCountObj, string.Format( SPRITE_ROUND_S, BackRoundIdx ), true ).SetActive( true );
			Util.Find( BattleCountObj, string.Format( SPRITE_ROUND_BIG, Round ), true ).SetActive( true );

			// The BattleCount object is not activated and the animation is not started here.
			// PlayRound does both.
			return BattleCountAnime;
		}

		/// <summary>
		/// 画像表示等を全て隠す
		/// </summary>
		protected void HideSelecePanel()
		{
			// Deactivates all eleven animated parts of the select panel, so a sequence that starts
			// from here shows only what it turns back on. Start calls this before its text
			// animation.
			Util.Find( _SelectRoot, "BattleCount", true ).SetActive( false );
			Util.Find( _SelectRoot, "bk", true ).SetActive( false );
			Util.Find( _SelectRoot, "btn_talk_ok", true ).SetActive( false );
			Util.Find( _SelectRoot, "ButtonAnim", true ).SetActive( false );
			Util.Find( _SelectRoot, "ButtonConf", true ).SetActive( false );
			Util.Find( _SelectRoot, "CompAnimTitle", true ).SetActive( false );
			Util.Find( _SelectRoot, "GameOverAnim", true ).SetActive( false );
			Util.Find( _SelectRoot, "ListAnim", true ).SetActive( false );
			Util.Find( _SelectRoot, "ProgBox", true ).SetActive( false );
			Util.Find( _SelectRoot, "Reload", true ).SetActive( false );
			Util.Find( _SelectRoot, "TextAnim", true ).SetActive( false );
		}

		#region 演出処理
		/// <summary>
		/// なんラウンド目か
		/// </summary>
		protected IEnumerator PlayRound()
		{
			// Prepares the sprites first, so the correct digits are already active when the
			// counter becomes visible and its animation starts.
			Animation BattleCountAnime = RoundAnimeSetUp();

			GameObject BattleCountObj = BattleCountAnime.gameObject;

			BattleCountObj.SetActive( true );

			// Formats the unclamped Round as two digits, so Round 3 gives "se_ec_03". Round 7
			// gives "se_ec_07" while the big sprite shows 5.
			string audioTitle = string.Format( "se_ec_{0:00}", _VsStatus.Round );
			AudioToolkitRequest.PlaySE( audioTitle );
			BattleCountAnime.Play();
			// One frame passes after Play before isPlaying is polled. The loop then yields every
			// frame until the clip ends.
			yield return 0;
			while ( BattleCountAnime.isPlaying )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// プログレス表示
		/// </summary>
		protected IEnumerator PlayProgressApear()
		{
			// Shows the progress box and waits for its default clip. Win, lose and complete
			// sequences all begin with this step.
			GameObject progObj = Util.Find( _SelectRoot, "ProgBox", true );
			Animation progBoxAnime = progObj.GetComponent<Animation>();

			progObj.SetActive( true );
			progBoxAnime.Play();
			yield return 0;
			while ( progBoxAnime.isPlaying )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 報酬ロスト演出
		/// </summary>
		protected IEnumerator PlayLostRewards()
		{
			// Looks the labels up directly under the select root, whereas PlayGetRewards searches
			// under ProgBox.
			UILabelNumTrans ppTrans = Util.Find( _SelectRoot, "labelpt", true ).GetComponent<UILabelNumTrans>();
			UILabelNumTrans CoinTrans1 = Util.Find( _SelectRoot, "labelCoin1", true ).GetComponent<UILabelNumTrans>();

			// Both counters target 0 over 0.4 s, so the points and the first coin count down from
			// their current start values.
			ppTrans.EndVal = CoinTrans1.EndVal = 0;

			ppTrans.AnimeTime = CoinTrans1.AnimeTime = 0.4f;

			ppTrans.StartAnime();
			yield return 0;
			// The loop treats the counter component's enabled flag as its running state. The coin
			// counter starts only after the point counter has disabled itself, and if it never
			// does, this coroutine never ends.
			while ( ppTrans.enabled )
			{
				yield return 0;
			}

			CoinTrans1.StartAnime();
			yield return 0;
			while ( CoinTrans1.enabled )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 報酬ゲット演出
		/// </summary>
		protected IEnumerator PlayGetRewards( bool isHighScore )
		{
			GameObject parent = Util.Find( _SelectRoot, "ProgBox", true );
			UILabelNumTrans ppTrans = Util.Find( parent, "labelpt", true ).GetComponent<UILabelNumTrans>();
			UILabelNumTrans CoinTrans1 = Util.Find( parent, "labelCoin1", true ).GetComponent<UILabelNumTrans>();
			UILabelNumTrans CoinTrans2 = Util.Find( parent, "labelCoin2", true ).GetComponent<UILabelNumTrans>();

			// The point label counts toward PlayerPoint. The Coins entries at keys 5001 and 5002
			// feed the first and second coin labels.
			ppTrans.EndVal = _VsStatus.PlayerPoint;

			if ( _VsStatus.Coins.ContainsKey( 5001 ) )
			{
				// TryGetValue writes straight into the EndVal field through out. The ContainsKey
				// check only decides whether this branch or the fallback below runs.
				_VsStatus.Coins.TryGetValue( 5001, out CoinTrans1.EndVal );
			}
			else
			{
				// コインゲット失敗
				CoinTrans1.EndVal = CoinTrans1.StartVal;
			}

			if ( _VsStatus.Coins.ContainsKey( 5002 ) )
			{
				_VsStatus.Coins.TryGetValue( 5002, out CoinTrans2.EndVal );
			}
			else
			{
				// コインゲット失敗
				CoinTrans2.EndVal = CoinTrans2.StartVal;
			}

			ppTrans.AnimeTime = CoinTrans1.AnimeTime = CoinTrans2.AnimeTime = 0.4f;

			ppTrans.StartAnime();
			yield return 0;
			while ( ppTrans.enabled )
			{
				yield return 0;
			}

			CoinTrans1.StartAnime();
			yield return 0;
			while ( CoinTrans1.enabled )
			{
				// The coin-up sound is requested again on every frame while the first coin label
				// is still counting.
				AudioToolkitRequest.PlaySE( "se_sucs_coinup" );
				yield return 0;
			}

			CoinTrans2.StartAnime();
			yield return 0;
			while ( CoinTrans2.enabled )
			{
				yield return 0;
			}

			// Only for a high score: a pause of about 0.2 s (around 12 frames at 60 fps), the icon
			// clip played once, then another pause of about 0.2 s before the coroutine ends.
			if ( isHighScore )
			{
				float waitTime = 0;
				while ( waitTime < 0.2f )
				{
					waitTime += Time.deltaTime;
					yield return 0;
				}

				GameObject highScoreObj = Util.Find( parent, "icon_highscore", true );
				Animation HighScoreAnime = highScoreObj.GetComponent<Animation>();

				highScoreObj.SetActive( true );
				// WrapMode.Once makes isPlaying turn false when the clip ends, which the wait loop
				// below depends on.
				HighScoreAnime.wrapMode = WrapMode.Once;
				HighScoreAnime.Play();
				yield return 0;
				while ( HighScoreAnime.isPlaying )
				{
					yield return 0;
				}

				waitTime = 0;
				while ( waitTime < 0.2f )
				{
					waitTime += Time.deltaTime;
					yield return 0;
				}
			}
		}

		/// <summary>
		/// ゲームオーバーアニメーション
		/// </summary>
		protected IEnumerator PlayGameOver()
		{
			// Activates the game-over object and plays its clip once. The caller waits for it
			// before fading.
			GameObject gameOverObj = Util.Find( _SelectRoot, "GameOverAnim", true );
			Animation GameOverAnime = gameOverObj.GetComponent<Animation>();

			gameOverObj.SetActive( true );
			GameOverAnime.wrapMode = WrapMode.Once;
			GameOverAnime.Play();
			yield return 0;
			while ( GameOverAnime.isPlaying )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// フェードインアニメーション
		/// </summary>
		protected IEnumerator PlayFadeOut()
		{
			// Uses the "bk" object's default clip. BattleLose runs this as its last visual step.
			GameObject FadeOutObj = Util.Find( _SelectRoot, "bk", true );
			Animation FadeOutAnime = FadeOutObj.GetComponent<Animation>();

			FadeOutObj.SetActive( true );
			FadeOutAnime.Play();
			yield return 0;
			while ( FadeOutAnime.isPlaying )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 挑戦者出現演出
		/// </summary>
		protected IEnumerator PlayChallengerApear()
		{
			// When the prefab fails to load, nothing is shown and the coroutine ends at once.
			GameObject encountAnimePrefab = Util.ResourceLoad<GameObject>( "Prefab/Event/Panel(RaidEncount)" );

			if ( ( encountAnimePrefab != null ) )
			{
				// The instance is kept inactive for one frame, then parented under the select root
				// at local z -300 with unit scale before it is shown.
				GameObject challengerAnimObj = GameObject.Instantiate( encountAnimePrefab ) as GameObject;
				challengerAnimObj.SetActive( false );
				yield return 0;

				challengerAnimObj.transform.parent = _SelectRoot.transform;
				challengerAnimObj.transform.localPosition = new Vector3( 0, 0, -300 );
				challengerAnimObj.transform.localScale = Vector3.one;

				Animation challengerAnime = challengerAnimObj.GetComponent<Animation>();

				challengerAnimObj.SetActive( true );
				challengerAnime.Play();

				AudioToolkitRequest.PlaySE( "se_rival_log01" );

				// The current BGM info is captured before stopping, so the same track ID can be
				// requested again later.
				AudioToolkitBgmInfo currentBgmInfo = AudioToolkitRequest.GetCurrentBgmInfo();
				AudioToolkitRequest.StopBGM( 0.2f );
				// Countdown in seconds, reduced by deltaTime on each frame while the encounter
				// clip plays.
				float bgmStopTime = 4;
				float playtime = 0;
				bool isplaybgm = false;
				while ( challengerAnime.isPlaying )
				{
					if ( isplaybgm )
					{
						AudioToolkitRequest.SollavoSetBgmVolume( ( 0.5f * ( playtime / 2 ) ) + 0.5f );
						if ( playtime < 2 )
						{
							playtime += Time.deltaTime;
						}
					}
					if ( bgmStopTime > 0 )
					{
						bgmStopTime -= Time.deltaTime;
					}
					else
					{
						// After the 4 s countdown has run out, PlayBGM with the captured ID is
						// called on every later frame while the clip still plays.
						AudioToolkitRequest.PlayBGM( currentBgmInfo.ID, false, true );
					}
					yield return 0;
				}

				if ( isplaybgm )
				{
					AudioToolkitRequest.SollavoSetBgmVolume( 1 );
				}
				else
				{
					// Once the clip ends, the captured BGM is requested again and the instance is
					// destroyed, so each call creates and removes its own copy.
					AudioToolkitRequest.PlayBGM( currentBgmInfo.ID, false, true );
				}

				GameObject.Destroy( challengerAnimObj );
			}
		}

		/// <summary>
		/// リスト反映と更新アニメーション
		/// </summary>
		protected IEnumerator PlayReloadAndListApear()
		{
			// リロードボタン
			GameObject ReloadObj = Util.Find( _SelectRoot, "Reload", true );
			Animation ReloadAnime = ReloadObj.GetComponent<Animation>();
			UIInternalNode ReloadObjNode = ReloadObj.GetComponent<UIInternalNode>();
			// Rebuilds the node colour, keeping r, g and b and setting alpha to 255, before the
			// slide-in.
			ReloadObjNode.nodeColor = new Color( ReloadObjNode.nodeColor.r, ReloadObjNode.nodeColor.g, ReloadObjNode.nodeColor.b, 255 );
			ReloadObj.SetActive( true );
			ReloadAnime.Play( "ReloadIn" );

			// リスト
			GameObject ListObj = Util.Find( _SelectRoot, "ListAnim", true );
			Animation ListAnime = ListObj.GetComponent<Animation>();
			ListObj.SetActive( true );
			// リスト再配置
			ListObj.transform.Find( "ScrollList/UITable(PvP)" ).GetComponent<UIGrid>().Reposition();
			ListAnime.Play( "ListIn" );

			yield return 0;

			// Starts both clips in the same frame and finishes only when neither named clip is
			// still playing.
			while ( ReloadAnime.IsPlaying( "ReloadIn" ) ||
					ListAnime.IsPlaying( "ListIn" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 決定ボタンと戻るボタンアニメーション
		/// </summary>
		protected IEnumerator PlayButtonsApear( Vector3 backBtnPos, Vector3 deckBtnPos )
		{
			// 下のボタン達
			GameObject ButtonObj = Util.Find( _SelectRoot, "ButtonAnim", true );
			// The caller's positions are applied to the back and deck buttons every time, before
			// ButtonIn plays.
			Util.Find( ButtonObj, "Button_Back", true ).transform.localPosition = backBtnPos;
			Util.Find( ButtonObj, "Button", true ).transform.localPosition = deckBtnPos;
			Animation ButtonAnime = ButtonObj.GetComponent<Animation>();
			ButtonObj.SetActive( true );
			ButtonAnime.Play( "ButtonIn" );

			yield return 0;

			while ( ButtonAnime.IsPlaying( "ButtonIn" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 次のラウンドアイコン演出
		/// </summary>
		protected IEnumerator PlayNextRoundIcon()
		{
			// Rounds outside 1..5 do nothing. Inside that range, "0" plus the round gives names
			// such as "ProgBox/03/NowAnim".
			if ( _VsStatus.Round < 1 ||
				_VsStatus.Round > 5 )
			{
				yield break;
			}

			Animation nowAnime = _SelectRoot.transform.Find( "ProgBox/0" + ( _VsStatus.Round ) + "/NowAnim" ).gameObject.GetComponent<Animation>();

			nowAnime.gameObject.SetActive( true );
			nowAnime.Play( "NowAnim01" );
			AudioToolkitRequest.PlaySE( "se_sucs_next" );
			yield return 0;

			while ( nowAnime.isPlaying )
			{
				yield return 0;
			}

			// NowAnim02 is switched to loop and left running when the coroutine returns, so the
			// current-round marker keeps animating after the sequence ends.
			nowAnime[ "NowAnim02" ].wrapMode = WrapMode.Loop;
			nowAnime.Play( "NowAnim02" );
		}

		/// <summary>
		/// クリアアイコン演出
		/// </summary>
		protected IEnumerator PlayClearRoundIcon( int preRound )
		{
			// Same range and path rule as PlayNextRoundIcon. BattleWin passes Round - 1, so on
			// round 1 it receives 0 and skips.
			if ( preRound < 1 ||
				preRound > 5 )
			{
				yield break;
			}

			Animation nowAnime = _SelectRoot.transform.Find( "ProgBox/0" + preRound + "/ClearAnim" ).gameObject.GetComponent<Animation>();

			nowAnime.gameObject.SetActive( true );
			nowAnime.Play( "ClearAnim" );
			AudioToolkitRequest.PlaySE( "se_sucs_clear" );
			yield return 0;

			while ( nowAnime.isPlaying )
			{
				yield return 0;
			}

			// The static Clear icon is turned on once the clip ends. After one more frame the
			// ClearAnim object is hidden, so the finished icon remains.
			_SelectRoot.transform.Find( "ProgBox/0" + preRound + "/ProgIcon/Clear" ).gameObject.SetActive( true );
			yield return 0;

			nowAnime.gameObject.SetActive( false );
		}

		/// <summary>
		/// リストアウトアニメーション
		/// </summary>
		protected IEnumerator PlayListOut()
		{
			// Reactivates the list in case it was hidden, then waits for the ListOut clip to
			// finish.
			GameObject ListObj = Util.Find( _SelectRoot, "ListAnim", true );
			Animation ListAnime = ListObj.GetComponent<Animation>();

			ListObj.SetActive( true );
			ListAnime.Play( "ListOut" );
			yield return 0;

			while ( ListAnime.IsPlaying( "ListOut" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 再利用アウトアニメーション
		/// </summary>
		protected IEnumerator PlayReloadOut()
		{
			// Same pattern for the Reload object with its ReloadOut clip.
			GameObject ReloadObj = Util.Find( _SelectRoot, "Reload", true );
			Animation ReloadAnime = ReloadObj.GetComponent<Animation>();

			ReloadObj.SetActive( true );
			ReloadAnime.Play( "ReloadOut" );
			yield return 0;

			while ( ReloadAnime.IsPlaying( "ReloadOut" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 下段ボタンアウトアニメーション
		/// </summary>
		protected IEnumerator PlayButtonsOut()
		{
			// Same pattern for the bottom buttons with ButtonOut.
			GameObject ButtonObj = Util.Find( _SelectRoot, "ButtonAnim", true );
			Animation ButtonAnime = ButtonObj.GetComponent<Animation>();

			ButtonObj.SetActive( true );
			ButtonAnime.Play( "ButtonOut" );
			yield return 0;

			while ( ButtonAnime.IsPlaying( "ButtonOut" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// コンプリートアニメーション
		/// </summary>
		protected IEnumerator PlayComplete()
		{
			// Nothing runs when Info.round is outside 1..5.
			int maxRound = _VsStatus.Info.round;
			if ( maxRound < 1 ||
				maxRound > 5 )
			{
				yield break;
			}

			// Starts each round's CompAnim01 and waits about 0.2 s before the next, so with
			// Info.round 3 the three icons begin roughly 0.2 s apart, about 0.6 s in total.
			for ( int i = 1; i <= maxRound; i++ )
			{
				Animation compAnime = _SelectRoot.transform.Find( "ProgBox/0" + i + "/CompAnim" ).gameObject.GetComponent<Animation>();

				compAnime.gameObject.SetActive( true );
				compAnime.Play( "CompAnim01" );
				float waitTime = 0;
				while ( waitTime < 0.2f )
				{
					waitTime += Time.deltaTime;
					yield return 0;
				}
			}

			// The title animation starts after all round icons have been started.
			GameObject CompAnimTitle = Util.Find( _SelectRoot, "CompAnimTitle", true );
			Animation CompAnime = CompAnimTitle.GetComponent<Animation>();

			CompAnimTitle.SetActive( true );
			CompAnime.Play( "CompAnimTitle" );
			yield return 0;

			while ( CompAnime.IsPlaying( "ReloadOut" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// リスト、再利用、下段ボタンアウトアニメーション
		/// </summary>
		protected IEnumerator PlayListButtonReloadOut()
		{
			// リスト
			GameObject ListObj = Util.Find( _SelectRoot, "ListAnim", true );
			// All three slide-outs start in the same frame. Each one is then awaited in turn, so
			// the total time equals the longest clip, because a loop for a clip that already ended
			// exits at once.
			Animation ListAnime = ListObj.GetComponent<Animation>();

			ListObj.SetActive( true );
			ListAnime.Play( "ListOut" );

			// 下のボタン
			GameObject ButtonObj = Util.Find( _SelectRoot, "ButtonAnim", true );
			Animation ButtonAnime = ButtonObj.GetComponent<Animation>();

			ButtonObj.SetActive( true );
			ButtonAnime.Play( "ButtonOut" );

			// 再利用ボタン
			GameObject ReloadObj = Util.Find( _SelectRoot, "Reload", true );
			Animation ReloadAnime = ReloadObj.GetComponent<Animation>();

			ReloadObj.SetActive( true );
			ReloadAnime.Play( "ReloadOut" );

			yield return 0;

			while ( ButtonAnime.IsPlaying( "ButtonOut" ) )
			{
				yield return 0;
			}
			while ( ListAnime.IsPlaying( "ListOut" ) )
			{
				yield return 0;
			}
			while ( ReloadAnime.IsPlaying( "ReloadOut" ) )
			{
				yield return 0;
			}
		}

		/// <summary>
		/// リスト、再利用、下段ボタンインアニメーション
		/// </summary>
		protected IEnumerator PlayListButtonReloadIn( Vector3 backBtnPos, Vector3 deckBtnPos )
		{
			// リスト
			GameObject ListObj = Util.Find( _SelectRoot, "ListAnim", true );
			// Mirror of PlayListButtonReloadOut. It also repositions the grid and applies the
			// button positions before the three In clips start together.
			Animation ListAnime = ListObj.GetComponent<Animation>();

			ListObj.SetActive( true );
			// リスト再配置
			ListObj.transform.Find( "ScrollList/UITable(PvP)" ).GetComponent<UIGrid>().Reposition();
			ListAnime.Play( "ListIn" );

			// 下のボタン
			GameObject ButtonObj = Util.Find( _SelectRoot, "ButtonAnim", true );
			Util.Find( ButtonObj, "Button_Back", true ).transform.localPosition = backBtnPos;
			Util.Find( ButtonObj, "Button", true ).transform.localPosition = deckBtnPos;
			Animation ButtonAnime = ButtonObj.GetComponent<Animation>();

			ButtonObj.SetActive( true );
			ButtonAnime.Play( "ButtonIn" );

			// 再利用ボタン
			GameObject ReloadObj = Util.Find( _SelectRoot, "Reload", true );
			Animation ReloadAnime = ReloadObj.GetComponent<Animation>();

			ReloadObj.SetActive( true );
			ReloadAnime.Play( "ReloadIn" );

			yield return 0;

			while ( ButtonAnime.IsPlaying( "ButtonIn" ) )
			{
				yield return 0;
			}
			while ( ListAnime.IsPlaying( "ListIn" ) )
			{
				yield return 0;
			}
			while ( ReloadAnime.IsPlaying( "ReloadIn" ) )
			{
				yield return 0;
			}
		}

		#endregion
	}

	/// <summary>
	/// Lose sequence: progress box, counters falling to zero, the "mm_11" BGM, game over, then the
	/// "bk" fade.
	/// </summary>
	public class BattleLose : Base
	{
		public BattleLose( Vs parent )
			: base(  parent )
		{
		}

		public IEnumerator Play( Action endAction )
		{
			main.InvalidTap( true );

			// ここでキャラ演出が入る
			CharaEventOnlyApper( () => { } );

			// 演出
			yield return _Parent.StartCoroutine( PlayProgressApear() );
			yield return _Parent.StartCoroutine( PlayLostRewards() );
			AudioToolkitRequest.PlayBGM( "mm_11", true );
			yield return _Parent.StartCoroutine( PlayGameOver() );
			yield return _Parent.StartCoroutine( PlayFadeOut() );

			main.InvalidTap( false );
			if ( endAction != null )
			{
				endAction();
			}
			yield break;
		}
	}

	/// <summary>
	/// Win sequence. With Round 3 it marks ProgBox/02 cleared, animates the marker at 03, counts
	/// rewards, then shows count_big3 on the round counter.
	/// </summary>
	public class BattleWin : Base
	{
		public BattleWin( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( bool isHighScore, Action endAction )
		{
			main.InvalidTap( true );

			// ここでキャラ演出が入る
			CharaEventOnlyApper( () => { } );

			// 演出
			yield return _Parent.StartCoroutine( PlayProgressApear() );
			// Waits about 0.2 s after the progress box before the icons change.
			float waitTime = 0;
			while ( waitTime < 0.2f )
			{
				waitTime += Time.deltaTime;
				yield return 0;
			}
			yield return _Parent.StartCoroutine( PlayClearRoundIcon( _VsStatus.Round - 1 ) );
			yield return _Parent.StartCoroutine( PlayNextRoundIcon() );
			yield return _Parent.StartCoroutine( PlayGetRewards( isHighScore ) );
			yield return _Parent.StartCoroutine( PlayRound() );

			main.InvalidTap( false );
			if ( endAction != null )
			{
				endAction();
			}
		}
	}

	/// <summary>
	/// Complete sequence. It clears the current Round itself rather than Round - 1, counts rewards
	/// with no high-score icon, then plays the completion animations.
	/// </summary>
	public class Complete : Base
	{
		public Complete( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Action endAction )
		{
			main.InvalidTap( true );

			// ここでキャラ演出が入る
			CharaEventOnlyApper( () => { } );

			// 演出
			yield return _Parent.StartCoroutine( PlayProgressApear() );
			yield return _Parent.StartCoroutine( PlayClearRoundIcon( _VsStatus.Round ) );
			yield return _Parent.StartCoroutine( PlayGetRewards( false ) );
			yield return _Parent.StartCoroutine( PlayComplete() );

			// Taps are unblocked before the final speech starts. endAction runs only through that
			// speech's callback, after this coroutine has already ended.
			main.InvalidTap( false );

			// ここでキャラ演出が入る
			CharaEventTalk( VsStatus.WORD_TYPE.COMP, () =>
			{
				if ( endAction != null )
				{
					endAction();
				}
			} );
		}
	}

	/// <summary>
	/// List display: an optional challenger encounter, then list and reload slide-in, then the
	/// buttons.
	/// </summary>
	public class ListDisp : Base
	{
		public ListDisp( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Vector3 backBtnPos, Vector3 deckBtnPos, Action endAnime )
		{
			main.InvalidTap( true );

			// The encounter plays only when WebUtil._vsList and its challengers list both exist
			// and the list is not empty. A null at either level skips it.
			if ( WebUtil._vsList != null &&
					WebUtil._vsList.challengers != null &&
					WebUtil._vsList.challengers.Count > 0 )
			{
				yield return _Parent.StartCoroutine( PlayChallengerApear() );
			}

			yield return _Parent.StartCoroutine( PlayReloadAndListApear() );
			yield return _Parent.StartCoroutine( PlayButtonsApear( backBtnPos, deckBtnPos ) );

			main.InvalidTap( false );

			if ( endAnime != null )
			{
				endAnime();
			}
			yield break;
		}
	}

	/// <summary>
	/// Re-entry after a selection. It hides ButtonConf, which Selected shows, then plays the
	/// list/reload and button entries one after the other.
	/// </summary>
	public class ReSelected : Base
	{
		public ReSelected( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Vector3 backBtnPos, Vector3 deckBtnPos, Action endAnime )
		{
			main.InvalidTap( true );

			GameObject confObj = Util.Find( _SelectRoot, "ButtonConf", true );
			confObj.SetActive( false );

			// リストとリロードボタン
			yield return _Parent.StartCoroutine( PlayReloadAndListApear() );

			// 戻るボタンと決定ボタン
			yield return _Parent.StartCoroutine( PlayButtonsApear( backBtnPos, deckBtnPos ) );

			main.InvalidTap( false );

			if ( endAnime != null )
			{
				endAnime();
			}
		}
	}

	/// <summary>
	/// Hides the round counter and starts the RETIRE speech. It does not block taps, and the
	/// coroutine ends at once, so endAction runs only when the speech callback fires.
	/// </summary>
	public class Retire : Base
	{
		public Retire( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Action endAction )
		{
			// ラウンド数を隠す
			Util.Find( _SelectRoot, "BattleCount", true ).SetActive( false );

			CharaEventTalk( VsStatus.WORD_TYPE.RETIRE, () =>
			{
				if ( endAction != null )
				{
					endAction();
				}
			} );
			yield break;
		}
	}

	/// <summary>
	/// Brings the list, reload and buttons back together after a cancelled retire, with taps
	/// blocked until all three clips have ended.
	/// </summary>
	public class RetireCancel : Base
	{
		public RetireCancel( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Vector3 backBtnPos, Vector3 deckBtnPos, Action endAction )
		{
			main.InvalidTap( true );

			// リスト、再利用、下段ボタンインアニメーション
			yield return _Parent.StartCoroutine( PlayListButtonReloadIn( backBtnPos, deckBtnPos ) );

			main.InvalidTap( false );

			if ( endAction != null )
			{
				endAction();
			}
		}
	}

	/// <summary>
	/// Slides the list, reload and buttons out together before a retire, with taps blocked while
	/// they move.
	/// </summary>
	public class RetirePre : Base
	{
		public RetirePre( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Action endAction )
		{
			main.InvalidTap( true );

			// リスト、再利用、下段ボタンアウトアニメーション
			yield return _Parent.StartCoroutine( PlayListButtonReloadOut() );

			main.InvalidTap( false );

			if ( endAction != null )
			{
				endAction();
			}
		}
	}

	/// <summary>
	/// Shows the round counter, then starts the looping current-round marker.
	/// </summary>
	public class RoundStart : Base
	{
		public RoundStart( Vs parent )
			: base( parent )
		{
		}

		public IEnumerator Play( Action endAnime )
		{
			main.InvalidTap( true );

			yield return _Parent.StartCoroutine( PlayRound() );

			yield return _Parent.StartCoroutine( PlayNextRoundIcon() );

			main.InvalidTap( false );

			if ( endAnime != null )
			{
				endAnime();
			}
		}
	}

	/// <summary>
	/// Not a coroutine. The three slide-outs start in parallel and are never awaited, and taps are
	/// unblocked only in the move completion callback.
	/// </summary>
	public class Selected : Base
	{
		public Selected( Vs parent )
			: base( parent )
		{
		}

		public void Play( GameObject baseObj, GameObject clone, Action endAction )
		{
			main.InvalidTap( true );

			// リストアウトアニメーション
			_Parent.StartCoroutine( PlayListOut() );

			// 再利用ボタン
			_Parent.StartCoroutine( PlayReloadOut() );

			// 下のボタン達
			_Parent.StartCoroutine( PlayButtonsOut() );

			// プレイヤー選択を非表示
			baseObj.SetActive( false );

			// 選んだプレイヤーの大きさと位置をリストと一致させる
			clone.transform.parent = baseObj.transform.parent;
			// The clone is first placed under baseObj's parent, so the copied scale and position
			// match the list, with z 100 lower. Setting transform.parent to the select root
			// afterwards keeps its world position.
			clone.transform.localScale = new Vector3( baseObj.transform.transform.localScale.x, baseObj.transform.transform.localScale.y, baseObj.transform.transform.localScale.z );
			clone.transform.localPosition = new Vector3( baseObj.transform.transform.localPosition.x, baseObj.transform.transform.localPosition.y, baseObj.transform.transform.localPosition.z - 100 );
			clone.name = "PlayerBoxClone";
			clone.SetActive( true );
			clone.transform.parent = _SelectRoot.transform;

			// 選んだプレイヤーを動かす
			MoveToGoal playerAnime = clone.AddComponent<MoveToGoal>();

			playerAnime.WaitTime = 0;
			playerAnime.AnimeTime = 0.3f;
			playerAnime.GoalPos = new Vector3( 88, 54, clone.transform.localPosition.z );
			// When the move finishes, taps are unblocked, the confirm panel's default clip plays,
			// the hidden list entry is shown again and endAction runs.
			playerAnime.StartAnime( () =>
			{
				main.InvalidTap( false );

				GameObject confObj = Util.Find( _SelectRoot, "ButtonConf", true );
				Animation confAnime = confObj.GetComponent<Animation>();
				confAnime.gameObject.SetActive( true );
				confAnime.Play();

				// プレイヤー選択を表示
				baseObj.SetActive( true );

				if ( endAction != null )
				{
					endAction();
				}
			} );
		}
	}

	public class Start : Base
	{
		/// <summary>
		/// Pause in seconds after the text animation ends and before the progress box appears.
		/// </summary>
		protected const float DELAY_TIME = 1;

		public Start( Vs parent )
			:base(  parent )
		{
		}

		/// <summary>
		/// Opening sequence. It resets the panel, clears the loading and wait panels, plays
		/// TextAnim under panelRoot, starts the START speech, waits DELAY_TIME, then shows ProgBox.
		/// </summary>
		public IEnumerator Play( GameObject panelRoot, Action EndAnime )
		{
			main.InvalidTap( true );

			// 画像隠す
			HideSelecePanel();

			// ローディングパネル非表示
			main.SetNowLodingPanel( false );

			// 通信中パネル
			main.SetWaitPanel( false );

			// アニメーション
			GameObject Obj = Util.Find( panelRoot, "TextAnim", true );
			Animation textanim = Obj.GetComponent<Animation>();
			Obj.SetActive( true );
			textanim.Play();
			yield return 0;

			while ( textanim.isPlaying )
			{
				yield return 0;
			}

			// ここで演出が入る
			CharaEventStart( VsStatus.WORD_TYPE.START, EndAnime );

			// テキストアニメーションが終わりちょっと止まる
			float count = 0;
			while ( count < DELAY_TIME )
			{
				// The delay adds deltaTime on each frame, so it lasts about one second of frame
				// time.
				count += Time.deltaTime;
				yield return 0;
			}

			// プログレスゲージ
			Util.Find( panelRoot, "ProgBox", true ).SetActive( true );
			AudioToolkitRequest.PlaySE( "se_sucs_slid_bar" );

			main.InvalidTap( false );
			yield break;
		}
	}
}
