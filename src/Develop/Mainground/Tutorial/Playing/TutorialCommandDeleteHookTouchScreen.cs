/*
 * DELETE_HOOK_TOUCH_SCREEN command with no data; only its Type matters.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandDeleteHookTouchScreen : TutorialCommand
	{
		public TutorialCommandDeleteHookTouchScreen() : base(TutorialCommandType.DELETE_HOOK_TOUCH_SCREEN)
		{
		}
	}
}
