/*
 * Displays SP as a bar plus a stock count. UpdateSp only stores the raw value, and Update splits
 * it each frame into whole 1000-point stocks and a remainder that scales the bar's clip width from
 * the range captured in Start.
 */
using System;
using UnityEngine;
using MelbeRex.Tag;
using MelbeRex.Tag.Cmd;

namespace MelbeRex
{
    /// <summary>
    /// SPゲージ
    /// </summary>
    public class BattleHudSpGauge : BattleHudBase
    {
        private enum PANEL_LABEL
        {
            BASE,
            BAR,
            OVER,
            MAX,
        }

        public UILabel SpStock;
        private Vector4 _OriginalClipRange;

        private int _Sp;

        void Start()
        {
            _OriginalClipRange = Panel[(int)PANEL_LABEL.BAR].clipRange;
        }

        void Update()
        {
            // For example, 2350 SP gives "x2" and a bar at 0.35 of full width. An exact multiple
            // such as 2000 leaves a remainder of 0, which is clamped to 1e-9, so the bar looks
            // empty. A stock of 0 hides the label.
            const int BLOCK = 1000;
            int sp_stock = _Sp / BLOCK;
            int total = _Sp % BLOCK;
            float gageValue = Mathf.Clamp(((float)total / (float)BLOCK), 0.000000001f, 1.0f);
            Panel[(int)PANEL_LABEL.BAR].clipRange = new Vector4(_OriginalClipRange.x, _OriginalClipRange.y, _OriginalClipRange.z * gageValue, _OriginalClipRange.w);
            if (sp_stock == 0)
            {
                SpStock.gameObject.SetActive(false);
            }
            else
            {
                SpStock.text = "x" + Mathf.Clamp(sp_stock,0,Int32.MaxValue);
                SpStock.gameObject.SetActive(true);
            }
        }

        public void Setup()
        {
            SpStock.gameObject.SetActive(false);
        }

        public void UpdateSp(int sp)
        {
            _Sp = sp;
        }
    }
}
