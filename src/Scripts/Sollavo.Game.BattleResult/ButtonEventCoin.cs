/*
 * Shows an event battle coin reward popup and plays its reveal. Instance loads the prefab under
 * the dialog camera, falling back to main.objectDialogCamera, and Init caches and hides its parts.
 * Play fills in the coin sprite and amount, stores the callbacks and starts PlayAnim. PlayAnim
 * shows the slide-in background, then the sparkle, then the back button, waiting for each
 * animation to finish. Tapping the button's background calls OnButtonConfirm, which hides the
 * popup, runs the close callback and destroys it.
 */
using UnityEngine;
using System.Collections;
using System;
using Sollavo.Lib.Web.ResponseSub.Quest;

namespace Sollavo.Game.BattleResult
{
	/// <summary>
	/// イベントバトル報酬バトルコイン
	/// </summary>
	public class EventCoinGet : MonoBehaviour
	{
		/// <summary>
		/// 生成メソッド
		/// </summary>
		/// <returns>The instance.</returns>
		public static EventCoinGet Instance()
		{
			var prefab = Util.ResourceLoad<GameObject>("Prefab/BattleResult/Panel(Menu91EventCoinGet)");
			var camera = Util.FindActive("DialogCamera", true);
			if (camera == null)
			{
				camera = main.objectDialogCamera;
			}
			var obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = camera.transform;
			// Resets scale after reparenting so the panel keeps its size relative to the camera.
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0, 0, 50f);

			var coin = obj.AddComponent<EventCoinGet>();
			coin.Init();

			return coin;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Init()
		{
			var obj = Util.Find(gameObject, "Button_Back", true);
			var button = Util.Find(obj, "Background", true).GetComponent<UIButtonMessage>();
			// The button sends the "OnButtonConfirm" message to this object, so renaming that
			// method breaks the button.
			button.target = gameObject;
			button.functionName = "OnButtonConfirm";

			// Stays hidden until Play activates it.
			gameObject.SetActive(false);
			_ObjSlideIn = transform.FindChild("Background").gameObject;
			_ObjSlideIn.SetActive(false);

			_ObjKira = transform.FindChild("Background/Medal/ClearAnim").gameObject;
			_ObjKira.SetActive(false);

			_ObjButton = transform.FindChild("Button_Back").gameObject;
			_ObjButton.SetActive(false);
		}

		/// <summary>
		/// 枠外ボタンをクリックした時の処理
		/// </summary>
		private void OnButtonConfirm()
		{
			gameObject.SetActive(false);
			// The close callback runs before Destroy, while the object still exists.
			if(_CloseAction != null) _CloseAction();
			Destroy(gameObject);
		}

		/// <summary>
		/// 再生メソッド
		/// </summary>
		/// <param name="currency">Currency.</param>
		/// <param name="closeAction">Close action.</param>
		/// <param name="animeEndAction">Anime end action.</param>
		public void Play(QuestReward currency, Action closeAction, Action animeEndAction = null)
		{
			var obj = transform.FindChild("Background/Medal").gameObject;
			var medal = obj.transform.FindChild ("Medal1/MedalContents/BattleCoin").gameObject;
			var scale = medal.transform.localScale;
			medal.GetComponent<UISprite> ().spriteName = MasterDB.GetCurrencyImageById ((int)currency.reward_id).image;
			// Restores the scale saved before the sprite was swapped.
			medal.transform.localScale = scale;

			// メダル数取得
			main.SetLabelText ("Label", "x" + currency.reward_amount, obj.transform.FindChild ("Medal1/MedalContents").gameObject);

			_CloseAction = closeAction;
			_AnimeEndAction = animeEndAction;
			gameObject.SetActive(true);

			StartCoroutine(PlayAnim());
		}

		/// <summary>
		/// お金の演出を再生
		/// </summary>
		IEnumerator PlayAnim()
		{
			_ObjSlideIn.SetActive(true);
			// Yielding 0 waits one frame, so the next part appears only after this animation
			// stops.
			while(_ObjSlideIn.animation.isPlaying)
			{
				yield return 0;
			}

			_ObjKira.SetActive(true);
			while(_ObjKira.animation.isPlaying)
			{
				yield return 0;
			}

			_ObjButton.SetActive(true);
			while(_ObjButton.animation.isPlaying)
			{
				yield return 0;
			}

			if(_AnimeEndAction != null)
			{
				_AnimeEndAction();
				// Cleared so the callback runs only once.
				_AnimeEndAction = null;
			}
		}

		private Action _AnimeEndAction;
		private Action _CloseAction;
		private GameObject _ObjSlideIn;
		private GameObject _ObjKira;
		private GameObject _ObjButton;
	}
}
