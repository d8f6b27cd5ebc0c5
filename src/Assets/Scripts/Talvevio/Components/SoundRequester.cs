/*
 * Requests a sound through AudioToolkitRequest based on inspector fields. When both labels are
 * set, a BGM label takes precedence over an SE label.
 */
using UnityEngine;

namespace Sollavo.Lib.Base
{
    public class SoundRequester : MonoBehaviour
    {
        public string AudioLabelBGM;
        public bool BGMOverride;
        public bool BGMRestart;
        public float BGMStartTime;
        public bool BGMtoSEMode;

        public string AudioLabelSE;

        /// <summary>
        /// Serves as an inspector play button: Update plays once when this is set and then clears
        /// it.
        /// </summary>
        public bool TestPlayButton;

        // Use this for initialization
        void Start()
        {
            // Reset on start, so a saved true value does not play a sound as soon as the scene
            // starts.
            TestPlayButton = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (TestPlayButton)
            {
                Play();
                TestPlayButton = false;
            }
        }

        public void Play()
        {
            if (AudioLabelBGM.Length > 0)
            {
                // BGMtoSEMode sends the BGM label through the SE-style call and ignores the
                // override, restart and start-time settings.
                if (BGMtoSEMode)
                {
                    AudioToolkitRequest.PlayBGMasSE(AudioLabelBGM);
                }
                else
                {
                    // When restarting, the overload taking the restart flag is used. Otherwise the
                    // overload taking BGMStartTime is used.
                    if (BGMRestart)
                    {
                        AudioToolkitRequest.PlayBGM(AudioLabelBGM, BGMOverride, BGMRestart);
                    }
                    else
                    {
                        AudioToolkitRequest.PlayBGM(AudioLabelBGM, BGMOverride, BGMStartTime);
                    }
                }
            }
            else if (AudioLabelSE.Length > 0)
            {
                AudioToolkitRequest.PlaySE(AudioLabelSE);
            }
            else
            {
                // Reached when both labels are empty, so nothing is requested.
                DebugTool.LogWarning("オーディオラベルが未設定の状態でサウンド呼び出しが行われました。");
            }
        }
    }
}
