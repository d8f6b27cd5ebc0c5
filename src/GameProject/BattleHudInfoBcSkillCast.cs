/*
 * Shows a combo skill cast banner with up to three skill rows, a character icon and an element
 * icon. Call fills the rows and enables the panels. Update hides them again each frame once the
 * main panel's animation is no longer playing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelbeRex {

public class BattleHudInfoBcSkillCast : BattleHudBase {
    private enum PANEL_LABEL {
        MAIN = 0,
        MAX,
    }
    public List<GameObject> Nodes;
    public List<UISprite> Icons;
    public List<UILabel> Labels;
    public List<UISprite> BcIcons;


    private string _VoiceAudioLabel;
    private float _VoiceRequestTimer;

    private void Start () {
        SetEnable( false );
    }
	
	private void Update () {
        if( ! Panel[ (int)PANEL_LABEL.MAIN ].animation.isPlaying ) {
            SetEnable( false );
        }
    }

    public void Setup() {
    }

    public void Call( List<ComboSkillInfo> combo_skills, List<int> combo_count, string character_icon_name, string element_icon_name ) {
        // Rows beyond combo_skills.Count are hidden; combo_count is read at the same index, so it
        // needs as many entries for non-level rows.
        for( int i = 0; i < 3; i++ ) {
            if( i < combo_skills.Count ) {
                if( combo_skills[i].skillType == 101 ){                              // Lvタイプ
                    Labels[i].text = "Lv." + combo_skills[i].skillLevel;
                    Labels[i + 3].text = string.Empty;
                }else{
                    // Other types show skillValue in tenths of a percent and the combo count
                    // capped at 5; e.g. value 25 with count 7 gives "+2.5%" and "5/5".
                    Labels[i].text = "+" + (combo_skills[i].skillValue / 10f) + "%";
                    Labels[i + 3].text = (combo_count[i] >= 5 ? 5 : combo_count[i]) + "/5";
                }
                Icons[i].spriteName = combo_skills[i].iconName;
                Nodes[i].SetActive( true );
            }
            else {
                Nodes[i].SetActive( false );
            }
        }

        // Drops the first four characters and appends "_001"; a name shorter than four characters
        // makes Substring throw.
        character_icon_name = character_icon_name.Substring(4) + "_" + ((HudIdentifier == "L") ? "001" : "001");

        BcIcons[2].spriteName = character_icon_name;
        BcIcons[3].spriteName = element_icon_name;
        SetEnable(true);
    }
}

} // namespace MelbeRex
