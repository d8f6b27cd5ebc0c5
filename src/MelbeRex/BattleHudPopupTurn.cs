/*
 * Shows the attack-turn or defence-turn banner with its sound effect. Call resets Timer and starts
 * the animation; Update adds frame time to Timer while it plays, then disables the HUD and resets
 * Timer to 0, so Timer reads the seconds elapsed in the current banner.
 */
using UnityEngine;

namespace MelbeRex
{
//
// Turn 描画
//
public class BattleHudPopupTurn : BattleHudBase
{
	// パネルパーツ
	private enum PANEL_LABEL
	{
		MAIN = 0,			// アニメ

		MAX,
	}

	private float _Timer;
	public float Timer { get{ return _Timer; } }

	//
	// Use This
	//
	void Start()
	{
		SetEnable( false );
	}

	//
	// Update
	//
	void Update()
	{
		if( Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying == false )
		{
			SetEnable( false );
			_Timer = 0f;
		}
		else
		{ 
			_Timer += Time.deltaTime;
		}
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
	public void Call( bool isPlayerTurn )
	{
		_Timer = 0f;
		SetEnable( true );

		if( isPlayerTurn )
		{
			Panel[ (int)PANEL_LABEL.MAIN ].animation.Play( "BattleHudAnim_TurnAttack" );
			AudioToolkitRequest.PlaySE("se_btl_atk_tuun");
		}
		else
		{
			Panel[ (int)PANEL_LABEL.MAIN ].animation.Play( "BattleHudAnim_TurnDefence" );
			AudioToolkitRequest.PlaySE("se_btl_def_tuun");
		}
	}

	public bool IsBusy()
	{
		return Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying;
	}

}
}
