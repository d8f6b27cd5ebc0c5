/*
 * Holds the data the parent view passes in when a mini event is readied: a parameter object with
 * no fields yet, and a user list that the constructor always fills with two default entries.
 */
using System.Collections.Generic;

public class CharacterMiniEventInfo
{
  public CharacterMiniEventParameter     Parameter;
  public List<CharacterMiniEventUser>       Users;

  public CharacterMiniEventInfo()
  {
    Parameter = new CharacterMiniEventParameter();
    Users = new List<CharacterMiniEventUser>();

    Users.Add(new CharacterMiniEventUser());
    Users.Add(new CharacterMiniEventUser());
  }

  public class CharacterMiniEventParameter
  {
    public CharacterMiniEventParameter()
    {
    }
  }

  //--------------------------------------
  public class CharacterMiniEventUser
  {
    public CharacterID       CharaId;

    public CharacterMiniEventUser()
    {
    }
  }
}
