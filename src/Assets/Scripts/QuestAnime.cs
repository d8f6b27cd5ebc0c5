/*
 * Runs the quest intro, between-round, clear and game-over presentations as Unity coroutines
 * through the scene top object. Each public Play method alternates between two kinds of step.
 * Character events are started through PlayCharaEvent and awaited by polling a local flag that the
 * completion callback clears. HUD, round-counter and result animations are started with
 * _Top.StartCoroutine and yielded on. The constructor looks up quest and area master data once,
 * and the HUD and round helpers read it. The constructor also starts preparing the character
 * event, and _CharaEventLoading stays true until that preparation's callback runs.
 */
namespace BraleTor
{
	using BraleTor.Csv;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class QuestAnime
	{
		/// <summary>
		/// The numeric values are what SetCharaTalk receives as its type argument; PlayStart passes
		/// 1 (Start) and PlayClear passes 3 (Clear) as literals.
		/// </summary>
		public enum WordType
		{
			Start = 1,
			Enemy = 2,
			Clear = 3,
			Lose = 4
		}

		/// <summary>
		/// Side index for character event requests; the player's main card always enters on side 0
		/// and the enemy on side 1, written as literals in the methods below.
		/// </summary>
		protected const int SIDE_LEFT = 0;

		protected const int SIDE_RIGHT = 1;

		protected QuestSceneTop _Top;

		protected QuestInfo _Info;

		/// <summary>
		/// Stays null when the constructor gets a null QuestInfo; HudApper reads it without a
		/// check.
		/// </summary>
		protected BraleTor.Csv.QuestData _Quest;

		protected BraleTor.Csv.QuestAreaData _Area;

		private CharacterEventInfo _EventInfo;

		/// <summary>
		/// Set true by Ready and back to false by the ReadyAnimation callback.
		/// </summary>
		public bool _CharaEventLoading;

		public QuestAnime(QuestSceneTop top, QuestInfo info)
		{
			this._Top = top;
			this._Info = info;
			// With a null info both master lookups are skipped; Round, TotalRound and HudApper
			// still read _Info, _Quest and _Area.
			if (this._Info != null)
			{
				this._Quest = BraleTor.MasterDBQuest.GetQuest(this._Info.QuestId, false);
				this._Area = BraleTor.MasterDBArea.GetArea(this._Info.QuestId, this._Info.AreaNumber);
			}
			this._EventInfo = new CharacterEventInfo();
			// Preparation starts as soon as the object exists, so _CharaEventLoading is already
			// true when the constructor returns unless the callback fired synchronously.
			this.Ready();
		}

		/// <summary>
		/// The flag is raised before ReadyAnimation is called, so a callback that completes
		/// immediately leaves it false instead of being overwritten afterwards.
		/// </summary>
		public void Ready()
		{
			this._CharaEventLoading = true;
			this._Top.CharaEvent.ReadyAnimation(this._EventInfo, () => this._CharaEventLoading = false, false, null);
		}

		/// <summary>
		/// Wraps endAction so callers may pass null; the callback always runs once StartAnimation
		/// reports completion.
		/// </summary>
		protected void PlayCharaEvent(List<CharacterEventRequest> list, Action endAction)
		{
			this._Top.CharaEvent.StartAnimation(list, () => {
				if (endAction != null)
				{
					endAction();
				}
			});
		}

		/// <summary>
		/// The first yield comes before the IsPlaying check, so the coroutine lasts at least one
		/// frame even if the clip ends at once.
		/// </summary>
		protected IEnumerator FadeIn()
		{
			Animation anime = this._Top.Bk.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play("FadeIn");
			yield return 0;
			while (anime.IsPlaying("FadeIn"))
			{
				yield return 0;
			}
		}

		protected IEnumerator FadeOut()
		{
			yield break;
		}

		/// <summary>
		/// Hides BattleNum and shows either the arcade or the special stage number. For an arcade
		/// quest with sort_priority 3 in area 2, the labels read "3" and "2". It then sets the area
		/// title and waits for StageTitleIn to finish.
		/// </summary>
		protected IEnumerator HudApper()
		{
			Util.Find(this._Top.StageStatus, "BattleNum", true).gameObject.SetActive(false);
			GameObject numArcade = Util.Find(this._Top.StageStatus, "StageNum", true);
			GameObject numSpecial = Util.Find(this._Top.StageStatus, "StageNum(Special)", true);
			if (QuestUtil.IsArcade(this._Quest.quest_type))
			{
				numArcade.SetActive(true);
				numSpecial.SetActive(false);
				Util.Find(numArcade, "LabelStage1", true).GetComponent<UILabel>().text = this._Quest.sort_priority.ToString();
				Util.Find(numArcade, "LabelStage2", true).GetComponent<UILabel>().text = this._Area.area_number.ToString();
			}
			else
			{
				numArcade.SetActive(false);
				numSpecial.SetActive(true);
			}
			Util.Find(this._Top.StageStatus, "LabelTitle", true).GetComponent<UILabel>().text = this._Area.area_name;
			// One frame passes between filling the labels and starting the clip.
			yield return 0;
			Animation anime = this._Top.StageStatus.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play("StageTitleIn");
			AudioToolkitRequest.PlaySE("se_stw_sin");
			yield return 0;
			while (anime.IsPlaying("StageTitleIn"))
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Hides every digit sprite, then activates only the current and total round sprites. For
		/// example, _Info.Round 0 with 3 BattlePhases shows "Sprite (count_big1)" and "Sprite
		/// (count_s3)" and plays "se_ec_01". Both values are clamped to 1–5, so the sound name
		/// always has one digit after "se_ec_0".
		/// </summary>
		protected IEnumerator RoundApper()
		{
			GameObject NumL = Util.Find(this._Top.BattleCount, "NumL", true);
			foreach (Transform temp in NumL.transform)
			{
				temp.gameObject.SetActive(false);
			}
			GameObject NumS = Util.Find(this._Top.BattleCount, "NumS", true);
			foreach (Transform temp in NumS.transform)
			{
				temp.gameObject.SetActive(false);
			}
			Util.Find(NumL, "Sprite (count_big" + this.Round() + ")", true).SetActive(true);
			Util.Find(NumS, "Sprite (count_s" + this.TotalRound() + ")", true).SetActive(true);
			Animation anime = this._Top.BattleCount.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play();
			AudioToolkitRequest.PlaySE("se_ec_0" + this.Round());
			yield return 0;
			while (anime.isPlaying)
			{
				yield return 0;
			}
		}

		protected IEnumerator ClearApper()
		{
			Animation anime = this._Top.StageClear.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play();
			AudioToolkitRequest.PlaySE("se_st_clear_fore");
			// The second clear sound starts 0.2 seconds after the first, while the clip keeps
			// playing.
			yield return new WaitForSeconds(0.2f);
			AudioToolkitRequest.PlaySE("se_st_clear_ner");
			yield return 0;
			while (anime.isPlaying)
			{
				yield return 0;
			}
		}

		protected IEnumerator GameOverApper()
		{
			Animation anime = this._Top.GameOverAnim.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play();
			AudioToolkitRequest.PlaySE("mm_11");
			yield return 0;
			while (anime.isPlaying)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Shows the encounter panel from a prefab and waits for its GetChance clip, then destroys
		/// it. It does nothing if the prefab is missing. It stops early if the coin object or its
		/// sprite cannot be found. The coin shows the reward currency only when reward.Type is 2
		/// and a currency image exists for reward.Id; otherwise the coin is hidden but the clip
		/// still plays.
		/// </summary>
		public IEnumerator PlayRareEnemyEncount(Sollavo.Lib.Web.Api.Quest.RewardInfo reward)
		{
			GameObject encountAnimePrefab = Util.ResourceLoad<GameObject>("Prefab/Quest/Panel(GetChance)");
			if (encountAnimePrefab != null)
			{
				GameObject encountAnime = UnityEngine.Object.Instantiate(encountAnimePrefab) as GameObject;
				encountAnime.SetActive(true);
				// Parenting beside the game-over animation puts the panel in the same UI
				// hierarchy.
				encountAnime.transform.parent = this._Top.GameOverAnim.transform.parent;
				// Keeps the prefab's x and y but sets z to -20.
				encountAnime.transform.localPosition = new Vector3(encountAnime.transform.localPosition.x, encountAnime.transform.localPosition.y, -20f);
				encountAnime.transform.localScale = Vector3.one;
				GameObject spriteObject = Util.Find(encountAnime, "BattleCoinR2", true);
				if (spriteObject == null)
				{
					DebugTool.Log("コイン表示用のオブジェクトが見つかりません");
					yield break;
				}
				UISprite sprite = spriteObject.GetComponent<UISprite>();
				if (sprite == null)
				{
					DebugTool.Log("コイン表示用のオブジェクトにスプライトが設定されていません");
					yield break;
				}
				if (reward == null)
				{
					DebugTool.Log("レアエネミーの表示報酬が設定されていません");
					spriteObject.SetActive(false);
				}
				else if (reward.Type != 2)
				{
					DebugTool.Log("通貨以外の報酬がレアエネミーの表示報酬に設定されていました");
					spriteObject.SetActive(false);
				}
				else
				{
					MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById((int)reward.Id);
					if (currencyImage == null)
					{
						DebugTool.Log("レアエネミーの表示報酬に設定された通貨が見つかりません");
						spriteObject.SetActive(false);
					}
					else
					{
						sprite.spriteName = currencyImage.image_back;
					}
				}
				Animation challengerAnime = encountAnime.GetComponent<Animation>();
				encountAnime.SetActive(true);
				string animationName = "GetChance";
				challengerAnime.Play(animationName);
				while (challengerAnime.IsPlaying(animationName))
				{
					yield return 0;
				}
				// Destroyed only after the clip stops playing.
				UnityEngine.Object.Destroy(encountAnime);
			}
			yield break;
		}

		/// <summary>
		/// The player's lead card slides in and is awaited, then the HUD title plays, then the
		/// Start word is spoken. Control continues in PlayStartNext from the talk callback. This
		/// coroutine therefore ends before the sequence does, and only endAction marks the real
		/// end.
		/// </summary>
		public IEnumerator PlayStart(BraleTor.Csv.QuestEnemyData enemy, Sollavo.Lib.Web.Api.Quest.RewardInfo reward, CharacterID enemyCharaId, List<string> enemyWord, Action endAction)
		{
			bool isPlay = true;
			CardInfo card = UserData.getUseDeck().GetMainCardInfo(1);
			List<CharacterEventRequest> list = new List<CharacterEventRequest>();
			list.Add(new CharacterEventRequestCharacterInSlide(card.characterID, 0));
			this.PlayCharaEvent(list, () => isPlay = false);
			while (isPlay)
			{
				yield return 0;
			}
			yield return this._Top.StartCoroutine(this.HudApper());
			list = new List<CharacterEventRequest>();
			this.SetCharaTalk(list, (int)card.characterID, 1, 0);
			this.PlayCharaEvent(list, delegate
			{
				this._Top.StartCoroutine(this.PlayStartNext(enemy, reward, enemyCharaId, enemyWord, endAction));
			});
			yield break;
		}

		/// <summary>
		/// A qe_type above 1 plays the rare encounter panel before the enemy slides in on side 1
		/// and speaks enemyWord under its master character name.
		/// </summary>
		protected IEnumerator PlayStartNext(BraleTor.Csv.QuestEnemyData enemy, Sollavo.Lib.Web.Api.Quest.RewardInfo reward, CharacterID enemyCharaId, List<string> enemyWord, Action endAction)
		{
			if (enemy.qe_type > 1)
			{
				yield return this._Top.StartCoroutine(this.PlayRareEnemyEncount(reward));
			}
			bool isPlay = true;
			CardInfo card = UserData.getUseDeck().GetMainCardInfo(1);
			List<CharacterEventRequest> list = new List<CharacterEventRequest>();
			list.Add(new CharacterEventRequestCharacterInSlide(enemyCharaId, 1));
			list.Add(new CharacterEventRequestMessage(1, MasterDB.GetCharacterById((int)enemyCharaId).character_name, enemyWord, false));
			this.PlayCharaEvent(list, () => isPlay = false);
			while (isPlay)
			{
				yield return 0;
			}
			// endAction runs only after the enemy's event has finished.
			yield return this._Top.StartCoroutine(this.FadeOut());
			if (endAction != null)
			{
				endAction();
			}
			yield break;
		}

		/// <summary>
		/// Unlike PlayStart, the player's slide-in is not awaited: its callback is empty, so the
		/// round counter animates at the same time. The rare encounter, the HUD title and the
		/// enemy's entrance then follow in order.
		/// </summary>
		public IEnumerator PlayNextRound(BraleTor.Csv.QuestEnemyData enemy, Sollavo.Lib.Web.Api.Quest.RewardInfo reward, CharacterID enemyCharaId, List<string> enemyWord, Action endAction)
		{
			CardInfo card = UserData.getUseDeck().GetMainCardInfo(1);
			List<CharacterEventRequest> list = new List<CharacterEventRequest>();
			list.Add(new CharacterEventRequestCharacterInSlide(card.characterID, 0));
			this.PlayCharaEvent(list, delegate
			{
			});
			yield return this._Top.StartCoroutine(this.RoundApper());
			if (enemy.qe_type > 1)
			{
				yield return this._Top.StartCoroutine(this.PlayRareEnemyEncount(reward));
			}
			yield return this._Top.StartCoroutine(this.HudApper());
			bool isPlay = true;
			list = new List<CharacterEventRequest>();
			list.Add(new CharacterEventRequestCharacterInSlide(enemyCharaId, 1));
			list.Add(new CharacterEventRequestMessage(1, MasterDB.GetCharacterById((int)enemyCharaId).character_name, enemyWord, false));
			this.PlayCharaEvent(list, () => isPlay = false);
			while (isPlay)
			{
				yield return 0;
			}
			yield return this._Top.StartCoroutine(this.FadeOut());
			if (endAction != null)
			{
				endAction();
			}
			yield break;
		}

		/// <summary>
		/// Waits for the player's slide-in, then plays the clear animation, then the Clear word.
		/// endAction runs from the talk callback, after this coroutine has already ended.
		/// </summary>
		public IEnumerator PlayClear(Action endAction)
		{
			bool isPlay = true;
			CardInfo card = UserData.getUseDeck().GetMainCardInfo(1);
			List<CharacterEventRequest> list = new List<CharacterEventRequest>();
			list.Add(new CharacterEventRequestCharacterInSlide(card.characterID, 0));
			this.PlayCharaEvent(list, () => isPlay = false);
			while (isPlay)
			{
				yield return 0;
			}
			yield return this._Top.StartCoroutine(this.ClearApper());
			list = new List<CharacterEventRequest>();
			this.SetCharaTalk(list, (int)card.characterID, 3, 0);
			this.PlayCharaEvent(list, delegate
			{
				if (endAction != null)
				{
					endAction();
				}
			});
			yield break;
		}

		/// <summary>
		/// Waits for the player's slide-in, then plays the HUD title and the game-over animation in
		/// order. endAction runs inside the coroutine, so the coroutine and the callback finish
		/// together.
		/// </summary>
		public IEnumerator PlayGameOver(Action endAction)
		{
			bool isPlay = true;
			CardInfo card = UserData.getUseDeck().GetMainCardInfo(1);
			List<CharacterEventRequest> list = new List<CharacterEventRequest>();
			list.Add(new CharacterEventRequestCharacterInSlide(card.characterID, 0));
			this.PlayCharaEvent(list, () => isPlay = false);
			while (isPlay)
			{
				yield return 0;
			}
			yield return this._Top.StartCoroutine(this.HudApper());
			yield return this._Top.StartCoroutine(this.GameOverApper());
			if (endAction != null)
			{
				endAction();
			}
			yield break;
		}

		/// <summary>
		/// Clamps into 1–5, for example 0 becomes 1 and 7 becomes 5, so sprite and sound names
		/// built from it always exist in that range.
		/// </summary>
		protected int RoundRound(int round)
		{
			if (round < 1)
			{
				round = 1;
			}
			if (round > 5)
			{
				round = 5;
			}
			return round;
		}

		/// <summary>
		/// Adds one to the stored round before clamping, so a stored 0 displays as 1 and a stored 2
		/// as 3.
		/// </summary>
		protected int Round()
		{
			return this.RoundRound(this._Info.Round + 1);
		}

		/// <summary>
		/// Uses the number of battle phases; an empty list still displays 1.
		/// </summary>
		protected int TotalRound()
		{
			return this.RoundRound(this._Info.BattlePhases.Count);
		}

		/// <summary>
		/// Appends one message request with the character's master name and the word _Top.GetWord
		/// returns for that character and type.
		/// </summary>
		protected void SetCharaTalk(List<CharacterEventRequest> list, int charaId, int type, int side)
		{
			list.Add(new CharacterEventRequestMessage(side, MasterDB.GetCharacterById(charaId).character_name, this._Top.GetWord(charaId, type), false));
		}
	}
}
