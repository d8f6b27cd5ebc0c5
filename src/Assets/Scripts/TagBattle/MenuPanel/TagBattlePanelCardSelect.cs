/*
 * Runs the card-picking step of sending a clone card to another player. ListReset records the
 * receiving user and fills the card list. Picking a card opens a confirm dialog, and OK starts a
 * request with the stored user and the chosen card. On success a completion dialog, and for one
 * result code a second one, is shown before returning to the tag mode top. A server error shows
 * the error dialog and leaves this panel as it is, and Back returns to the sending panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Sollavo.Lib.Web.Api.Info;
using System;
using PelveTor.Data;
using MelbeRex.Data;
using Sollavo.Lib.Web.Api.Response.TagMode;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// アーツカード選択画面
    /// </summary>
    public class TagBattlePanelCardSelect : MonoBehaviour
    {
        /// <summary>
        /// タグモードトップ
        /// </summary>
        private TagBattleMenuTop _TagBattleTop;

        /// <summary>
        /// 転送先のユーザーID
        /// </summary>
        private int targetId;

        /// <summary>
        /// カードリストのオブジェクト
        /// </summary>
        CardList cardListObject;
        
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="TagBattleTop">タグモードトップ</param>
        public void Initialize(TagBattleMenuTop TagBattleTop)
        {
            _TagBattleTop = TagBattleTop;

            DebugTool.Log("TODO 初期化します");

            // タイトルの設定
            Util.FindAndGetComponent<UILabel>(gameObject, "Title/aLabel_menuTitle").text =
                    MasterDB.GetMessageQuestByCode("TAG_MODE_ARTS_TITLE");
            Util.FindAndGetComponent<UILabel>(gameObject, "Title/aLabel_menuTitle2").text =
                    MasterDB.GetMessageQuestByCode("TAG_MODE_ARTS_TITLE_SUB");

            // 戻るボタンの設定
            GameObject objectBack = Util.Find(gameObject, "Button_Back");
            // The back button calls OnButtonBack by name, so renaming that method breaks the
            // button.
            main.SetButtonMessage(objectBack, "OnButtonBack", this.gameObject);
            
            //カードリストの初期化
            cardListObject = Util.FindAndAddComponentIfNotExist<CardList>(gameObject, "CardSet/CardList");
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void MyDestroy()
        {
            DebugTool.Log("TODO 削除します");
        }

        /// <summary>
        /// リストの再描画
        /// </summary>
        public void ListReset(int id)
        {
            // The id is kept for coSendClone, so ListReset must run before a card is picked. Each
            // call also re-initialises the list in clone-select mode, with OnSelectArts as the
            // pick handler.
            targetId = id;
            cardListObject.Init(CardList.SELECT_CASE.CLONE, OnSelectArts, null, 1);
        }

        /// <summary>
        /// ダイアログ表示
        /// </summary>
        private void OnSelectArts(int id)
        {
            StartCoroutine(coSelectArts(id));
        }
        private IEnumerator coSelectArts(int id)
        {
            String strMessage = MasterDB.GetMessageQuestByCode("TAG_MODE_SENDING_CLONE_CARD_CONFIRM");;
            String strTextButtonLeft = MasterDB.GetMessageButtonByCode("CANCEL");
            String strTextButtonRight = MasterDB.GetMessageButtonByCode("OK");

            DialogPanel2 dialog = DialogPanel2.ShowDialogBox(main.objectDialogCamera);
            dialog.messageText = strMessage;
            dialog.SetButtonText(strTextButtonLeft, strTextButtonRight);

            // Polls once per frame until a button is pressed; the dialog stays open meanwhile.
            while (dialog.selectedButton == DialogPanel2.Button.NONE)
            {
                yield return 0;
            }

            switch (dialog.selectedButton)
            {
                case DialogPanel2.Button.Left:
                    Destroy(dialog.gameObject);
                    break;
                case DialogPanel2.Button.Right:
                    // The request coroutine is started before the dialog is destroyed. Both Left
                    // and Right close the dialog, and only Right sends.
                    StartCoroutine(coSendClone(id));
                    Destroy(dialog.gameObject);
                    break;
            }
        }

        /// <summary>
        /// サーバに送信する
        /// </summary>
        private IEnumerator coSendClone(int id)
        {
            WebUtil.SetWaitPanel(true);
            WebFunc.SendClone(targetId, id);
            while (WebUtil.WaitCheck())
            {
                yield return 0;
            }
            // A result above zero is an error code passed to the error dialog; zero and negative
            // results count as success and continue.
            int ret = WebUtil.ResponseData(WebUtil.GetSendClone);
            if (ret > 0)
            {
                WebUtil.SetWaitPanel(false);
                main.SetErrorDialog(ret);
                while (main.ErrorDialogState)
                {
                    yield return 0;
                }
                // After an error the coroutine ends without calling ShowTop, so the player stays
                // on card select.
                yield break;
            }
            WebUtil.SetWaitPanel(false);
            String strMessage = MasterDB.GetMessageQuestByCode("TAG_MODE_SENDING_CLONE_CARD_FINISH");
            String strTextButton = MasterDB.GetMessageButtonByCode("ACCEPT");

            DialogPanel1 dialog = DialogPanel1.ShowDialogBox(main.objectDialogCamera);
            dialog.messageText = strMessage;
            dialog.SetButtonText(strTextButton);

            while (dialog.selectedButton == DialogPanel1.Button.NONE)
            {
                yield return 0;
            }

            Destroy(dialog.gameObject);


            //API002-0 機能全体リリース記念ボーナス
            if(ret == -1){
                strMessage = MasterDB.GetMessageQuestByCode("TAG_MODE_SENDING_CLONE_CARD_BONUS");
                strTextButton = MasterDB.GetMessageButtonByCode("ACCEPT");

                dialog = DialogPanel1.ShowDialogBox(main.objectDialogCamera);
                dialog.messageText = strMessage;
                dialog.SetButtonText(strTextButton);

                while (dialog.selectedButton == DialogPanel1.Button.NONE)
                {
                    yield return 0;
                }

                Destroy(dialog.gameObject);
            }

            // Both success paths end here, leaving the send flow for the tag mode top.
            _TagBattleTop.ShowTop();
        }

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public void OnButtonBack()
        {
            // The back-key target is removed before switching, so it no longer points at this
            // panel.
            BackButtonController.Remove();
            _TagBattleTop.ShowSending();
        }

    }
}
