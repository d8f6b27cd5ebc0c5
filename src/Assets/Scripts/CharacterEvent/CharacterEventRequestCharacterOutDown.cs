/// <summary>
/// Request that removes whoever is in a slot with the down-exit clip. Only the slot is given, so
/// the character id stays invalid.
/// </summary>
public class CharacterEventRequestCharacterOutDown : CharacterEventRequest
{
	 // 初期設定で必要なものはデフォルト引数でなく、メソッドの必須引数にしますね
	//  character_slotが必須
	public CharacterEventRequestCharacterOutDown( int character_slot )
	: base( CharacterEventRequestType.CHARACTER_OUT_DOWN )
	{
		_SetCharacterSlot( character_slot );
		_SetAnimationLabel( "CharacterEventAnim_CharacterOutDown" );
	}
}
