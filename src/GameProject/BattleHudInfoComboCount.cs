/*
 * Shows a combo counter for whichever side is attacking. UpdateComboCount stores the side and
 * count. Update then places the counter at a fixed X for side 0 or 1 on each frame, hides it below
 * two hits, and otherwise shows up to two digits with a short shake and a fade-out. A change of
 * side or count restarts the shake and fade timers, so the counter jolts and then fades once no
 * new hits come for FADE_START_TIME seconds. Reset clears the count and timers, and Setup hides
 * the panels.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex {

public class BattleHudInfoComboCount : BattleHudBase {
    private static readonly float PLAYER_POSITION_X = 60.0f;
    private static readonly float ENEMY_POSITION_X = 600.0f;

    private static readonly float SHAKE_ANIMATION_TIME = 0.2f;
    private static readonly float SHAKE_RADIUS = 20.0f;
    private static readonly float SHAKE_POWER = 2.0f;

    private static readonly float FADE_START_TIME = 2.0f;
    private static readonly float FADE_ANIMATION_TIME = 0.5f;

    private enum PANEL_LABEL {
        BASE = 0,
        TEXT,
        NUMBER,
        MAX,
    }
    public GameObject RootNode;
    public List<BattleHudPartsSpriteSelector> Numbers;

    private Vector3 _CurrentPosition;
    private float _ShakeTimer;
    private float _FadeTimer;
    private int _PlayerIndex;
    private int _ComboCount;
    private float _ShakeRotator;

    private void Start () {
	}
	
	private void Update () {
        // The base position is reset each frame before the shake offset is added, so offsets never
        // pile up; other player indexes keep the last position.
        if( _PlayerIndex == 0 ) {
            RootNode.transform.localPosition = new Vector3( PLAYER_POSITION_X, 0.0f, 0.0f );
            _CurrentPosition = RootNode.transform.localPosition;
        }
        else if( _PlayerIndex == 1 ) {
            RootNode.transform.localPosition = new Vector3( ENEMY_POSITION_X, 0.0f, 0.0f );
            _CurrentPosition = RootNode.transform.localPosition;
        }

        // Counts of 0 or 1 hide the counter.
        if( _ComboCount < 2 ) {
            Panel[ (int)PANEL_LABEL.BASE ].gameObject.SetActive( false );
            Panel[ (int)PANEL_LABEL.TEXT ].gameObject.SetActive( false );
            Panel[ (int)PANEL_LABEL.NUMBER ].gameObject.SetActive( false );
        }
        else {
            // The tens digit appears only from 10 up, e.g. 37 gives 3 here and 7 below; counts of
            // 100 or more wrap, so 123 shows 23.
            if( 10 <= _ComboCount ) {
                int number = ( _ComboCount / 10 ) % 10;
                Numbers[1].Select( number );
            }
            else {
                Numbers[1].Reset();
            }
            if( 0 <= _ComboCount ) {
                int number = ( _ComboCount % 10 );
                Numbers[0].Select( number );
            }

            _ShakeTimer = Mathf.Clamp( _ShakeTimer - Time.deltaTime, 0.0f, SHAKE_ANIMATION_TIME );
            // The shake radius eases from 20 down to 0 along a squared curve, e.g. with 0.1 of 0.2
            // seconds left, 20 * 0.5^2 = 5.
            float offset_length = SHAKE_RADIUS * Mathf.Pow( Mathf.Lerp( 0.0f, 1.0f, _ShakeTimer / SHAKE_ANIMATION_TIME ), SHAKE_POWER );
            // Turns the shake direction by a random 65 to 84 degrees times ten times the frame
            // time, i.e. roughly 650 to 840 degrees per second.
            _ShakeRotator += Time.deltaTime * 10.0f * ( Mathf.Repeat( Random.Range( 65, 85 ), 360 ) );
            Vector3 offset = Quaternion.AngleAxis( _ShakeRotator, Vector3.forward ) * ( Vector3.up * offset_length );
            RootNode.transform.localPosition = _CurrentPosition + offset;

            _FadeTimer += Time.deltaTime;
            if( FADE_START_TIME < _FadeTimer ) {
                // Alpha falls linearly from 1 to 0 over FADE_ANIMATION_TIME after FADE_START_TIME,
                // e.g. at 2.25 seconds t = 1 - 0.25 / 0.5 = 0.5.
                float t = Mathf.Clamp01( 1.0f - ( ( _FadeTimer - FADE_START_TIME ) / FADE_ANIMATION_TIME ) );
                Panel[ (int)PANEL_LABEL.BASE ].GetComponent<UIInternalNode>().nodeColor = new Color( 1.0f, 1.0f, 1.0f, t );
                Panel[ (int)PANEL_LABEL.TEXT ].GetComponent<UIInternalNode>().nodeColor = new Color( 1.0f, 1.0f, 1.0f, t );
                Panel[ (int)PANEL_LABEL.NUMBER ].GetComponent<UIInternalNode>().nodeColor = new Color( 1.0f, 1.0f, 1.0f, t );
            }
            else {
                Panel[ (int)PANEL_LABEL.BASE ].GetComponent<UIInternalNode>().nodeColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
                Panel[ (int)PANEL_LABEL.TEXT ].GetComponent<UIInternalNode>().nodeColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
                Panel[ (int)PANEL_LABEL.NUMBER ].GetComponent<UIInternalNode>().nodeColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
            }
                
            Panel[ (int)PANEL_LABEL.BASE ].gameObject.SetActive( true );
            Panel[ (int)PANEL_LABEL.TEXT ].gameObject.SetActive( true );
            Panel[ (int)PANEL_LABEL.NUMBER ].gameObject.SetActive( true );
        }
    }

    public void Setup() {
        Panel[ (int)PANEL_LABEL.BASE ].gameObject.SetActive( false );
        Panel[ (int)PANEL_LABEL.TEXT ].gameObject.SetActive( false );
        Panel[ (int)PANEL_LABEL.NUMBER ].gameObject.SetActive( false );
    }

    public void Reset() {
        _ComboCount = 0;
        _FadeTimer = 0.0f;
        // A full shake timer makes the next shown count shake from full radius.
        _ShakeTimer = SHAKE_ANIMATION_TIME;
    }

    public void UpdateComboCount( int player_index, int count ) {
        // Repeated calls with the same side and count leave the timers running, so the counter can
        // fade out.
        if( ( _PlayerIndex != player_index ) || ( _ComboCount != count ) ) {
            _FadeTimer = 0.0f;
            _ShakeTimer = SHAKE_ANIMATION_TIME;
        }

        _PlayerIndex = player_index;
        _ComboCount = count;
    }
}

} // namespace MelbeRex
