/*
 * Plays the tutorial's pre-battle and clear presentations on top of QuestAnime. Each coroutine
 * queues CharacterEventRequest lists through PlayCharaEvent and waits on a local isPlay flag,
 * which the completion callback clears. HUD animations are awaited by polling Animation playback.
 * PlayStartTutorial slides in the player, shows the stage title and plays the player's line, then
 * hands off to PlayStartNextTutorial for the enemy slide-in, line and fade-out, which finally
 * calls endAction. Nested coroutines run on _Top and use its StageStatus and BattleCount objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BraleTor.Tutorial {
	public class QuestAnimeTutorial : QuestAnime
	{
		public QuestAnimeTutorial( QuestSceneTop top ) : base( top ,
		                                                       null )
		{
		}
		
		/// <summary>
		/// スタートパーツ
		/// </summary>
		public IEnumerator PlayStartTutorial(CharacterID playerCharaId, CharacterID enemyCharaId, string playerWord, string enemyWord, Action endAction,
		                                     string Round ,
		                                     string TotalRound ,
		                                     string StageName ,
		                                     bool isSpecial ,
		                                     string StreetNumber ,
		                                     string AreaNumber )
		{
			// Polled by the loop below; the completion callback clears it, so the coroutine
			// resumes only after the slide-in has ended.
			bool isPlay = true;
			
			List<CharacterEventRequest> requests = new List<CharacterEventRequest>();
			
			// キャライン
			requests.Add(new CharacterEventRequestCharacterInSlide(playerCharaId, 0));
			
			PlayCharaEvent(requests, () => {
				isPlay = false;
			});
			
			while(isPlay) yield return 0;

			// The stage title has fully played before the player's message is queued.
			yield return _Top.StartCoroutine( HudApperTutorial( Round ,
			                                                    TotalRound ,
			                                                    StageName ,
			                                                    isSpecial ,
			                                                    StreetNumber ,
			                                                    AreaNumber ) );

			requests = new List<CharacterEventRequest>();
			
			// キャラボイス
			List<string> msgList = new List<string>();
			msgList.Add(playerWord);
			requests.Add(new CharacterEventRequestMessage(0, MasterDB.GetCharacterById((int)playerCharaId).character_name, msgList, false));
			
			// This coroutine ends right after queueing the message. The enemy half runs as a
			// separate coroutine on _Top, started from the message callback, so endAction fires
			// well after this coroutine has finished.
			PlayCharaEvent(requests, () => {
				_Top.StartCoroutine(PlayStartNextTutorial( enemyCharaId,enemyWord,endAction ));
			});
		}
		
		/// <summary>
		/// ステージタイトルを表示する。
		/// </summary>
		/// <param name="Round">ラウンドの名前</param>
		/// <param name="TotalRound">ラウンド数</param>
		/// <param name="StageName">ステージ名</param>
		/// <param name="isSpecial">特別ラウンドフラグ</param>
		/// <param name="StreetNumber">ストリート番号</param>
		/// <param name="AreaNumber">エリア番号</param>
		protected IEnumerator HudApperTutorial(string Round ,
		                                       string TotalRound ,
		                                       string StageName ,
		                                       bool isSpecial ,
		                                       string StreetNumber ,
		                                       string AreaNumber)
		{
			// ラウンド名 数原画に数字
			Util.Find(_Top.StageStatus, "LabelRound1", true).GetComponent<UILabel>().text = Round;
			
			// 以下は表示/非表示
			Util.Find(_Top.StageStatus, "BattleNum", true).gameObject.SetActive(false);
			
			//ラウンドネームのラベルにセットする
			Util.Find(_Top.StageStatus, "LabelRound2", true).GetComponent<UILabel>().text = TotalRound;
			
			// Only one of these two number groups is shown. In the special case the street and
			// area labels are not set at all.
			GameObject numArcade = Util.Find(_Top.StageStatus, "StageNum", true);
			GameObject numSpecial = Util.Find(_Top.StageStatus, "StageNum(Special)", true);
				
			if (isSpecial) {
				numArcade.SetActive(false);
				numSpecial.SetActive(true);
			} else {
				numArcade.SetActive(true);
				numSpecial.SetActive(false);
				Util.Find(numArcade, "LabelStage1", true).GetComponent<UILabel>().text = StreetNumber;
				Util.Find(numArcade, "LabelStage2", true).GetComponent<UILabel>().text = AreaNumber;			
			}
	
			// ステージネーム
			Util.Find(_Top.StageStatus, "LabelTitle", true).GetComponent<UILabel>().text = StageName;
			
			yield return 0;
				
			// StageStatus arrives inactive from the loaders; it is activated here, and the
			// coroutine returns only once StageTitleIn stops playing.
			Animation anime = _Top.StageStatus.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play("StageTitleIn");
			AudioToolkitRequest.PlaySE("se_stw_sin");
			yield return 0;
			while(anime.IsPlaying("StageTitleIn")) yield return 0;
		}
		
		/// <summary>
		/// スタートパーツの続き
		/// </summary>
		protected IEnumerator PlayStartNextTutorial(CharacterID enemyCharaId, string enemyWord, Action endAction)
		{
			bool isPlay = true;
			
			List<CharacterEventRequest> requests;
			
			List<string> words = new List<string>();
			words.Add(enemyWord);
			
			// The enemy slide-in and its message share one request list at slot 1, opposite the
			// player's slot 0.
			requests = new List<CharacterEventRequest>();
			// キャライン
			requests.Add(new CharacterEventRequestCharacterInSlide(enemyCharaId, 1));
			// キャラボイス
			requests.Add(new CharacterEventRequestMessage(1, MasterDB.GetCharacterById((int)enemyCharaId).character_name, words, false));
			
			PlayCharaEvent(requests, () => {
				isPlay = false;
			});
			
			while(isPlay) yield return 0;
			
			// endAction runs only after FadeOut completes, and only when it is not null.
			yield return _Top.StartCoroutine(FadeOut());
			
			// アクションを呼び出し
			if(endAction != null) endAction();
		}
		
		/// <summary>
		/// 何戦目かを表示する
		/// </summary>
		protected IEnumerator RoundApperTutorial()
		{
			// ラウンド数 バトルカウント画像適用
			GameObject NumL = Util.Find(_Top.BattleCount, "NumL", true);
			// Every count sprite is hidden first, so that only the two enabled below stay visible.
			foreach(Transform temp in NumL.transform) {
				temp.gameObject.SetActive(false);
			}
			GameObject NumS = Util.Find(_Top.BattleCount, "NumS", true);
			foreach(Transform temp in NumS.transform) {
				temp.gameObject.SetActive(false);
			}
			
			// The concatenation yields "Sprite (count_big1)" and "Sprite (count_s1)", so the round
			// shown is always 1.
			Util.Find(NumL, "Sprite (count_big" + 1 + ")", true).SetActive(true);
			Util.Find(NumS, "Sprite (count_s" + 1 + ")", true).SetActive(true);
			
			Animation anime = _Top.BattleCount.GetComponent<Animation>();
			anime.gameObject.SetActive(true);
			anime.Play();
			AudioToolkitRequest.PlaySE("se_ec_01");
			yield return 0;
			while(anime.isPlaying) yield return 0;
		}
		
		/// <summary>
		/// クリアパーツ
		/// </summary>
		public IEnumerator PlayClearTutorial(string message, Action endAction)
		{
			bool isPlay = true;
			
			List<CharacterEventRequest> requests = new List<CharacterEventRequest>();
			
			// キャライン
			requests.Add(new CharacterEventRequestCharacterInSlide(CharacterID.SF4_RYU, 0));
			
			PlayCharaEvent(requests, () => {
				isPlay = false;
			});
			
			while(isPlay) yield return 0;
			
			yield return _Top.StartCoroutine( ClearApper() );
			
			requests = new List<CharacterEventRequest>();
			
			// キャラボイス
			List<string> msgList = new List<string>();
			msgList.Add(message);
			requests.Add(new CharacterEventRequestMessage(0, MasterDB.GetCharacterById(1001).character_name, msgList, false));
			
			// endAction fires from the message's completion callback, after this coroutine has
			// already returned.
			PlayCharaEvent(requests, () => {
				// アクションを呼び出し
				if(endAction != null) endAction();
			});
		}
		
		/// <summary>
		/// Clear sequence without a message: slides the character in, waits for ClearApper, then
		/// calls callback, which is invoked without a null check.
		/// </summary>
		public IEnumerator PlayOnlyClear(CharacterID characterId, Action callback)
		{
			bool isPlay = true;
			
			List<CharacterEventRequest> requests = new List<CharacterEventRequest>();
			requests.Add(new CharacterEventRequestCharacterInSlide(characterId, 0));
			PlayCharaEvent(requests, () => {
				isPlay = false;
			});
			
			while(isPlay) yield return 0;
			
			yield return _Top.StartCoroutine( ClearApper() );

			callback();
		}
	}
}
