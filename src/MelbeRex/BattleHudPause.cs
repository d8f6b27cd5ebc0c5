/*
 * Drives the battle HUD's pause button, pause menu and retire button. Setup decides whether
 * pausing and retiring are allowed and clears the state. Call shows the pause button and registers
 * OnBackButton with the back key once. The click handlers move the HUD between playing, paused and
 * retired; once retired, pausing is refused. Callers poll IsPaused and IsRetired, and
 * ResetBackButton undoes the back-key registration.
 */
using UnityEngine;

namespace MelbeRex
{
//
// ポーズ(ポーズボタンとポーズメニュー、リタイア)
//
public class BattleHudPause : BattleHudBase
{
	// パネルパーツ
	private enum PANEL_LABEL
	{
		BUTTON = 0,			// ポーズボタン
		MENU,				// ポーズメニュー

		MAX,
	}

	public GameObject ButtonPause;			// ポーズ
	public GameObject ButtonResume;			// 再開
	public GameObject ButtonRetire;			// リタイア

	private bool _PauseEnable;				// ポーズできるか(タッグ戦ではできない)
	private bool _RetireEnable;				// リタイアできるか(チュートリアルではできない)
	private bool _IsPaused;
	private bool _IsRetired;
	private bool _BackButtonSet;			// バックキーに登録したか

	//
	// ポーズ中か(立てるとメニューを出す)
	//
	public bool IsPaused
	{
		get { return _IsPaused; }
		set
		{
			_IsPaused = value;
			Panel[ (int)PANEL_LABEL.MENU ].gameObject.SetActive( value );
			// The retire button's visibility is refreshed on every pause change, so it stays
			// hidden whenever retiring is off.
			ButtonRetire.SetActive( _RetireEnable );
		}
	}

	//
	// Use This
	//
	void Start()
	{
		Util.AddComponentIfNotExist<UIEventListener>( ButtonPause ).onClick = OnClickPause;
		Util.AddComponentIfNotExist<UIEventListener>( ButtonResume ).onClick = OnClickResume;
		Util.AddComponentIfNotExist<UIEventListener>( ButtonRetire ).onClick = OnClickRetire;
	}

	//
	// 初期化
	//
	public void Setup( bool pause_enable, bool retire_enable )
	{
		_PauseEnable = pause_enable;
		_RetireEnable = retire_enable;
		_IsPaused = false;
		_IsRetired = false;
		SetEnable( false );
	}

	//
	// 呼び出し(ポーズボタンを出す)
	//
	public void Call()
	{
		Panel[ (int)PANEL_LABEL.BUTTON ].gameObject.SetActive( _PauseEnable );
		// _BackButtonSet stops repeated Call invocations from registering the back key more than
		// once; only ResetBackButton clears it.
		if( _PauseEnable && !_BackButtonSet )
		{
			BackButtonController.SetTarget( gameObject, "OnBackButton" );
			_BackButtonSet = true;
		}
	}

	public bool IsRetired()
	{
		return _IsRetired;
	}

	//
	// バックキーの登録を外す
	//
	public void ResetBackButton()
	{
		if( _BackButtonSet )
		{
			BackButtonController.Remove();
			_BackButtonSet = false;
		}
	}

	public void OnClickPause( GameObject obj )
	{
		// Pausing is refused after a retire, so a retired battle can no longer open the menu.
		if( _PauseEnable && !_IsPaused && !_IsRetired )
		{
			AudioToolkitRequest.PlaySE( "se_tap_01" );
			IsPaused = true;
		}
	}

	public void OnClickResume( GameObject obj )
	{
		if( _IsPaused )
		{
			AudioToolkitRequest.PlaySE( "se_tap_01" );
			IsPaused = false;
		}
	}

	public void OnClickRetire( GameObject obj )
	{
		if( _IsPaused && _RetireEnable )
		{
			AudioToolkitRequest.PlaySE( "se_tap_01" );
			_IsRetired = true;
			// The menu is hidden through IsPaused before the HUD is disabled, so IsPaused reads
			// false once retired.
			IsPaused = false;
			SetEnable( false );
		}
	}

	//
	// バックキー(ポーズの切り替え)
	//
	void OnBackButton()
	{
		if( _IsPaused )
		{
			// Passing null is fine because the click handlers ignore their argument.
			OnClickResume( null );
		}
		else
		{
			OnClickPause( null );
		}
	}
}
}
