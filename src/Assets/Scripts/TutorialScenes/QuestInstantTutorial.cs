/*
 * Base for instant tutorial stages; it builds a quest screen from additively loaded scenes and
 * runs one scripted battle. InstantLoad loads the Quest HUD, CharacterEvent and Background scenes
 * plus the tutorial data, and keeps the HUD objects under a hand-icon panel. It must finish before
 * InstantLoadBattleScene, which needs _MainData, _AnimeTutorial and _CharaEventTop.
 * InstantLoadBattleScene hides the quest screen and starts the Battle scene. InstantEndBattleScene
 * tears it down and calls the stored callback, and InstantDestroy removes everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Game.Background;
using Sollavo.Game;
using SollaVan;
using SollaVan.Playing;

namespace BraleTor.Tutorial {
	public class QuestInstantTutorial : QuestSceneTop {
		/// <summary>クエストアニメ</summary>
		protected QuestAnimeTutorial _AnimeTutorial = null;
		/// <summary>ローダ</summary>
		protected TutorialDataLoader _Loader = null;
		/// <summary>メインデータ</summary>
		protected MainData _MainData = null;
		/// <summary>タッチエフェクトカメラの参照</summary>
		private GameObject _TouchEffectCamera = null;
		/// <summary>TutorialMain</summary>
		protected TutorialInstantMain _Tutorial = null;
		/// <summary>バトルに使うパターン</summary>
		private int _TutorialPattern = 0;
		private System.Action _BattleEndCallback = null;

		public QuestInstantTutorial()
			: base() {
		}

		protected IEnumerator InstantLoad(string loadPath, int dataIndex, TutorialInstantMain tutorial,System.Action callback) {
			// 変数・参照取得
			_Tutorial = tutorial;
			// The loading panel stays up until the character events are ready at the end of this
			// coroutine.
			_Tutorial.SetNowLodingPanel(true);
			GameObject parent = Util.Find(tutorial.gameObject,"UI Root (2D)/TutorialCamera/Anchor/Panel (HandIcon)");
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
			// Reparenting before SceneTop is destroyed keeps these five HUD objects alive while
			// the rest of the Quest UI root goes.
			this._BattleCount.transform.parent = parent.transform;
			this._Bk.transform.parent = parent.transform;
			this._GameOverAnim.transform.parent = parent.transform;
			this._StageClear.transform.parent = parent.transform;
			this._StageStatus.transform.parent = parent.transform;
			Util.Destroy(SceneTop);
			// シーン読み込み・キャラクターイベント
			async = Application.LoadLevelAdditiveAsync("CharacterEvent");
			yield return async;
			yield return 0;
			this._CharaEventTop = Util.GetComponent<CharacterEventSceneTop>(Util.FindActive("CharacterEventSceneTop"));
			// チュートリアルデータ ロード
			_Loader = new TutorialDataLoader();
			yield return StartCoroutine(_Loader.Loading(this, loadPath));
			// メインデータ 取得
			_MainData = _Loader.GetMainData(dataIndex);
			// シーン読み込み・背景
			async = Application.LoadLevelAdditiveAsync("Background");
			yield return async;
			yield return 0;
			_BackgroundTop = Util.FindActive("BackgroundTop");
			// サーバー同様に背景データ取得
			var loader = new Sollavo.Game.Background.Loader();
			string bgname = MasterDB.GetBackgroundById(_MainData.bg_id).background_name;
			yield return StartCoroutine(loader.SetBackgroundTexture(_BackgroundTop,"/Archive/Quest/Background/" + bgname));
			// アニメクラス生成
			_AnimeTutorial = new QuestAnimeTutorial(this);
			// The callback runs only once _CharaEventLoading has turned false.
			while(_AnimeTutorial._CharaEventLoading) {
				yield return 0;
			}
			_Tutorial.SetNowLodingPanel(false);
			// コールバック
			if(callback != null) {
				callback();
			}
		}

		public void InstantDestroy(System.Action callback) {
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
			_BackgroundTop = null;
			// ひょっとするとバトル演出も破棄
			GameObject obj = Util.FindActive("BattleSceneTop2",false);
			if(obj != null) {
				Util.Destroy(obj);
			}
			// キャラクターイベント破棄
			if(!_AnimeTutorial._CharaEventLoading) {
				_CharaEventTop.EndAnimation(() => {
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
			// This object is destroyed right away, even while the callback above is still pending
			// on EndAnimation.
			Util.Destroy(gameObject);
		}

		protected IEnumerator InstantLoadBattleScene(System.Action callback) {
			// コールバック
			_BattleEndCallback = callback;
			// チュートリアル用UI
			_Tutorial.SetNowLodingPanel(true);
			// 見えなくしたり破棄
			Hide();
			// キャラクターイベントの終了を待つ
			_AnimeTutorial._CharaEventLoading = true;
			_CharaEventTop.EndAnimation(() => {
				_CharaEventTop.Clear();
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
			// The battle variant comes from the stage's battle_pettern, and the player's name is
			// left empty.
			battleInfo.Parameter.TutorialPattern = _MainData.battle_pettern;
			battleInfo.Users[0].Name = string.Empty;
			battleInfo.Users[1].Name = _MainData.enemy_name;
			// 判定系に見えない謎タッチエフェクトは非表示っぽくしておく
			_TouchEffectCamera = GameObject.Find("TouchEffectCamera");
			_TouchEffectCamera.SetActive(false);
			// バトル終了後はBattleSceneTop2は残るっぽい
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2"));
			// まずは最初の演出を準備
			top.ReadyAnimation(battleInfo, () => {
				// UI表示
				_Tutorial.SetNowLodingPanel(false);
				// 演出スタート
				top.StartAnimation(InstantEndBattleScene);
				// 状態を変更
				_IsBattle = true;
			});
		}

		protected void InstantEndBattleScene() {
			// Calls made while no battle is running are ignored, so a repeated end notification
			// cannot destroy the battle twice or fire the callback again.
			if(!_IsBattle) {
				return;
			}
			// 判定系に見えない謎タッチエフェクトは再表示
			_TouchEffectCamera.SetActive(true);
			// バトル演出 破棄
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2"));
			top.Clear();
			GameObject.Destroy(top.gameObject);
			// BGM 開始
			AudioToolkitRequest.PlayBGM(_MainData.bgm,false);
			// 状態を変更
			_IsBattle = false;
			// コールバック
			if(_BattleEndCallback != null) {
				_BattleEndCallback();
			}
		}
	}
}
