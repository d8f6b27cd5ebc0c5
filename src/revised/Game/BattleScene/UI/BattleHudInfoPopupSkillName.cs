/*
 * Shows a skill name popup: Call sets the label and enables the HUD, and Update disables it again
 * as soon as the main panel's animation stops playing.
 */
namespace MelbeRex
{
	public class BattleHudInfoPopupSkillName : BattleHudBase
	{
		private enum PANEL_LABEL
		{
			MAIN,
			MAX,
		}

		public UILabel LabelSkillName;

		void Start()
		{
			SetEnable( false );
		}

		void Update()
		{
			if( !Panel[ ( int )PANEL_LABEL.MAIN ].animation.isPlaying )
			{
				SetEnable( false );
			}
		}

		public void Setup()
		{

		}

		public void Call( string skill_name )
		{
			LabelSkillName.text = skill_name;

			SetEnable( true );
		}

		public bool IsBusy()
		{
			return Panel[ ( int )PANEL_LABEL.MAIN ].animation.isPlaying;
		}
	}
}
