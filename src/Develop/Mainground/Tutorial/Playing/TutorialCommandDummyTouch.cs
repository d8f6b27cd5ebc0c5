/*
 * DUMMY_TOUCH command with no data; only its Type matters.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandDummyTouch : TutorialCommand
	{
		public TutorialCommandDummyTouch() : base(TutorialCommandType.DUMMY_TOUCH)
		{
		}
	}
}
