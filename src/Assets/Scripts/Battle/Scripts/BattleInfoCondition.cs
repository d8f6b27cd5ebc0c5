/*
 * Evaluates a quest area's clear conditions against the current battle and formats their
 * description texts. init loads the conditions for a quest id and area number, resets the carried
 * state on round 1, and rebuilds the result map from condition id to pass flag. It reads
 * BattleInfoInternal.Round, Players and the finish and stun flags, so those must already be set
 * for the battle. maxApCost, isStuned and the turn total live in static fields and carry over
 * between rounds of the same quest, while the result map is rebuilt on every call.
 * getConditionDetail fills a condition's detail text with its values, type names or character
 * names.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MelbeRex
{
	public static class BattleInfoCondition
	{
		/// <summary>
		/// Conditions loaded by the last init call; null when the master data has no entry for the
		/// key.
		/// </summary>
		private static List<MasterDBQuestCondition.QuestCondtion> _conditions;
		//クリア条件
		public enum conditonType
		{
			NONE = 0,
			SURVIVAL = 101, // 味方陣が、生存している、 [N] 　条件値１：生存数（２）
			CLEAR_SC_FINISH = 102, //全員倒してスペシャルフィニッシュで勝利する
			CLEAR_TYPE = 103,// (アタック／ヒール／サポート／ディフェンス) のいずれか編成でクリア（アタック・ディフェンスなど同キャラが1編成以上含まれている場合に達成不可）条件値１：　アタック（１）、条件２：　ディフェンス（３）、
							 // 条件３：ヒール（２）、条件４：サポート（４）
			CLEAR_FIGHTER = 104, // (クォーツァー／ルクシオーネ／リエル／バルファム／ベアトリクス／クランク) のいずれか編成でクリア（ルクシオーネ・クランクなど同キャラが1編成以上含まれている場合に達成不可）条件値１：クォーツァー（01）、条件値２：ルクシオーネ（06）、条件値３：リエル（07）、条件値４：バルファム（08）、
							 // 条件値５：ベアトリクス（09）、条件値６：クランク（12）
			CLEAR_LIMITED_AP = 105, // ターン最大X回までのターンで勝利する　　［N］ 条件値１：最大回数
			SURVIVAL_NONE_REVIVE = 106, // 回復なしで生存クリア
			CLEAR_LIMITED_TURN = 107,	// X回のターンで勝利する　 ［N］ 条件値１：回数、　[N］
			CLEAR_ATTRIBUTE = 108, // (湖／砂漠／火山／雪原) のいずれか編成でクリア（ 湖・雪原　などクリア条件に該当するキャライベントが1編成以上含まれている場合に達成不可）条件値１：湖之邦（01）、条件値２：火之邦（02）、条件値３：砂之邦（03）、条件値４：雪之邦（04）、
		}

		/// <summary>
		/// Highest ActionPointMax of player 0 seen since round 1; it is only raised, never lowered,
		/// until clear runs.
		/// </summary>
		private static int maxApCost;

		/// <summary>
		/// Latched once a party member has fallen or the battle flagged a stun; reset only at round
		/// 1.
		/// </summary>
		private static bool isStuned;		

		private static int totalTurn;

		/// <summary>
		/// Maps condition_id, as a string, to whether the condition is met. Two conditions with the
		/// same id would make Dictionary.Add throw.
		/// </summary>
		private static Dictionary<string, bool> resultCondition;
		public static Dictionary<string, bool> result{
			get{
				return resultCondition;
			}
		}
		public static int resultTotalTurn{
			get{
				return totalTurn;
			}
			set{
				// Not a plain setter: zero or a negative value resets the total, and a positive
				// value is added to it. Setting 3 and then 2 gives 5; setting 0 gives 0.
				if (value <= 0) {
					totalTurn = 0;
				} else {
					totalTurn += value;
				}
			}
		}

		//初期化
		public static void init(int questId, int areaNumber)
		{
			// Nulled first so that an area without conditions leaves result null instead of
			// keeping the previous area's map.
			resultCondition = null;
			// The master data key is "questId-areaNumber": quest 12, area 3 gives "12-3".
			_conditions = MasterDBQuestCondition.GetByKey(questId + "-" + areaNumber);
			if (_conditions == null)
			{
				return;
			}
			// Only the first round resets the carried state, so the AP and fallen-member checks
			// span every round of the quest.
			if (BattleInfoInternal.Round == 1)
			{
				clear();
			}

			makeConditionResult();
		}

		//ラウンド最初にクリア
		private static void clear()
		{
			maxApCost = 0;
			isStuned = false;
		}

		private static void makeConditionResult()
		{
			resultCondition = new Dictionary<string, bool > ();
			bool resultflag = false;
			int outId;
			// Used as a set of distinct values; each key is stored as its own value.
			Dictionary<int, int> characterTypeList = new Dictionary<int, int>();
			foreach (MasterDBQuestCondition.QuestCondtion condition in _conditions) {
				switch ((conditonType)condition.condition_type) {
				case conditonType.SURVIVAL:
					// Passes when player 0 has at least condition_value1 living characters.
					if (condition.condition_value1 <= BattleInfoInternal.Players [0].GetAliveCharacterCount ()) {
						resultCondition.Add (condition.condition_id.ToString (), true);
					} else {
						resultCondition.Add (condition.condition_id.ToString (), false);
					}
					break;
				case conditonType.CLEAR_SC_FINISH:
					if (BattleInfoInternal.ScFinishToBoss) {
						resultCondition.Add (condition.condition_id.ToString (), true);
					} else {
						resultCondition.Add (condition.condition_id.ToString (), false);
					}
					break;
				// Every nonzero condition value must match a charaType in player 0's party. The
				// first missing one records false, and its break leaves the switch, skipping the
				// final Add. If all four values are 0, resultflag stays false. Example: values 1
				// and 3 give false with party types {1, 2} and true with {1, 3}.
				case conditonType.CLEAR_TYPE:
					resultflag = false;
					characterTypeList = new Dictionary<int, int>();
					foreach (BattleInfoCharacter player in BattleInfoInternal.Players[0].Characters) {
					if (!characterTypeList.TryGetValue(player.Character.charaType, out outId)) {
					characterTypeList.Add(player.Character.charaType, player.Character.charaType);
					}
					}
					if (condition.condition_value1 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value1, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value2 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value2, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value3 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value3, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value4 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value4, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					resultCondition.Add(condition.condition_id.ToString(), resultflag);
				break;
				// Same check as CLEAR_TYPE, but on characterType.
				case conditonType.CLEAR_FIGHTER:
					resultflag = false;
					characterTypeList = new Dictionary<int, int>();
					foreach (BattleInfoCharacter player in BattleInfoInternal.Players[0].Characters) {
					if (!characterTypeList.TryGetValue(player.Character.characterType, out outId)) {
					characterTypeList.Add(player.Character.characterType, player.Character.characterType);
					}
							
							
					}
					if (condition.condition_value1 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value1, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value2 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value2, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value3 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value3, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value4 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value4, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					resultCondition.Add(condition.condition_id.ToString(), resultflag);
				break;
				
				case conditonType.CLEAR_LIMITED_AP:
					// maxApCost is raised to this round's ActionPointMax before the test, so
					// passing needs every round's maximum to be at most condition_value1: with a
					// limit of 5 and maxima of 4 and then 6, it fails from the second round on.
					if (maxApCost < BattleInfoInternal.Players [0].ActionPointMax) {
						maxApCost = BattleInfoInternal.Players [0].ActionPointMax;
					}
					if (condition.condition_value1 < maxApCost) {
						resultCondition.Add (condition.condition_id.ToString (), false);
					} else {
						resultCondition.Add (condition.condition_id.ToString (), true);
					}
				break;
				case conditonType.CLEAR_LIMITED_TURN:
					// Compares condition_value1 with the turn total accumulated across rounds
					// through resultTotalTurn, and passes while the total is at most that value.
					if (condition.condition_value1 < resultTotalTurn) {
						resultCondition.Add (condition.condition_id.ToString (), false);
					} else {
						resultCondition.Add (condition.condition_id.ToString (), true);
					}
					break;
				case conditonType.SURVIVAL_NONE_REVIVE:
					// 1戦でも回復なしならAをON。2戦継続した場合、Bが倒れたらスタン状態となりAはOFFのまま。
					if(BattleInfoInternal.IsStuned || BattleInfoInternal.Players[0].Characters.Count > BattleInfoInternal.Players[0].GetAliveCharacterCount()) {
						isStuned = true;
					}
					resultCondition.Add (condition.condition_id.ToString (), !isStuned);
				break;
				// Same check as CLEAR_TYPE, but on cardType.
				case conditonType.CLEAR_ATTRIBUTE:
					resultflag = false;
					characterTypeList = new Dictionary<int, int>();
					foreach (BattleInfoCharacter player in BattleInfoInternal.Players[0].Characters) {
					if( ! characterTypeList.TryGetValue(player.Character.cardType, out outId)){ 
					characterTypeList.Add(player.Character.cardType, player.Character.cardType);
					}
					}
					if (condition.condition_value1 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value1, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value2 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value2, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value3 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value3, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					if (condition.condition_value4 != 0) {
						if (characterTypeList.TryGetValue(condition.condition_value4, out outId)) {
							resultflag = true;
						} else {
							resultCondition.Add(condition.condition_id.ToString(), false);
							break;
						}
					}
					resultCondition.Add(condition.condition_id.ToString(), resultflag);
				break;
				}
				
			}
		}

		private static  string getTypeName(int type){
			// Returns null for a value outside the four CharaType cases.
			string result = null;
			switch ( (CharaType) type) {
			case CharaType.ATTACK:
				result = "アタック";
				break;
			case CharaType.DEFENSE:
				result = "ディフェンス";
				break;
			case CharaType.HEAL:
				result = "ヒール";
				break;
			case CharaType.SUPPORT:
				result = "サポート";
				break;
			}
			return result;
		}

		/// <summary>
		/// クリア条件の説明文取得
		/// </summary>
		/// <returns>The condition detail.</returns>
		/// <param name="condition">Condition.</param>
		public static string getConditionDetail(MasterDBQuestCondition.QuestCondtion condition) {
			// condition_detail is a composite format string whose placeholders are filled with the
			// values selected below.
			string rt = condition.condition_detail;
			switch ( (conditonType)condition.condition_type) {
			case  conditonType.SURVIVAL: //生存
				return string.Format(rt, condition.condition_value1);
			case conditonType.CLEAR_SC_FINISH: //SCで敵をすべて倒す
				return rt;
			case conditonType.CLEAR_TYPE://指定した３種のジョブス(適正)で敵を倒す
				// These checks are independent, so each branch whose values are all nonzero
				// formats rt again, starting from the result of the branch before it.
				if (condition.condition_value1 != 0 && condition.condition_value2 != 0 && condition.condition_value3 != 0) {
					rt = string.Format (rt, getTypeName(condition.condition_value1), getTypeName(condition.condition_value2), getTypeName(condition.condition_value3));
				}
				if (condition.condition_value1 != 0 && condition.condition_value2 != 0) {
					rt = string.Format (rt, getTypeName(condition.condition_value1), getTypeName(condition.condition_value2));
				}
				if (condition.condition_value1 != 0) {
					rt = string.Format (rt, getTypeName(condition.condition_value1));
				}
				return rt;

			case conditonType.CLEAR_FIGHTER://指定したキャラクターで敵を倒す
				
				if (condition.condition_value1 != 0 && condition.condition_value2 != 0 && condition.condition_value3 != 0) {
					// Character names come from the MasterDB character type looked up by each
					// nonzero value.
					rt = string.Format (rt, MasterDB.GetCharacterTypeById(condition.condition_value1).character_name, MasterDB.GetCharacterTypeById(condition.condition_value2).character_name, MasterDB.GetCharacterTypeById(condition.condition_value3).character_name);
				}
				if (condition.condition_value1 != 0 && condition.condition_value2 != 0) {
					rt = string.Format (rt, MasterDB.GetCharacterTypeById(condition.condition_value1).character_name, MasterDB.GetCharacterTypeById(condition.condition_value2).character_name);
				}
				if (condition.condition_value1 != 0) {
					rt = string.Format (rt, MasterDB.GetCharacterTypeById(condition.condition_value1).character_name);
				}
				return rt;
				
			case conditonType.CLEAR_LIMITED_AP://指定回数までのターン数以内で敵を倒す
				// Both limit conditions insert only condition_value1 into their text.
				return string.Format(rt, condition.condition_value1);
			case conditonType.CLEAR_LIMITED_TURN:// 指定ターン数以内で敵を倒す
				return string.Format(rt, condition.condition_value1);
			case conditonType.SURVIVAL_NONE_REVIVE://回復しないで生存する
				return rt;
			default:
				return rt;
			}
		}

	}
}
