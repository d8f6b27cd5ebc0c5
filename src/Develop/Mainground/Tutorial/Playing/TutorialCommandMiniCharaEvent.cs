/*
 * CHARACTER_MINI_EVENT command holding the request list that CommandCharaLoader builds for one
 * phase.
 */
using System.Collections.Generic;

namespace SollaVan.Playing
{
	public class TutorialCommandCharacterMiniEvent : TutorialCommand
	{
		public TutorialCommandCharacterMiniEvent(List<CharacterMiniEventRequest> chara_mini_event_list) : base(TutorialCommandType.CHARACTER_MINI_EVENT)
		{
			_SetCharacterMiniEvent(chara_mini_event_list);
		}
	}
}
