/*
 * Shows one tab button in an on or off look with a shared caption. Start finds a Label child under
 * each state object. Update copies ButtonDispName into both every frame, so a changed caption
 * shows on the next frame. Select activates exactly one of the two state objects.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api.Info;
using Sollavo.Lib.Web.Api.TagMode;
using Sollavo.Lib.Battle;
using MelbeRex.Data;
using Sollavo.Lib.Web.Api.Response.TagMode;
using PelveTor.Data;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// 自身の接続先切り替えタブアイテム
    /// </summary>
    public class TagBattleConnectionSwitchTabItem : MonoBehaviour
    {
        public GameObject ObjectOn;
        public GameObject ObjectOff;

        /// <summary>
        /// ボタンに表示するラベル名称
        /// </summary>
        public string ButtonDispName;

        private UILabel LabelOn;
        private UILabel LabelOff;

        void Start()
        {
            LabelOn = Util.FindAndGetComponent<UILabel>(ObjectOn, "Label");
            LabelOff = Util.FindAndGetComponent<UILabel>(ObjectOff, "Label");
        }

        void Update()
        {
            LabelOn.text = ButtonDispName;
            LabelOff.text = ButtonDispName;
        }

        public void Select(bool value)
        {
            ObjectOff.SetActive(!value);
            ObjectOn.SetActive(value);
        }
    }
}
