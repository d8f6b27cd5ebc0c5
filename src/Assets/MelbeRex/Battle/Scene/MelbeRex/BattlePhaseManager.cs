/*
 * Tracks the current battle phase and how long it has lasted. ShiftPhase only queues the next
 * phase. The following Update applies it and resets Count and Time to 0; otherwise Count and Time
 * grow each frame. Shifting to the current phase causes no reset.
 */
namespace MelbeRex
{
	public class BattlePhaseManager
	{
		private BattlePhase _Phase;

		private int _Count;

		private float _Time;

		private float _DeltaTime;

		private BattlePhase _NextPhase;

		public BattlePhase Phase => _Phase;

		public int Count => _Count;

		public float Time => _Time;

		public float DeltaTime => _DeltaTime;

		public void Update(float deltaTime)
		{
			if (_Phase != _NextPhase)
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

		public void ShiftPhase(BattlePhase phase)
		{
			_NextPhase = phase;
		}

		public override string ToString()
		{
			return string.Format("BattlePhase : {0} : {1} : {2} : {3}", _Phase.ToString(), _Count.ToString(), _Time.ToString(), _DeltaTime.ToString());
		}
	}
}
