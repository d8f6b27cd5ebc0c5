/*
 * Shows a skill-name banner and an optional effect. Call writes detail into the player banner for
 * player_index 0 or the enemy banner for 1, using the first animation for Gold rarity and above
 * and the second otherwise, then emits effect_id through the emitter when is_emit is set.
 */
using UnityEngine;

namespace MelbeRex
{
//
// HudSkillEffect 描画
//
public class BattleHudSkillEffect : BattleHudBase
{
	// パネルパーツ
	private enum PANEL_LABEL
	{
		MAIN = 0,			// アニメ
		PLAYER,				// プレイヤースキル名
		ENEMY,				// エネミースキル名
	}


	private BattleHudEffectEmitterEffect _EffectEmitter;
	
	//
	// Use This
	//
	void Start()
	{
		// The emitter is fetched here, so Call with is_emit must come after Start has run.
		_EffectEmitter = Panel[ (int)PANEL_LABEL.MAIN ].GetComponent<BattleHudEffectEmitterEffect>();
	}

	//
	// Update
	//
	void Update()
	{
	}

	//
	// 初期化
	//
	public void Setup()
	{
		
	}

	//
	// 呼び出し
	// 
	public void Call( int effect_id, int player_index, string detail, CardRarity rarity, bool is_emit )
	{
		// Any player_index other than 0 or 1 shows no banner but can still emit.
		if( player_index == 0 )
		{
			Panel[ (int)PANEL_LABEL.PLAYER ].gameObject.SetActive( true );
			Panel[ (int)PANEL_LABEL.PLAYER ].GetComponentInChildren<UILabel>().text = detail;
			if( rarity >= CardRarity.Gold )
			{
				Panel[ (int)PANEL_LABEL.PLAYER ].animation.Play( "SkillMessage1" );
			}
			else
			{
				Panel[ (int)PANEL_LABEL.PLAYER ].animation.Play( "SkillMessage2" );
			}
		}
		else if( player_index == 1 )
		{
			Panel[ (int)PANEL_LABEL.ENEMY ].gameObject.SetActive( true );
			Panel[ (int)PANEL_LABEL.ENEMY ].GetComponentInChildren<UILabel>().text = detail;
			if( rarity >= CardRarity.Gold )
			{
				Panel[ (int)PANEL_LABEL.ENEMY ].animation.Play( "SkillMessageE1" );
			}
			else
			{
				Panel[ (int)PANEL_LABEL.ENEMY ].animation.Play( "SkillMessageE2" );
			}
		}

		if( is_emit == true )
		{
			_EffectEmitter.Emit( effect_id, player_index );
		}
	}
}
}
