/*
 * Shows both players' deck characters as long cards, with players[0] on the left and players[1] on
 * the right, and lets the player tap left cards to build a selection order. Setup builds the card
 * faces and hides the root. Call greys out dead characters, counts living ones on the left, resets
 * the selection, starts the in animation and sets the step to IN. OnPress reacts only in the
 * SELECT step on press-down. IsBusy stays true until the step is END, and GetResult returns the
 * selected indexes in tap order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex {

public class BattleHudCardOrderSelect : BattleHudBase {
    private enum PANEL_LABEL {
        CARD_HOLDER_L1 = 0,
        CARD_HOLDER_L2,
        CARD_HOLDER_L3,
        CARD_HOLDER_R1,
        CARD_HOLDER_R2,
        CARD_HOLDER_R3,
        MAX,
    }
    private enum STEP {
        IN = 0,
        SELECT,
        OUT,
        END,
        MAX,
    }
    public GameObject Root;
    public List<BattleHudPartsLongCardHolder> CardHolderList;
    public List<BattleHudPartsSpriteSelector> CardOrders;

    private STEP _Step;
    private int _NeedSelectCharacterCount;
    private List<int> _SelectedCharacter;
    private List<int> _EnemySelectedCharacter;

	private void Start () {
        // Only the first three panels, the left-side holders, get press listeners, so only the
        // player's own cards can be chosen.
        Util.AddComponentIfNotExist<UIEventListener>( Panel[0].gameObject ).onPress = OnPress;
        Util.AddComponentIfNotExist<UIEventListener>( Panel[1].gameObject ).onPress = OnPress;
        Util.AddComponentIfNotExist<UIEventListener>( Panel[2].gameObject ).onPress = OnPress;
        _SelectedCharacter = new List<int>();
        // Setup and Call replace this list with an empty one.
        _SelectedCharacter.Add( BattleDefine.INVALID_ID );
        _SelectedCharacter.Add( BattleDefine.INVALID_ID );
        _EnemySelectedCharacter = new List<int>();

	}
	
	private void Update () {
    }

    public void OnPress( GameObject obj, bool is_down ) {
        if( _Step != STEP.SELECT ) {
            return;
        }

        if( ! is_down ) {
            return;
        }

        // The offset of the pressed panel from CARD_HOLDER_L1 is the character index, e.g.
        // pressing Panel[1] toggles index 1.
        for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ ) {
            if( obj == Panel[ (int)PANEL_LABEL.CARD_HOLDER_L1 + i ].gameObject ) {
                // A second tap removes the index, so the list holds no duplicates and keeps tap
                // order; e.g. taps on 2, 0, 2 leave [0].
                if( _SelectedCharacter.Contains( i ) ) {
                    _SelectedCharacter.Remove( i );
                }
                else {
                    _SelectedCharacter.Add( i );
                }
                AudioToolkitRequest.PlaySE( "se_tap_01" );
            }
        }
    }

    public void Setup( List<BattleInfoPlayer> players ) {
        for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ ) {
            // Slots past the player's character count are hidden; the art comes from each
            // character's first card.
            if( i < players[0].Characters.Count ) {
                Texture2D texture = BattleLoader.GetLongCardTexture( players[0].Characters[i].Cards[0].Card );
                CardHolderList[ (int)PANEL_LABEL.CARD_HOLDER_L1 + i ].CreateCardFace( texture );
                Panel[ (int)PANEL_LABEL.CARD_HOLDER_L1 + i ].gameObject.SetActive( true );
            }
            else {
                Panel[ (int)PANEL_LABEL.CARD_HOLDER_L1 + i ].gameObject.SetActive( false );
            }
            if( i < players[1].Characters.Count ) {
                Texture2D texture = BattleLoader.GetLongCardTexture( players[1].Characters[i].Cards[0].Card );
                CardHolderList[ (int)PANEL_LABEL.CARD_HOLDER_R1 + i ].CreateCardFace( texture );
                Panel[ (int)PANEL_LABEL.CARD_HOLDER_R1 + i ].gameObject.SetActive( true );
            }
            else {
                Panel[ (int)PANEL_LABEL.CARD_HOLDER_R1 + i ].gameObject.SetActive( false );
            }
        }

        _SelectedCharacter = new List<int>();
        _EnemySelectedCharacter = new List<int>();
        // Root stays hidden until Call shows it.
        Root.SetActive( false );
    }

    public void Call( List<BattleInfoPlayer> players, List<int> enemy_select_reserved ) {
        // Only living characters of players[0] are counted; dead ones on either side are tinted
        // gray and living ones white.
        _NeedSelectCharacterCount = 0;
        for( int i = 0; i < BattleDefine.DECK_CHARACTER_MAX; i++ ) {
            if( i < players[0].Characters.Count ) {
                if( players[0].Characters[i].IsDead() ) {
                    Panel[ (int)PANEL_LABEL.CARD_HOLDER_L1 + i ].GetComponent<UIInternalNode>().nodeColor = Color.gray;
                }
                else {
                    _NeedSelectCharacterCount++;
                    Panel[ (int)PANEL_LABEL.CARD_HOLDER_L1 + i ].GetComponent<UIInternalNode>().nodeColor = Color.white;
                }
            }
            if( i < players[1].Characters.Count ) {
                if( players[1].Characters[i].IsDead() ) {
                    Panel[ (int)PANEL_LABEL.CARD_HOLDER_R1 + i ].GetComponent<UIInternalNode>().nodeColor = Color.gray;
                }
                else {
                    Panel[ (int)PANEL_LABEL.CARD_HOLDER_R1 + i ].GetComponent<UIInternalNode>().nodeColor = Color.white;
                }
            }
        }

        _SelectedCharacter = new List<int>();
        // The caller's list is kept by reference, not copied.
        _EnemySelectedCharacter = enemy_select_reserved;

        Root.animation.Play( "BattleHudAnim_CharacterSelectIn" );
        _Step = STEP.IN;

        Root.SetActive( true );
    }

    public bool IsBusy() {
        if( _Step != STEP.END ) {
            return true;
        }
        return false;
    }

    public List<int> GetResult() {
        // Returns the live list, so later taps change the list the caller already holds.
        return _SelectedCharacter;
    }
}

} // namespace MelbeRex
