/*
 * Draws one player's battle HUD: names, character portraits with element frames, HP gauges and
 * numbers, heal amounts and rotating status icons. Setup creates six per-character slots and fills
 * the portrait nodes. Update(BattleInfoPlayer) copies HP, heal and deduplicated buff icons from
 * the battle data into those slots, and the per-frame Update turns the stored values into gauge
 * clip widths, colours, labels and icon rotation. UpdateCurrentCharacterIndex greys every row but
 * the acting character's, and OnPressDebug latches name presses that TouchName reads and clears.
 * UI lists use entries 0-2 for the three long rows and 3-8 for the six short rows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex
{
	//
	// プレイヤーHUD描画
	//
	public class BattleHudPlayer : BattleHudBase
	{
		// 状態異常アイコン類
		private static readonly float ALPHA_KEEP_TIME = 0.4f;			// 推移後の待機時間
		private static readonly float ALPHA_DECREASE_SPEED = 0.5f;		// 推移速度
		private static readonly float CARD_SLIDE_SPEED = 2f;

		// パネルパーツ
		private enum PANEL_LABEL
		{
			/// <summary>
			/// Values are consecutive and index the base class's Panel array, so code reaches the
			/// n-th gauge, frame or number as the first member of its group plus n; inserting a
			/// member shifts every later index.
			/// </summary>
			PLAYER_BACK = 0,			// プレイヤー名が入った帯
			NAME_1,						// プレイヤー名(1人目)
			NAME_2,						// プレイヤー名(2人目)
			CHARACTER_GAUGE_1,			// キャラクター体力ゲージ(1人目長ゲージ)
			CHARACTER_GAUGE_2,			// キャラクター体力ゲージ(2人目長ゲージ)
			CHARACTER_GAUGE_3,			// キャラクター体力ゲージ(3人目長ゲージ)
			CHARACTER_GAUGE_4,			// キャラクター体力ゲージ(1人目短ゲージ)
			CHARACTER_GAUGE_5,			// キャラクター体力ゲージ(2人目短ゲージ)
			CHARACTER_GAUGE_6,			// キャラクター体力ゲージ(3人目短ゲージ)
			CHARACTER_GAUGE_7,			// キャラクター体力ゲージ(4人目短ゲージ)
			CHARACTER_GAUGE_8,			// キャラクター体力ゲージ(5人目短ゲージ)
			CHARACTER_GAUGE_9,			// キャラクター体力ゲージ(6人目短ゲージ)
			CHARACTER_FRAME_1,			// キャラクター枠(1人目長枠)
			CHARACTER_FRAME_2,			// キャラクター枠(2人目長枠)
			CHARACTER_FRAME_3,			// キャラクター枠(3人目長枠)
			CHARACTER_FRAME_4,			// キャラクター枠(1人目短枠)
			CHARACTER_FRAME_5,			// キャラクター枠(2人目短枠)
			CHARACTER_FRAME_6,			// キャラクター枠(3人目短枠)
			CHARACTER_FRAME_7,			// キャラクター枠(4人目短枠)
			CHARACTER_FRAME_8,			// キャラクター枠(5人目短枠)
			CHARACTER_FRAME_9,			// キャラクター枠(6人目短枠)
			CHARACTER_HP_VALUE_1,		// キャラクターHP数値(1人目長)
			CHARACTER_HP_VALUE_2,		// キャラクターHP数値(2人目長)
			CHARACTER_HP_VALUE_3,		// キャラクターHP数値(3人目長)
			CHARACTER_HP_VALUE_4,		// キャラクターHP数値(1人目短)
			CHARACTER_HP_VALUE_5,		// キャラクターHP数値(2人目短)
			CHARACTER_HP_VALUE_6,		// キャラクターHP数値(3人目短)
			CHARACTER_HP_VALUE_7,		// キャラクターHP数値(4人目短)
			CHARACTER_HP_VALUE_8,		// キャラクターHP数値(5人目短)
			CHARACTER_HP_VALUE_9,		// キャラクターHP数値(6人目短)
			CHARACTER_HEAL_HP_VALUE_1,	// キャラクター回復HP数値(1人目長)
			CHARACTER_HEAL_HP_VALUE_2,	// キャラクター回復HP数値(2人目長)
			CHARACTER_HEAL_HP_VALUE_3,	// キャラクター回復HP数値(3人目長)
			CHARACTER_HEAL_HP_VALUE_4,	// キャラクター回復HP数値(1人目短)
			CHARACTER_HEAL_HP_VALUE_5,	// キャラクター回復HP数値(2人目短)
			CHARACTER_HEAL_HP_VALUE_6,	// キャラクター回復HP数値(3人目短)
			CHARACTER_HEAL_HP_VALUE_7,	// キャラクター回復HP数値(4人目短)
			CHARACTER_HEAL_HP_VALUE_8,	// キャラクター回復HP数値(5人目短)
			CHARACTER_HEAL_HP_VALUE_9,	// キャラクター回復HP数値(6人目短)

			MAX,
		};

		/// <summary>
		/// Each UI list below is indexed 0-2 for the long rows and 3-8 for the short rows, so
		/// short-row code adds 3 to the slot number.
		/// </summary>
		[SerializeField] public List<UILabel> LabelNames;						// 名前.
		[SerializeField] public List<GameObject> NodeCharacters;				// キャラターの入れ物
		[SerializeField] public List<UILabel> LabelHps;							// HP.
		[SerializeField] public List<UILabel> LabelHealHps;						// HP回復量.
		[SerializeField] public List<UISprite> CharacterIcons;					// キャラターアイコン
		[SerializeField] public List<UISprite> ConditionIcons;					// 状態異常アイコン
		[SerializeField] public List<UILabel> ConditionCounts;					// 状態異常数
		[SerializeField] public List<UISprite> ElementIcons;					// 属性アイコン

		/// <summary>
		/// Full-width clip rectangles captured in Start; each frame a gauge's width (z) is this
		/// value times its HP ratio, which is why the original is kept instead of rescaling the
		/// current clip.
		/// </summary>
		private Vector4 _OriginalClipRangeHpLong;		// 元のクリップ範囲情報(HPゲージ長)
		private Vector4 _OriginalClipRangeHpShort;		// 元のクリップ範囲情報(HPゲージ短)
		/// <summary>
		/// The HP, heal and condition lists each hold six slots created in Setup: 0-2 for main
		/// characters and 3-5 for sub characters when there is a sub player.
		/// </summary>
		private List<int> _MaxHps;						// 最大HP
		private List<int> _CurrentHps;					// 現在の値を差し込むことで簡易アニメさせる
		private List<int> _HealHps;						// HP回復量
		private List<List<string>> _ConditionIconNames;	// 状態異常アイコンが入ったリスト
		private List<List<int>> _ConditionCounts;		// アイコンの数字リスト
		/// <summary>
		/// Per-slot time cursor in seconds; its integer part picks which condition icon is shown,
		/// so each icon stays for about one second.
		/// </summary>
		private List<float> _ConditionDrawCursors;		// アイコン表示カーソル
		/// <summary>
		/// Index in player.Characters where the sub player's characters begin, or
		/// BattleDefine.INVALID_ID when there is only a main player; UpdateCurrentCharacterIndex
		/// uses it to find a character's short-row slot.
		/// </summary>
		private int _SubStartIndex;						// サブキャラの開始位置

		/// <summary>
		/// Latched true on press and cleared only when TouchName reads it, so a press between two
		/// polls is not lost.
		/// </summary>
		private bool _TouchName;						// 押した情報（一度コールを受けるだけ)
		private bool _TouchingName;						// 押している間判定
		private float _TouchNameTimer;					// 押した長さ

		//
		// Use This
		//
		void Start()
		{
			// Captured before any gauge is rescaled. Setup must also have run before the first
			// Update frame, because Update reads the lists it creates.
			_OriginalClipRangeHpLong = Panel[(int)PANEL_LABEL.CHARACTER_GAUGE_1].clipRange;
			_OriginalClipRangeHpShort = Panel[(int)PANEL_LABEL.CHARACTER_GAUGE_4].clipRange;
		}
		
		//
		// Update
		//
		void Update()
		{
			// HPゲージ
			for( int i=0; i<3; i++ )
			{
				// Long rows show slots 0-2. The ratio is clamped to a tiny positive minimum so an
				// empty gauge keeps a nonzero clip width, and a max HP of 0 divides by 1 instead;
				// e.g. 750 of 1000 gives 0.75, a three-quarter-width green gauge.
				int panelIndex = (int)PANEL_LABEL.CHARACTER_GAUGE_1 + i;
				float ratio = Mathf.Clamp((float)_CurrentHps[i] / (float)(_MaxHps[i] == 0 ? 1 : _MaxHps[i]), 0.000000001f, 1.0f);

				Panel[panelIndex].clipRange = new Vector4(_OriginalClipRangeHpLong.x, _OriginalClipRangeHpLong.y, _OriginalClipRangeHpLong.z * ratio, _OriginalClipRangeHpLong.w);
				
				//HP回復量の表示
				if(0 < _HealHps[i] )
				{
					// While a heal amount is pending, the heal label is refreshed and its object
					// switched off and back on every frame.
					LabelHealHps[i].text = "" + _HealHps[i];

					Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_1 + i].gameObject.SetActive(false);
					Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_1 + i].gameObject.SetActive(true);
				}
				else
				{
					// With no heal pending, the HP number stays hidden and the heal label stays
					// active until the heal panel's animation finishes, then the two swap.
					Panel[(int)PANEL_LABEL.CHARACTER_HP_VALUE_1 + i].gameObject.SetActive(!Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_1 + i].animation.isPlaying);
					Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_1 + i].gameObject.SetActive(Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_1 + i].animation.isPlaying);
				}

				// 色変更
				Color color = ratio >= 0.67f ? new Color(90f / 255f, 1f, 0f) : ratio >= 0.34f ? new Color(1f, 1f, 0f) : new Color(1f, 0f, 0f);
				// Colour bands: a ratio of 0.67 or more is green, 0.34 or more yellow, below that
				// red; e.g. 0.4 is yellow. Only the first UISlicedSprite under the gauge is
				// tinted, and a gauge without one keeps its colour.
				UISlicedSprite slice_sprite = Panel[panelIndex].gameObject.GetComponentInChildren<UISlicedSprite>();
				if( slice_sprite != null )
				{
					slice_sprite.color = color;
				}
			}
			
			for( int i=0; i<6; i++ )
			{
				// Short rows cover all six slots; their labels and icons sit at list index slot+3,
				// while panel offsets start at the _4 members.
				int panelIndex = (int)PANEL_LABEL.CHARACTER_GAUGE_4 + i;
				float ratio = Mathf.Clamp((float)_CurrentHps[i] / (float)(_MaxHps[i] == 0 ? 1 : _MaxHps[i]), 0.000000001f, 1.0f);

				Panel[panelIndex].clipRange = new Vector4(_OriginalClipRangeHpShort.x, _OriginalClipRangeHpShort.y, _OriginalClipRangeHpShort.z * ratio, _OriginalClipRangeHpShort.w);
				
				//HP回復量の表示
				if(0 < _HealHps[i] )
				{
					LabelHealHps[i+3].text = "" + _HealHps[i];

					Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_4 + i].gameObject.SetActive(false);
					Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_4 + i].gameObject.SetActive(true);
				}
				else
				{
					Panel[(int)PANEL_LABEL.CHARACTER_HP_VALUE_4 + i].gameObject.SetActive(!Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_4 + i].animation.isPlaying);
					Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_4 + i].gameObject.SetActive(Panel[(int)PANEL_LABEL.CHARACTER_HEAL_HP_VALUE_4 + i].animation.isPlaying);
				}

				// 色変更
				Color color = ratio >= 0.67f ? new Color(90f / 255f, 1f, 0f) : ratio >= 0.34f ? new Color(1f, 1f, 0f) : new Color(1f, 0f, 0f);
				UISlicedSprite slice_sprite = Panel[panelIndex].gameObject.GetComponentInChildren<UISlicedSprite>();
				if( slice_sprite != null )
				{
					slice_sprite.color = color;
				}
			}

			// HP値
			for( int i=0; i<3; i++ )
			{
				// Negative HP is shown as 0.
				LabelHps[i].text = "" + Mathf.Clamp(_CurrentHps[i], 0, int.MaxValue);
			}
			for( int i=0; i<6; i++ )
			{
				LabelHps[i+3].text = "" + Mathf.Clamp(_CurrentHps[i], 0, int.MaxValue);
			}
			
			// 状態異常の表示
			for(int i=0; i<3; i++)
			{
				// A slot with no conditions hides its icon and count. Otherwise the cursor
				// advances by frame time and wraps to 0 once it exceeds the icon count; e.g. with
				// 3 icons and cursor 1.5, icon 1 is shown.
				if( _ConditionIconNames[i].Count != 0 )
				{
					_ConditionDrawCursors[i] += Time.deltaTime;
					if(_ConditionIconNames[i].Count < _ConditionDrawCursors[i])
					{
						_ConditionDrawCursors[i] = 0;
					}

					// An icon name of "0" skips the update for this frame, leaving the previously
					// shown icon in place.
					if(_ConditionIconNames[i][(int)_ConditionDrawCursors[i]] == "0")
					{
						continue;
					}

					ConditionIcons[i].spriteName = _ConditionIconNames[i][(int)_ConditionDrawCursors[i]];
					// The count is shown only when greater than 1; a single stack shows the icon
					// alone.
					ConditionCounts[i].text = 1 < _ConditionCounts[i][(int)_ConditionDrawCursors[i]] ? "" + _ConditionCounts[i][(int)_ConditionDrawCursors[i]] : "";
					ConditionIcons[i].gameObject.SetActive(true);
				}
				else
				{
					ConditionIcons[i].gameObject.SetActive(false);
					ConditionCounts[i].text = "";					
				}
			}

			// 状態異常の表示
			for(int i=0; i<6; i++)
			{
				// Short-row version of the rotation, writing to list index slot+3.
				if( _ConditionIconNames[i].Count != 0 )
				{
					_ConditionDrawCursors[i] += Time.deltaTime;
					if(_ConditionIconNames[i].Count < _ConditionDrawCursors[i])
					{
						_ConditionDrawCursors[i] = 0;
					}

					if(_ConditionIconNames[i][(int)_ConditionDrawCursors[i]] == "0")
					{
						continue;
					}

					ConditionIcons[i+3].spriteName = _ConditionIconNames[i][(int)_ConditionDrawCursors[i]];
					ConditionCounts[i+3].text = 1 < _ConditionCounts[i][(int)_ConditionDrawCursors[i]] ? "" + _ConditionCounts[i][(int)_ConditionDrawCursors[i]] : "";
					ConditionIcons[i+3].gameObject.SetActive(true);
				}
				else
				{
					ConditionIcons[i+3].gameObject.SetActive(false);
					ConditionCounts[i+3].text = "";					
				}
			}
		}

		//
		// デバッグ用のロングタッチ検出
		//
		public void OnPressDebug(GameObject obj, bool is_down)
		{
			// A press sets both flags; a release clears only the held flag, so the latched press
			// survives until TouchName is called.
			if(is_down == true)
			{
				_TouchName = true;
				_TouchingName = true;
			}
			else
			{
				_TouchingName = false;
			}
		}
		
		//
		// 初期化
		//
		public void Setup(BattleInfoPlayer player)
		{
			// All lists are recreated with six slots. HP starts at 999999 of 999999 so gauges draw
			// full until Update(BattleInfoPlayer) supplies real values, and condition lists start
			// empty so icons stay hidden.
			_MaxHps = new List<int>();
			_CurrentHps = new List<int>();
			_HealHps = new List<int>();
			_ConditionIconNames = new List<List<string>>();
			_ConditionCounts = new List<List<int>>();
			_ConditionDrawCursors = new List<float>();
			
			for(int i = 0; i < 6; ++i)
			{
				_MaxHps.Add(999999);
				_CurrentHps.Add(999999);
				_HealHps.Add(0);
				_ConditionIconNames.Add(new List<string>());
				_ConditionCounts.Add(new List<int>());
				_ConditionDrawCursors.Add(0);
			}

			// INVALID_ID marks a main-only player; otherwise characters from SubStartIndex onward
			// belong to the sub player.
			_SubStartIndex = player.SubStartIndex;
			if(player.SubStartIndex == BattleDefine.INVALID_ID)
			{
				// メインのみ
				// 名前所存
				LabelNames[0].text = player.Name;
				

				//キャラターパネルを非表示に
				for(int i = 0; i < 9; ++i)
				{
					// All nine portrait nodes are hidden first, so slots without a character stay
					// hidden.
					NodeCharacters[i].SetActive(false);
				}
				
				//キャラターパネルを表示して情報を登録する
				for(int i = 0; i < player.Characters.Count; ++i)
				{
					// Main-only portraits use slots starting at 0. The sprite name drops the first
					// four characters of the CharacterID name and appends 001 for the L-side HUD
					// or 002 otherwise; cardType 1, 2 and 3 select red, green and blue bases, and
					// any other value keeps Base_Red.
					CharacterID id = player.Characters[i].Cards[0].Card.characterID;
					string str_id = id.ToString().Substring(4) + "_" + (HudIdentifier == "L" ? "001": "002");
					string element = "Base_Red";
					switch(player.Characters[i].Character.cardType)
					{
					case 1:
						element = "Base_Red";
						break;
					case 2:
						element = "Base_Green";
						break;
					case 3:
						element = "Base_Blue";
						break;
					}
					
					CharacterIcons[i].spriteName = str_id;
					ElementIcons[i].spriteName = element;
					NodeCharacters[i].SetActive(true);
				}
				
				//Subを表示しない
				LabelNames[0].gameObject.SetActive(true);
				// With a single player only the main name label is shown.
				LabelNames[1].gameObject.SetActive(false);
			}
			else
			{
				// 両方
				// 名前設定
				LabelNames[0].text = player.Name;
				LabelNames[1].text = player.SubName;
				
				//キャラターパネルを非表示に
				for(int i = 0; i < 9; ++i)
				{
					NodeCharacters[i].SetActive(false);
				}
				
				//キャラターパネルを表示して情報を登録する
				//メイン分
				for(int i = 0; i < player.Characters.Count; ++i)
				{
					// Main characters stop at SubStartIndex and fill portrait slots from 3 upward.
					if(i == player.SubStartIndex)
					{
						break;
					}

					CharacterID id = player.Characters[i].Cards[0].Card.characterID;
					string str_id = id.ToString().Substring(4) + "_" + (HudIdentifier == "L" ? "001": "002");
					string element = "Base_Red";
					switch(player.Characters[i].Character.cardType)
					{
					case 1:
						element = "Base_Red";
						break;
					case 2:
						element = "Base_Green";
						break;
					case 3:
						element = "Base_Blue";
						break;
					}
					
					CharacterIcons[i+3].spriteName = str_id;
					ElementIcons[i+3].spriteName = element;
					NodeCharacters[i+3].SetActive(true);
				}
				
				//キャラターパネルを表示して情報を登録する
				//サブ分
				for(int i = player.SubStartIndex; i < player.Characters.Count; ++i)
				{
					// Sub characters fill portrait slots from 6; e.g. with SubStartIndex 2,
					// character 3 goes to slot 7.
					CharacterID id = player.Characters[i].Cards[0].Card.characterID;
					string str_id = id.ToString().Substring(4) + "_" + (HudIdentifier == "L" ? "001": "002");
					string element = "Base_Red";
					switch(player.Characters[i].Character.cardType)
					{
					case 1:
						element = "Base_Red";
						break;
					case 2:
						element = "Base_Green";
						break;
					case 3:
						element = "Base_Blue";
						break;
					}
					
					CharacterIcons[i - player.SubStartIndex + 6].spriteName = str_id;
					ElementIcons[i - player.SubStartIndex + 6].spriteName = element;
					NodeCharacters[i - player.SubStartIndex + 6].SetActive(true);
				}

				LabelNames[0].gameObject.SetActive(true);
				LabelNames[1].gameObject.SetActive(true);
			}
		}
		
		//
		// 情報の更新
		//
		public void Update(BattleInfoPlayer player)
		{
			// Rebuilds per-slot data from the battle state; slots with no matching character keep
			// their previous values.
			if(player.SubStartIndex == BattleDefine.INVALID_ID)
			{
				// メインのみ
				for(int i = 0; i < 3; ++i)
				{
					if(i < player.Characters.Count)
					{
						_MaxHps[i] = player.Characters[i].MaxHp;
						_CurrentHps[i] = player.Characters[i].CurrentHp;
						_HealHps[i] = player.Characters[i].HealHp;
						
						// Condition lists are replaced on every call. Buffers sharing an IconName
						// appear once, with the count taken from GetBufferCount for the first such
						// buffer's SkillType.
						_ConditionIconNames[i] = new List<string>();
						_ConditionCounts[i] = new List<int>();
						
						for(int j = 0; j < player.Characters[i].Buffers.Count; ++j)
						{
							if(!_ConditionIconNames[i].Contains(player.Characters[i].Buffers[j].IconName))
							{
								_ConditionIconNames[i].Add(player.Characters[i].Buffers[j].IconName);
								_ConditionCounts[i].Add(player.Characters[i].GetBufferCount(player.Characters[i].Buffers[j].SkillType));
							}
						}
					}
				}
			}
			else
			{
				// メインキャラのぶん
				for(int i = 0; i < 3; ++i)
				{
					// Main characters fill slots 0-2 until SubStartIndex is reached.
					if(i == player.SubStartIndex)
					{
						break;
					}
					
					if(i < player.Characters.Count)
					{
						_MaxHps[i] = player.Characters[i].MaxHp;
						_CurrentHps[i] = player.Characters[i].CurrentHp;
						_HealHps[i] = player.Characters[i].HealHp;
						
						_ConditionIconNames[i] = new List<string>();
						_ConditionCounts[i] = new List<int>();
						
						for(int j = 0; j < player.Characters[i].Buffers.Count; ++j)
						{
							if(!_ConditionIconNames[i].Contains(player.Characters[i].Buffers[j].IconName))
							{
								_ConditionIconNames[i].Add(player.Characters[i].Buffers[j].IconName);
								_ConditionCounts[i].Add(player.Characters[i].GetBufferCount(player.Characters[i].Buffers[j].SkillType));
							}
						}
					}
				}
				
				// サブキャラのぶん
				for(int i = 0; i < 3; ++i)
				{
					// Slot 3+i holds character SubStartIndex+i; e.g. SubStartIndex 2 maps
					// characters 2, 3 and 4 to slots 3, 4 and 5.
					if(i + player.SubStartIndex < player.Characters.Count)
					{
						_MaxHps[i+3] = player.Characters[i + player.SubStartIndex].MaxHp;
						_CurrentHps[i+3] = player.Characters[i + player.SubStartIndex].CurrentHp;
						_HealHps[i+3] = player.Characters[i + player.SubStartIndex].HealHp;
						
						_ConditionIconNames[i+3] = new List<string>();
						_ConditionCounts[i+3] = new List<int>();
						
						for(int j = 0; j < player.Characters[i + player.SubStartIndex].Buffers.Count; ++j)
						{
							if(!_ConditionIconNames[i+3].Contains(player.Characters[i + player.SubStartIndex].Buffers[j].IconName))
							{
								_ConditionIconNames[i+3].Add(player.Characters[i + player.SubStartIndex].Buffers[j].IconName);
								_ConditionCounts[i+3].Add(player.Characters[i + player.SubStartIndex].GetBufferCount(player.Characters[i + player.SubStartIndex].Buffers[j].SkillType));
							}
						}
					}
				}
			}
		}
		
		public void UpdateCurrentCharacterIndex(int index)
		{
			// Long rows: the row equal to index is white and the others grey; an index outside 0-2
			// greys all three.
			for(int i = 0; i < 3; ++i)
			{
				if(i == index)
				{
					Panel[(int)PANEL_LABEL.CHARACTER_GAUGE_1 + i].GetComponent<UIInternalNode>().nodeColor = Color.white;
					Panel[(int)PANEL_LABEL.CHARACTER_FRAME_1 + i].GetComponent<UIInternalNode>().nodeColor = Color.white;
					Panel[(int)PANEL_LABEL.CHARACTER_HP_VALUE_1 + i].GetComponent<UIInternalNode>().nodeColor = Color.white;
				}
				else
				{
					Panel[(int)PANEL_LABEL.CHARACTER_GAUGE_1 + i].GetComponent<UIInternalNode>().nodeColor = Color.grey;
					Panel[(int)PANEL_LABEL.CHARACTER_FRAME_1 + i].GetComponent<UIInternalNode>().nodeColor = Color.grey;
					Panel[(int)PANEL_LABEL.CHARACTER_HP_VALUE_1 + i].GetComponent<UIInternalNode>().nodeColor = Color.grey;
				}
			}
			
			// Short rows need the slot the character occupies: a sub character maps to index -
			// SubStartIndex + 3, so SubStartIndex 2 and index 3 give slot 4; with INVALID_ID or a
			// main character the index is used as is.
			int slot = (_SubStartIndex != BattleDefine.INVALID_ID && index >= _SubStartIndex) ? index - _SubStartIndex + 3 : index;
			for(int i = 0; i < 6; ++i)
			{
				if(i == slot)
				{
					Panel[(int)PANEL_LABEL.CHARACTER_GAUGE_4 + i].GetComponent<UIInternalNode>().nodeColor = Color.white;
					Panel[(int)PANEL_LABEL.CHARACTER_FRAME_4 + i].GetComponent<UIInternalNode>().nodeColor = Color.white;
					Panel[(int)PANEL_LABEL.CHARACTER_HP_VALUE_4 + i].GetComponent<UIInternalNode>().nodeColor = Color.white;
				}
				else
				{
					Panel[(int)PANEL_LABEL.CHARACTER_GAUGE_4 + i].GetComponent<UIInternalNode>().nodeColor = Color.grey;
					Panel[(int)PANEL_LABEL.CHARACTER_FRAME_4 + i].GetComponent<UIInternalNode>().nodeColor = Color.grey;
					Panel[(int)PANEL_LABEL.CHARACTER_HP_VALUE_4 + i].GetComponent<UIInternalNode>().nodeColor = Color.grey;
				}
			}
		}
		
		//
		// 呼び出し
		//
		public bool TouchName()
		{
			// Read-and-clear: returns true once per latched press.
			bool result = _TouchName;
			_TouchName = false;
			return result;
		}

		public bool LongTouchName()
		{
			bool result = false;
			// True once _TouchNameTimer has reached one second; the timer itself is not changed
			// here.
			if(_TouchNameTimer >= 1.0f)
			{
				result = true;
			}
			return result;
		}
	}
}
