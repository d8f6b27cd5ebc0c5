/*
 * Shows a class-up result panel built from a prefab under the dialog camera, plays its animation
 * and closes it on a button press. Instance creates and wires the panel and leaves it hidden, and
 * Play then fills the before and after labels and starts the animation. The optional
 * animeEndAction runs once, either when the animation stops or on the first press. A press with
 * nothing pending hides the panel, runs closeAction and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BraleTor {
	public class PromotionResult : MonoBehaviour {
		private System.Action _AnimeEndAction = null;
		private System.Action _CloseAction = null;

		public static PromotionResult Instance() {
			GameObject prefab = Util.ResourceLoad<GameObject>( "Prefab/BattleResult/Panel(Menu91BattleResultClassup)" );
			GameObject dialogCamera = Util.FindActive( "DialogCamera", true );
			if (dialogCamera == null) {
				// Fallback used when no active DialogCamera object is found.
				dialogCamera = main.objectDialogCamera;
			}
			GameObject promotionResult = UnityEngine.Object.Instantiate(prefab) as GameObject;
			promotionResult.transform.parent = dialogCamera.transform;
			promotionResult.transform.localScale = Vector3.one;
			promotionResult.transform.localPosition = new Vector3( 0f, 0f, 50f );
			PromotionResult promResult = promotionResult.AddComponent<PromotionResult>();
			promResult.Init ();
			return promResult;
		}

		public void Init() {

			GameObject goBackground = Util.Find( this.gameObject, "Button_Back", true );
			UIButtonMessage buttonMessage = Util.Find( goBackground, "Background", true ).GetComponent<UIButtonMessage>();
			// The prefab's back button calls OnButtonConfirm on this object by name.
			buttonMessage.target = this.gameObject;	// 自分自身にメッセージを送る
			buttonMessage.functionName = "OnButtonConfirm";

			// 非表示にしておく
			this.gameObject.SetActive( false );
		}

		public void Play(string before, string after, System.Action closeAction, System.Action animeEndAction = null) {

			Util.Find( this.gameObject, "LabelClassAfter", true ).GetComponent<UILabel>().text = after;
			Util.Find( this.gameObject, "LabelClassPre", true ).GetComponent<UILabel>().text = before;

			Animation animation = this.gameObject.GetComponent<Animation>();
			// Activated first because Unity cannot start a coroutine on an inactive object.
			this.gameObject.SetActive( true );
			animation.Play();
			StartCoroutine(WaitAnimationEnd(animation));
			_CloseAction = closeAction;
			_AnimeEndAction = animeEndAction;
		}

		public void OnButtonConfirm() {
			// A press while animeEndAction is still pending only runs it and returns, so closing
			// takes a second press.
			if (_AnimeEndAction != null) {
				_AnimeEndAction();
				_AnimeEndAction = null;
				return;
			}

			this.gameObject.SetActive( false );
			if (_CloseAction != null) {
				_CloseAction();
			}
			Destroy( this.gameObject );
		}

		private IEnumerator WaitAnimationEnd(Animation animation) {
			while(animation.isPlaying) {
				yield return 0;
			}

			if (_AnimeEndAction != null) {
				_AnimeEndAction();
				// Cleared so that neither this coroutine nor OnButtonConfirm runs the action
				// twice.
				_AnimeEndAction = null;
			}
		}
	}
}
