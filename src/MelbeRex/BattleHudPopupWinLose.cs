/*
 * Shows the win or lose text after a KO. CallWin and CallLose activate the panel, play its
 * animation and arm a one-second timer with the matching voice; Update plays that voice when the
 * timer runs out and disables the HUD once the animation stops.
 */
using UnityEngine;

namespace MelbeRex
{
//
// UIPopupWinLose 描画
//
public class BattleHudPopupWinLose : BattleHudBase
{

	// パネルパーツ
	private enum PANEL_LABEL
	{
		WIN_LOSE = 0,			// アニメ

		MAX,
	}

	#region -- フルーエン用

	/// <summary>
	/// 0 means idle; any other value is the seconds left before _NarationId is played.
	/// </summary>
	private float _NarationTimer = 0f;						// ナレーション再生タイマー(0以上で計測)
	private string _NarationId;								// 再生するナレーション
	private static readonly float NARATION_TIME = 1.0f;		// ナレーション再生までの待ち時間


	#endregion -- フルーエン用

	#region -- Use This フルーエン用
	void Start()
	{
	    SetEnable( false );
	}

	void Update()
	{
		//	ナレーション再生演出
		if( _NarationTimer != 0f)
		{
			// Clamped to 0 so the equality test below passes once, playing the voice exactly once
			// per call.
			_NarationTimer = Mathf.Clamp( _NarationTimer-Time.deltaTime, 0f, NARATION_TIME );
			if( _NarationTimer == 0f)
			{
				AudioToolkitRequest.PlaySE(_NarationId);
			}
		}

		if( Panel[ (int)PANEL_LABEL.WIN_LOSE ].animation.isPlaying == false )
		{
			SetEnable( false );
		}
	}
	#endregion -- フルーエン用

	#region -- 初期化

	public void Setup()
	{

	}
	#endregion -- 初期化

	//	ここからフルーエン用
	#region -- 呼び出し(勝った時)
	public void CallWin()
	{
		_NarationTimer = NARATION_TIME;							//	音声再生タイマー始動
		_NarationId = "vo_nrt_122";								//	勝った時の音声

		Panel[ (int)PANEL_LABEL.WIN_LOSE ].gameObject.SetActive( true );
		Panel[ (int)PANEL_LABEL.WIN_LOSE ].animation.Play( "BattleHudAnim_KO_WinFont" );
	}
	#endregion -- 呼び出し(勝った時)

	#region -- 呼び出し(負けた時)
	public void CallLose()
	{
		_NarationTimer = NARATION_TIME;								//	音声再生タイマー始動
		_NarationId = "vo_nrt_123";									//	負けた時の音声

		Panel[ (int)PANEL_LABEL.WIN_LOSE ].gameObject.SetActive( true );
		Panel[ (int)PANEL_LABEL.WIN_LOSE ].animation.Play( "BattleHudAnim_KO_LoseFont" );
	}
	#endregion -- 呼び出し(負けた時)

	public bool IsBusy()
	{
		if( Panel[ (int)PANEL_LABEL.WIN_LOSE ].animation.isPlaying )
		{
			return true;
		}

		return false;
	}
}
}
