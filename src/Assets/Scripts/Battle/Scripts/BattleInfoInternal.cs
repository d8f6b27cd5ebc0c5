/*
 * Holds the shared state of the running battle in static fields: progress counters, mode flags,
 * stage effect, enemy skill rates and the two player slots. Initialize resets the counters and
 * flags from a BattleInfo2 and builds Players. Index 0 holds the side of Users[0], joined with
 * Users[2] in a tag battle, and index 1 holds Users[1]. BattleInfoCharacter and
 * BattleInfoCondition read these fields, so Initialize must run before they are used. Clear drops
 * the player list after the battle.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex
{
	public static class BattleInfoInternal
	{
		// ウェーブ数の進行値
		public static int CurrentWave;
		// ウェーブ数の最大値
		public static int TotalWave;

		// ラウンド数の進行値
		public static int CurrentRound;
		// ラウンド数の最大値
		public static int TotalRound;

		/// <summary>
		/// Set only for quest battles; in other modes it keeps its previous value.
		/// </summary>
		public static int Round;

		public static int AreaPhase;

		public static bool IsQuest;
		public static bool IsVs;

		/// <summary>
		/// Any battle given a connection handler counts as a tag battle.
		/// </summary>
		public static bool IsTagBattle
		{
			get
			{
				return ConnectionHandler == null ? false : true;
			}
		}

		// ターン数の進行値
		public static int CurrentTurn;
		// ターン数の最大値
		public static int TotalTurn;

		// ステップ数の進行値
		public static int CurrentStep;
		// ステップ数の最大値
		public static int TotalStep;

		public static int DamageCount;

		public static BATTLE_RESULT_TYPE ResultType;
		public static List<BattleInfoPlayer> Players;

		public static SfsConnection.IConnectionHandler ConnectionHandler;
		public static bool IsSub;

		public static AUTO_BATTLE_MODE AutoStatus;
		public static bool IsRareStamp;

		public static int StunNum;		//スタンさせた連撃数
		public static int StunedNum;	//スタンした連撃数
		public static int TapSuccessNum;	//連撃成功数

		public static bool ScFinish;
		public static bool ScFinishToBoss;
		public static bool IsStuned;

		public static BATTLE_STAGE_EFFECT StageEffect;	//ステージエフェクト
		public static int StageEffectValue;				//ステージエフェクトの値
		public static string StageEffectMessage;		//ステージエフェクトのメッセージ

		public static int EnemyAttackSkillRate;
		public static int EnemyDefenseSkillRate;
		public static List<int> EnemyScRate;

		public static int TutorialPattern;

		public static void Initialize(BattleInfo2 info)
		{
			BattleInfoInternal.CurrentWave = 0;
			BattleInfoInternal.TotalWave = 0;

			BattleInfoInternal.CurrentRound = 0;
			BattleInfoInternal.TotalRound = 0;

			BattleInfoInternal.CurrentTurn = 0;
			BattleInfoInternal.TotalTurn = 0;

			BattleInfoInternal.CurrentStep = 0;
			BattleInfoInternal.TotalStep = 0;

			BattleInfoInternal.DamageCount = 0;

			BattleInfoInternal.ResultType = BATTLE_RESULT_TYPE.NONE;

			BattleInfoInternal.ConnectionHandler = info.Parameter.ConnectionHandler;
			BattleInfoInternal.IsSub = info.Parameter.IsSub;

			BattleInfoInternal.IsQuest = false;
			BattleInfoInternal.IsVs = false;
			// The quest and VS flags stay false in a tag battle even when the mode says quest or
			// VS; AreaPhase and Round are updated only in this branch.
			if (info.Parameter.Mode == BATTLE_MODE.QUEST && !IsTagBattle)		//クエストバトルの場合
			{
				BattleInfoInternal.IsQuest = true;
				BattleInfoInternal.AreaPhase = info.Parameter.AreaPhase;
				BattleInfoInternal.Round = info.Parameter.CurrentRound;
			}
			else if (info.Parameter.Mode == BATTLE_MODE.VS && !IsTagBattle)		//VSバトルの場合
			{
				BattleInfoInternal.IsVs = true;
				BattleInfoInternal.AutoStatus = AUTO_BATTLE_MODE.MENUAL;
			}

			BattleInfoInternal.IsRareStamp = info.Parameter.IsRareStamp;

			// Round 1 starts in manual mode and zeroes the accumulated turn total that
			// CLEAR_LIMITED_TURN checks later rounds against.
			if (info.Parameter.CurrentRound == 1) {
				BattleInfoInternal.AutoStatus = AUTO_BATTLE_MODE.MENUAL;
				// ターンをリセット
				BattleInfoCondition.resultTotalTurn = 0;
			}
			if (IsTagBattle)
			{
				BattleInfoInternal.AutoStatus = AUTO_BATTLE_MODE.MENUAL;
			}

			StunNum = 0;	//スタンさせた連撃数
			StunedNum = 0;	//スタンした連撃数
			TapSuccessNum = 0;	//連撃成功数

			ScFinish = false;
			ScFinishToBoss = false;
			IsStuned = false;

			if( info.Parameter.Mode == BATTLE_MODE.VS ) {

				//ステージ効果
				info.Parameter.StageEffect = BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE;
				// The common rate is stored in thousandths, matching the division by 1000 in
				// TurnBuffer: a rate of 0.8 becomes 800. It is written back into info.Parameter,
				// replacing any stage effect passed in for a VS battle.
				info.Parameter.StageEffectValue = (int)(BattleLoader.GetBattleCommonData().RateVsDamageHeal*1000);
			}

			StageEffect = info.Parameter.StageEffect;	//ステージエフェクト
			StageEffectValue = info.Parameter.StageEffectValue;				//ステージエフェクトの値
			StageEffectMessage = info.Parameter.StageEffectMessage;		//ステージエフェクトのメッセージ

			TutorialPattern = info.Parameter.TutorialPattern;
			if (TutorialPattern > 0)
			{
				AutoStatus = AUTO_BATTLE_MODE.MENUAL;
			}

			// In a tag battle, player 0 combines Users[0] and Users[2], with the IsSub side listed
			// first; this constructor is given no initial damage, carried charge or boost flags.
			if (info.Parameter.ConnectionHandler != null)
			{
				BattleRandom.Reset();
				BattleInfoInternal.Players = new List<BattleInfoPlayer>();
				if(!BattleInfoInternal.IsSub)
				{
					BattleInfoInternal.Players.Add(new BattleInfoPlayer(
						info.Users[0].Name,
						info.Users[0].Character,
						info.Users[0].Deck,
						info.Users[2].Name,
						info.Users[2].Character,
						info.Users[2].Deck));
				}
				else
				{
					BattleInfoInternal.Players.Add(new BattleInfoPlayer(
						info.Users[2].Name,
						info.Users[2].Character,
						info.Users[2].Deck,
						info.Users[0].Name,
						info.Users[0].Character,
						info.Users[0].Deck));
				}
				// The opponent always gets false for both boosts; only player 0 in a normal battle
				// takes them from the parameters.
				BattleInfoInternal.Players.Add(new BattleInfoPlayer(
					info.Users[1].Name,
					info.Users[1].Character,
					info.Users[1].Deck,
					info.Users[1].InitialDamage,
					info.Users[1].ScCharge,
					info.Users[1].BcBuffers,
					false,	//	CPブースト
					false));	//	スキルCP1増加
				BattleInfoInternal.EnemyAttackSkillRate = info.Parameter.EnemyAttackSkillRate;
				BattleInfoInternal.EnemyDefenseSkillRate = info.Parameter.EnemyDefenseSkillRate;
				BattleInfoInternal.EnemyScRate = info.Parameter.EnemyScRate;
			}
			else if (BattleInfoInternal.TutorialPattern == 0)
			{
				BattleRandom.Generate(1000);
				BattleInfoInternal.Players = new List<BattleInfoPlayer>();
				BattleInfoInternal.Players.Add(new BattleInfoPlayer(
					info.Users[0].Name,
					info.Users[0].Character,
					info.Users[0].Deck,
					info.Users[0].InitialDamage,
					info.Users[0].ScCharge,
					info.Users[0].BcBuffers,
					info.Parameter.IsSelectBoostAp,		//	CPブースト
					info.Parameter.IsSelectBoostSc));	//	スキルCP1増加
				BattleInfoInternal.Players.Add(new BattleInfoPlayer(
					info.Users[1].Name,
					info.Users[1].Character,
					info.Users[1].Deck,
					info.Users[1].InitialDamage,
					info.Users[1].ScCharge,
					info.Users[1].BcBuffers,
					false,	//	CPブースト
					false));	//	スキルCP1増加
				BattleInfoInternal.EnemyAttackSkillRate = info.Parameter.EnemyAttackSkillRate;
				BattleInfoInternal.EnemyDefenseSkillRate = info.Parameter.EnemyDefenseSkillRate;
				BattleInfoInternal.EnemyScRate = info.Parameter.EnemyScRate;
			}
			else
			{
				// Tutorial players are built from the pattern number and slot index 0 or 1, using
				// only the names from Users; both enemy skill rates are zeroed.
				BattleRandom.Generate(1000);
				BattleInfoInternal.Players = new List<BattleInfoPlayer>();
				BattleInfoInternal.Players.Add(new BattleInfoPlayer(
					BattleInfoInternal.TutorialPattern,
					0,
					info.Users[0].Name));
				BattleInfoInternal.Players.Add(new BattleInfoPlayer(
					BattleInfoInternal.TutorialPattern,
					1,
					info.Users[1].Name));
				BattleInfoInternal.EnemyAttackSkillRate = 0;
				BattleInfoInternal.EnemyDefenseSkillRate = 0;
			}
		}

		public static void Clear()
		{
			// Only Players is reset; all other fields keep their values until the next Initialize.
			BattleInfoInternal.Players = null;
		}
	}
}
