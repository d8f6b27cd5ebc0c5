/*
 * Runs the full scripted first quest: opening, battle, clear and rewards. Load must complete
 * before Init and QuestStart, because they rely on _MainData, _Loader, _CharaEventTop and
 * _AnimeTutorial. The phases chain by callbacks: the opening ends in mini-character command 1,
 * whose finish fades out into LoadBattleScene. The end of the battle leads through coEndBattle to
 * PhaseSecond, and the clear message opens RewardDialog. UpdateRewardDialog advances the dialog by
 * polling its TutorialStep and queuing commands 2 to 6. Closing the dialog fades out, and
 * MyDestroy invokes the callback given to QuestStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Game;
using Sollavo.Game.Background;
using SollaVan;
using SollaVan.Playing;

namespace BraleTor.Tutorial {
	public class QuestTutorial : QuestSceneTop {
		/// <summary>チュートリアル専用アニメ</summary>
		private QuestAnimeTutorial _AnimeTutorial = null;
		/// <summary>ローダ</summary>
		private TutorialDataLoader _Loader = null;
		/// <summary>メインデータ</summary>
		private MainData _MainData = null;
		/// <summary>終了後のコールバック</summary>
		private System.Action _EndCallback = null;
		/// <summary>TutorialMain</summary>
		private TutorialMain _TutorialMain = null;
		/// <summary>親オブジェクト</summary>
		private GameObject _ObjParent = null;
		/// <summary>タッチエフェクトカメラの参照</summary>
		private GameObject _TouchEffectCamera = null;

		public QuestTutorial()
			: base() {
		}

		public IEnumerator Load(GameObject parent) {
			// The HUD objects are moved under this panel, and its z position is shifted while the
			// reward dialog is shown.
			_ObjParent = Util.Find(parent,"UI Root (2D)/TutorialCamera/Anchor/Panel (TouchRegion)");
			// シーン読み込み・HUD
			AsyncOperation async = Application.LoadLevelAdditiveAsync("Quest");
			yield return async;
			GameObject SceneTop = Util.FindActive("Quest UI Root (2D)");
			GameObject AnchorMenu = Util.Find(SceneTop, "Anchor(Menu)");
			this._BattleCount = Util.Find(AnchorMenu, "00_BattleCount");
			this._Bk = Util.Find(AnchorMenu, "00_bk");
			this._GameOverAnim = Util.Find(AnchorMenu, "00_GameOverAnim");
			this._StageClear = Util.Find(AnchorMenu, "00_StageClear");
			this._StageStatus = Util.Find(AnchorMenu, "00_StageStatus");
			// 見えなくして、親を変えて、anchorの破棄
			this._BattleCount.SetActive(false);
			this._Bk.SetActive(false);
			this._GameOverAnim.SetActive(false);
			this._StageClear.SetActive(false);
			this._StageStatus.SetActive(false);
			this._BattleCount.transform.parent = _ObjParent.transform;
			this._Bk.transform.parent = _ObjParent.transform;
			this._GameOverAnim.transform.parent = _ObjParent.transform;
			this._StageClear.transform.parent = _ObjParent.transform;
			this._StageStatus.transform.parent = _ObjParent.transform;
			this._BattleCount.layer = 22;
			this._Bk.layer = 22;
			this._GameOverAnim.layer = 22;
			this._StageClear.layer = 22;
			this._StageStatus.layer = 22;
			Util.Destroy(SceneTop);
			// シーン読み込み・キャラクターイベント
			async = Application.LoadLevelAdditiveAsync("CharacterEvent");
			yield return async;
			yield return 0;
			this._CharaEventTop = Util.GetComponent<CharacterEventSceneTop>(Util.FindActive("CharacterEventSceneTop"));
			// シーン読み込み・背景
			async = Application.LoadLevelAdditiveAsync("Background");
			yield return async;
			yield return 0;
			_BackgroundTop = Util.FindActive("BackgroundTop");
			// サーバー同様に背景データ取得
			var loader = new Sollavo.Game.Background.Loader();
			// The background id is fixed at 11 here rather than read from main data, which is
			// loaded only afterwards.
			string bgname = MasterDB.GetBackgroundById(11).background_name;
			yield return StartCoroutine(loader.SetBackgroundTexture(_BackgroundTop,"/Archive/Quest/Background/" + bgname));
			// チュートリアルデータ ロード
			_Loader = new TutorialDataLoader();
			// A null path is passed to the loader here, whereas the instant stages pass a
			// directory name.
			yield return StartCoroutine(_Loader.Loading(this, null));
			// メインデータ 取得
			_MainData = _Loader.GetMainData(1);
		}

		public IEnumerator Init(TutorialMain tutorialMain) {
			_TutorialMain = tutorialMain;
			// クエストアニメクラス生成(戦闘前まで使ってるアニメ)
			_AnimeTutorial = new QuestAnimeTutorial(this);
			while(_AnimeTutorial._CharaEventLoading) {
				yield return 0;
			}
		}

		public void MyDestroy(System.Action callback) {
			StartCoroutine(coDestroy(callback));
		}

		private IEnumerator coDestroy(System.Action callback) {
			yield return 0;
			yield return 0;
			// 各オブジェクト破棄
			Util.Destroy(this._BattleCount);
			Util.Destroy(this._Bk);
			Util.Destroy(this._GameOverAnim);
			Util.Destroy(this._StageClear);
			Util.Destroy(this._StageStatus);
			Util.Destroy(_BackgroundTop);
			this._BattleCount = null;
			this._Bk = null;
			this._GameOverAnim = null;
			this._StageClear = null;
			this._StageStatus = null;
			if(_BackgroundTop != null) {
				Util.Destroy(_BackgroundTop);
				_BackgroundTop = null;
			}
			// キャラクターイベント破棄
			if(_CharaEventTop != null) {
				_CharaEventTop.EndAnimation(()=>{
					Util.Destroy(_CharaEventTop.gameObject);
					_CharaEventTop = null;
					// コールバック
					callback();
				});
			}
			else {
				// コールバック
				callback();
			}
		}

		public void QuestStart(System.Action endCallback) {
			_EndCallback = endCallback;
			// 戦闘開始演出
			PhaseFirst();
		}

		private void PhaseFirst() {
			// 戦闘開始演出実行
			StartCoroutine(_AnimeTutorial.PlayStartTutorial(
				(CharacterID)_MainData.player_chara_id,
				(CharacterID)_MainData.enemy_chara_id,
				_MainData.player_msg_start,
				_MainData.enemy_msg,				
				new System.Action(() => {
					// With no command 1, nothing is queued and the battle scene is never loaded.
					var cmd = _Loader.GetMiniCharaCommand(1);
					if(cmd != null) {
						_TutorialMain.CommandAdd(cmd);
						// This handler is assigned after CommandAdd, and later steps reassign
						// CommandFinishAction with handlers of their own.
						_TutorialMain.CommandFinishAction = new System.Action(() => {
							_TutorialMain.FadeOut(() => {
								StartCoroutine(LoadBattleScene());
							});
						});
					}
				}),
				/*Round*/"1", /*TotalRound*/"1",
				/*Stage name*/_MainData.stage_name, /*is_special*/false,
				/*Street number*/"1", /*Area number*/"1"));
		}

		private IEnumerator LoadBattleScene() {
			// ロードパネルを表示
			_TutorialMain.SetNowLoadingPanel(true);
			yield return 0;
			yield return 0;
			// 暗転用黒パネルのαを戻しておく
			_TutorialMain.FadeReset(0f);
			// 見えなくしたり破棄
			Hide();
			// キャラクターイベントの終了を待つ
			_AnimeTutorial._CharaEventLoading = true;
			_CharaEventTop.EndAnimation(() => {
				// ブラー掛かっていたらたブラー破棄
				GameObject obj = Util.FindActive("CharacterEventManagerMain(Clone)");
				// Children of the character-event manager, including any blur, are destroyed
				// before Clear.
				foreach(Transform child in obj.transform) {
					GameObject.Destroy(child.gameObject);
				}
				// キャラクターイベント破棄
				_CharaEventTop.Clear();
				// クエストアニメクラス生成
				_AnimeTutorial.Ready();
			});
			while(_AnimeTutorial._CharaEventLoading) {
				yield return 0;
			}
			// バトル開始前からシーンを読み込んでおく
			AsyncOperation async = Application.LoadLevelAdditiveAsync("Battle");
			yield return async;
			yield return 0;
			// バトルシーンで呼ぶBattleInfo情報の作成
			BattleInfo2 battleInfo = new BattleInfo2();
			// 使う情報もチュートリアル用のものに
			battleInfo.Parameter.TutorialPattern = 1;
			battleInfo.Users[0].Name = string.Empty;
			battleInfo.Users[1].Name = _MainData.enemy_name;
			// 判定系に見えない謎タッチエフェクトは非表示っぽくしておく
			_TouchEffectCamera = GameObject.Find("TouchEffectCamera");
			_TouchEffectCamera.SetActive(false);
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2"));
			// _IsBattle is raised before the loading panel is hidden and the animation starts;
			// coEndBattle lowers it again.
			top.ReadyAnimation(battleInfo, () => {
				// 戦闘状態に
				_IsBattle = true;
				// ロードパネルを表示
				_TutorialMain.SetNowLoadingPanel(false);
				// 演出スタート
				top.StartAnimation(EndBattleScene);
			});
		}

		private void EndBattleScene() {
			StartCoroutine(coEndBattle());
			// The touch-effect camera is re-enabled at once, while coEndBattle continues over the
			// next frames.
			_TouchEffectCamera.SetActive(true);
		}

		private IEnumerator coEndBattle() {
			_IsBattle = false;
			// 暗転図を戻す
			_TutorialMain.FadeReset(1f);
			yield return 0;
			// バトル演出 破棄
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2"));
			top.Clear();
			// BattleSceneTop2破棄
			GameObject.Destroy(top.gameObject);
			yield return 0;
			// BGM 開始
			AudioToolkitRequest.PlayBGM(_MainData.bgm,false);
			// リザルト演出開始の転換
			_TutorialMain.FadeIn(() => {
				// クリア演出
				PhaseSecond();
			});
		}

		private void PhaseSecond() {
			StartCoroutine(_AnimeTutorial.PlayClearTutorial(
				_MainData.player_msg_clear,
				new System.Action(() => {
					// リザルト表示
					RewardDialog();
				})
			));
		}

		private void RewardDialog() {
			// The reward contents are fixed values: 300 exp starting from 0, four currency entries
			// and four cards with fixed master ids.
			RewardResultInfo res = new RewardResultInfo();
			res.SetBeforeExp(0);
			res.SetExp(300);
			res.AddCurrency(2, 500);
			res.AddCurrency(3, 30);
			res.AddCurrency(4001, 1);
			res.AddCurrency(5001, 20);
			List<CardInfo> rewards = new List<CardInfo>();
			CardInfo card = MasterDBUtil.MakeCardInfo(101001012,1,1,false,true);
			rewards.Add(card);
			card = MasterDBUtil.MakeCardInfo(101003011,1,1,false,true);
			rewards.Add(card);
			card = MasterDBUtil.MakeCardInfo(101002011,1,1,false,true);
			rewards.Add(card);
			card = MasterDBUtil.MakeCardInfo(101007011,1,1,false,true);
			rewards.Add(card);
			res.SetRewardCardList(rewards);
			// リザルト作成
			RewardResult resultDialog = RewardResult.ShowResultDialog(_TutorialMain.TouchRegion.transform.parent.gameObject);
			resultDialog.SetRewardInfo(res);
			// Ending the dialog fades out, returns _ObjParent to z -56, shows the loading panel,
			// and destroys the quest objects, which finally calls the QuestStart callback.
			resultDialog.SetEndAction(new System.Action(()=> {
				// チュートリアル終了に見せる演出とデータの破棄
				_TutorialMain.FadeOut(()=>{
					// 座標を初期に戻してから
					_ObjParent.transform.localPosition = new Vector3(_ObjParent.transform.localPosition.x,
					                                                _ObjParent.transform.localPosition.y,-56);
					// ロードパネルを出して置く
					_TutorialMain.SetNowLoadingPanel(true);
					// クエスト画面の親データも破棄
					MyDestroy(_EndCallback);
				});
			}));
			// TutorialStep starts at 0 before UpdateRewardDialog begins polling it.
			resultDialog.TutorialStep = 0;
			// 当たり判定系などに見えない表示系の、タッチエフェクト表示を邪魔しないために
			resultDialog.gameObject.transform.localPosition = new Vector3(resultDialog.gameObject.transform.localPosition.x,
			                                                    		resultDialog.gameObject.transform.localPosition.y,
			                                                    		-2);
			StartCoroutine(UpdateRewardDialog(resultDialog));
			// 座標を最前面ほどに動かす
			_ObjParent.transform.localPosition = new Vector3(_ObjParent.transform.localPosition.x,
			                                				 _ObjParent.transform.localPosition.y,0);
			// 表示開始
			resultDialog.StartTutorialAnimation();
		}

		private IEnumerator UpdateRewardDialog(RewardResult dialog) {
			// Each loop waits until the dialog reaches the next step. IsTutorialWait is cleared
			// after the command or touch sequence for that step has finished.
			while(dialog.TutorialStep < 1) {
				yield return 0;
			}
			dialog.IsTutorialWait = false;
			// 所持リング表示後にウィンドウ拡大してコマンド発行
			while(dialog.TutorialStep < 2) {
				yield return 0;
			}
			// Step 2 queues command 2. Its finish calls AppealRegion with the vectors below, and
			// that callback resets the region and queues command 3, whose finish clears
			// IsTutorialWait.
			TutorialCommandCharacterMiniEvent cmd = _Loader.GetMiniCharaCommand(2);
			_TutorialMain.CommandAdd(cmd);
			_TutorialMain.CommandFinishAction = new System.Action(() => {
				// 続いてAppealRegion
				_TutorialMain.AppealRegion.Call(new Vector3(-13,-57,0),new Vector3(270,86,1),() => {
					// 追加登場カードの表示を手伝う感じに
					_TutorialMain.AppealRegion.Reset();
					// 追加カードタッチ後にコマンド発行
					TutorialCommandCharacterMiniEvent cmdb = _Loader.GetMiniCharaCommand(3);
					_TutorialMain.CommandAdd(cmdb);
					_TutorialMain.CommandFinishAction = new System.Action(() => {
						dialog.IsTutorialWait = false;
					});
				});
				// Played right after AppealRegion.Call returns, not from its callback.
				AudioToolkitRequest.PlaySE("se_ttl_01");
			});
			// 次の段階
			while(dialog.TutorialStep < 3) {
				yield return 0;
			}
			// Step 3 needs only command 4 before IsTutorialWait is cleared.
			cmd = _Loader.GetMiniCharaCommand(4);
			_TutorialMain.CommandAdd(cmd);
			_TutorialMain.CommandFinishAction = new System.Action(() => {
				dialog.IsTutorialWait = false;
			});
			// 次の段階
			while(dialog.TutorialStep < 4) {
				yield return 0;
			}
			// Step 4 repeats the step-2 pattern with another region and commands 5 and 6. No
			// further step is awaited, so the coroutine ends after this.
			cmd = _Loader.GetMiniCharaCommand(5);
			_TutorialMain.CommandAdd(cmd);
			_TutorialMain.CommandFinishAction = new System.Action(() => {
				// AppealRegionでコマンド発行
				_TutorialMain.AppealRegion.Call(new Vector3(-235,85,0),new Vector3(180,80,1),() => {
					// 追加カードタッチ
					_TutorialMain.AppealRegion.Reset();
					// ヒントカードタッチ後にコマンド発行
					TutorialCommandCharacterMiniEvent cmdb = _Loader.GetMiniCharaCommand(6);
					_TutorialMain.CommandAdd(cmdb);
					_TutorialMain.CommandFinishAction = new System.Action(() => {
						dialog.IsTutorialWait = false;
					});
				});
				AudioToolkitRequest.PlaySE("se_ttl_01");
			});
		}
	}
}
