/*
 * Runs the main stage of a mini event each frame the scene top hands it the phase. MAIN_SETUP
 * creates the message HUD, MAIN_START takes one request off the shared static queue, MAIN_RUN
 * plays that request until the HUD is idle, and MAIN_RUN_LOOPCHECK reports whether more requests
 * remain so the scene top can loop back. The request in play is held in _CurrentRequest from
 * MAIN_START until MAIN_RUN releases it, and MAIN_TO_END destroys the HUD.
 */
using UnityEngine;
using System;

namespace SfsCharacterMiniEvent
{
  public class CharacterMiniEventManagerMain : MonoBehaviour
  {
    //------------------------------------
    // 親ビューから初期化の時に受け取る情報
    private CharacterMiniEventInfo _Info;

    //------------------------------------
    // 子に持つユーザーインターフェース
    public GameObject       PrefabCharacterMiniEventHud;

    /// <summary>
    /// Set once the HUD exists, and StartAnimation reads it to skip straight to MAIN_START; only
    /// Initialize clears it, so deleting the HUD in MAIN_TO_END leaves it true until the next
    /// ReadyAnimation.
    /// </summary>
    private bool _IsSetuped = false;
    //------------------------------------
    // インスタンス
    private GameObject        _CharacterMiniEventHud;
    public  bool IsSetuped { get { return _IsSetuped; } }

    /// <summary>
    /// Non-null while a request is in play, so MAIN_START does not take another; MAIN_RUN clears it
    /// once the HUD is idle.
    /// </summary>
    private CharacterMiniEventRequest _CurrentRequest;

    // ユーザにリクエストされるイベントを消化したか
    private bool _NeedNextEvent = true;
    /// <summary>
    /// Recomputed in MAIN_RUN_LOOPCHECK from the queue length; the scene top loops back to
    /// MAIN_START while it is true.
    /// </summary>
    public  bool NeedNextEvent { get { return _NeedNextEvent; } }

    // キャラを持たなくても、メッセージがあるならキャラだけHUDを継承させている
    private CharacterMiniEventHudMessage _HudMessage;

    void Update()
    {
    }

    public void Initialize(CharacterMiniEventInfo info)
    {
      _Info = info;
      _IsSetuped = false;
      _NeedNextEvent = true;
    }

    public void Terminate()
    {
    }

    /// <summary>
    /// Returns HALT only from MAIN_RUN while the HUD is busy; every other phase, including phases
    /// not listed, returns FORWARD so the scene top can advance.
    /// </summary>
    public CharacterMiniEventPhaseSignal PhaseProcess(CharacterMiniEventPhaseManager phase)
    {
      _UpdateCharacterMiniEventHud();

      switch(phase.Phase)
      {
      case CharacterMiniEventPhase.SETUP_TO_MAIN:
        break;

      case CharacterMiniEventPhase.MAIN_SETUP:
        // Count is 0 only on the first frame of a phase, so the HUD is created once each time
        // MAIN_SETUP is entered.
        if(phase.Count == 0)
        {
          _SetCharacterMiniEventHud();
          _IsSetuped = true;
        }
        break;

      case CharacterMiniEventPhase.MAIN_START:
        return _CharacterMiniEventMainStartProcess(phase);

      case CharacterMiniEventPhase.MAIN_RUN:
        return _CharacterMiniEventMainRunProcess(phase);

      case CharacterMiniEventPhase.MAIN_RUN_LOOPCHECK:
        return _CharacterMiniEventMainRunLoopCheckProcess(phase);

      case CharacterMiniEventPhase.MAIN_FINISH:
        return _CharacterMiniEventMainFinishProcess(phase);

      case CharacterMiniEventPhase.MAIN_TO_END:
        if(phase.Count == 0)
        {
          _DeleteCharacterMiniEventHud();
        }
        break;
      }

      return CharacterMiniEventPhaseSignal.FORWARD;
    }

