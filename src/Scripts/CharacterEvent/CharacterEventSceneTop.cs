/*
 * Scene entry component that creates the preload and main skit managers and drives them through
 * phases. ReadyAnimation stores the info, initialises both managers and enters READY_START.
 * StartAnimation installs a request list and moves to START, or to MAIN_START once main is set up,
 * and EndAnimation enters MAIN_TO_END. Update advances the phase manager, lets both managers
 * process the phase, and moves on only when both return FORWARD. The ready, request-end and end
 * callbacks fire at READY_WAIT, MAIN_FINISH and END, and callers chain the next call from inside
 * them, as the test path in Awake does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SfsCharacterEvent;


public class CharacterEventSceneTop : MonoBehaviour
{
	public GameObject	PrefabCharacterEventManagerPreload;
	public GameObject	PrefabCharacterEventManagerMain;
	public bool			CharacterEventSceneTest;
	private CharacterEventManagerPreload	_Preload;	// Pre
	private CharacterEventManagerMain		_Main;	// Main
	private CharacterEventInfo				_Info;

	private Action						_OnEndReadyCallback;	// スキット準備完了コールバック
	private Action						_OnEndCharacterEventCallback;	// スキット終了コールバック
	private Action						_OnEndRequestCharacterEventCallback;	// スキットリクエスト終了コールバック
	private CharacterEventPhaseManager	_Phase;

	// Use this for initialization
	private void	Awake()
	{
		AssetResource.Initialize();	// 何らかのエラーが出たので

		_Phase = new CharacterEventPhaseManager();

		GameObject preload_obj	= Util.Instantiate<GameObject>( PrefabCharacterEventManagerPreload );
		preload_obj.transform.parent	= transform;
		_Preload		= preload_obj.GetComponent<CharacterEventManagerPreload>();

		GameObject main_obj		= Util.Instantiate<GameObject>( PrefabCharacterEventManagerMain );
		main_obj.transform.parent	= transform;
		_Main			= main_obj.GetComponent<CharacterEventManagerMain>();

		preload_obj.SetActive( true );
		main_obj.SetActive( true );

		//エディタ実行用
		if( CharacterEventSceneTest ){
			MasterDBUtil.Initialize();
			ReadyAnimation(
				new CharacterEventInfo(),
				() => {
					List<string> message = new List<string>();
					message.Add( "あいうえお" );
					message.Add( "かきくけこ" );
					List<string> message2 = new List<string>();
					message2.Add( "さしすせそ" );
					message2.Add( "たちつてと" );

					List<CharacterEventRequest> request_list = new List<CharacterEventRequest>();
					request_list.Add( new CharacterEventRequestCharacterInWalk( CharacterID.SF4_KEN, 0 ) );
					request_list.Add( new CharacterEventRequestCharacterInWalk( CharacterID.SF4_CNL, 1 ) );
					request_list.Add( new CharacterEventRequestMessage( 0, "ケン", message ) );
					request_list.Add( new CharacterEventRequestMessage( 1, "春麗", message2 ) );
					request_list.Add( new CharacterEventRequestCharacterOutDown( 1 ) );

					StartAnimation(
						request_list,
						() => {
							EndAnimation(
								() => {
									ReadyAnimation(
										new CharacterEventInfo(),
										() => {
											List<string> message3 = new List<string>();
											message3.Add( "にゃんでじゃ！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！" );
											message3.Add( "ももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんが" );
											message3.Add( "；＿；" );
											List<string> message4 = new List<string>();
											message4.Add( "えー" );

											List<CharacterEventRequest> request_list2 = new List<CharacterEventRequest>();
											request_list2.Add( new CharacterEventRequestMessage( 1, "春麗", message3 ) );
											request_list2.Add( new CharacterEventRequestMessage( 0, "ケン", message4 ) );

											StartAnimation(
												request_list2,
												() => {
													EndAnimation(
														() => {
															Clear();
														}
													);
												}
											);
										}
									);
								}
							);
						}
					);
				}
			);
		}
	}

	// Use this for initialization
	private void	Start()
	{
	}

	// Update is called once per frame
	private void	Update()
	{
		// Phaseを進める
		_Phase.Update( Time.deltaTime );

		//スキットの演出が未実行などの場合は、Phaseを進めない
		if( _Phase.Phase == CharacterEventPhase.NONE || _Phase.Phase == CharacterEventPhase.READIED || _Phase.Phase == CharacterEventPhase.MAIN_FINISHED || _Phase.Phase == CharacterEventPhase.ENDED ){
			return;
		}

		// 全般
		var preload_result	= _Preload.PhaseProcess( _Phase );
		// 本編
		var main_result		= _Main.PhaseProcess( _Phase );

		// Both managers must report FORWARD; otherwise the phase is held and retried next frame.
		if( preload_result == CharacterEventPhaseSignal.FORWARD && main_result == CharacterEventPhaseSignal.FORWARD ){
			////////////////////////////
			// 一時的な暫定処置
			if( _Phase.Phase == CharacterEventPhase.READY_WAIT ){
				// 待機Phaseの場合、ロードの終了をまつ
				if( CharacterEventLoader.IsInitialized ){
					_Phase.ShiftPhase( CharacterEventPhase.READIED );
					// ShiftPhase is deferred, so if this callback calls StartAnimation, that
					// call's phase replaces READIED before READIED takes effect.
					_OnEndReadyCallback();
				}
			}
			else // ここまで
////////////////////////////
			if( _Phase.Phase == CharacterEventPhase.MAIN_RUN_LOOPCHECK ){
				// 必要なら最初（ループ）から、必要ならFINISH
				if( _Main.NeedNextEvent ){
					// The main manager asks for another pass, so the loop restarts at MAIN_START.
					_Phase.ShiftPhase( CharacterEventPhase.MAIN_START);
				}
				else{
					// Adding 1 relies on the order of the CharacterEventPhase values.
					_Phase.ShiftPhase( _Phase.Phase + 1 );
				}
			}
			else if( _Phase.Phase == CharacterEventPhase.MAIN_FINISH ){
				// この位置では、次へ待機状態なので、終了を伝える
				_Phase.ShiftPhase( CharacterEventPhase.MAIN_FINISHED );
				// If the callback calls EndAnimation, MAIN_TO_END replaces MAIN_FINISHED before it
				// takes effect.
				_OnEndRequestCharacterEventCallback();
			}
			else if( _Phase.Phase == CharacterEventPhase.END ){
				// 終了と伝える
				_Phase.ShiftPhase( CharacterEventPhase.ENDED );
				// The main manager is terminated before the end callback runs.
				_Main.Terminate();
				_OnEndCharacterEventCallback();
			}
			else{
				// 通常IN_RUN→IN_FINISHへ
				_Phase.ShiftPhase( _Phase.Phase + 1 );
			}
		}

		//スキップ
		if (main_result == CharacterEventPhaseSignal.SKIP) {
			// Runs on every frame that main returns SKIP. GameObject.Find returns null when no
			// object named "Skit" exists, which makes SendMessage throw.
			GameObject skit = GameObject.Find("Skit");
			skit.SendMessage("Skip");
		}
	}


	public void ReadyAnimation(
		CharacterEventInfo	info,
		Action				onEndReadyCallback,
		bool				onSkip = false,
		List<CharacterEventRequest>	pre_request_list = null
	)
	{
		_Info = info;
		// With a pre-request list, readiness first plays those requests, and the caller's callback
		// runs only when they finish.
		if( pre_request_list == null ){
			_OnEndReadyCallback = onEndReadyCallback;
		}
		else{
			_OnEndReadyCallback = () => {
				StartAnimation(
					pre_request_list,
					() => {
						onEndReadyCallback();
					}
				);
			};
		}

		// 情報のセット
		CharacterEventInfoInternal.Initialize( info );
		// データの読み込みに関する部分を初期化
		_Preload.Initialize( info );
		// 本編に関する部分を初期化
		_Main.Initialize( info, onSkip );

		// Phaseセット
		_Phase.ShiftPhase( CharacterEventPhase.READY_START );
	}


	public void StartAnimation( List<CharacterEventRequest> request_list, Action onEndRequestCharacterEventCallback )
	{
		// Asserts that no requests are pending. The caller's list is then stored by reference.
		DebugTool.Assert( CharacterEventInfoInternal.Requests.Count == 0, "Invalid Request. Still CharacterEvent Running" );
		// リクエストセット
		CharacterEventInfoInternal.Requests				= request_list;
		_OnEndRequestCharacterEventCallback	= onEndRequestCharacterEventCallback;

		// Before main is set up, the run starts from START; afterwards it re-enters the loop at
		// MAIN_START.
		if( !_Main.IsSetuped ){
			// まだ基礎情報の演出中なら、何もしていないPhaseに移行
			_Phase.ShiftPhase( CharacterEventPhase.START );
		}
		else{
			// 逐次的ループの演出中というとき、ループ開始Phaseに移行
			_Phase.ShiftPhase( CharacterEventPhase.MAIN_START );
		}
	}


	public void EndAnimation( Action onEndCharacterEventCallback )
	{
		// Phaseセット
		_Phase.ShiftPhase( CharacterEventPhase.MAIN_TO_END );
		_OnEndCharacterEventCallback = onEndCharacterEventCallback;
	}


	public void Clear()
	{
		// 必要なものは解放する
		CharacterEventLoader.Clear();
	}
}
