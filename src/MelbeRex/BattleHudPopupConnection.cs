using UnityEngine;

namespace MelbeRex
{
//
// PopupConnection 描画
//
public class BattleHudPopupConnection : BattleHudBase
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
	public void Call( bool value )
	{
		// No auto-hide: the popup stays in whichever state the last Call set.
		SetEnable( value );
	}
}
}
