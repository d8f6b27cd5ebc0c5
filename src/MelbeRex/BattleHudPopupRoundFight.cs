/*
 * Announces a round: Call plays the round's voice line, enables the HUD, starts a countdown and
 * plays the round-count animation. Update ticks the countdown, plays the fight voice when it
 * reaches zero, and deactivates the panel once its animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex
{
//
// RoundFight 描画
//
public class BattleHudPopupRoundFight : BattleHudBase
{
	// パネルパーツ
	private enum PANEL_LABEL
	{
		ROUND_FIGHT = 0,			// アニメ

		MAX,
	}


	public List<UISprite> RoundNumbers;								//ラウンド数(1~5) -- 数変える予定がないので変数はずした


	#region -- フルーエン用

	/// <summary>
	/// 0 means idle; Call sets it to FIGHTAUDIO_REQUEST_TIME and Update counts it down.
	/// </summary>
	private float _FightAudioRequestTimer = 0f;						// FIGHT音声再生タイマー(0以上で計測)
	private static readonly float FIGHTAUDIO_REQUEST_TIME = 1.35f;	// FIGHT音声再生までの待ち時間

	#endregion -- フルーエン用



	#region -- Use This --フルーエン用

	void Start()
	{
	    SetEnable( false );
	}

	void Update()
	{
		//	FIGHT音声再生演出
		if( _FightAudioRequestTimer != 0f)
		{
			// Clamping at 0 makes the equality test hit exactly once, so the fight voice plays a
			// single time about 1.35 seconds after Call, and the timer then stays idle.
			_FightAudioRequestTimer = Mathf.Clamp( _FightAudioRequestTimer-Time.deltaTime, 0f, FIGHTAUDIO_REQUEST_TIME );
			if( _FightAudioRequestTimer == 0f)
			{
				AudioToolkitRequest.PlaySE("vo_nrt_115");
			}
		}

		if( Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.isPlaying == false )
		{
			// Only the panel object is deactivated here, not the whole HUD.
			Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].gameObject.SetActive( false );
		}
	}
	#endregion -- フルーエン用


	#region -- 初期化

	public void Setup()
	{

	}
	#endregion -- 初期化



	//	ここからフルーエン用
	//	Fight音声再生演出
	#region -- 呼び出し
	public void Call( int round )
	{
		AudioToolkitRequest.PlaySE("vo_nrt_round"+round);						//	音声再生
		_FightAudioRequestTimer = FIGHTAUDIO_REQUEST_TIME;						//	音声再生タイマーを始動

		SetEnable( true );

		// Only rounds 1-5 have animations; other values still get the voice request and the timer.
		switch(round)
		{
		case 1: Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.Play( "BattleHudAnim_RoundCount01" ); break;
		case 2: Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.Play( "BattleHudAnim_RoundCount02" ); break;
		case 3: Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.Play( "BattleHudAnim_RoundCount03" ); break;
		case 4: Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.Play( "BattleHudAnim_RoundCount04" ); break;
		case 5: Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.Play( "BattleHudAnim_RoundCount05" ); break;

		}

	}
	#endregion -- 呼び出し

	public bool IsBusy()
	{
		return Panel[ (int)PANEL_LABEL.ROUND_FIGHT ].animation.isPlaying;
	}

}
}
