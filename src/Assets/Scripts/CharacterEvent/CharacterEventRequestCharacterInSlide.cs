/*
 * Request that slides a character into a slot. Both the character and the slot are required, and
 * the animation label is fixed to the slide-in clip.
 */
using SfsCharacterEvent;

public class CharacterEventRequestCharacterInSlide : CharacterEventRequest
{
	 // 初期設定で必要なものはデフォルト引数でなく、メソッドの必須引数にしますね
	//  characterとcharacter_slotが必須
	public CharacterEventRequestCharacterInSlide( CharacterID character_id, int character_slot )
	: base( CharacterEventRequestType.CHARACTER_IN_SLIDE )
	{
		_SetCharacterID( character_id );
		_SetCharacterSlot( character_slot );
		_SetAnimationLabel( "CharacterEventAnim_CharacterInSlide" );
	}
}
