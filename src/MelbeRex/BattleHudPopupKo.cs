/*
 * Shows the KO popup: Call plays a KO voice line, the special one when isSc is true, enables the
 * HUD and plays the win or lose KO animation depending on isPlayer. Update disables the HUD once
 * that animation stops, and IsBusy reports whether it is still playing.
 */
using UnityEngine;

namespace MelbeRex
{
//
// KO 描画
//
public class BattleHudPopupKo : BattleHudBase
{
	// パネルパーツ
	private enum PANEL_LABEL
	{
		MAIN = 0,			// アニメ

		MAX,
	}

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
	public void Call( bool isSc, bool isPlayer  )
	{
		//	音声再生
		if(isSc == true)
		{
			AudioToolkitRequest.PlaySE("vo_nrt_119_spko");
		}
		else
		{
			AudioToolkitRequest.PlaySE("vo_nrt_119");
		}

		SetEnable( true );

		if( isPlayer )
		{
			Panel[ (int)PANEL_LABEL.MAIN ].animation.Play( "BattleHudAnim_KO_WinVersion" );
		}
		else
		{
			Panel[ (int)PANEL_LABEL.MAIN ].animation.Play( "BattleHudAnim_KO_LoseVersion" );
		}
	}

	public bool IsBusy()
	{
		return Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying;
	}

}
}
