/*
 * Shows three boost indicators (HP, SC, AP), each with an "Off" child marking it as unavailable,
 * plus an HP-use animation object. ObjectList is indexed by OBJECT_LABEL, so its first four
 * entries must follow that order. Setup sets the starting state and UseBoostHp marks HP as spent
 * and starts its animation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex {

public class BattleHudBoostItem : BattleHudBase {
    private enum OBJECT_LABEL {
        BOOST_HP = 0,
        BOOST_SC,
        BOOST_AP,
        BOOST_HP_USE_ANIM,
        MAX,
    }
    public List<GameObject> ObjectList;

	private void Start () {
	}
	
	private void Update () {
	}

    public void Setup( bool boostHp, bool boostAp, bool boostSc ) {
        
        // The "Off" child is shown when the boost is not available, so each flag is inverted.
        Util.Find( ObjectList[ (int)OBJECT_LABEL.BOOST_HP ], "Off", true ). SetActive( ! boostHp );
        Util.Find( ObjectList[ (int)OBJECT_LABEL.BOOST_AP ], "Off", true ).SetActive( ! boostAp );
        Util.Find( ObjectList[ (int)OBJECT_LABEL.BOOST_SC ], "Off", true ).SetActive( ! boostSc );

        ObjectList[(int)OBJECT_LABEL.BOOST_HP].SetActive( true );
        ObjectList[(int)OBJECT_LABEL.BOOST_AP].SetActive( true );
        ObjectList[(int)OBJECT_LABEL.BOOST_SC].SetActive( true );
        ObjectList[(int)OBJECT_LABEL.BOOST_HP_USE_ANIM].SetActive( false );
    }

    public void UseBoostHp() {
        Util.Find( ObjectList[ (int)OBJECT_LABEL.BOOST_HP ], "Off", true ).SetActive( true );
        ObjectList[ (int)OBJECT_LABEL.BOOST_HP_USE_ANIM ].SetActive( true );
        AudioToolkitRequest.PlaySE( "se_btleff_02" );
    }

    /// <summary>
    /// This hides the BattleHudBase method instead of overriding it, so a call through a
    /// BattleHudBase reference toggles only the panels and not ObjectList.
    /// </summary>
    public void SetEnable( bool visible ) {
        foreach( UIPanel panel in Panel ) {
            panel.gameObject.SetActive( visible );
        }
        foreach( GameObject go in ObjectList ) {
            go.SetActive( visible );
        }
    }
}

} // namespace MelbeRex
