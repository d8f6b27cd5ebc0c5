/*
 * Base for one step of a skit script. Each request carries a type, a character, a slot, an
 * animation label, a name label, message lines and a monologue flag. The constructor fills neutral
 * defaults: an invalid character id, slot 0, empty strings, an empty list and no monologue. Each
 * subclass sets only the fields its step needs through the protected setters.
 */
using SfsCharacterEvent;
using System.Collections.Generic;

public abstract class CharacterEventRequest
{
	public CharacterEventRequestType	Type;
	public CharacterID					CharaID;
	public int							CharacterSlot;	// 挙動を入れ替えるかどうか
	public string						AnimationLabel;
	public string						NameLabel;	// メッセージウィンドウの左上の部分
	public List<string>					MessageList;			// 4つまでに想定
	public bool							MonologueFlg;

	// ベースのコンストラクタ(これはどれにでも共通のはず)
	public CharacterEventRequest( CharacterEventRequestType type )
	{
		Type			= type;
		// Requests that name only a slot, such as the exits, keep this invalid id.
		CharaID			= (CharacterID)CharacterEventDefine.INVALID_CHARACTER_ID;
		CharacterSlot	= 0;
		AnimationLabel	= string.Empty;
		NameLabel		= string.Empty;
		MessageList		= new List<string>();
		MonologueFlg	= false;
	}

	protected void	_SetCharacterID( CharacterID character_id )
	{
		CharaID = character_id;
	}

	protected void	_SetCharacterSlot( int character_slot )
	{
		CharacterSlot = character_slot;
	}

	protected void	_SetAnimationLabel( string label )
	{
		AnimationLabel = label;
	}

	protected void	_SetNameLabel( string name_label )
	{
		NameLabel = name_label;
	}

	protected void	_SetMessage( List<string> message_list )
	{
		// The caller's list is stored by reference, so later changes to it show through here.
		MessageList = message_list;
	}

	protected void	_SetIsMonologue( bool is_monologue )
	{
		MonologueFlg = is_monologue;
	}
}
