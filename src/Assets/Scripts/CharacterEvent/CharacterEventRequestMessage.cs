/*
 * Request that shows message lines under a name label for a slot. The list is kept by reference,
 * and the monologue flag defaults to false.
 */
using System.Collections.Generic;

public class CharacterEventRequestMessage : CharacterEventRequest
{
	 // 初期設定で必要なものはデフォルト引数でなく、メソッドの必須引数にしますね
	//  character_slot、name_label、message_listが必須
	public CharacterEventRequestMessage(
		int					character_slot,
		string				name_label,
		List<string>		message_list,
		bool				isMonologue = false
	)
	: base( CharacterEventRequestType.MESSAGE )
	{
		_SetCharacterSlot( character_slot );
		_SetNameLabel( name_label );
		_SetMessage( message_list );
		_SetIsMonologue( isMonologue );
	}
}
