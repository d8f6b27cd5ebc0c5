/*
 * Top component of the mini event scene: Awake creates the preload and main managers as children,
 * and Update drives both through one shared phase state machine. A parent calls ReadyAnimation,
 * then StartAnimation with a request list, then EndAnimation, each time passing a callback that
 * fires when that stage ends. Each frame both managers process the current phase, and the phase
 * changes only when both return FORWARD, moving either to the next enum value or to a named
 * target. NONE, READIED, MAIN_FINISHED and ENDED are idle phases that wait for the next public
 * call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class CharacterMiniEventSceneTop : MonoBehaviour
{
  //------------------------------------
  // 子 インスタンス
  public GameObject       PrefabCharacterMiniEventManagerPreload; // 事前ロードパーツ
  public GameObject       PrefabCharacterMiniEventManagerMain;    // 本体パーツ

  //[デバッグ用]
  public bool             CharacterMiniEventSceneTest = false;

  //------------------------------------
  // 子 のインターフェース
  private SfsCharacterMiniEvent.CharacterMiniEventManagerPreload _Preload;
  private SfsCharacterMiniEvent.CharacterMiniEventManagerMain    _Main;

  //------------------------------------
  // 親ビューから初期化の時に受け取る情報
  private CharacterMiniEventInfo _Info;

  /// <summary>
  /// Ready, end-of-event and end-of-request callbacks; Update invokes each one directly, so callers
  /// must pass non-null actions.
  /// </summary>
  private Action _OnEndReadyCallback;
  private Action _OnEndCharacterMiniEventCallback;
  private Action _OnEndRequestCharacterMiniEventCallback;

  private SfsCharacterMiniEvent.CharacterMiniEventPhaseManager _Phase;

  void Awake()
  {
    AssetResource.Initialize(null);

    // ステートマシン初期化
    _Phase = new SfsCharacterMiniEvent.CharacterMiniEventPhaseManager();

    // Both managers are instantiated and parented in Awake, so Update and the public methods can
    // use _Preload and _Main from then on.
    GameObject characterMiniEvent_preload = Util.Instantiate<GameObject>(PrefabCharacterMiniEventManagerPreload);
    characterMiniEvent_preload.transform.parent = gameObject.transform;
    _Preload = characterMiniEvent_preload.GetComponent<SfsCharacterMiniEvent.CharacterMiniEventManagerPreload>();

    GameObject characterMiniEvent_main = Util.Instantiate<GameObject>(PrefabCharacterMiniEventManagerMain);
    characterMiniEvent_main.transform.parent = gameObject.transform;
    _Main = characterMiniEvent_main.GetComponent<SfsCharacterMiniEvent.CharacterMiniEventManagerMain>();

    characterMiniEvent_preload.SetActive(true);

    characterMiniEvent_main.SetActive(true);

    // With the test flag set, Awake scripts two rounds through the callbacks: ready, start with
    // two character-in and two message requests, end, then ready again, start with two message
    // requests, end and Clear; each call runs from inside the previous callback.
    if(CharacterMiniEventSceneTest == true)
    {
    ReadyAnimation(new CharacterMiniEventInfo(),
      ()=>
      {
        List<string> message_list = new List<string>();
        message_list.Add("あいうえお");
        message_list.Add("かきくけこ");
        List<string> message_list2 = new List<string>();
        message_list2.Add("さしすせそ");
        message_list2.Add("たちつてと");
        List<CharacterMiniEventRequest> req_list = new List<CharacterMiniEventRequest>();
        req_list.Add(new CharacterMiniEventRequestCharacterInInstant(CharacterID.SF4_SKR, 0));
        req_list.Add(new CharacterMiniEventRequestCharacterInInstant(CharacterID.SF4_DAN, 1));
        req_list.Add(new CharacterMiniEventRequestMessage("ケン", message_list));
        req_list.Add(new CharacterMiniEventRequestMessage("春麗", message_list2));
        StartAnimation(req_list,
          ()=>
          {
            EndAnimation(
              ()=>
              {
                ReadyAnimation(new CharacterMiniEventInfo(),
                ()=>
                {
                  List<string> message_list3 = new List<string>();
                  message_list3.Add("にゃんでじゃ！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！");
                  message_list3.Add("ももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんがももんが");
                  message_list3.Add("；＿；");
                  List<string> message_list4 = new List<string>();
                  message_list4.Add("えー");
                  List<CharacterMiniEventRequest> req_list2 = new List<CharacterMiniEventRequest>();
                  req_list2.Add(new CharacterMiniEventRequestMessage("春麗", message_list3));
                  req_list2.Add(new CharacterMiniEventRequestMessage("ケン", message_list4));
                  StartAnimation(req_list2,
                    ()=>
                    {
                      EndAnimation(
                        ()=>
                        {
                          Clear();
                        });
                    });
                });
              });
          });
      });
    }
  }

  void Start()
  {
  }

  void Update()
  {
    // The pending shift is applied first, so a phase requested during the last frame takes effect
    // now with Count 0.
    _Phase.Update(Time.deltaTime);

    // In idle phases neither manager runs until ReadyAnimation, StartAnimation or EndAnimation
    // asks for a new phase.
    if((_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.NONE) ||
       (_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.READIED) ||
       (_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_FINISHED) ||
       (_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.ENDED))
    {
      return;
    }

    // Both managers run every frame even when one halts, so both see the same phase and Count.
    SfsCharacterMiniEvent.CharacterMiniEventPhaseSignal signal_preload = _Preload.PhaseProcess(_Phase);
    SfsCharacterMiniEvent.CharacterMiniEventPhaseSignal signal_main    = _Main.PhaseProcess(_Phase);

    // Any HALT keeps the current phase, and Count keeps rising for it.
    if((signal_preload == SfsCharacterMiniEvent.CharacterMiniEventPhaseSignal.FORWARD) &&
       (signal_main    == SfsCharacterMiniEvent.CharacterMiniEventPhaseSignal.FORWARD))
    {
      if(_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.READY_WAIT)
      {
        // The shift is recorded before the callback runs, so a StartAnimation made inside the
        // callback overwrites it and READIED is skipped; in the reverse order, READIED would
        // replace the callback's shift and the event would stall in an idle phase.
        _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.READIED);

        _OnEndReadyCallback();
      }
      else if(_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_RUN_LOOPCHECK)
      {
        if(_Main.NeedNextEvent == true)
        {
          // Requests remain, so go back for another START, RUN, LOOPCHECK round.
          _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_START);
        }
        else
        {
          // This depends on enum order: the value after MAIN_RUN_LOOPCHECK is taken as the next
          // phase.
          _Phase.ShiftPhase(_Phase.Phase + 1);
        }
      }
      else if(_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_FINISH)
      {
        // リクエスト終了
        _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_FINISHED);
        // As with READIED, the callback may call EndAnimation, whose MAIN_TO_END shift replaces
        // MAIN_FINISHED.
        _OnEndRequestCharacterMiniEventCallback();
      }
      else if(_Phase.Phase == SfsCharacterMiniEvent.CharacterMiniEventPhase.END)
      {
        // リクエスト終了
        _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.ENDED);
        _Main.Terminate();
        // The callback runs after the ENDED shift, so a ReadyAnimation made inside it restarts at
        // READY_START.
        _OnEndCharacterMiniEventCallback();
      }
      else
      {
        // Every other phase advances to the next enum value, so the order of the phase enum
        // defines the normal path.
        _Phase.ShiftPhase(_Phase.Phase + 1);
      }
    }
  }

  //============================
  // Callback系
  //============================
  // 親から受け取るコールバック群 : Ready と StartとEnd
  public void ReadyAnimation(CharacterMiniEventInfo info, Action onEndReadyCallback)
  {
    // Resets the shared queue and both managers with the new info, then starts the ready stage;
    // the main manager's Initialize clears IsSetuped, so the next StartAnimation goes through
    // START.
    _Info             = info;
    _OnEndReadyCallback = onEndReadyCallback;

    // Sceneで使うキャラ情報を流し込む
    SfsCharacterMiniEvent.CharacterMiniEventInfoInternal.Initialize(info);

    _Preload.Initialize(info);
    _Main.Initialize   (info);

    _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.READY_START);
  }

  // リクエストを発行した状態で、リクエストを消化していく
  public void StartAnimation(List<CharacterMiniEventRequest> request_list, Action onEndRequestCharacterMiniEventCallback)
  {
    // リクエスト終了するまで、受け付けないというカンジ
    DebugTool.Assert((SfsCharacterMiniEvent.CharacterMiniEventInfoInternal.Requests.Count == 0), "Invalid Request. Still CharacterMiniEvent Running");

    // The assert above requires the previous queue to be empty; the caller's list itself becomes
    // the queue, and the main manager removes entries from it as it plays them.
    SfsCharacterMiniEvent.CharacterMiniEventInfoInternal.Requests = request_list;
    _OnEndRequestCharacterMiniEventCallback = onEndRequestCharacterMiniEventCallback;

    // If this round's HUD already exists, the setup phases are skipped and playback starts at
    // once.
    if(_Main.IsSetuped == false)
    {
      _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.START);
    }
    else
    {
      _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_START);
    }
  }

  // リクエスト終了をまって、ちゃんとあとかたづけする
  public void EndAnimation(Action onEndCharacterMiniEventCallback)
  {
    // The shift waits for the next Update, so the callback assigned below is in place before
    // MAIN_TO_END runs.
    _Phase.ShiftPhase(SfsCharacterMiniEvent.CharacterMiniEventPhase.MAIN_TO_END);

    _OnEndCharacterMiniEventCallback              = onEndCharacterMiniEventCallback;
  }

  public void Clear()
  {
  }
}
