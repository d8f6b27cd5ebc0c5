/*
 * Static request queue shared by the scene top, which replaces the list, and the main manager,
 * which takes requests off its front; Initialize and Clear both reset it to an empty list.
 */
using System.Collections.Generic;

namespace SfsCharacterMiniEvent
{
  public static class CharacterMiniEventInfoInternal
  {
    //それぞれキャラ小ネタのリクエスト
    public static List<CharacterMiniEventRequest> Requests;

    public static void Initialize(CharacterMiniEventInfo info)
    {
      Requests   = new List<CharacterMiniEventRequest>();
    }

    public static void Clear()
    {
      Requests   = new List<CharacterMiniEventRequest>();
    }
  }
}
