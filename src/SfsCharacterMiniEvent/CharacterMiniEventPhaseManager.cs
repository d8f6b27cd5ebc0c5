/*
 * Phase tracker for the mini event state machine. ShiftPhase only records the wanted phase, and
 * the switch happens on the next Update, which zeroes Count and Time on entry and otherwise adds
 * one frame to each.
 */
namespace SfsCharacterMiniEvent
{
  public class CharacterMiniEventPhaseManager
  {
    private CharacterMiniEventPhase _Phase;
    private int _Count;
    private float _Time;
    private float _DeltaTime;
    private CharacterMiniEventPhase _NextPhase;

    public CharacterMiniEventPhase Phase { get { return _Phase; } }
    public int Count { get { return _Count; } }
    public float Time { get { return _Time; } }
    public float DeltaTime { get { return _DeltaTime; } }

    /// <summary>
    /// Example: ShiftPhase(MAIN_RUN) followed by three Updates of 0.016 gives Count 0, 1, 2 and
    /// Time 0, 0.016, 0.032.
    /// </summary>
    public void Update(float deltaTime)
    {
      if(_Phase != _NextPhase)
      {
        _Phase = _NextPhase;
        _Count = 0;
        _Time = 0f;
        _DeltaTime = deltaTime;
      }
      else
      {
        _Count++;
        _Time += deltaTime;
        _DeltaTime = deltaTime;
      }
    }

    public void ShiftPhase(CharacterMiniEventPhase phase)
    {
      _NextPhase = phase;
    }

    public override string ToString()
    {
      return string.Format("CharacterMiniEventPhase : {0} : {1} : {2} : {3}", _Phase, _Count, _Time, _DeltaTime);
    }
  }
}
