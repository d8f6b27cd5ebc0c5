/*
 * Plays a curtain wipe across the screen. Call picks the wipe-in or wipe-out animation and mirrors
 * the Reverser for the right-to-left variants; _IsOut records whether an IN type was chosen, and
 * IsWipeOut is true once such an animation has finished.
 */
using UnityEngine;

namespace MelbeRex
{
//
// 幕を作るクラス
//
public class BattleHudPostWipe : BattleHudBase
{
	// パネルパーツ
	private enum PANEL_LABEL
	{
		MAIN = 0,			// アニメ

		MAX,
	}

	public enum TYPE
	{
		IN_LR = 0,
		IN_RL,
		OUT_LR,
		OUT_RL,
	}

	// 左右反転用
	public GameObject Reverser;

	private bool _IsOut = false;

	//
	// Use This
	//
	void Start()
	{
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
	public void Call( TYPE type )
	{
		string anim_name = string.Empty;
		switch( type )
		{
		case TYPE.IN_LR:
			anim_name = "BattleHudAnim_WipeInLR";
			// An x scale of -1 mirrors the wipe for the RL variants; the LR variants reset it to
			// 1.
			Reverser.transform.localScale = new Vector3( 1, 1, 1 );
			_IsOut = true;
			break;
			
		case TYPE.IN_RL:
			anim_name = "BattleHudAnim_WipeInRL";
			Reverser.transform.localScale = new Vector3( -1, 1, 1 );
			_IsOut = true;
			break;
			
		case TYPE.OUT_LR:
			anim_name = "BattleHudAnim_WipeOutLR";
			Reverser.transform.localScale = new Vector3( 1, 1, 1 );
			_IsOut = false;
			break;
			
		case TYPE.OUT_RL:
			anim_name = "BattleHudAnim_WipeOutRL";
			Reverser.transform.localScale = new Vector3( -1, 1, 1 );
			_IsOut = false;
			break;
		}

		// An undefined TYPE value leaves the name empty and plays nothing, while _IsOut and the
		// scale keep their previous values.
		if( string.IsNullOrEmpty( anim_name ) == false )
		{
			Panel[ (int)PANEL_LABEL.MAIN ].animation.Play( anim_name );
		}
	}


	public bool IsBusy()
	{
		return Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying;
	}

	public bool IsWipeOut()
	{
		return IsBusy() == false && _IsOut == true;
	}
}
}
