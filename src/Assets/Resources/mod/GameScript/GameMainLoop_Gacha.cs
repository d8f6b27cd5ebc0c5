/*
 * Plays the card-draw result presentation for a list of drawn cards and then returns to the gacha
 * menu task. When the task becomes active, one coroutine loads the "Gacha" level additively and
 * prepares three scene objects: a character scene, a rarity reveal and a card cut-in. It picks gem
 * or non-gem roots, single or ten-card variants, and backdrops by the highest rarity drawn. A
 * second coroutine then plays those scenes in order. Progress depends on two shared flags: taps
 * set isTouchCharacter, animation events routed to OnSkipFlag set isSkipScene, and an animation is
 * cut short only when both are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SceneGacha;

namespace SceneGacha
{
	public class TaskGachaResult : TaskBase
	{
		/// <summary>
		/// Filled by the caller before the task is activated. An empty list fails at gachaCards[0],
		/// and more than one entry switches the scenes to their ten-card variants.
		/// </summary>
		public List<GachaCard> gachaCards;
		/// <summary>
		/// When true, selects the "GachaCommon2" root and the "02" barrel particles; when false,
		/// "GachaCommon1" and "01".
		/// </summary>
		public bool isPaymentGem;

		/// <summary>
		/// Scene objects for steps 1, 2 and 3 in play order. coLoadScenes builds them,
		/// coPlayCardGacha plays them and EndCardGacha destroys them.
		/// </summary>
		List<GameObject> gachaScenes;

		/// <summary>
		/// Set by OnCharacterTouched on a tap. Cleared by OnSkipFlag and by the playback loop
		/// before it waits.
		/// </summary>
		bool isTouchCharacter;
		/// <summary>
		/// Set by animation events through OnSkipFlag, and reset before each scene's animation
		/// starts.
		/// </summary>
		bool isSkipScene;
		/// <summary>
		/// One-based index of the card currently shown, 0 until the first scene finishes.
		/// OnButtonCardDetail returns early while it is 0 or less.
		/// </summary>
		int showCardNo;

		/// <summary>
		/// Last object picked by GetCharacter. After scene 1, coPlayCardGacha adds a widget
		/// collider to it.
		/// </summary>
		GameObject character;

		public TaskGachaResult()
		{
		}

		public override void OnInitialize()
		{
			// Replaced on every initialize, so cards must be added after OnInitialize.
			gachaCards = new List<GachaCard>();
		}

		public override void OnUnInitialize()
		{
			gachaCards = null;
		}

		public override void OnActive()
		{
			// Resets the back button here; OnSceneTouched points it at "OnButtonGachaBack" again
			// once the result ends.
			BackButtonController.Reset();

			StartGacha();
		}

		public override void OnDeactive()
		{
		}

		bool isMultiGacha
		{
			// True for two or more cards, such as a ten-card draw; a single card gives false.
			get { return 1 < gachaCards.Count; }
		}
		int gachaRound
		{
			get { return gachaCards.Count; }
		}

		void StartGacha()
		{
			gachaScenes = new List<GameObject>();

			isTouchCharacter = false;
			isSkipScene = false;

			WebUtil.StartCorutine(coStartGacha());
		}
		
		IEnumerator coStartGacha()
		{
			// Loading must finish before playback, because coPlayCardGacha walks gachaScenes,
			// which coLoadScenes fills.
			yield return WebUtil.StartCorutine(coLoadScenes());
			yield return WebUtil.StartCorutine(coPlayCardGacha());
		}

		GameObject GetBack(GameObject gachaRoot, CardRarity rarity)
		{
			GameObject go;
			// Any rarity above SR, not only SSR, falls to "BackStageSSR".
			switch (rarity)
			{
				case CardRarity.N: go = Util.Find(gachaRoot, "BackStage", true); break;
				case CardRarity.R: go = Util.Find(gachaRoot, "BackStageR", true); break;
				case CardRarity.SR: go = Util.Find(gachaRoot, "BackStageSR", true); break;
				default: go = Util.Find(gachaRoot, "BackStageSSR", true); break;
			}
			return go;
		}

		GameObject GetTaru(GameObject gachaRoot)
		{
			GameObject go;

			//Gem Check
			var num = isPaymentGem ? "02" : "01";

			// For example, a gem draw of ten cards looks up "ParticleTaru02_10ren", and a non-gem
			// single draw looks up "ParticleTaru01".
			if (isMultiGacha)
			{
				go = Util.Find(gachaRoot, "ParticleTaru" + num + "_10ren", true);
			}
			else
			{
				go = Util.Find(gachaRoot, "ParticleTaru" + num, true);
			}
			return go;
		}

		GameObject GetCharacter(GameObject scene, CardRarity rarity)
		{
			// Stores the found object in the character field as well as returning it; rarities
			// above SR use "CharaSSR".
			switch (rarity)
			{
				case CardRarity.N: character = Util.Find(scene, "Chara", true); break;
				case CardRarity.R: character = Util.Find(scene, "CharaR", true); break;
				case CardRarity.SR: character = Util.Find(scene, "CharaSR", true); break;
				default: character = Util.Find(scene, "CharaSSR", true); break;
			}
			return character;
		}

		IEnumerator coLoadScenes()
		{
			// Asset Bundle ロード
			main.SetNowLodingPanel(true);
			
			if (main.mainObj != null)
			{
				main.mainObj.disableMutiTouch();
			}

			// The level is loaded additively, so the current scene stays loaded and EndCardGacha
			// later destroys the "Gacha" root by name.
			AsyncOperation oper = Application.LoadLevelAdditiveAsync("Gacha");
			yield return oper;

			GameObject root = Util.FindActive("Gacha");
			GameObject GachaCommon1 = Util.Find(root, "UI Root (GachaCommon)");
			GameObject GachaCommon2 = Util.Find(root, "UI Root (GachaCommon2)");
			GameObject GachaSkipScene4 = Util.Find(root, "UI Root (SkipScene4)");
			
			//Gem Check
			GameObject gachaRoot = isPaymentGem ? GachaCommon2 : GachaCommon1;
			// Only the chosen root stays active, and the ten-card layout root "SkipScene4" starts
			// hidden.
			GachaCommon1.SetActive(gachaRoot == GachaCommon1);
			GachaCommon2.SetActive(gachaRoot == GachaCommon2);
			GachaSkipScene4.SetActive(false);

			GameObject GachaCam = Util.Find(root, "UI Root (GachaCam)", true);

			// Audio
			AudioSource[] alist = root.GetComponentsInChildren<AudioSource>(true);
			foreach (AudioSource audio in alist)
			{
			}

			// AnimationEvent
			AnimationEvent[] elist = gachaRoot.GetComponentsInChildren<AnimationEvent>(true);
			foreach (AnimationEvent aevent in elist)
			{
				// Every animation event inside the chosen root reports to OnSkipFlag, which is
				// what lets a tap skip the rest of an animation.
				aevent.eventFuncName = OnSkipFlag;
			}

			GachaCam.SetActive(true);

			// Keeps the highest rarity across all drawn cards, starting from N. For example, cards
			// N, SR and R give SR, which picks the backdrop and the character for scenes 1 and 2.
			CardRarity highRarity = CardRarity.N;
			foreach (var gachaCard in gachaCards)
			{
				var cardInfo = MasterDBUtil.MakeCardInfo(gachaCard.cardId, gachaCard.cardLevel);
				if (highRarity < cardInfo.rarity)
				{
					highRarity = cardInfo.rarity;
				}
			}

			GetBack(gachaRoot, highRarity).SetActive(true);
			GetTaru(gachaRoot).SetActive(true);
			
			// Scene
			for (int i = 1; i <= 3; i++)
			{
				// Character
				GameObject scene = Util.Find(gachaRoot, string.Format("scene{0}", i));

				if (i == 1)
				{
					// Character
					character = GetCharacter(scene, highRarity);

					GachaScene characterEvent = Util.AddComponentIfNotExist<GachaScene>(character);
					characterEvent.onButtonCharacter = OnCharacterTouched;
					// Routes taps on the character to OnCharacterTouched; the collider is enabled
					// so the tap can register.
					main.SetButtonMessage(character, "OnButtonCharacter", character);

					character.collider.enabled = true;
					character.SetActive(true);
				}
				else if (i == 2)
				{	
					// Rarity
					if (isMultiGacha)
					{
						// Ten-card draws swap in the "_10ren" variant of scene 2, whose children
						// "hit01", "hit02" and so on each take one card in list order.
						scene = Util.Find(gachaRoot, string.Format("scene{0}_10ren", i));
						
						int j = 1;
						foreach (var card in gachaCards)
						{
							var hit = Util.Find(scene, string.Format("hit{0:00}", j++));
							var cardInfo = MasterDBUtil.MakeCardInfo(card.cardId, card.cardLevel, card.cardRank);
							
							//レアリティでパーティクル切り替え
							int Rarity = (int)cardInfo.rarity;;
							// For each card, only the particle whose rarity value (1 to 4) matches
							// stays active.
							Util.Find(hit, "Particle_hitN_10ren", true).SetActive(Rarity == 1);
							Util.Find(hit, "Particle_hitR_10ren", true).SetActive(Rarity == 2);
							Util.Find(hit, "Particle_hitSR_10ren", true).SetActive(Rarity == 3);
							Util.Find(hit, "Particle_hitSSR_10ren", true).SetActive(Rarity == 4);
						}
					}
					else
					{
						//UI (Rarity)
						var card = gachaCards[0];
						var cardInfo = MasterDBUtil.MakeCardInfo(card.cardId, card.cardLevel, card.cardRank);
						
						//レアリティでパーティクル切り替え
						int Rarity = (int)cardInfo.rarity;;
						// A single draw shows only the rarity UI root that matches the one card's
						// rarity value.
						Util.Find(scene, "UI Root (Rarity_N)", true).SetActive(Rarity == 1);
						Util.Find(scene, "UI Root (Rarity_R)", true).SetActive(Rarity == 2);
						Util.Find(scene, "UI Root (Rarity_SR)", true).SetActive(Rarity == 3);
						Util.Find(scene, "UI Root (Rarity_SSR)", true).SetActive(Rarity == 4);
					}
					
					// Character
					character = GetCharacter(scene, highRarity);
					character.SetActive(true);
				}
				// 出てきたカードのカットインに表示される情報　枚数によって若干違う
				else if (i == 3)
				{
					if (isMultiGacha)
					{
						scene = Util.Find(gachaRoot, string.Format("scene{0}_10ren", i));
						// Shows the total count, for example "/10", and disables the scene's
						// collider; OnSkipFlag enables the collider of the object its animation
						// event reports.
						main.SetLabelText("numCardAll", "/[FF5500]" + gachaRound.ToString(), scene);
						scene.collider.enabled = false;
					}

					// Taps on scene 3 also go to OnCharacterTouched, which is what advances
					// through the cards during playback.
					GachaScene sceneEvent = Util.AddComponentIfNotExist<GachaScene>(scene);
					sceneEvent.onButtonCharacter = OnCharacterTouched;
					main.SetButtonMessage(scene, "OnButtonCharacter", scene);
					
					//カード自体表示
					var gachaCard = gachaCards[0]; // TOP1のカードGET
					// The first card is shown face up on the scene's own card root; for ten-card
					// draws it is renamed "CardFace1".
					var cardInfo = MasterDBUtil.MakeCardInfo(gachaCard.cardId, gachaCard.cardLevel, gachaCard.cardRank);
					GameObject cardObj = main.SetCardFace(Util.Find(scene, "UI Root (Card)", true), cardInfo);
					CardFace cardFace = cardObj.GetComponent<CardFace>();
					if (cardFace != null)
					{
						cardFace.showDetail = true;
					}

					SetGetMessage(scene, gachaCard); //get cardの設定
					
					if (isMultiGacha)
					{
						int j = 1;
						cardObj.name = "CardFace" + j;
						// The return button sits in the hidden SkipScene4 root and ends the result
						// through OnSceneTouched.
						GameObject objBtnReturnRen10 = Util.Find(GachaSkipScene4, "scene4Collider", true);
						GachaScene btnEvent = Util.AddComponentIfNotExist<GachaScene>(objBtnReturnRen10);
						btnEvent.onButtonScreen = OnSceneTouched;
						main.SetButtonMessage(objBtnReturnRen10, "OnButtonScreen", objBtnReturnRen10);

						// カードフェース
						foreach (var gc in gachaCards)
						{
							// For each card, a card face or an item face is built depending on
							// cardMode and named "CardFace" plus j. It is placed at the same-named
							// placeholder in SkipScene4, and the placeholder is then destroyed so
							// later lookups by that name find the new face.
							cardInfo = MasterDBUtil.MakeCardInfo(gc.cardId, gc.cardLevel, gc.cardRank);

							GameObject clone = null;
							if (cardInfo.cardMode == (int)CardMode.card)
							{
								CardFace cf = CardUtil.MakeCardFace();
								cf.showDetail = true;
								cf.cardInfo = cardInfo;
								clone = cf.gameObject;
							}
							else
							{
								ItemCardFace cf = CardUtil.MakeItemCardFace();
								cf.cardInfo = cardInfo;
								clone = cf.gameObject;
							}

							clone.name = "CardFace" + j;
							GameObject objParent = Util.Find(GachaSkipScene4, clone.name, true);

							clone.transform.parent = objParent.transform.parent;
							Vector3 pos = objParent.transform.localPosition;
							Vector3 scl = objParent.transform.localScale;
							Quaternion rot = objParent.transform.localRotation;
							clone.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
							clone.transform.localScale = new Vector3(scl.x, scl.y, scl.z);
							clone.transform.localRotation = new Quaternion(rot.x, rot.y, rot.z, rot.w);
							clone.transform.parent.gameObject.SetActive(true);
							Object.DestroyObject(objParent);

							// From the second card on, an extra copy is placed beside cardObj with
							// cardObj's transform and left inactive; playback turns these copies
							// on one at a time.
							if (1 < j)
							{
								GameObject oldcard = null;
								if (cardInfo.cardMode == (int)CardMode.card)
								{
									CardFace cf = CardUtil.MakeCardFace();
									cf.showDetail = true;
									cf.cardInfo = cardInfo;
									oldcard = cf.gameObject;
								}
								else
								{
									ItemCardFace cf = CardUtil.MakeItemCardFace();
									cf.cardInfo = cardInfo;
									oldcard = cf.gameObject;
								}

								Vector3 pos2 = cardObj.transform.localPosition;
								Vector3 scl2 = cardObj.transform.localScale;
								Quaternion rot2 = cardObj.transform.localRotation;
								oldcard.name = "CardFace" + j;
								oldcard.transform.parent = cardObj.transform.parent;
								oldcard.transform.localPosition = new Vector3(pos2.x, pos2.y, pos2.z);
								oldcard.transform.localScale = new Vector3(scl2.x, scl2.y, scl2.z);
								oldcard.transform.localRotation = new Quaternion(rot2.x, rot2.y, rot2.z, rot2.w);
								oldcard.SetActive(false);
							}
							j++;
						}
					}
				}

				// Each step's index in gachaScenes matches its step number, which coPlayCardGacha
				// relies on through sceneNo.
				gachaScenes.Add(scene);
			}

			// Asset Bundle ロード
			main.SetNowLodingPanel(false);
		}

		IEnumerator coPlayCardGacha()
		{
			if (main.objectUIRoot2D != null)
			{
				main.objectUIRoot2D.SetActive(false);
			}

			GameObject prevScene = null;

			int sceneNo = 0;
			showCardNo = 0;

			foreach (var scene in gachaScenes)
			{
				sceneNo++;

				if (prevScene != null)
				{
					prevScene.SetActive(false);
				}

				scene.SetActive(true);
				scene.animation.Play();

				isSkipScene = false;
				// Waits for the animation to end. It is cut short only when an animation event has
				// set isSkipScene and a tap has then set isTouchCharacter, because OnSkipFlag
				// clears the tap flag.
				while (scene.animation.isPlaying)
				{
					if (isSkipScene && isTouchCharacter)
						break;

					yield return 0;
				}

				prevScene = scene;

				if (sceneNo == 1)
				{
					// After scene 1, the character gets a widget collider and playback halts until
					// it is tapped.
					NGUITools.AddWidgetCollider(character);
					
					isTouchCharacter = false;
					while (!isTouchCharacter)
					{
						yield return 0;
					}
				}

				showCardNo = 1;// TOP1のカードGET

				// Only the ten-card cut-in steps through cards. With ten cards, i runs from 1 to
				// 10: at i = 1 "CardFace1" stays shown, and each later i hides "CardFace" i-1,
				// shows "CardFace" i and replays the animation.
				if (scene.name == "scene3_10ren")
				{
					int i = 1;

					foreach (var gachaCard in gachaCards)
					{
						// Before the tenth card, the scene's UIButtonSound is removed.
						if (i == 10)
						{
							// 2秒あとにAnimation来る確定（少し早めに最後らへんのボタン押したら最後の演出効果音がならない問題に対処）
							UIButtonSound audio = scene.GetComponent<UIButtonSound>();
							Object.Destroy(audio);
						}

						while (!isTouchCharacter)//運命のボタンが押されないと進まない
						{
							yield return 0;
						}

						showCardNo = i;// TOP1のカードGET

						if (1 < showCardNo)
						{
							Util.Find(scene, "CardFace" + (i - 1), true).SetActive(false);
							Util.Find(scene, "CardFace" + i, true).SetActive(true);
							SetGetMessage(scene, gachaCard, i);
							scene.animation.Stop();
							scene.animation.Play();

							// One frame passes after the animation restarts before both flags are
							// cleared, so the tap that advanced here is not reused.
							yield return 0;

							isSkipScene = false;
							isTouchCharacter = false;

							while (scene != null && scene.animation.isPlaying)//カードめくる
							{
								if (isSkipScene && isTouchCharacter)
								{
									break;
								}

								yield return 0;
							}
							// A destroyed scene compares equal to null in Unity, so if
							// EndCardGacha ran meanwhile, the coroutine logs and stops.
							if (scene == null) { DebugTool.Log("Gacha Scene Destory!!"); yield break; }
						}
						i++;
					}
				}
			}

			// A final tap ends the result and hands the last scene to OnSceneTouched.
			while (!isTouchCharacter)
			{
				yield return 0;
			}
			
			OnSceneTouched(prevScene);
		}

		void SetGetMessage(GameObject scene, GachaCard gachaCard, int num = 1)
		{
			var cardInfo = MasterDBUtil.MakeCardInfo(gachaCard.cardId, gachaCard.cardLevel, gachaCard.cardRank);
			// Formats the "RESULT" template with the card's name and level.
			var message = string.Format(MasterDB.GetMessageGachaByCode("RESULT"), cardInfo.name, gachaCard.cardLevel);
			main.SetLabelText("message", message, scene);

			// Only scenes containing "Counter_10ren" show the card number.
			GameObject refLabel = main.Find(scene, "Counter_10ren");

			if (refLabel != null)
			{
				main.SetLabelText("Counter_10ren", num.ToString(), scene);
			}

			int Rarity = (int)cardInfo.rarity;

			GameObject target = null;

			// Nカード
			target = Util.Find(scene, "CardRarity_N");
			// Each rarity marker that is already on is switched off together with its "SE" child
			// before being set from the rarity. Values 1 to 6 pick N, Nplus, R, Rplus, SR and
			// SRplus in turn.
			if (target.activeSelf) //もしレアリティがアクティブだったら一旦隠す
			{
				target.SetActive(false);
				Util.Find(target, "SE", true).SetActive(false);
			}
			target.SetActive(Rarity == 1);
			
			// NPカード
			target = Util.Find(scene, "CardRarity_Nplus");
			if (target.activeSelf) {
				target.SetActive(false);
				Util.Find(target, "SE", true).SetActive(false);
			}
			target.SetActive(Rarity == 2);
			
			// Rカード
			target = Util.Find(scene, "CardRarity_R");
			if (target.activeSelf) {
				target.SetActive(false);
				Util.Find(target, "SE", true).SetActive(false);
			}
			target.SetActive(Rarity == 3);
			
			// RPカード
			target = Util.Find(scene, "CardRarity_Rplus");
			if (target.activeSelf) {
				target.SetActive(false);
				Util.Find(target, "SE", true).SetActive(false);
			}
			target.SetActive(Rarity == 4);
			
			// SRカード
			target = Util.Find(scene, "CardRarity_SR");
			if (target.activeSelf) {
				target.SetActive(false);
				Util.Find(target, "SE", true).SetActive(false);
			}
			target.SetActive(Rarity == 5);
			
			// SRPカード
			target = Util.Find(scene, "CardRarity_SRplus");
			if (target.activeSelf) {
				target.SetActive(false);
				Util.Find(target, "SE", true).SetActive(false);
			}
			target.SetActive(Rarity == 6);

			// The flash sound plays only for cards after the first.
			if (1 < num)
			{
				//Audio
				AudioToolkitRequest.PlaySE("se_gacya_flash");
			}

			GameObject objBtnDetail = Util.Find(scene, "button_CardDetail", true);
			// The detail button is rewired on each call, and AddComponentIfNotExist keeps a single
			// GachaScene component on it.
			GachaScene btnEvent = Util.AddComponentIfNotExist<GachaScene>(objBtnDetail);
			btnEvent.onButtonCardDetail = OnButtonCardDetail;
			main.SetButtonMessage(objBtnDetail, "OnButtonCardDetail", objBtnDetail);
		}

		public void OnButtonCardDetail(GameObject obj)
		{
			if (showCardNo <= 0) return;
		}

		void OnCharacterTouched(GameObject obj)
		{
			if (!isTouchCharacter)
			{
				// Only sets the flag; clearing is left to OnSkipFlag and the playback loop.
				isTouchCharacter = true;
			}
		}

		void OnSkipFlag(GameObject obj, string name)
		{
			// Clearing the tap flag here means only a tap after this event can skip.
			isTouchCharacter = false;
			isSkipScene = true;
			obj.collider.enabled = true;
		}

		void OnSceneTouched(GameObject obj)
		{
			// Cleanup runs before switching back to TaskGachaMenu. The 2D UI root and the
			// back-button target are restored only when that root exists.
			EndCardGacha();
			taskSwitcher.SetActiveTask<TaskGachaMenu>();

			if (main.objectUIRoot2D != null)
			{
				main.objectUIRoot2D.SetActive(true);
				BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonGachaBack");
			}
		}

		void EndCardGacha()
		{
			foreach (var scene in gachaScenes)
			{
				// Destroys each scene first, then the additively loaded "Gacha" root.
				Object.Destroy(scene);
			}

			GameObject root = Util.FindActive("Gacha");
			Object.Destroy(root);
		}
	}
}
