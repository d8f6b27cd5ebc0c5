/*
 * Base for HUD components: holds a list of panels and shows or hides all of them together through
 * SetEnable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex {

public class BattleHudBase : MonoBehaviour {
    public string HudIdentifier;
    public List<UIPanel> Panel;

    public void SetEnable(bool visible) {
        foreach( UIPanel panel in Panel ) {
            panel.gameObject.SetActive( visible );
        }
    }
}

} // namespace MelbeRex
