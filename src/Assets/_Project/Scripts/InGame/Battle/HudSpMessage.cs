using UnityEngine;
using MelbeRex.Tag;
using MelbeRex.Tag.Cmd;

namespace MelbeRex
{
    /// <summary>
    /// SPメッセージ
    /// </summary>
    public class BattleHudSpMessage : BattleHudBase
    {
        private enum PANEL_LABEL
        {
            MAIN,
            MAX,
        }

        public UILabel SpMessageLabel;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        /// <summary>
        /// 設置
        /// </summary>
        public void Setup()
        {
            // Hidden until Call. Reset hides the label again but keeps the last text.
            SetEnable(false);
        }

        /// <summary>
        /// 発動
        /// </summary>
        /// <param name="message">スキル名</param>
        public void Call(string message)
        {
            // Each call overwrites the text; nothing is queued, so a second Call before Reset
            // replaces the first message.
            SpMessageLabel.text = message;
            SetEnable(true);
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void Reset()
        {
            SetEnable(false);
        }
    }
}
