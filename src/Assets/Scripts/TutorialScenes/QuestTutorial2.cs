/*
 * Runs the second quest tutorial as a chain of coroutines and callbacks. Load pulls in the Quest,
 * CharacterEvent and Background scenes additively, keeps five objects from the quest UI under the
 * title menu's camera anchor, and reads the tutorial tables. Init builds the tutorial animator,
 * and QuestStart then drives the opening talk, a scripted battle, the clear talk and a fixed
 * reward dialog. Load must finish before Init, and Init before QuestStart, because later steps
 * read _MainData, _Loader, _CharaEventTop and _AnimeTutorial, which the earlier steps set. Destroy
 * tears the borrowed objects down again and is reached from the promotion callback at the end of
 * the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs.Page;
using Sollavo.Game.Background;
using SollaVan;
using SollaVan.Loader;
using SollaVan.Playing;

namespace BraleTor.Tutorial {

	public class QuestTutorial2 :
		QuestSceneTop {
		/// <summary>
		/// Built in Init. Its _CharaEventLoading flag gates Init, CharacterEventDestroy and the
		/// battle load.
		/// </summary>
		QuestAnimeTutorial _AnimeTutorial;
		/// <summary>
		/// Kept after Load so RewardDialog can fetch the phase 2 mini character command from it.
		/// </summary>
		TutorialDataLoader _Loader;

		MainData _MainData;

		/// <summary>
		/// Found when the battle scene loads, switched off for the battle and switched back on in
		/// EndBattleScene.
		/// </summary>
		GameObject _TouchEffectCamera;

		public QuestTutorial2 ()
		{
		}

		public IEnumerator Load()
		{
			//------メニュー画面が読み込まれるまで待機------
			GameObject menu = Util.Find("TitleRoot", "Camera/Anchor");


			//------クエストメイン画面読み込み------
			var async = Application.LoadLevelAdditiveAsync("Quest");
			yield return async;
			var SceneTop = Util.FindActive("Quest UI Root (2D)", true);

			//[Anchor(Menu).00_BattleCount 00_bk 00_GameOverAnim 00_StageStatus 00_StageClear]
			GameObject AnchorMenu = Util.Find(SceneTop, "Anchor(Menu)" );
			_BattleCount = Util.Find(AnchorMenu, "00_BattleCount");
			_Bk = Util.Find(AnchorMenu, "00_bk");
			_GameOverAnim = Util.Find(AnchorMenu, "00_GameOverAnim");
			_StageClear = Util.Find(AnchorMenu, "00_StageClear");
			_StageStatus = Util.Find(AnchorMenu, "00_StageStatus");

			// Reparenting onto the menu anchor keeps these five objects alive when the quest UI
			// root, with every child still under it, is destroyed below.
			_BattleCount.transform.parent = menu.transform;
			_Bk.transform.parent = menu.transform;
			_GameOverAnim.transform.parent = menu.transform;
			_StageClear.transform.parent = menu.transform;
			_StageStatus.transform.parent = menu.transform;

			// Only logs the name of every audio source under the root, inactive ones included,
			// before the root goes away.
			AudioSource[] alist = SceneTop.GetComponentsInChildren<AudioSource>(true);
			foreach(AudioSource audio in alist) {
				DebugTool.Log("find audio:" + audio.name);
			}
			Destroy(SceneTop);
			//------クエストメイン画面読み込み------


			//------キャラクターイベント画面読み込み------
			async = Application.LoadLevelAdditiveAsync("CharacterEvent");
			yield return async;

			// Waits one more frame before looking up CharacterEventSceneTop in the newly loaded
			// scene.
			yield return 0;

			_CharaEventTop = Util.GetComponent<CharacterEventSceneTop>(
				Util.FindActive("CharacterEventSceneTop", true), true
				);
			//------キャラクターイベント画面読み込み------


			//------背景画面読み込み------
			async = Application.LoadLevelAdditiveAsync("Background");
			yield return async;
			yield return 0;

			_BackgroundTop = Util.FindActive("BackgroundTop", true);

			var loader = new Loader();
			// Background row 11 supplies the file name, and the texture path is built under
			// /Archive/Quest/Background/.
			string bgname = MasterDB.GetBackgroundById(11).background_name;
			yield return StartCoroutine(loader.SetBackgroundTexture(_BackgroundTop, "/Archive/Quest/Background/"+bgname));
			//------背景画面読み込み------

			//------チュートリアルコマンド読み込み------
			_Loader = new TutorialDataLoader();
			// The loader runs on this component's coroutines, so the tables exist before row 2 is
			// read; GetMainData gives null when no row 2 exists.
			yield return StartCoroutine(_Loader.Loading(this));

			_MainData = _Loader.GetMainData(2);
			//------チュートリアルコマンド読み込み------
		}

		public IEnumerator Init()
		{
			_AnimeTutorial = new QuestAnimeTutorial(this);
			// Holds Init open, checking once per frame, until the animator's character event
			// loading flag drops.
			while(_AnimeTutorial._CharaEventLoading) {
				yield return 0;
			}
		}

		public void Destroy()
		{
			if(_CharaEventTop != null) {//キャラクターイベントシーンで使用するオブジェクトをレイヤーだけ変えて使いまわしている為、先に削除しておかないとならない
				StartCoroutine(CharacterEventDestroy());
			}

			// DestroyObject skips null fields, so calling Destroy again after the fields are
			// cleared below does nothing.
			DestroyObject(_BattleCount);
			DestroyObject(_Bk);
			DestroyObject(_GameOverAnim);
			DestroyObject(_StageClear);
			DestroyObject(_StageStatus);

			DestroyObject(_BackgroundTop);

			_BattleCount = null;
			_Bk = null;
			_GameOverAnim = null;
			_StageClear = null;
			_StageStatus = null;

			_CharaEventTop = null;
			_BackgroundTop = null;

		}

		private void DestroyObject(GameObject obj)
		{
			if(obj != null) {
				Destroy(obj);
			}
		}

		private IEnumerator CharacterEventDestroy()
		{
			// Tears down only when the animator is not mid-load; otherwise the coroutine ends at
			// once and does nothing.
			if(!_AnimeTutorial._CharaEventLoading) {
				// Copied to a local because StartCoroutine runs this coroutine up to its first
				// yield, after which Destroy sets _CharaEventTop to null; the wait and the final
				// destroy use this copy.
				var charaEventTop = _CharaEventTop;
				bool isDeleting = true;
				_CharaEventTop.EndAnimation( ()
				                             => {
					                             isDeleting = false;
				                             }
				                             );

				while(isDeleting) {
					yield return 0;
				}

				DestroyObject(charaEventTop.gameObject);
				_CharaEventTop = null;
			}
		}

		public void QuestStart()
		{
			AudioToolkitRequest.PlayBGM( "mm_14", false );
			PhaseFirst();
		}

		private void PhaseFirst()
		{
			// Player and enemy ids, messages and stage name come from row 2 of the tutorial table.
			// The callback fires after the opening talk and starts the battle load.
			StartCoroutine(
				_AnimeTutorial.PlayStartTutorial((CharacterID)_MainData.player_chara_id, (CharacterID)_MainData.enemy_chara_id,
				                                 _MainData.player_msg_start,
				                                 _MainData.enemy_msg,
				                                 () =>
				                                 {
					StartCoroutine(LoadBattleScene());
				}
				,"1","1", _MainData.stage_name, false)
			);
		}

		private IEnumerator LoadBattleScene()
		{
			Hide();

			// Raising the flag first makes the loop below hold the battle load until it drops
			// again, which can happen after the EndAnimation callback calls Ready.
			_AnimeTutorial._CharaEventLoading = true;
			_CharaEventTop.EndAnimation( ()
			                            => {
							// Destroys every child of the character event manager clone, then
							// clears the scene top and signals the animator ready.
							var obj = Util.FindActive("CharacterEventManagerMain(Clone)",true);
							foreach(Transform t in obj.transform) {
								var o = t.gameObject;
								Destroy(o);
							}

							_CharaEventTop.Clear();
							_AnimeTutorial.Ready();
						}
			                            );
			while(_AnimeTutorial._CharaEventLoading) {
				yield return 0;
			}

			var async = Application.LoadLevelAdditiveAsync("Battle");
			yield return async;
			yield return 0;

			// Only the tutorial pattern and the two names are set here. User 0 gets the player's
			// name, and user 1 gets the enemy name from row 2.
			BattleInfo2 battleInfo = new BattleInfo2();
			battleInfo.Parameter.TutorialPattern = 2;
			battleInfo.Users[0].Name = UserData.userData.info.user_name;
			battleInfo.Users[1].Name = _MainData.enemy_name;

			_TouchEffectCamera = GameObject.Find("TouchEffectCamera");
			// GameObject.Find only sees active objects, so the camera is found before it is
			// switched off and kept in a field for EndBattleScene.
			_TouchEffectCamera.SetActive(false);
			
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>( Util.FindActive("BattleSceneTop2",true), true);
			// ReadyAnimation and StartAnimation run in sequence, and EndBattleScene runs only from
			// the start animation's callback.
			top.ReadyAnimation(battleInfo, ()=>{
				top.StartAnimation(
					()=>{
						EndBattleScene();
					}
					);
			} );
		}
		
		private void EndBattleScene()
		{
			_TouchEffectCamera.SetActive(true);
			// Looks the battle top up again instead of storing it, clears it and destroys its
			// object.
			BattleSceneTop2 battleSceneTop = Util.GetComponent<BattleSceneTop2>( Util.FindActive("BattleSceneTop2",true), true);
			battleSceneTop.Clear();
			Destroy (battleSceneTop.gameObject);

			AudioToolkitRequest.PlayBGM( _MainData.bgm, false);
			// _IsBattle is cleared before the clear talk starts.
			_IsBattle = false;
			PhaseSecond();

		}

		private void PhaseSecond()
		{
			StartCoroutine(
				_AnimeTutorial.PlayClearTutorial(
					_MainData.player_msg_clear
					,()=>{RewardDialog();}
					)
				);
		}

		private void RewardDialog()
		{
			//------演出表示------
			RewardResultInfo info = new RewardResultInfo();
			// Reward values are fixed numbers, not read from the tutorial tables, and the before
			// and after experience are equal.
			info.SetBeforeExp(210);
			info.SetExp(210);
			info.AddCurrency (2, 420);
			info.AddCurrency (3, 35);
			info.AddCurrency (5001, 21);
		
			List<CardInfo> rewardCardList = new List<CardInfo>();
			// One fixed card forms the whole reward card list.
			CardInfo cardInfo = MasterDBUtil.MakeCardInfo(101012031L, 1, 1, false, true);
			rewardCardList.Add(cardInfo);
			info.SetRewardCardList(rewardCardList);

			RewardResult result = RewardResult.ShowResultDialog ();
			
			result.SetRewardInfo(info);
			// When the dialog ends, the promotion effect plays between the two battle classes of
			// row 2.
			result.SetEndAction(()=>{
				var promotion = PromotionResult.Instance ();
				promotion.Play(_MainData.battle_class_before, _MainData.battle_class_after, 

				               ()=>{
					// First promotion callback: tears down this tutorial scene, then moves
					// TutorialMain to its next phase and shows it.
					Destroy();
					TutorialMain main = Util.FindActive("TutorialMain(Clone)",true).GetComponent<TutorialMain>();
					main.ShiftPhase();
					main.Show();
				},()=>{
					// Second promotion callback: queues the phase 2 mini character event and a
					// command that removes the touch screen hook, but only when such a command
					// exists.
					TutorialCommandCharacterMiniEvent command = _Loader.GetMiniCharaCommand(2);
					if(command != null) {
						TutorialMain main = Util.FindActive("TutorialMain(Clone)",true).GetComponent<TutorialMain>();
						main.CommandAdd(command);
						main.CommandAdd(new TutorialCommandDeleteHookTouchScreen());
					}
				});
			});
			result.StartAnimation();
		}
	}
}
