/*
 * CHARA_STAND command carrying only whether the standing character is active.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandCharaStand : TutorialCommand
	{
		public TutorialCommandCharaStand(bool chara_stand_active) : base(TutorialCommandType.CHARA_STAND)
		{
			_SetCharaStandActive(chara_stand_active);
		}
	}
}
