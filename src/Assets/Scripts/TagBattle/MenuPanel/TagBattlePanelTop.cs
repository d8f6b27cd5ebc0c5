/*
 * Sets up the tag mode top panel and routes its buttons. Initialize fills the titles and notice
 * texts and wires the back, join and recruit buttons to methods by name. Show activates the panel
 * and adds a collider to the caution label. Join opens the waiting list, recruit hands over to the
 * Quest2 component on the main object, and the config button opens the settings popup. Back
 * removes the back-key target and goes to the battle screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Web.Api.Info;
using Sollavo.Lib.Web.Api.TagMode;
using Sollavo.Lib.Battle;
using PelveTor.Data;
using Sollavo.Lib.Web.Api.Response.TagMode;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// タグモードのトトップパネル
    /// </summary>
    public class TagBattlePanelTop : MonoBehaviour
    {
        /// <summary>
        /// 自身のタグバトルパネル
        /// </summary>
        private TagBattleMenuTop _TagBattleTop;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="TagBattleTop">タグモードトップ</param>
        public void Initialize(TagBattleMenuTop TagBattleTop)
        {
            _TagBattleTop = TagBattleTop;

            Util.FindAndGetComponent<UILabel>(gameObject, "Title/LabelTitle").text = MasterDB.GetMessageQuestByCode("TAG_MODE_TITLE");
            Util.FindAndGetComponent<UILabel>(gameObject, "Title/LabelTitleSub").text = MasterDB.GetMessageQuestByCode("TAG_MODE_TITLE_SUB");

            // 戻るボタンの設定
            GameObject objectBack = Util.Find(gameObject, "Button_Back");
            // Handlers are attached by method name, so renaming OnButtonBack, OnButtonJoin or
            // OnButtonRecruite breaks these buttons.
            main.SetButtonMessage(objectBack, "OnButtonBack", this.gameObject);

            GameObject objectButtonJoin = Util.Find(gameObject, "ButtonJoin");
            main.SetButtonMessage(objectButtonJoin, "OnButtonJoin", this.gameObject);

            Util.FindAndGetComponent<UILabel>(gameObject, "LabelSP").text = MasterDB.GetMessageQuestByCode("TAG_MODE_JOIN_NOTICE");

            GameObject objectButtonRecruite = Util.Find(gameObject, "ButtonRecruite");
            main.SetButtonMessage(objectButtonRecruite, "OnButtonRecruite", this.gameObject);

            // 「Android版ではタグモードは遊ぶことができません。」を表示する場所
            Util.FindAndGetComponent<UILabel>(gameObject, "Caution/PanelText/LabelCaution").text = MasterDB.GetMessageQuestByCode("TAG_MODE_EXPLAIN_ANDROID");
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void MyDestroy()
        {
            DebugTool.Log("TODO 削除します");
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            Util.AddBoxCollider(Util.Find(gameObject, "Caution/PanelText/LabelCaution"), true);
        }

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public void OnButtonBack()
        {
            // The back-key target is removed first, so it does not outlive the tag mode screens.
            BackButtonController.Remove();
            main.GoToBattle();
        }

        /// <summary>
        /// 参加するボタン押下
        /// </summary>
        public void OnButtonJoin()
        {
            _TagBattleTop.ShowWaitingList();
        }

        /// <summary>
        /// 募集するボタン押下
        /// </summary>
        public void OnButtonRecruite()
        {
            // The recruit flow is started by the Quest2 component on the main object rather than
            // by the tag mode menu, so that component must be present there.
            main.mainObj.GetComponent<BraleTor.Quest2>().OnShowTagModeSelect();
        }

        /// <summary>
        /// 設定ボタン押下
        /// </summary>
        public void OnButtonShowConfig()
        {
            _TagBattleTop.ShowConfigPopup();
        }
    }
}