    private void _SetCharacterMiniEventHud()
    {
      // The HUD is parented under this object and Setup runs before activation, so its Update and
      // IsBusy start from an empty message list.
      _CharacterMiniEventHud = Instantiate(PrefabCharacterMiniEventHud) as GameObject;
      _CharacterMiniEventHud.transform.parent = gameObject.transform;
      _HudMessage = _CharacterMiniEventHud.GetComponent<CharacterMiniEventHudMessage>();
      _HudMessage.Setup();
      _CharacterMiniEventHud.SetActive(true);
    }

    private void _UpdateCharacterMiniEventHud()
    {
      if(_CharacterMiniEventHud == false)
      {
        return;
      }
    }

    private void _DeleteCharacterMiniEventHud()
    {
      Destroy(_CharacterMiniEventHud);
    }

    private CharacterMiniEventPhaseSignal _CharacterMiniEventMainStartProcess(CharacterMiniEventPhaseManager phase)
    {
      // リクエストがないなら進行不可
      if((CharacterMiniEventInfoInternal.Requests.Count == 0) && (_CurrentRequest == null))
      {
        // リクエストを早めに消化したなら
        return CharacterMiniEventPhaseSignal.FORWARD;
      }

      if(_CurrentRequest == null)
      {
        // Takes the oldest request; the queue is the caller's own list from StartAnimation, so
        // removing the entry here also shortens that list.
        _CurrentRequest = CharacterMiniEventInfoInternal.Requests[0];
        CharacterMiniEventInfoInternal.Requests.RemoveAt(0);
      }

      return CharacterMiniEventPhaseSignal.FORWARD;
    }

    private CharacterMiniEventPhaseSignal _CharacterMiniEventMainRunProcess(CharacterMiniEventPhaseManager phase)
    {
      // リクエストがないなら進行不可
      if((CharacterMiniEventInfoInternal.Requests.Count == 0) && (_CurrentRequest == null))
      {
        // リクエストを早めに消化したなら
        return CharacterMiniEventPhaseSignal.FORWARD;
      }

      // 初回呼出し
      if(phase.Count == 0)
      {
        // 指定されているキャラクターを
        if((_CurrentRequest.Type == CharacterMiniEventRequestType.CHARACTER_IN_INSTANT) ||
           (_CurrentRequest.Type == CharacterMiniEventRequestType.CHARACTER_OUT_INSTANT))
        {
          // This runs only on the phase's first frame, because later frames just poll; an out
          // request passes the invalid ID its constructor leaves in CharaID for that slot.
          _HudMessage.SetCharacter(_CurrentRequest.CharacterSlot, _CurrentRequest.CharaID);
        }

        // メッセージがあれば
        if(_CurrentRequest.MessageList.Count != 0)
        {
          // キャラクター名が空白ならHudに名前ラベルが非表示になるか、ラベルが消える前提
          _HudMessage.Call(_CurrentRequest.NameLabel, _CurrentRequest.MessageList);
        }
      }

      // Polled every frame. A request with no messages is released at once unless the window is
      // still fading out, while a message request waits until every message is tapped away and the
      // fade ends.
      if(_HudMessage.IsBusy == false)
      {
        _CurrentRequest = null;
        return CharacterMiniEventPhaseSignal.FORWARD;
      }

      // HALT keeps the phase, so the next call arrives with Count above 0 and skips the
      // first-frame work above.
      return CharacterMiniEventPhaseSignal.HALT;
    }
    private CharacterMiniEventPhaseSignal _CharacterMiniEventMainRunLoopCheckProcess(CharacterMiniEventPhaseManager phase)
    {
      // リクエストをチェックして、ループ判定に使いたい
      if(CharacterMiniEventInfoInternal.Requests.Count == 0)
      {
        // Example: with four requests queued there are four START, RUN, LOOPCHECK rounds; after
        // the fourth the queue is empty, so this goes false and the scene top moves past the loop.
        _NeedNextEvent = false;
      }
      else
      {
        _NeedNextEvent = true;
      }

      return CharacterMiniEventPhaseSignal.FORWARD;
    }
    private CharacterMiniEventPhaseSignal _CharacterMiniEventMainFinishProcess(CharacterMiniEventPhaseManager phase)
    {
      return CharacterMiniEventPhaseSignal.FORWARD;
    }
    private void _TapCallback()
    {
    }
  }
}
