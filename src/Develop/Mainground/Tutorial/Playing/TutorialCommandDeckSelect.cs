/*
 * DECK_SELECT command carrying the phase's option_value in OptionValue.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandDeckSelect : TutorialCommand
	{
		public TutorialCommandDeckSelect(int optionValue) : base(TutorialCommandType.DECK_SELECT)
		{
			_SetOptionValue(optionValue);
		}
	}
}
