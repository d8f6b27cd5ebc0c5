/*
 * Base HUD component that holds a list of UI panels; SetEnable switches every panel's game object
 * on or off together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SfsCharacterMiniEvent
{
  public class CharacterMiniEventHudBase : MonoBehaviour
  {
    public string HudIdentifier = string.Empty;

    //========================
    // パーツ
    //========================
    public List<UIPanel>   Panel;

    public void SetEnable(bool visible)
    {
      foreach(UIPanel tmp in Panel)
      {
        tmp.gameObject.SetActive(visible);
      }
    }
  }
}
