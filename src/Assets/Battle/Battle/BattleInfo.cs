/*
 * Holds the state of each side of a battle, built either from deck grids or from fixed tutorial
 * rosters, plus a record describing one attack exchange. BattleInfoPlayer's constructors flatten
 * decks into one Characters list; in PvP the first deck's characters come first, then the
 * second's, and SubStartIndex marks where the second group begins. During the battle, turn code
 * moves CurrentCharacterIndex and NextCharacterIndex through that list. RotateTurnCharacter and
 * RotateCurrentCharacter pick living characters: each first checks IsAllDead, then uses the shared
 * BattleInfoInternal.IsTagBattle flag to keep the search within the main or sub group.
 * BattleInfoTurn is a plain holder that pairs attacker and defender indices with per-turn flags
 * and the command to run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelbeRex
{
	/// <summary>
	/// One side of a battle: its characters, action point cap, super combo gauge and the main/sub
	/// split used in tag play. Indices into Characters start at 0 and use BattleDefine.INVALID_ID
	/// for "none", while the deck grids read by the constructors are indexed from 1.
	/// </summary>
	public class BattleInfoPlayer
	{
		// ========================================
		// メンバ変数.

		public string Name;
		public string SubName;
		/// <summary>
		/// Index into Characters of the acting character; the constructors leave it at INVALID_ID,
		/// and only the two Rotate methods give it a position.
		/// </summary>
		public int CurrentCharacterIndex;
		public int NextCharacterIndex;
		/// <summary>
		/// Only declared here; nothing in this class reads or writes it.
		/// </summary>
		public int CurrentFrontCharacterIndex;
		public List<BattleInfoCharacter> Characters;
		/// <summary>
		/// Current action points for this side; this class never changes it, while ActionPointMax
		/// is set by the constructors.
		/// </summary>
		public int ActionPoint;
		public int ActionPointMax;
		public int SelectCharacterIndex;
		public bool ScRequest;
		public bool ScCasting;
		public bool ScExec;
		/// <summary>
		/// Backing store for ScCharge. Writing through the property keeps the value within
		/// 0..SC_CHARGE_MAX; writing this field directly bypasses the clamp.
		/// </summary>
		private int _ScCharge;
		/// <summary>
		/// First index of the second deck's characters in PvP, or INVALID_ID when there is no
		/// second group; IsAllDead uses it to choose between the plain and tag checks.
		/// </summary>
		public int SubStartIndex;
		/// <summary>
		/// Largest value passed to SetHighDamage; it starts at 0, so zero or negative damage never
		/// replaces it.
		/// </summary>
		public int HighDamage;

		// ArcadeChara.
		public BattleInfoPlayer( string name, List<CharacterInfo> character, Deck.DeckSet deck, List<int> initial_damage, int sc_charge, List<List<BattleInfo2.BattleBcBuffer>> bc_buffer,
			bool useBoostAp = false, bool useBoostSc = false )
		{
			// Builds one character per deck row. Rows run from 1 to the smaller of DECK_ROW_MAX
			// and DECK_CHARACTER_MAX. The character list and deck rows are read at index i, while
			// initial_damage and bc_buffer are read at i-1 because they start at 0.
			this.Name = name;
			this.SubName = string.Empty;
			this.Characters = new List<BattleInfoCharacter>();
			
			for( int i = 1; (i <= Deck.DECK_ROW_MAX) && (i <= BattleDefine.DECK_CHARACTER_MAX); i++ )
			{
				List<CardInfo> cards = new List<CardInfo>();

				// Every column up to DECK_COL_MAX is scanned, but only columns 1 to 3 add a card.
				// Null slots are skipped, so the list keeps column order with no gaps, and the
				// first filled column becomes the first card.
				for( int j = 1; j <= Deck.DECK_COL_MAX; j++ )
				{
					CardInfo card = deck.battleCards[i].cardIdList[j].cardInfo;
					// カードが入っていたら.
					if( card != null )
					{
						if( j == 1 )
						{
							cards.Add( card );
						}
						else if( j <= 3 )
						{
							cards.Add( card );
						}
					}
				}
				// A row with no cards in columns 1 to 3 produces no character, so Characters can
				// be shorter than the row count and its indices drift from row numbers. Example:
				// rows 1 and 3 filled, row 2 empty gives two characters, and Characters[1] comes
				// from row 3, with initial_damage[2].
				if( cards.Count != 0 )
				{
					// The fourth argument is false for every character built here; only the second
					// PvP deck passes true.
					this.Characters.Add( new BattleInfoCharacter(
						character[i],
						cards,
						initial_damage[i-1],
						false,
						bc_buffer[i-1] ) );
				}
			}
			// The AP boost fixes the cap at 5 instead of AP_MIN. The gauge boost ignores the
			// carried-over sc_charge and starts the gauge full.
			if( useBoostAp == true )
			{
				this.ActionPointMax = 5;	// ブーストは5.
			}
			else
			{
				this.ActionPointMax = BattleDefine.AP_MIN;
			}
			if( useBoostSc == true )
			{
				this.ScCharge = BattleDefine.SC_CHARGE_MAX;
			}
			else
			{
				// Goes through the ScCharge setter, so a carried-over value outside
				// 0..SC_CHARGE_MAX is clamped.
				this.ScCharge = sc_charge;
			}
			// INVALID_ID here means there is no sub group, so IsAllDead treats all characters as
			// one team.
			this.SubStartIndex = BattleDefine.INVALID_ID;
			this.CurrentCharacterIndex = BattleDefine.INVALID_ID;
		}

		// PvP.
		public BattleInfoPlayer( string name1, List<CharacterInfo> character1, Deck.DeckSet deck1, string name2, List<CharacterInfo> character2, Deck.DeckSet deck2 )
		{
			// Builds both decks into one list, deck1's characters first, then deck2's. Unlike the
			// arcade path, cards come from columns up to 10 (also bounded by DECK_COL_MAX), there
			// is no initial damage, and buffers are empty.
			this.Name = name1;
			this.SubName = name2;
			this.Characters = new List<BattleInfoCharacter>();
			
			for( int i = 1; (i <= Deck.DECK_ROW_MAX) && (i <= BattleDefine.DECK_CHARACTER_MAX); i++ )
			{
				List<CardInfo> cards = new List<CardInfo>();

				for( int j = 1; j <= Deck.DECK_COL_MAX; j++ )
				{
					CardInfo card = deck1.battleCards[i].cardIdList[j].cardInfo;
					// カードが入っていたら.
					if( card != null )
					{
						if( j == 1 )
						{
							cards.Add( card );
						}
						else if( j <= 10 )
						{
							cards.Add( card );
                        }
					}
				}
				if( cards.Count != 0 )
				{
					this.Characters.Add( new BattleInfoCharacter(
						character1[i],
						cards,
						0,	// 初期ダメージは無い.
						false,
						new List<BattleInfo2.BattleBcBuffer>() ) );	// PvPは使わない.
				}
			}
			// Records the boundary: every index from here on belongs to deck2. Example: if deck1
			// yields 3 characters, SubStartIndex is 3 and deck2's first character is
			// Characters[3]. If deck1 yields none, it is 0, and RotateTurnCharacter then applies
			// no group split.
			this.SubStartIndex = this.Characters.Count;
			for( int i = 1; (i <= Deck.DECK_ROW_MAX) && (i <= BattleDefine.DECK_CHARACTER_MAX); i++ )
			{
				List<CardInfo> cards = new List<CardInfo>();

				for( int j = 1; j <= Deck.DECK_COL_MAX; j++ )
				{
					CardInfo card = deck2.battleCards[i].cardIdList[j].cardInfo;
					// カードが入っていたら.
					if( card != null )
					{
						if( j == 1 )
						{
							cards.Add( card );
						}
						else if( j <= 10 )
						{
							cards.Add( card );
                        }
					}
				}
				if( cards.Count != 0 )
				{
					// Passing true only for this block is what separates deck2's characters from
					// deck1's.
					this.Characters.Add( new BattleInfoCharacter(
						character2[i],
						cards,
						0,	// 初期ダメージは無い.
						true,
						new List<BattleInfo2.BattleBcBuffer>() ) );	// PvPは使わない.
				}
            }
			// ScCharge is not set on this path, so the gauge starts at 0, the default of
			// _ScCharge.
			this.ActionPointMax = BattleDefine.AP_MIN;
			this.CurrentCharacterIndex = BattleDefine.INVALID_ID;
		}

		// Tutorial.
		public BattleInfoPlayer( int tutorial_pattern, int player_index, string user_name )
		{
			// Fixed rosters for tutorial patterns 1 to 3: player_index 0 gets three characters and
			// player_index 1 gets one opponent. Any other pattern or index leaves Characters
			// unassigned.
			if( player_index == 0 )
			{
				if( tutorial_pattern == 1 )	// Arcade/Chara_Tutorial基本編
				{
					// Player1 キャラ.
					this.Characters = new List<BattleInfoCharacter>();
					{
						// リュウのキャラカード.
						CharacterInfo c = new CharacterInfo();
						// Every tutorial character is built the same way: a CharacterInfo with
						// literal stats and a single card whose hp, atk and def adjustments are 0,
						// wrapped with no initial damage and empty buffers.
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();

						c.characterType = (int)CharacterID.SF4_RYU;			// キャラタイプ=リュウ.
						c.charaType = 1;		// レアタイプ=SSR
						c.cardType = 1;			// カードタイプ=レッド.
						c.hp = 1260;			// 最大ＨＰ.
						c.atk = 4210;			// 攻撃力.
						c.def = 2250;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 1200;	// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 400;	// 波動拳連射間隔.
						card.cardID = 101001014;		// カードID=SSR版リュウ.
						card.characterID = CharacterID.SF4_RYU;	// キャラID=リュウ.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Red;	// カードタイプ=レッド.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1000 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
					// チュンリーのキャラカード.
					{
						// チュンリーのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_CNL;			// キャラタイプ=チュンリー.
						c.charaType = 4;		// レアタイプ=R0.
						c.cardType = 3;			// カードタイプ=ブルー.
						c.hp = 2540;			// 最大ＨＰ.
						c.atk = 2140;			// 攻撃力.
						c.def = 2140;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 3200;	// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 400;	// 波動拳連射間隔.
						card.cardID = 101003014;		// カードID=SSR版チュンリー.
						card.characterID = CharacterID.SF4_CNL;	// キャラID=チュンリー.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Blue;	// カードタイプ=ブルー.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1005 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
                    }
					// ケンのキャラカード.
					{
						// ケンのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_KEN;			// キャラタイプ=ケン.
						c.charaType = 4;		// レアタイプ=R0.
						c.cardType = 1;			// カードタイプ=レッド.
						c.hp = 2540;			// 最大ＨＰ.
						c.atk = 2150;			// 攻撃力.
						c.def = 2140;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 3200;	// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 400;	// 波動拳連射間隔.
						card.cardID = 101002014;		// カードID=SSR版ケン.
						card.characterID = CharacterID.SF4_KEN;	// キャラID=ケン.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Red;	// カードタイプ=レッド.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1003 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
				}
				else if( tutorial_pattern == 2 )	// Arcade/Team_Tutorial基本編
				{
					// Player1 キャラ.
					this.Characters = new List<BattleInfoCharacter>();

					// さくらのキャラカード.
					{
						// さくらのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_SKR;			// キャラタイプ=さくら.
						c.charaType = 1;		// レアタイプ=SSR
						c.cardType = 2;			// カードタイプ=グリーン.
						c.hp = 1250;			// 最大ＨＰ.
						c.atk = 4200;			// 攻撃力.
						c.def = 2260;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 1200;	// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 700;	// 波動拳連射間隔.
						card.cardID = 101015014;		// カードID=SSRさくら.
						card.characterID = CharacterID.SF4_SKR;	// キャラID=さくら.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Green;	// カードタイプ=グリーン.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1028 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
					// ベガのキャラカード.
					{
						// ベガのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_VEG;			// キャラタイプ=ベガ.
						c.charaType = 4;		// レアタイプ=R0.
						c.cardType = 1;			// カードタイプ=レッド.
						c.hp = 2140;			// 最大ＨＰ.
						c.atk = 2150;			// 攻撃力.
						c.def = 2600;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 3500;	// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 700;	// 波動拳連射間隔.
						card.cardID = 101012014;		// カードID=SSR版ベガ.
						card.characterID = CharacterID.SF4_VEG;	// キャラID=ベガ.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Red;	// カードタイプ=レッド.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1023 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
					// ロゼのキャラカード.
					{
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_ROS;			// キャラタイプ=ロゼ.
						c.charaType = 2;		// レアタイプ.
						c.cardType = 3;			// カードタイプ=ブルー.
						c.hp = 2260;			// 最大ＨＰ.
						c.atk = 1250;			// 攻撃力.
						c.def = 4200;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 1200;	// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 1400;	// 波動拳連射間隔.
						// The only tutorial character given a ComboSkill_1.
						c.ComboSkill_1 = new ComboSkillInfo( 10, 1 );
						card.cardID = 101016014;		// カードID=SSRロゼ.
						card.characterID = CharacterID.SF4_ROS;	// キャラID=ロゼ.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Blue;	// カードタイプ=ブルー.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1030 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
				}
				else if( tutorial_pattern == 3 )	// Arcade/Waza_Tutorial基本編
				{
					// ゲージMAX.
					this.ScCharge = 30000;

					// Player1 キャラ.
					this.Characters = new List<BattleInfoCharacter>();
					{
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_RYU;			// キャラタイプ=リュウ.
						c.charaType = 1;		// レアタイプ=SSR
						c.cardType = 1;			// カードタイプ=レッド.
						c.hp = 1260;			// 最大ＨＰ.
						c.atk = 4210;			// 攻撃力.
						c.def = 2260;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 0;		// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 0;		// 波動拳連射間隔.
						card.cardID = 101001014;		// カードID=SSRリュウ.
						card.characterID = CharacterID.SF4_RYU;	// キャラID=リュウ.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Red;	// カードタイプ=レッド.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1000 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
					// キャミィのキャラカード.
					{
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_CMY;			// キャラタイプ=キャミィ.
						c.charaType = 1;		// レアタイプ=SSR.
						c.cardType = 2;			// カードタイプ=グリーン.
						c.hp = 1260;			// 最大ＨＰ.
						c.atk = 4210;			// 攻撃力.
						c.def = 2260;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 0;		// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 0;		// 波動拳連射間隔.
						card.cardID = 101014014;		// カードID=SSRキャミィ.
						card.characterID = CharacterID.SF4_CMY;	// キャラID=キャミィ.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Green;	// カードタイプ=グリーン.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1026 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
					// マコトのキャラカード.
					{
						
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_MKT;			// キャラタイプ=マコト.
						c.charaType = 1;		// レアタイプ=SSR.
						c.cardType = 3;			// カードタイプ=ブルー.
						c.hp = 1260;			// 最大ＨＰ.
						c.atk = 4210;			// 攻撃力.
						c.def = 2260;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 0;		// ゲージ溜まるまでの時間.
						c.guageSpeed_d = 0;		// 波動拳連射間隔.
						card.cardID = 101018014;		// カードID=SSRマコト.
						card.characterID = CharacterID.SF4_MKT;	// キャラID=マコト.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Blue;	// カードタイプ=ブルー.
						card.rarity = CardRarity.SSR;	// カードレアリティ=SSR.
						card.cardMode = 1;
						card.superCombo = new SuperComboInfo( 1036 );
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
				}

				// Runs after whichever pattern branch matched, so every player-0 tutorial side
				// gets the AP_MIN cap and no sub group.
				this.ActionPointMax = BattleDefine.AP_MIN;
				this.SubStartIndex = BattleDefine.INVALID_ID;
				this.CurrentCharacterIndex = BattleDefine.INVALID_ID;
			}
			else if( player_index == 1 )
			{
				if( tutorial_pattern == 1 )	// Arcade/Chara_Tutorial基本編
				{
					// Player2 キャラ.
					this.Characters = new List<BattleInfoCharacter>();
					{
						// ダンのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_DAN;			// キャラタイプ=ダン.
						c.charaType = 1;		// レアタイプ=N.
						c.cardType = 2;			// カードタイプ=グリーン.
						c.hp = 14000;			// 最大ＨＰ.
						c.atk = 1800;			// 攻撃力.
						c.def = 1600;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 0;		// ゲージ溜まるまでの時間.
						card.cardID = 101017011;		// カードID=Nダン.
						card.characterID = CharacterID.SF4_DAN;	// キャラID=ダン.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Green;	// カードタイプ=グリーン.
						card.rarity = CardRarity.N;	// カードレアリティ=N.
						card.cardMode = 1;
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
				}
				else if( tutorial_pattern == 2 )	// Arcade/Team_Tutorial基本編
				{
					// Player2 キャラ.
					this.Characters = new List<BattleInfoCharacter>();
					{
						// ダンのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_DAN;			// キャラタイプ=ダン.
						c.charaType = 1;		// レアタイプ=N.
						c.cardType = 2;			// カードタイプ=グリーン.
						c.hp = 11500;			// 最大ＨＰ.
						c.atk = 2500;			// 攻撃力.
						c.def = 1600;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 0;		// ゲージ溜まるまでの時間.
						card.cardID = 101017011;		// カードID=Nダン.
						card.characterID = CharacterID.SF4_DAN;	// キャラID=ダン.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Green;	// カードタイプ=グリーン.
						card.rarity = CardRarity.N;	// カードレアリティ=N.
						card.cardMode = 1;
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
				}
				else if( tutorial_pattern == 3 )	// Arcade/Waza_Tutorial基本編
				{
					// Player2 キャラ.
					this.Characters = new List<BattleInfoCharacter>();
					{
						// ホンダのキャラカード.
						CharacterInfo c = new CharacterInfo();
						List<CardInfo> cards = new List<CardInfo>();
						CardInfo card = new CardInfo();
						
						c.characterType = (int)CharacterID.SF4_HND;			// キャラタイプ=ホンダ.
						c.charaType = 1;		// レアタイプ=N.
						c.cardType = 3;			// カードタイプ=ブルー.
						c.hp = 9000;			// 最大ＨＰ.
						c.atk = 2500;			// 攻撃力.
						c.def = 1600;			// 防御力.
						c.cri = 0;				// クリティカル.
						c.guageSpeed = 0;		// ゲージ溜まるまでの時間.
						card.cardID = 101004011;		// カードID=Nホンダ.
						card.characterID = CharacterID.SF4_HND;	// キャラID=ホンダ.
						card.hp = 0;			// ＨＰ補正.
						card.atk = 0;			// 攻撃補正.
						card.def = 0;			// 防御補正.
						card.cardNo = 1;		// カードNo=金枠.
						card.type = CardType.Blue;	// カードタイプ=ブルー.
						card.rarity = CardRarity.N;	// カードレアリティ=N.
						card.cardMode		= 1;
						cards.Add( card );

						this.Characters.Add( new BattleInfoCharacter(
							c,
							cards,
							0,
							false,
							new List<BattleInfo2.BattleBcBuffer>() ) );
					}
				}

				// This branch sets neither ActionPointMax nor ScCharge, so the opponent's AP cap
				// and gauge stay at their defaults of 0.
				this.SubStartIndex = BattleDefine.INVALID_ID;
				this.CurrentCharacterIndex = BattleDefine.INVALID_ID;
			}
		}

		/// <summary>
		/// Indexes Characters without a range check, so CurrentCharacterIndex must already point to
		/// an entry, as set by RotateTurnCharacter or RotateCurrentCharacter.
		/// </summary>
		public BattleInfoCharacter CurrentCharacter
		{
			get
			{
				return this.Characters[this.CurrentCharacterIndex];
			}
		}

		/// <summary>
		/// In this class only RotateTurnCharacter writes NextCharacterIndex, and it sets the same
		/// index as CurrentCharacterIndex.
		/// </summary>
		public BattleInfoCharacter NextCharacter
		{
			get
			{
				return this.Characters[this.NextCharacterIndex];
			}
		}

		/// <summary>
		/// AP cost of the selected character. It returns 0 when nothing is selected or when the
		/// index is at or past the end of the list, so UI code can read it at any time.
		/// </summary>
		public int ActionPointUsing
		{
			get
			{
				if( this.SelectCharacterIndex == BattleDefine.INVALID_ID )
				{
					return 0;
				}
				if( this.Characters.Count <= this.SelectCharacterIndex )
				{
					return 0;
				}
				return this.Characters[this.SelectCharacterIndex].ApCost;
			}
		}

		/// <summary>
		/// Every write is clamped with Mathf.Clamp. Example: with a maximum of 100, assigning 150
		/// stores 100 and assigning -5 stores 0.
		/// </summary>
		public int ScCharge
		{
			get
			{
				return this._ScCharge;
			}
			set
			{
				this._ScCharge = Mathf.Clamp( value, 0, BattleDefine.SC_CHARGE_MAX );
			}
		}

		// 全員死んだかどうか.
		public bool IsAllDead()
		{
			// With no sub group, the side is defeated only when every character is dead; an empty
			// list counts as all dead.
			if( this.SubStartIndex == BattleDefine.INVALID_ID )	// TagモードじゃないならCharacters全チェック.
			{
				foreach( BattleInfoCharacter character in this.Characters )
				{
					if( character.IsDead() == false )
					{
						return false;	// 1人でも生きてたらfalse.
					}
				}
			}
			else	// Tagモードだった場合.
			{
				// In tag mode the side counts as defeated as soon as either group has no living
				// member. Groups are decided by each character's IsSub, not by SubStartIndex.
				// Example: two main characters alive and every sub dead returns true. A list with
				// no sub characters at all leaves is_all_sub_dead true, so it also returns true.
				bool is_all_main_dead = true;
				bool is_all_sub_dead = true;
				foreach( BattleInfoCharacter character in this.Characters )
				{
					if( character.IsDead() == false )
					{
						if( character.IsSub == false )
						{
							is_all_main_dead = false;
						}
						else
						{
							is_all_sub_dead = false;
						}
					}
				}
				if( is_all_main_dead == false && is_all_sub_dead == false )
				{
					return false;	// 両方に1人でも生きてたらfalse.
				}
			}
			return true;
		}

		// 生きているキャラの人数を得る.
		public int GetAliveCharacterCount()
		{
			// Counts living characters from both groups together.
			int count_alive = 0;
			foreach( BattleInfoCharacter character in this.Characters )
			{
				if( character.IsDead() == false )
				{
					count_alive++;
				}
			}
			return count_alive;
		}

		// キャラクター毎のMaxHpを足した総計を得る.
		public int GetTotalMaxHp()
		{
			int total_hp_max = 0;
			foreach( BattleInfoCharacter character in this.Characters )
			{
				// Sums MaxHp over every character, dead or alive.
				total_hp_max += character.MaxHp;
			}
			return total_hp_max;
		}

		// ハイダメージの記録を更新.
		public void SetHighDamage( int damage )
		{
			// Strictly greater only; an equal value leaves the record unchanged.
			if( this.HighDamage < damage )
			{
				this.HighDamage = damage;
			}
		}

		// キャラクター毎の減ったHp量を足した総計を得る.
		public int GetTotalDamage()
		{
			int total_damage = 0;
			foreach( BattleInfoCharacter character in this.Characters )
			{
				// Damage is measured from StartHp rather than MaxHp. Example: StartHp 1000 and
				// CurrentHp 400 add 600.
				total_damage += (character.StartHp - character.CurrentHp);
			}
			return total_damage;
		}

		// パーティ内のリーダーが入っているなら真.
		public bool IsAnyLeaderCharacter( CharacterID character_id )
		{
			// Looks only at the first card entry of each character and returns false for an empty
			// list; any character with no cards would throw here.
			for( int i = 0; i < this.Characters.Count; i++ )
			{
				if( this.Characters[i].Cards[0].Card.characterID == character_id )
				{
					return true;
				}
			}
			return false;
		}

		// コマンド実行時に溜めたAPのクリア.
		public void ClearApCost()
		{
			// After this, ActionPointUsing returns 0 whatever character is selected.
			for( int i = 0; i < this.Characters.Count; i++ )
			{
				this.Characters[i].ApCost = 0;
			}
		}

		// ターン開始時に、生きている次のキャラクターを選択する.
		public void RotateCurrentCharacter()
		{
			// This early return guarantees at least one living character, which the endless loop
			// below needs in order to end.
			if( this.IsAllDead() == true )
			{
				return;	// 全滅していたら、次のキャラクターを選択などしない.
			}

			bool is_first = true;

			// Each pass searches forward from the character after the current one. If no living
			// character is found before the end, the index is rewound and the search repeats. On
			// the first rewind in a tag battle, when the current character is a sub and
			// SubStartIndex is above 1, the search restarts at SubStartIndex so subs cycle among
			// themselves. Any other rewind restarts at index 0.
			while( true )	// 次のターンが来るまで決して抜けない.
			{
				// 生きているキャラの中で次のキャラを探す.
				for( int i = (this.CurrentCharacterIndex+1); i < this.Characters.Count; i++ )
				{
					// 生きていた.
					if( this.Characters[i].IsDead() == false )
					{
						this.CurrentCharacterIndex = i;
						return;
					}
				}
				// チーム戦時の巻き戻しも考慮する.
				if( BattleInfoInternal.IsTagBattle == true && is_first == true && this.SubStartIndex > 1 && this.CurrentCharacterIndex >= this.SubStartIndex )
				{
					// サブキャラの1つ手前のインデックスで検索を打ち切る.
					this.CurrentCharacterIndex = (this.SubStartIndex - 1);
				}
				else
				{
					// 1つ手前のインデックスで検索を打ち切る.
					this.CurrentCharacterIndex = -1;
				}
				// Example: five characters, SubStartIndex 3, current 4, and only index 3 alive
				// among the subs. Pass one finds nothing past 4 and sets the index to 2; pass two
				// picks 3. If every sub were dead, pass two would fail, is_first would now be
				// false, and pass three would pick from index 0.
				is_first = false;
			}
		}

		// 現在のキャラクターが操ることが可能なら真.
		public bool IsCurrentMyCharacter()
		{
			// Outside tag battles every character is controllable. In tag battles only those whose
			// IsSub matches the shared BattleInfoInternal.IsSub are, which requires
			// CurrentCharacter to be valid.
			if( BattleInfoInternal.IsTagBattle == false )
			{
				return true;
			}
			if( this.CurrentCharacter.IsSub == BattleInfoInternal.IsSub )
			{
				return true;
			}
			return false;
		}

		// 攻撃側を決める時に、実際にターンが回って来たキャラクターを記録する.
		public void RotateTurnCharacter()
		{
			// Unlike RotateCurrentCharacter, this searches from the start of the current group
			// rather than after the current character: index 0 for the main group, or
			// SubStartIndex when a tag battle's current character is a sub. The first living one
			// found becomes both the current and the next character.
			if( this.IsAllDead() == true )
			{
				return;	// 全滅していたら、ターンを記録などしない.
			}

			// 無限ループ.
			while( true )
			{
				// Tagモードではない時(通常戦闘).
				int turn_start_index = 0;
				
				// Tagモード用の変化.
				if( BattleInfoInternal.IsTagBattle == true && this.SubStartIndex > 0 )
				{
					// Example: SubStartIndex 3, current 4, index 3 dead and index 4 alive picks 4.
					// If every sub is dead, the index is reset to -1, which is below
					// SubStartIndex, so the next pass searches from 0.
					if( this.CurrentCharacterIndex >= this.SubStartIndex )
					{
						// サポートキャラの中で検索を開始するように変更する.
						turn_start_index = this.SubStartIndex;
					}
				}

				// turn_start_indexから生きている順に検索.
				for( int i = turn_start_index; i < this.Characters.Count; i++ )
				{
					if( this.Characters[i].IsDead() == false )
					{
						this.NextCharacterIndex = i;
						this.CurrentCharacterIndex = i;
						return;
					}
				}

				// 誰か見つけていた場合は、上記の関数で抜けるはず.
				// リセット.
				this.CurrentCharacterIndex = -1;
			}
		}

		/// <summary>
		/// Sets every character's CurrentHp to MaxHp without checking IsDead; action points and
		/// ScCharge are left unchanged.
		/// </summary>
		public void AllRecover()
		{
			foreach( BattleInfoCharacter character in this.Characters )
			{
				character.CurrentHp = character.MaxHp;
			}
		}
	}

	// ========================================

	// 各役割毎のキャラクターの対応付けを管理する.
	public class BattleInfoTurn
	{
		public int AttackPlayerIndex;		// 攻撃側プレイヤー.
		public int AttackCharacterIndex;	// 攻撃側キャラ.
		public int DamagePlayerIndex;		// ダメージ側プレイヤー.
		public int DamageCharacterIndex;	// ダメージ側キャラ.
		public bool IsBreakable;			// ブレイク中かどうか.
		public bool NeedSkillIconCheck;		// スキルアイコンチャック必要かどうか
		public bool IsResumeTurn;			// ターン途中から再開フラグ.
		public bool IsSpPrepare;			// SP準備で発動できるかどうか.
		public bool IsSp;					// SPスキルかどうか.
		public BattleTurnNormal Turn;	// 実行コマンド等.
		/// <summary>
		/// Copies each argument into the matching field without checks; the two player indices and
		/// two character indices are stored as given.
		/// </summary>
		public BattleInfoTurn( int attack_player_index, int attack_character_index,
			int damage_player_index, int damage_character_index, bool is_breakable, bool need_skill_icon_check, bool is_resume_turn, bool is_sp_prepare, bool is_sp, BattleTurnNormal turn )
		{
			this.AttackPlayerIndex = attack_player_index;
			this.AttackCharacterIndex = attack_character_index;
			this.DamagePlayerIndex = damage_player_index;
			this.DamageCharacterIndex = damage_character_index;
			this.IsBreakable = is_breakable;
			this.NeedSkillIconCheck = need_skill_icon_check;
			this.IsResumeTurn = is_resume_turn;
			this.IsSpPrepare = is_sp_prepare;
			this.IsSp = is_sp;
			this.Turn = turn;
		}
	}
}
