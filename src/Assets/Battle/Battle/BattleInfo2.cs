/*
 * Groups the data passed into and out of one battle: stage and mode settings, per-user input,
 * results and running statistics. The nested types are plain containers. Their constructors
 * pre-size every list with zeros or empty lists so callers can assign by index without adding
 * entries first. The outer constructor creates three BattleUser slots, while BattleResult holds
 * two BattleResultUser slots, and a fresh BattleRecord starts with all counters at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using MelbeRex;

public  class BattleInfo2 
{
	/// <summary>
	/// Settings bag with no constructor; every field starts at its default, so EnemyScRate,
	/// StageEffectMessage and ConnectionHandler are null until assigned.
	/// </summary>
	public class BattleParameter
	{
		public int StageID;										// ステージ.
		public int AreaPhase;									// エリア最終戦のフェーズ.
		public int CurrentRound;								//  現在ラウンド.

		public BATTLE_MODE Mode;								// バトルモード.
	  
		public bool	SkipWinResult;                              // 勝利結果のスキップ再生
		public bool	SkipLoseResult;                             // 負け結果のスキップ再生

		public int EnemyAttackSkillRate;						// 敵の攻撃スキル発動率.
		public int EnemyDefenseSkillRate;						// 敵の防御スキル発動率.
		public List<int> EnemyScRate;	// 敵のSC発動率.

		public BATTLE_STAGE_EFFECT StageEffect;
		public int StageEffectValue;
		public string StageEffectMessage;

		public int TutorialPattern;	// チュートリアル編成.

		public SfsConnection.IConnectionHandler ConnectionHandler;

		// Tag時用、PlayerがSubモードならtrue.
		public bool IsSub;

		// 最適化のためのバトルシーン引継正のステージブースト情報
		public bool IsSelectBoostHp;
		public bool IsSelectBoostAp;
		public bool IsSelectBoostSc;

		// 最適化のためのバトルシーン引継中のフィーバーブースト情報
		public bool IsUsedBoostHp;

		// レアスタンプ情報 (メタル素材使用時のみ設定)
		public bool IsRareStamp;
	}

	public class BattleUser
	{
		// メンバ.
		public string Name;							// キャラが選択したキャラ名を入れる形に仕様変更(CharacterInfo.Name)
		public string WinMessage;					// 勝利メッセージ.
		public string Address;
		public int Level;							// Authentication取得
		public List<int> InitialDamage;				// 初期ダメージ(Live2DCharacter->Character->Sf2Buttleに格上げ)
		public int ScCharge;							// SCチャージ量(PlayerDataに加えていってプレゼン関数から呼んでいる)
		public List<List<BattleBcBuffer>> BcBuffers;	// バトルキャラクターに付けられるバフ(BcBuffer[Player][キャラIndex])
		public List<List<int>> InitialSkillChargeAtk;	// スキル初期チャージ最大値[Player][キャラIndex][スキルIndex].
		public List<List<int>> InitialSkillChargeDef;	// スキル初期チャージ最大値[Player][キャラIndex][スキルIndex]

		public List<CharacterInfo> Character;
		public Deck.DeckSet Deck;
		
		/// <summary>
		/// Pre-sizes every list. Character, BcBuffers and both skill-charge tables get
		/// DECK_CHARACTER_MAX entries, InitialDamage gets twice that, and each skill-charge row
		/// holds CHARACTER_SKILL_MAX zeros. Example: with 3 characters and 4 skills, InitialDamage
		/// holds 6 zeros and each charge table is 3 rows of 4.
		/// </summary>
		public BattleUser()
		{
			// キャラクター情報.
			this.Character = new List<CharacterInfo>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ )
			{
				this.Character.Add( new CharacterInfo() );
			}

			this.InitialDamage = new List<int>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX * 2; i++ )	// 前回バトルの結果(タッグバトルでは2人分)を受ける
			{
				this.InitialDamage.Add( 0 );
			}

			this.BcBuffers =  new List<List<BattleBcBuffer>>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ )
			{
				this.BcBuffers.Add( new List<BattleBcBuffer>() );
			}

			this.InitialSkillChargeAtk = new List<List<int>>();
			this.InitialSkillChargeDef = new List<List<int>>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ )
			{
				List<int> lstA = new List<int>();
				List<int> lstD = new List<int>();
				for( int j = 0; j < BattleDefine.CHARACTER_SKILL_MAX; j ++ )
				{
					lstA.Add( 0 );
					lstD.Add( 0 );
				}
				this.InitialSkillChargeAtk.Add( lstA );
				this.InitialSkillChargeDef.Add( lstD );
			}
			// カード情報.
			this.Deck = new Deck.DeckSet();
		}

		/// <summary>
		/// Fixed slot lookups without range checks; they rely on the constructor having filled
		/// Character.
		/// </summary>
		public CharacterInfo Boss()
		{
			return this.Character[0];
		}
		public CharacterInfo Friend()
		{
			return this.Character[1];
		}
	}

	public class BattleResultUser
	{
		public List<int> Damage;
		public int ScCharge;								// SCゲージ回収量.
		public List<List<BattleBcBuffer>> BcBuffers;	// バフ情報(スキルアイコンに描画)
		public List<List<int>> SkillChargeAtk;				// スキル初期チャージ値[Player][キャラIndex][スキルIndex].
		public List<List<int>> SkillChargeDef;				// スキル初期チャージ値[Player][キャラIndex][スキルIndex]

		/// <summary>
		/// Damage and BcBuffers are sized for two teams (DECK_CHARACTER_MAX * 2), while both
		/// skill-charge tables are sized for one team of DECK_CHARACTER_MAX rows.
		/// </summary>
		public BattleResultUser()
		{
			this.Damage = new List<int>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX * 2; i++ )	// タッグバトルでは2人分のキャラクター
			{
				this.Damage.Add( 0 );
			}
			this.BcBuffers =  new List<List<BattleBcBuffer>>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX * 2; i++ )	// タッグバトルでは2人分のキャラクター
			{
				this.BcBuffers.Add( new List<BattleBcBuffer>() );
			}

			this.SkillChargeAtk = new List<List<int>>();
			this.SkillChargeDef = new List<List<int>>();
			for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ )
			{
				List<int> lstA = new List<int>();
				List<int> lstD = new List<int>();
				for( int j = 0; j < BattleDefine.CHARACTER_SKILL_MAX; j ++ )
				{
					lstA.Add( 0 );
					lstD.Add( 0 );
				}
				this.SkillChargeAtk.Add( lstA );
				this.SkillChargeDef.Add( lstD );
			}
		}
	}

	public class BattleResult
	{
		public BATTLE_RESULT_TYPE ResultType;				// バトル結果用	
		public List<BattleResultUser> Users;

		/// <summary>
		/// Always starts with exactly two result entries, each pre-sized by BattleResultUser's
		/// constructor.
		/// </summary>
		public BattleResult()
		{
			this.Users = new List<BattleResultUser>();
			this.Users.Add( new BattleResultUser() );
			this.Users.Add( new BattleResultUser() );
		}
	}

	public class BattleRecord
	{
		public int	Damage;			// 最終総ダメ
		public int	Damaged;		// 最終総被ダメ
		public int	Wave;			// 総ウェーブ
		public int	Round;			// 総ラウンド
		public int	Turn;			// 総コマンド回数
		public bool	ScFinish;		// SCフィニッシュ成功
		public int	StunValue;		// 削り総値
		public int	StunedValue;	// 被削り総値
		public int	StunNum;		// スタン与回数
		public int	StunedNum;		// スタン被回数
		public int	TapSuccessNum;	// タップ連打成功回数
		public int	HighDamage;		// 最高記録

		public BattleRecord()
		{
		}

	}

	//
	// バフ情報.
	//
	public class BattleBcBuffer
	{
		/// <summary>
		/// Bit value of the skill type, per the field's own note, with SkillValue as its amount;
		/// both start at 0 and SkillIcon starts as null.
		/// </summary>
		public int		SkillType;	// スキルタイプ（BC_*_BIT）.
		public int		SkillValue;	// スキル値.
		public string	SkillIcon;	// スキルアイコン.

		public BattleBcBuffer()
		{
		}
	}

	public BattleParameter Parameter;
	public List<BattleUser> Users;
	public BattleResult Result;
	public BattleRecord Record;

	/// <summary>
	/// Creates three BattleUser slots but only two result entries in Result.
	/// </summary>
	public BattleInfo2()
	{
		this.Parameter	= new BattleParameter();
		this.Users		= new List<BattleUser>();
		this.Users.Add( new BattleUser() );
		this.Users.Add( new BattleUser() );
		this.Users.Add( new BattleUser() );
		this.Result		= new BattleResult();
		this.Record		= new BattleRecord();
	}
};
