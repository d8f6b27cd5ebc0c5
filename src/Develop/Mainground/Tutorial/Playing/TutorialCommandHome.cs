/*
 * HOME command carrying the phase's option_value in OptionValue.
 */
namespace SollaVan.Playing
{
	public class TutorialCommandHome : TutorialCommand
	{
		public TutorialCommandHome(int optionValue) : base(TutorialCommandType.HOME)
		{
			_SetOptionValue(optionValue);
		}
	}
}
