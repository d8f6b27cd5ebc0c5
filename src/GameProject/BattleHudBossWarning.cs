/*
 * Plays the boss warning. Call saves the current BGM, fades it out over one second, and plays the
 * warning panel animation with a sound effect. Callers then poll IsBusy, which restarts the saved
 * BGM once the animation has stopped, and End hides the panel.
 */
using UnityEngine;

namespace MelbeRex {
public class BattleHudBossWarning : BattleHudBase {
    private enum PANEL_LABEL {
        MAIN = 0,
        MAX,
    }
    private static readonly float END_TIME = 1.0f;

    private AudioToolkitBgmInfo beforeBgmInfo;

    private float _Timer;

	private void Start () {
	}
	
	private void Update () {
    }

    public void Call() {
        beforeBgmInfo = AudioToolkitRequest.GetCurrentBgmInfo();
        AudioToolkitRequest.StopBGM( 1.0f );

        Panel[ (int)PANEL_LABEL.MAIN ].gameObject.SetActive( true );
        Panel[ (int)PANEL_LABEL.MAIN ].animation.Play();
        AudioToolkitRequest.PlaySE( "se_warning_evn" );
    }

    public bool IsBusy() {
        if( ! Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying ) {
            // Null if Call has not run yet, and then no BGM is restored.
            if( beforeBgmInfo != null ) {
                AudioToolkitRequest.RemoveTempController();
                AudioToolkitRequest.PlayBGM( beforeBgmInfo.ID, false );
            }
        }
        return Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying;
    }

    public void End() {
        Panel[ (int)PANEL_LABEL.MAIN ].gameObject.SetActive( false );
    }
}

} // namespace MelbeRex
