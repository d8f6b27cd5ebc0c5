/*
 * Plays a list of events inside a running quest, reusing the quest's character scene instead of
 * loading one. It first cycles the existing character layer through its end and ready animations.
 * It then loads the front-effect scene, records the time scale, UI root visibility and BGM, plays
 * every event, and restores those values. Teardown destroys only the effect root. The character
 * layer is returned to its ready state before the end callback runs and the object is destroyed. A
 * new skit is refused while an object named SKIT_OBJECT_NAME exists.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using EvnoLix.Csv;

namespace EvnoLix {
	public class QuestSkit : SkitBase {

		protected System.Action _PlayEndAction;

		private AudioToolkitBgmInfo	_BeforeBgmInfo;
		private bool				_BeforeMainRootState;
		private float				_BeforeTimeScale;
		private CharacterEventSceneTop	_CharacterEventSceneTop;

		public static void SkitPlay (List<int> eventList,System.Action playEndAction = null)
		{
			main.SetNowLodingPanel(true);

			// An existing skit object blocks this request; it is only logged and playEndAction is
			// dropped.
			GameObject skitObj = GameObject.Find (SKIT_OBJECT_NAME);
			if (skitObj == null) {
				skitObj = new GameObject ();
				skitObj.name = SKIT_OBJECT_NAME;
				QuestSkit skit = Util.AddComponentIfNotExist<QuestSkit> (skitObj);
				skit.LoadAndPlay (eventList, playEndAction);
			} else {
				DebugTool.Log ("スキットが残っています。");
			}
		}

		public void MyDestroy() {
			if (State == STATE.NONE || State == STATE.END ) {
				DestroyFrontEffectObject ();
				// The callback and Destroy wait until SetupForQuest finishes, so the callback runs
				// only after the character layer is ready again.
				StartCoroutine (SetupForQuest ( () => {
					if (_PlayEndAction != null)
						_PlayEndAction ();
					Destroy (gameObject);
				}));
			} else {
				DebugTool.LogError ("まだ何らかの処理中なので削除は行いません。確認してください。");
			}
		}

		private IEnumerator SetupForQuest(System.Action callback) {
			// Null when loading failed; the callback then runs at once.
			if (_CharacterEventSceneTop == null) {
				callback ();
				yield break;
			}
			// _CharaAnimationEnd is false when the current event's end animation has not run yet,
			// for example after Skip mid-event; it is played and the layer cleared first.
			if (!_CharaAnimationEnd) {
				bool waitEnd = true;
				_CharacterEventSceneTop.EndAnimation (() => {
					waitEnd = false;
				});

				while (waitEnd) {
					yield return 0;
				}
				_CharacterEventSceneTop.Clear ();
			}

			bool waitReady = true;
			// Passes false where the quest start passes true; null places no characters
			// beforehand.
			_CharacterEventSceneTop.ReadyAnimation (new CharacterEventInfo (), () => {
				waitReady = false;
			},false,null);

			while (waitReady) {
				yield return 0;
			}
			callback ();
		}

		public void Skip() {
			main.objectUIRoot2D.SetActive (_BeforeMainRootState);
			AudioToolkitRequest.RemoveTempController ();
			if (_BeforeBgmInfo != null && _BeforeBgmInfo.ID != null)	// BGM止めてmovie入った時にここがnull落ちするのを対策
				AudioToolkitRequest.PlayBGM (_BeforeBgmInfo.ID,false);

			Time.timeScale = _BeforeTimeScale;
			State = SkitBase.STATE.END;
			MyDestroy ();
		}

		/// <summary>
		/// A null list becomes empty, which DataLoad rejects, so the coroutine reaches the failure
		/// log and MyDestroy.
		/// </summary>
		public void LoadAndPlay(List<int> eventList,System.Action playEndAction = null) {
			_PlayEndAction = playEndAction;
			if (eventList == null) {
				LoadEventList = new List<int> ();
			} else {
				LoadEventList = eventList;
			}
			StartCoroutine (LoadingAndStartPlay ());
		}

		protected IEnumerator LoadingAndStartPlay() {
			yield return StartCoroutine (DataLoad ());

			// 読み込みの完了確認が必要
			if ( _Loader != null && _Loader.IsComplete ) {
				// The search includes inactive objects; without the quest's character scene the
				// coroutine ends here, skipping the restore steps and MyDestroy below.
				GameObject obj = Util.FindActive ("CharacterEventSceneTop", true);
				if (obj == null) {
					DebugTool.LogError ("クエストの中に呼び出す前提です。確認をお願いします。");
					yield break;
				}
				_CharacterEventSceneTop = Util.GetComponent<CharacterEventSceneTop> (obj);

				bool waitReady = true;
				// The ready call is chained inside the end callback so the two animations never
				// overlap; waitReady clears only after both finish.
				_CharacterEventSceneTop.EndAnimation (() => {
					_CharacterEventSceneTop.ReadyAnimation (new CharacterEventInfo (), () => {
						waitReady = false;
					},true,null);
				});

				while (waitReady) {
					yield return 0;
				}

				// Marks the end animation as still owed, so a teardown before the first event ends
				// plays it in SetupForQuest.
				_CharaAnimationEnd = false;

				yield return StartCoroutine (FrontEffectLoad ());

				_BeforeTimeScale = Time.timeScale;
				_BeforeMainRootState = main.objectUIRoot2D.activeSelf;
				_BeforeBgmInfo = AudioToolkitRequest.GetCurrentBgmInfo ();

				State = STATE.PLAY;
				AudioToolkitRequest.StopBGM (1.0f);
				// No background texture is set here, so the quest's current background stays.
				foreach (SkitInfo info in _Loader.EventInfoList) {
					yield return StartCoroutine (PlayNormal (_CharacterEventSceneTop, info));
				}

				main.objectUIRoot2D.SetActive (_BeforeMainRootState);
				AudioToolkitRequest.RemoveTempController ();

				// Guarded so nothing is passed to PlayBGM when no BGM info or ID was captured.
				if (_BeforeBgmInfo != null && _BeforeBgmInfo.ID != null)
					AudioToolkitRequest.PlayBGM (_BeforeBgmInfo.ID,false);

				Time.timeScale = _BeforeTimeScale;
				State = STATE.END;
			} else {
				DebugTool.LogError ("データの読み込みに失敗しました。確認を行ってください。");
			}
			MyDestroy ();
		}
	}
}
