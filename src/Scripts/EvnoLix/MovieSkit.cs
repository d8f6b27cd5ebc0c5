/*
 * Plays a list of events as a standalone skit. It loads the event data, loads the character and
 * background scenes additively when their roots are absent, and loads the front-effect scene. It
 * then plays each event after setting that event's background texture. Before playback it records
 * the time scale, UI root visibility and current BGM, and it restores them when play finishes or
 * Skip is called. Only one skit object, found by name, may exist at a time. After playback or a
 * failed load it destroys itself along with the character, background and effect roots, then runs
 * the end callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using EvnoLix.Csv;
using Sollavo.Game.Background;
using EvnoLix;

namespace EvnoLix {
	public class MovieSkit : SkitBase
	{

		/// <summary>
		/// Runs after MyDestroy, on both the finished and the failed-load path; may be null.
		/// </summary>
		protected System.Action			_PlayEndAction;
		/// <summary>
		/// Snapshot taken once all scenes are loaded, just before State becomes PLAY.
		/// </summary>
		private float beforeTimeScale;
		private bool beforeMainRootState;
		private AudioToolkitBgmInfo beforeBgmInfo;

		public static void SkitPlay (List<int> eventList,System.Action playEndAction = null)
		{
			// Turned on here; Play switches the loading panel off later, when the UI root is still
			// active at the first fade-in.
			main.SetNowLodingPanel(true);


			// A leftover object named SKIT_OBJECT_NAME blocks a new skit, so the request is only
			// logged and playEndAction never runs.
			GameObject skitObj = GameObject.Find (SKIT_OBJECT_NAME);
			if (skitObj == null) {
				skitObj = new GameObject ();
				skitObj.name = SKIT_OBJECT_NAME;
				MovieSkit skit = Util.AddComponentIfNotExist<MovieSkit> (skitObj);
				skit.LoadAndPlay (eventList, playEndAction);
			} else {
				DebugTool.Log ("スキットが残っています。");
			}
		}

		public void MyDestroy() {
			// Refuses during LOAD or PLAY so the scenes are not torn down while a coroutine is
			// still using them.
			if (State == STATE.NONE || State == STATE.END ) {
				DestroyCharaEventObject ();
				DestroyBackgroundObject ();
				DestroyFrontEffectObject ();
				Destroy (gameObject);
			} else {
				DebugTool.LogError ("まだ何らかの処理中なので削除は行いません。確認してください。");
			}
		}

		public void Skip() {
			// Repeats the restore steps from the end of LoadingAndStartPlay, so an early exit
			// leaves the same time scale, UI root and BGM.
			main.objectUIRoot2D.SetActive (beforeMainRootState);
			AudioToolkitRequest.RemoveTempController ();
			AudioToolkitRequest.PlayBGM (beforeBgmInfo.ID,false);
			Time.timeScale = beforeTimeScale;
			State = SkitBase.STATE.END;
			MyDestroy ();
			if (_PlayEndAction != null)
				_PlayEndAction ();
		}

		public void LoadAndPlay(List<int> eventList,System.Action playEndAction = null) {
			_PlayEndAction = playEndAction;
			// A null list becomes empty, which DataLoad rejects; the coroutine then takes the
			// load-failure branch, still destroys the object and runs the callback.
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
				GameObject obj = GameObject.Find ("CharacterEventSceneTop");
				// The scene is loaded only if its root is absent; one extra frame passes before
				// the search, which includes inactive objects.
				if (obj == null) {
					AsyncOperation async = Application.LoadLevelAdditiveAsync ("CharacterEvent");
					yield return async;

					yield return 0;
					obj = Util.FindActive ("CharacterEventSceneTop", true);
				}
				CharacterEventSceneTop charaEventSceneTop = Util.GetComponent<CharacterEventSceneTop> (obj);

				GameObject bgobj = GameObject.Find ("BackgroundTop");
				if (bgobj == null) {
					AsyncOperation asyncbg = Application.LoadLevelAdditiveAsync ("Background");
					yield return asyncbg;

					yield return 0;
					bgobj = Util.FindActive ("BackgroundTop", true);
				}

				yield return StartCoroutine (FrontEffectLoad ());

				beforeTimeScale = Time.timeScale;
				beforeMainRootState = main.objectUIRoot2D.activeSelf;
				beforeBgmInfo = AudioToolkitRequest.GetCurrentBgmInfo ();

				State = STATE.PLAY;
				AudioToolkitRequest.StopBGM (1.0f);
				foreach (SkitInfo info in _Loader.EventInfoList) {
					// Each event's background comes from its own main data and is set before that
					// event's commands play.
					Loader loader = new Loader ();
					yield return StartCoroutine (loader.SetBackgroundTexture (bgobj, "/Archive/Quest/Background/" + info.MainData.background));
					yield return StartCoroutine (PlayNormal (charaEventSceneTop, info));
				}

				main.objectUIRoot2D.SetActive (beforeMainRootState);
				AudioToolkitRequest.RemoveTempController ();
				AudioToolkitRequest.PlayBGM (beforeBgmInfo.ID,false);
				Time.timeScale = beforeTimeScale;
				State = STATE.END;
			} else {
				DebugTool.LogError ("データの読み込みに失敗しました。確認を行ってください。");
			}
			MyDestroy ();
			if (_PlayEndAction != null)
				_PlayEndAction ();
		}
	}
}
