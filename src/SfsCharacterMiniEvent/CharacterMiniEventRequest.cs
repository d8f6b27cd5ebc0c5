/*
 * Request types that the main manager plays one at a time. The abstract base fills defaults
 * (invalid character ID, slot 0, empty name, empty message list), and each subclass sets only the
 * fields its type uses through the protected setters.
 */
using System.Collections.Generic;
using SfsCharacterMiniEvent;

public abstract class CharacterMiniEventRequest
{
  public CharacterMiniEventRequestType       Type;
  public CharacterID                         CharaID;
  public int                                 CharacterSlot;
  public string                              NameLabel;
  /// <summary>
  /// The main manager calls the HUD's Call only when this list is not empty, so character-only
  /// requests show no message.
  /// </summary>
  public List<string>                        MessageList;

  public CharacterMiniEventRequest(CharacterMiniEventRequestType type)
  {
    Type          = type;
    CharaID       = (CharacterID)CharacterMiniEventDefine.INVALID_CHARACTER_ID;
    CharacterSlot = 0;
    NameLabel     = string.Empty;
    MessageList   = new List<string>();
  }

  protected void _SetCharacterID(CharacterID character_id)
  {
    CharaID = character_id;
  }

  protected void _SetCharacterSlot(int character_slot)
  {
    CharacterSlot = character_slot;
  }

  protected void _SetNameLabel(string name_label)
  {
    NameLabel = name_label;
  }

  protected void _SetMessage(List<string> message_list)
  {
    // Stores the caller's list reference itself; the HUD's Call copies the entries into its own
    // lists, so this list is left unchanged.
    MessageList = message_list;
  }
}

public class CharacterMiniEventRequestCharacterInInstant : CharacterMiniEventRequest
{
  public CharacterMiniEventRequestCharacterInInstant(CharacterID character_id, int character_slot) :
    base(CharacterMiniEventRequestType.CHARACTER_IN_INSTANT)
  {
    _SetCharacterID(character_id);
    _SetCharacterSlot(character_slot);
  }
}

/// <summary>
/// CharaID keeps the invalid default, and the main manager passes that ID to SetCharacter for the
/// given slot.
/// </summary>
public class CharacterMiniEventRequestCharacterOutInstant : CharacterMiniEventRequest
{
  public CharacterMiniEventRequestCharacterOutInstant(int character_slot) :
    base(CharacterMiniEventRequestType.CHARACTER_OUT_INSTANT)
  {
    _SetCharacterSlot(character_slot);
  }
}

public class CharacterMiniEventRequestMessage : CharacterMiniEventRequest
{
  public CharacterMiniEventRequestMessage(string name_label, List<string> message_list) :
    base(CharacterMiniEventRequestType.MESSAGE)
  {
    _SetNameLabel(name_label);
    _SetMessage(message_list);
  }

  // リストで指示を出さなくてよい場合はstringを直に渡すとよいかも
  public CharacterMiniEventRequestMessage(string name_label, string message) :
    base(CharacterMiniEventRequestType.MESSAGE)
  {
    // The single-message overload wraps its string in a one-element list.
    List<string> message_list = new List<string>();
    message_list.Add(message);

    _SetNameLabel(name_label);
    _SetMessage(message_list);
  }
}
