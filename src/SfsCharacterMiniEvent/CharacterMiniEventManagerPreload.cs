/*
 * Preload-stage component that the scene top drives alongside the main manager; it stores the info
 * and returns FORWARD for every phase, so it never holds the state machine back.
 */
using UnityEngine;

namespace SfsCharacterMiniEvent
{
  public class CharacterMiniEventManagerPreload : MonoBehaviour
  {
    //------------------------------------
    // 親ビューから初期化の時に受け取る情報
    private CharacterMiniEventInfo _Info;

    private bool _FlagLoadTexture = false;

    void Update()
    {
    }

    public void Initialize(CharacterMiniEventInfo info)
    {
      _Info = info;
    }

    public void Terminate()
    {
    }

    public CharacterMiniEventPhaseSignal PhaseProcess(CharacterMiniEventPhaseManager phase)
    {
      switch(phase.Phase)
      {
      case CharacterMiniEventPhase.READY_START:
        break;

      case CharacterMiniEventPhase.READY_WAIT:
        break;
      }

      return CharacterMiniEventPhaseSignal.FORWARD;
    }

    private void _StartLoadTexture()
    {
    }
  }
}
