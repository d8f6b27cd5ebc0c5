/*
 * Request that puts a character into a slot at once. Both the character and the slot are required,
 * and the animation label is fixed to the instant-entry clip.
 */
using SfsCharacterEvent;

public class CharacterEventRequestCharacterInInstant : CharacterEventRequest
{
	 // 初期設定で必要なものはデフォルト引数でなく、メソッドの必須引数にしますね
	//  characterとcharacter_slotが必須
	public CharacterEventRequestCharacterInInstant( CharacterID character_id, int character_slot )
	: base( CharacterEventRequestType.CHARACTER_IN_INSTANT )
	{
		_SetCharacterID( character_id );
		_SetCharacterSlot( character_slot );
		_SetAnimationLabel( "CharacterEventAnim_CharacterInInstant" );
	}
}
