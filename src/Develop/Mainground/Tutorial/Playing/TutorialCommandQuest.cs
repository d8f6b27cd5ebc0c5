/*
 * Quest command carrying the phase's option_value in OptionValue.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandQuest : TutorialCommand
	{
		public TutorialCommandQuest(int optionValue) : base(TutorialCommandType.Quest)
		{
			_SetOptionValue(optionValue);
		}
	}
}
