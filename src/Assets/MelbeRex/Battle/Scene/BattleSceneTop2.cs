/*
 * Runs a battle scene as a frame-driven phase machine. Awake creates four manager prefabs
 * (preload, opening, main, result) as children of this object. ReadyAnimation gives each manager
 * the battle info and a shared network client, then starts the READY phases; StartAnimation later
 * starts the battle itself. Each Update advances a BattlePhaseManager, asks every manager to
 * process the current phase, and moves on only when all four return FORWARD in the same frame. Two
 * callbacks report when loading is done and when the battle has ended. ReadyAnimation must be
 * called before StartAnimation, because it creates the network client that Update uses.
 */
using MelbeRex;
using Tag = MelbeRex.Tag;
public class BattleSceneTop2 : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject PrefabBattleManagerPreload;

	public UnityEngine.GameObject PrefabBattleManagerOpening;

	public UnityEngine.GameObject PrefabBattleManagerMain;

	public UnityEngine.GameObject PrefabBattleManagerResult;

	public UnityEngine.Camera LwfCamera;

	public bool BattleSceneTest;

	private BattleManagerPreload _Preload;

	private BattleManagerOpening _Opening;

	private BattleManagerMain _Main;

	private BattleManagerResult _Result;

	private BattleInfo2 _Info;

	private System.Action _OnEndReadyCallback;

	private System.Action _OnEndBattleCallback;

	private BattlePhaseManager _Phase;

	private Tag.TagNetworkClient _NetworkClient;

	/// <summary>
	/// Reads the outcome that BattleManagerResult writes, so the value means something only after
	/// the MAIN_TO_RESULT phase has run.
	/// </summary>
	[System.ObsoleteAttribute]
	public bool GetResult()
	{
		return _Info.Result.ResultType == BATTLE_RESULT_TYPE.WIN;
	}

	private void Awake()
	{
		AssetResource.Initialize();
		_Phase = new BattlePhaseManager();
		UnityEngine.GameObject gameObject = Util.Instantiate<UnityEngine.GameObject>(PrefabBattleManagerPreload);
		gameObject.transform.parent = base.transform;
		_Preload = gameObject.GetComponent<BattleManagerPreload>();
		UnityEngine.GameObject gameObject2 = Util.Instantiate<UnityEngine.GameObject>(PrefabBattleManagerOpening);
		gameObject2.transform.parent = base.transform;
		_Opening = gameObject2.GetComponent<BattleManagerOpening>();
		UnityEngine.GameObject gameObject3 = Util.Instantiate<UnityEngine.GameObject>(PrefabBattleManagerMain);
		gameObject3.transform.parent = base.transform;
		_Main = gameObject3.GetComponent<BattleManagerMain>();
		UnityEngine.GameObject gameObject4 = Util.Instantiate<UnityEngine.GameObject>(PrefabBattleManagerResult);
		gameObject4.transform.parent = base.transform;
		_Result = gameObject4.GetComponent<BattleManagerResult>();
		gameObject.SetActive(true);
		gameObject2.SetActive(true);
		gameObject3.SetActive(true);
		gameObject4.SetActive(true);
		// In test mode the scene drives itself with a default BattleInfo2 and starts the battle as
		// soon as loading completes; the end callback does nothing.
		if (BattleSceneTest)
		{
			MasterDBUtil.Initialize();
			ReadyAnimation(new BattleInfo2(), delegate
			{
				StartAnimation(delegate
				{
				});
			});
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Applies the phase requested on the previous frame, so a ShiftPhase below becomes visible
		// only on the next frame, where Count restarts at 0.
		_Phase.Update(UnityEngine.Time.deltaTime);
		switch (_Phase.Phase)
		{
		// NONE lasts until ReadyAnimation, READIED waits for StartAnimation and ENDED is final, so
		// none of them poll the network or the managers.
		case BattlePhase.NONE:
		case BattlePhase.READIED:
		case BattlePhase.ENDED:
			return;
		default:
			_NetworkClient.UpdateMessage();
			BattlePhaseSignal battlePhaseSignal = _Preload.PhaseProcess(_Phase);
			BattlePhaseSignal battlePhaseSignal2 = _Opening.PhaseProcess(_Phase);
			BattlePhaseSignal battlePhaseSignal3 = _Main.PhaseProcess(_Phase);
			BattlePhaseSignal battlePhaseSignal4 = _Result.PhaseProcess(_Phase);
			// Every manager is called on each frame, but a single HALT keeps the whole scene in
			// the current phase for that frame.
			if (battlePhaseSignal == BattlePhaseSignal.FORWARD && battlePhaseSignal2 == BattlePhaseSignal.FORWARD && battlePhaseSignal3 == BattlePhaseSignal.FORWARD && battlePhaseSignal4 == BattlePhaseSignal.FORWARD)
			{
				if (_Phase.Phase == BattlePhase.READY_WAIT)
				{
					if (BattleLoader.IsInitialized)
					{
						// READIED stops all processing until StartAnimation shifts the phase to
						// START.
						_Phase.ShiftPhase(BattlePhase.READIED);
						_OnEndReadyCallback();
					}
				}
				else if (_Phase.Phase == BattlePhase.END)
				{
					_Phase.ShiftPhase(BattlePhase.ENDED);
					_Opening.Terminate();
					_Main.Terminate();
					_Result.Terminate();
					_OnEndBattleCallback();
				}
				else
				{
					if (_Phase.Phase == BattlePhase.MAIN_FINISH)
					{
						// A further round loops back to MAIN_ROUND. A loss with a selected but
						// unused HP boost goes through MAIN_FINISH_RECOVER, which jumps straight
						// back to MAIN_ROUND. Otherwise the win/lose branch is taken.
						if (_Main.NeedNextRound)
						{
							_Phase.ShiftPhase(BattlePhase.MAIN_ROUND);
						}
						else if (BattleInfoInternal.ResultType == BATTLE_RESULT_TYPE.LOSE && _Info.Parameter.IsSelectBoostHp && !_Info.Parameter.IsUsedBoostHp)
						{
							_Phase.ShiftPhase(BattlePhase.MAIN_FINISH_RECOVER);
						}
						else
						{
							_Phase.ShiftPhase(BattlePhase.MAIN_FINISH_WINLOSE);
						}
						return;
					}
					if (_Phase.Phase == BattlePhase.MAIN_FINISH_RECOVER)
					{
						_Phase.ShiftPhase(BattlePhase.MAIN_ROUND);
						return;
					}
					// Every other phase moves to the next enum value, so the declaration order of
					// BattlePhase is the default sequence.
					_Phase.ShiftPhase((BattlePhase)((int)_Phase.Phase + 1));
				}
			}
			break;
		}
	}

	public void ReadyAnimation(BattleInfo2 info, System.Action onEndReadyCallback)
	{
		_Info = info;
		_OnEndReadyCallback = onEndReadyCallback;
		// The tutorial override runs before BattleInfoInternal is initialised, so every later read
		// of StageID sees 11, including the preload's texture and BGM lookups.
		if (info.Parameter.TutorialPattern != 0)
		{
			info.Parameter.StageID = 11;
		}
		BattleInfoInternal.Initialize(info);
		_NetworkClient = new Tag.TagNetworkClient(info.Parameter.ConnectionHandler, !info.Parameter.IsSub);
		_NetworkClient.Start();
		_Preload.Initialize(info, _NetworkClient);
		_Opening.Initialize(info);
		_Main.Initialize(info, LwfCamera, _NetworkClient);
		_Result.Initialize(info);
		// Takes effect on the next Update, where the preload starts BattleLoader.
		_Phase.ShiftPhase(BattlePhase.READY_START);
	}

	public void StartAnimation(System.Action onEndBattleCallback)
	{
		_OnEndBattleCallback = onEndBattleCallback;
		_Phase.ShiftPhase(BattlePhase.START);
	}

	public void Clear()
	{
		// The bool conversion uses Unity's existence check, so managers that were already
		// destroyed are skipped.
		if ((bool)_Preload)
		{
			_Preload.Terminate();
		}
		if ((bool)_Opening)
		{
			_Opening.Terminate();
		}
		if ((bool)_Main)
		{
			_Main.Terminate();
		}
		if ((bool)_Result)
		{
			_Result.Terminate();
		}
		BattleLoader.ClearPartial();
		LWF.UnityRenderer.ResourceCache.SharedInstance().UnloadAll();
	}
}
