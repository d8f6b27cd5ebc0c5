/*
 * Shared playback for skits: it loads event data, loads the front-effect scene, and plays each
 * event's commands against a character scene. PlayNormal wraps Play in the character ready and end
 * animations and can place default left and right characters first. Play fades in from a black
 * curtain, runs each step's character requests alongside its screen, sound or wait command, then
 * fades out back to the curtain. Screen shakes move a fixed set of character and background
 * objects through a list of offsets from their starting positions. DataLoad sets LOAD, while
 * subclasses set PLAY and END.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using EvnoLix;
using EvnoLix.Csv;

namespace EvnoLix {

	public class SkitBase : MonoBehaviour {

		/// <summary>
		/// Subclasses allow teardown only in NONE or END.
		/// </summary>
		public enum STATE {
			NONE,
			LOAD,
			PLAY,
			END,

		}

		/// <summary>
		/// GameObject.Find uses this name to detect a running skit.
		/// </summary>
		public const string SKIT_OBJECT_NAME = "Skit";

		public List<int> LoadEventList;

		public STATE State;

		protected SkitLoader _Loader;

		protected Animation _FadeAnime;

		protected SkitEffectManager _FrontSkitEffectManager;

		/// <summary>
		/// True only after PlayNormal's end animation completes; set back to false before an
		/// event's commands play.
		/// </summary>
		protected bool	_CharaAnimationEnd = false;

		private void Start()
		{
		}

		private void Update() {
		}

		protected void DestroyCharaEventObject() {
			// The search includes inactive objects; Clear is called on the component before its
			// object is destroyed.
			GameObject charaRootObj = Util.FindActive ("CharacterEventSceneTop", true);
			if (charaRootObj != null) {
				CharacterEventSceneTop charaEventSceneTop = Util.GetComponent<CharacterEventSceneTop> (charaRootObj);
				charaEventSceneTop.Clear ();
				Destroy (charaEventSceneTop.gameObject);
			}
		}

		protected void DestroyBackgroundObject() {
			GameObject charaRootObj = Util.FindActive ("BackgroundTop", true);
			if (charaRootObj != null) {
				Destroy (charaRootObj);
			}
		}

		protected void DestroyFrontEffectObject() {
			if (_FrontSkitEffectManager != null) {
				Destroy (_FrontSkitEffectManager.gameObject);
			}
		}
	
		protected IEnumerator DataLoad() {
			// Leaves _Loader and State unchanged, so on first use _Loader stays null and callers
			// treat the result as a failed load.
			if (LoadEventList == null || LoadEventList.Count < 1) {
				DebugTool.LogError ("読み込むイベントを指定してください");
				yield break;
			}
			State = STATE.LOAD;
			_Loader = new SkitLoader ();
			// Waits for the loader coroutine; callers still check IsComplete afterwards.
			yield return StartCoroutine (_Loader.Loading (LoadEventList,false));
		}

		protected IEnumerator FrontEffectLoad ()
		{
			// 演出用はさすがに情報がないので固定
			AsyncOperation asyncEffect = Application.LoadLevelAdditiveAsync ("SkitFrontEffect");
			// Waits for the additive load plus one frame, then searches including inactive objects
			// and ensures the root has a SkitEffectManager.
			yield return asyncEffect;
			yield return 0;


			GameObject frontEffectObj = Util.FindActive ("SkitFrontEffect", true);
			_FrontSkitEffectManager = Util.AddComponentIfNotExist<SkitEffectManager> (frontEffectObj);
		}

		protected IEnumerator PlayNormal(CharacterEventSceneTop charaEventSceneTop, SkitInfo info, bool bgPlay = false) {
			List<CharacterEventRequest> pre_request_list = new List<CharacterEventRequest> ();
			// Slot 0 is the left side and slot 1 the right; ids are cast straight to CharacterID.
			if (info.MainData.def_chara_id_l > 0) { //0またはマイナスは呼び出す必要なしとする
				pre_request_list.Add(new CharacterEventRequestCharacterInInstant((CharacterID)info.MainData.def_chara_id_l, 0));
			}
			if (info.MainData.def_chara_id_r > 0) { //0またはマイナスは呼び出す必要なしとする
				pre_request_list.Add(new CharacterEventRequestCharacterInInstant((CharacterID)info.MainData.def_chara_id_r, 1));
			}
			// An empty list is passed on as null, so no characters are placed beforehand.
			if (pre_request_list.Count < 1)
				pre_request_list = null;

			// スキットの開始の際になんらかのものを前登場しておきたいので仕様登場させつつはする
			bool waitReady = true;
			// The callback clears waitReady, and the loop below polls it once per frame.
			charaEventSceneTop.ReadyAnimation (new CharacterEventInfo (), () => {
				waitReady = false;
			},true,pre_request_list);

			while (waitReady) {
				yield return 0;
			}

			// Cleared before the commands run, so a teardown during Play knows the end animation
			// is still owed.
			_CharaAnimationEnd = false;
			yield return StartCoroutine (Play (charaEventSceneTop, info, bgPlay));

			bool waitEnd = true;
			charaEventSceneTop.EndAnimation (() => {
				waitEnd = false;
			});

			while (waitEnd) {
				yield return 0;
			}

			_CharaAnimationEnd = true;

		}

		/// <summary>
		/// Like PlayNormal but places no characters: after Play it chains end then ready so the
		/// layer finishes in ready state, and it leaves _CharaAnimationEnd unchanged.
		/// </summary>
		protected IEnumerator PlayReadyToReady(CharacterEventSceneTop charaEventSceneTop, SkitInfo info, bool bgPlay = false) {
			yield return StartCoroutine (Play (charaEventSceneTop, info, bgPlay));

			bool waitReady = true;
			charaEventSceneTop.EndAnimation (() => {

				charaEventSceneTop.ReadyAnimation (new CharacterEventInfo (), () => {
					waitReady = false;
				},true,null);
			});

			while (waitReady) {
				yield return 0;
			}


		}

		protected IEnumerator Play(CharacterEventSceneTop charaEventSceneTop, SkitInfo info, bool bgPlay = false) {

			//-------------------ブラックカーテンからのフェードイン
			Animation fadeInAnime = _FrontSkitEffectManager.LoadEffect ("FadeIn");
			// The curtain covers the screen while the fade-in is prepared and the main UI is
			// hidden.
			_FrontSkitEffectManager.BlackOutCurtain (true);
			_FrontSkitEffectManager.gameObject.SetActive(true);
			yield return 0;

			// Only the first hiding happens here; the subclasses restore the root's visibility
			// afterwards from their snapshot.
			if (main.objectUIRoot2D.activeSelf) {
				main.SetWaitPanel (false);
				main.SetNowLodingPanel (false);
				main.SetNowLoadingPopup(false);
				main.objectUIRoot2D.SetActive(false);
			}
			fadeInAnime.gameObject.SetActive (true);
			fadeInAnime.Play ();
			yield return 0;

			yield return 0;
			_FrontSkitEffectManager.BlackOutCurtain (false);
			while (fadeInAnime.isPlaying == true) {
				yield return 0;
			}

			_FrontSkitEffectManager.gameObject.SetActive(false);
			yield return 0;

			Destroy (fadeInAnime.gameObject);
			//-------------------ブラックカーテンからのフェードイン

			List<InterimCommnadsInfo> commands = info.GetInterimCommands ();
			// Each step starts its character requests first; playing is cleared by their callback,
			// or at once when there are none.
			foreach (InterimCommnadsInfo interim in commands) {
				bool playing = true;
				if (interim.CharaEventRequests.Count > 0) {
					_FrontSkitEffectManager.gameObject.SetActive(false);

					charaEventSceneTop.StartAnimation (interim.CharaEventRequests, () => {
						playing = false;
					});
				} else {
					playing = false;
				}

				if (interim.CommnadData != null) {
					Animation anime = null;
					bool animePlaying = false;
					// Types with no case here, such as Talk or the In and Out types, do nothing in
					// this switch.
					switch ((CommandData.TYPE)interim.CommnadData.type) {

					case CommandData.TYPE.Screen_FadeIn:
						anime = _FrontSkitEffectManager.LoadEffect ("FadeIn");
						yield return 0;
						break;
					case CommandData.TYPE.Screen_FadeOut:
						anime = _FrontSkitEffectManager.LoadEffect ("FadeOut");
						yield return 0;
						break;
					case CommandData.TYPE.Screen_Flash:
						anime = _FrontSkitEffectManager.LoadEffect ("Flash");
						UISprite node = Util.GetComponent<UISprite> (anime.gameObject);
						if (node != null) {
							node.nodeColor = Util.CreateColorFromRGB (interim.CommnadData.opt1, interim.CommnadData.opt2, interim.CommnadData.opt3, 1.0f);
						}
						yield return 0;
						break;

					case CommandData.TYPE.Screen_Shake:
						// opt2 of 0 or less lets the step continue without waiting for the shake.
						// opt1 is milliseconds per move, opt3 the repeat count, opt4 the width and
						// opt5 the height; opt1 = 50 gives 0.05 s per offset.
						animePlaying = interim.CommnadData.opt2 > 0 ? true : false;

						Shake (interim.CommnadData.opt4,interim.CommnadData.opt5,interim.CommnadData.opt3,interim.CommnadData.opt1 / 1000f, () => {
							animePlaying = false;
						});
						break;
					case CommandData.TYPE.Screen_ShakeX:
						animePlaying = interim.CommnadData.opt2 > 0 ? true : false;
						
						ShakeX (interim.CommnadData.opt4,interim.CommnadData.opt3,interim.CommnadData.opt1 / 1000f, () => {
							animePlaying = false;
						});
						break;
					case CommandData.TYPE.Screen_ShakeY:
						animePlaying = interim.CommnadData.opt2 > 0 ? true : false;

						ShakeY (interim.CommnadData.opt4,interim.CommnadData.opt3,interim.CommnadData.opt1 / 1000f, () => {
							animePlaying = false;
						});
						break;

					// message carries the sound identifier; Voice goes through PlaySE just as
					// Sound_Effect does.
					case CommandData.TYPE.Sound_Music:
						AudioToolkitRequest.PlayBGM (interim.CommnadData.message,false);
						break;
					case CommandData.TYPE.Sound_Effect:
						AudioToolkitRequest.PlaySE (interim.CommnadData.message);
						break;
					case CommandData.TYPE.Sound_Voice:
						AudioToolkitRequest.PlaySE (interim.CommnadData.message);
						break;
					case CommandData.TYPE.Sound_Stop:
						AudioToolkitRequest.StopBGM (1.0f);
						break;

					// opt1 is in milliseconds, so 1500 waits 1.5 s of scaled time.
					case CommandData.TYPE.Wait:
						animePlaying = true;
						StartCoroutine (AnimeWait (interim.CommnadData.opt1 / 1000f, () => {
							animePlaying = false;
						}));
						break;
					default:
						break;
					}
					// With no effect animation it waits on animePlaying; with one it shows the
					// effect layer, waits for the animation to end, then destroys it. With bgPlay,
					// Play exits here without running later steps or the fade-out.
					if (anime == null) {
						if (bgPlay)
							yield break;

						while (animePlaying == true) {
							yield return 0;
						}
					} else {
						_FrontSkitEffectManager.gameObject.SetActive(true);

						anime.wrapMode = WrapMode.Once;
						anime.Play ();
						if (bgPlay)
							yield break;

						while (anime.isPlaying == true) {
							yield return 0;
						}
						Destroy(anime.gameObject);
					}
				}

				if (bgPlay)
					yield break;

				// Then waits for the step's character requests, which ran alongside the command.
				while (playing == true) {
					yield return 0;
				}
			}
			//-------------------フェードアウトしてブラックカーテンからのフェードイン
			Animation fadeOutAnime = _FrontSkitEffectManager.LoadEffect ("FadeOut");
			// Leaves the black curtain on at the end, and the next Play call's fade-in starts from
			// it.
			_FrontSkitEffectManager.gameObject.SetActive(true);
			fadeOutAnime.Play ();
			while (fadeOutAnime.isPlaying == true) {
				yield return 0;
			}

			_FrontSkitEffectManager.BlackOutCurtain (true);
			yield return 0;

			Destroy (fadeOutAnime.gameObject);
			//-------------------フェードアウトしてブラックカーテンからのフェードイン
		}

		private IEnumerator AnimeWait(float waitTime,System.Action endAction) {
			// Time.deltaTime is added after each yielded frame, so the wait scales with
			// Time.timeScale; a waitTime of 0 or less still takes one frame.
			float deltaTimeTotal = 0.0f;
			while (deltaTimeTotal < waitTime) {
				yield return 0;
				deltaTimeTotal += Time.deltaTime;
			}
			if (endAction != null) {
				endAction ();
			}
		}

		/// <summary>
		/// The six objects are looked up by name under the character and background roots and all
		/// move together.
		/// </summary>
		private List<GameObject> GetShackTargets() {
			List<GameObject> targets = new List<GameObject> ();
			
			GameObject charaRoot = Util.FindActive ("CharacterEventSceneTop", true);
			
			targets.Add (Util.Find (charaRoot, "Panel (FloatCharacterL)"));
			targets.Add (Util.Find (charaRoot, "Panel (FloatCharacterR)"));
			targets.Add (Util.Find (charaRoot, "SlicedSprite (battleUI_BG)"));
			targets.Add (Util.Find (charaRoot, "SlicedSprite (battleUI_BG_L)"));
			targets.Add (Util.Find (charaRoot, "Sprite (label_BGtri)"));
			
			GameObject bgRoot = Util.FindActive ("BackgroundTop", true);
			targets.Add (Util.Find (bgRoot, "Sprite"));

			return targets;

		}

		/// <summary>
		/// Each repeat adds four offsets. With width 10 and height 5, one repeat gives (10,-5),
		/// (-10,-10), (-10,5) and (10,5), and a final zero offset brings everything back home.
		/// </summary>
		private void Shake(int width,int height,int count,float perWaitTime,System.Action endAction) {
			List<GameObject> targets = GetShackTargets ();

			int backWidth = width;
			int backHeight = height;

			List<Vector3> movePositions = new List<Vector3> ();
			for (int i = 0; i < count; i++) {
				movePositions.Add (new Vector3 (1 * backWidth, -1 * backHeight));
				movePositions.Add (new Vector3 (-1 * backWidth, -2 * backHeight));
				movePositions.Add (new Vector3 (-1 * backWidth, 1 * backHeight));
				movePositions.Add (new Vector3 (1 * backWidth, 1 * backHeight));
			}
			
			movePositions.Add (Vector3.zero);

			StartCoroutine (AnimeMoves (targets, movePositions, perWaitTime, endAction));
		}


		/// <summary>
		/// Alternates +width and -width; width 8 with count 2 gives 8, -8, 8, -8, then 0.
		/// </summary>
		private void ShakeX(int width,int count,float perWaitTime,System.Action endAction) {
			List<GameObject> targets = GetShackTargets ();

			List<Vector3> movePositions = new List<Vector3> ();
			for (int i = 0; i < count; i++) {
				movePositions.Add (new Vector3 (width, 0f));
				movePositions.Add (new Vector3 (-1 * width, 0f));
			}
			
			movePositions.Add (Vector3.zero);
			
			StartCoroutine (AnimeMoves (targets, movePositions, perWaitTime, endAction));
		}

		private void ShakeY(int height,int count,float perWaitTime,System.Action endAction) {
			List<GameObject> targets = GetShackTargets ();

			List<Vector3> movePositions = new List<Vector3> ();
			for (int i = 0; i < count; i++) {
				movePositions.Add (new Vector3 (0f, height));
				movePositions.Add (new Vector3 (0f, -1 * height));
			}

			movePositions.Add (Vector3.zero);
			
			StartCoroutine (AnimeMoves (targets, movePositions, perWaitTime, endAction));
		}

		/// <summary>
		/// Offsets are relative to each target's position when the shake starts. Each move
		/// interpolates linearly from the previous offset to the next over perWaitTime, then snaps
		/// exactly to the goal.
		/// </summary>
		private IEnumerator AnimeMoves(List<GameObject> targets,List<Vector3> moves,float perWaitTime,System.Action endAction) {
			List<Vector3> initPosList = new List<Vector3> ();
			foreach (GameObject target in targets) {
				initPosList.Add(new Vector3(target.transform.localPosition.x,target.transform.localPosition.y,target.transform.localPosition.z));
			}


			Vector3 startPos = Vector3.zero;
			foreach (Vector3 goalPos in moves) {
				
				Vector3 movePos = Vector3.zero;
				Vector3 deltaPos = new Vector3 (goalPos.x - startPos.x,goalPos.y - startPos.y,goalPos.z - startPos.z);

				float deltaTimeTotal = 0.0f;
				while (deltaTimeTotal < perWaitTime) {
					yield return 0;
					deltaTimeTotal += Time.deltaTime;
					
					float rate = 0.0f;
					// With perWaitTime 0 the loop above does not run, and each offset is applied
					// by the snap below.
					if (perWaitTime != 0) {
						rate = deltaTimeTotal / perWaitTime;
					}
					
					movePos = new Vector3 (startPos.x + (deltaPos.x * rate),startPos.y + (deltaPos.y * rate),startPos.z + (deltaPos.z * rate));

					int index = 0;
					foreach (GameObject target in targets) {
						// targets and initPosList share indexes, so each target keeps its own base
						// position.
						target.transform.localPosition = new Vector3 (0 + initPosList[index].x + movePos.x,0 + initPosList[index].y +movePos.y,0 +initPosList[index].z + movePos.z);
						index += 1;
					}
				}
				// The goal becomes the start of the next segment.
				startPos = goalPos;
				int index2 = 0;
				foreach (GameObject target in targets) {
					target.transform.localPosition = new Vector3 (0 + initPosList[index2].x + goalPos.x,0 + initPosList[index2].y +goalPos.y,0 +initPosList[index2].z + goalPos.z);
					index2 += 1;
				}
			}
			if (endAction != null) {
				endAction ();
			}
		}
	}
}
