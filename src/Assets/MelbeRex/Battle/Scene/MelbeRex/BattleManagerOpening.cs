/*
 * Battle manager for the opening phases: it stores the battle info and returns FORWARD for every
 * phase, so it never holds the scene back.
 */
namespace MelbeRex
{
	public class BattleManagerOpening : UnityEngine.MonoBehaviour
	{
		private BattleInfo2 _Info;

		private void Update()
		{
		}

		public void Initialize(BattleInfo2 info)
		{
			_Info = info;
		}

		public void Terminate()
		{
		}

		public BattlePhaseSignal PhaseProcess(BattlePhaseManager phase)
		{
			switch (phase.Phase)
			{
			case BattlePhase.SETUP_TO_OPENING:
				break;
			case BattlePhase.OPENING_SETUP:
				break;
			case BattlePhase.OPENING:
				break;
			case BattlePhase.OPENING_TO_MAIN:
				break;
			}
			return BattlePhaseSignal.FORWARD;
		}
	}
}
