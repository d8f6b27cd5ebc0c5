/*
 * Drives the panel that shows the partner a clone card will be sent to, and lets the player
 * continue or cancel. SetPartnerInfo fills the partner box and keeps the info for the player
 * button; a null partner returns straight to the tag mode top. The box shows level, name, team
 * rank badge, friend icon and up to three team slots. Each slot has a card face, character stand,
 * type label and campaign bonus mark. OK moves on to card selection, while both back buttons ask
 * for confirmation before returning to the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Web.Api.Info;
using Sollavo.Lib.Web.Api.TagMode;
using Sollavo.Lib.Battle;
using System.Collections;
using PelveTor.Data;
using MelbeRex.Data;
using SfsCharacterStrongCampaign;
using Sollavo.Lib.Web.Api.Response.TagMode;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// 転送設定パネル
    /// </summary>
    public class TagBattlePanelSending : MonoBehaviour
    {
        /// <summary>
        /// 自身のタグモードパネル
        /// </summary>
        private TagBattleMenuTop _TagBattleTop;

        /// <summary>
        /// パートナー情報
        /// </summary>
        PelveTor.Data.TagBattleUserInfo _TagPartnerUserInfo;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="TagBattleTop">タグモードトップ</param>
        public void Initialize(TagBattleMenuTop TagBattleTop)
        {
            _TagBattleTop = TagBattleTop;

            DebugTool.Log("TODO 初期化します");

            // タイトルの設定
            Util.FindAndGetComponent<UILabel>(gameObject, "Title/LabelTitle").text = MasterDB.GetMessageQuestByCode("TAG_MODE_CLONE_TITLE");
            Util.FindAndGetComponent<UILabel>(gameObject, "Title/aLabel_menuTitle2").text = MasterDB.GetMessageQuestByCode("TAG_MODE_CLONE_TITLE_SUB");

            // 戻るボタン(左上)の設定
            GameObject objectBack = Util.Find(gameObject, "Button_Back");
            // The top-left back button and the lower cancel button are both wired to OnButtonBack
            // by name, so each goes through the cancel confirmation.
            main.SetButtonMessage(objectBack, "OnButtonBack", this.gameObject);

            // 戻るボタン(左下)の設定
            GameObject objectCancel = Util.Find(gameObject, "Button_Cancel");
            main.SetLabelText("label", MasterDB.GetMessageButtonByCode("CANCEL"), objectCancel);
            main.SetButtonMessage(objectCancel, "OnButtonBack", this.gameObject);

            // OKボタンの設定
            GameObject objectOk = Util.Find(gameObject, "Button_Ok");
            main.SetLabelText("label", MasterDB.GetMessageButtonByCode("SEND"), objectOk);
            // Sending happens later, on the card select panel; this button only moves there.
            main.SetButtonMessage(objectOk, "OnButtonOk", this.gameObject);

            // ガチャ開封に関わるアイテムの注意事項
            main.SetLabelText("LabelCaution/Panel/Label", MasterDB.GetMessageQuestByCode("TAG_MODE_SENDING_CLONE_CARD_ATTENTION"), gameObject);
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void MyDestroy()
        {
            DebugTool.Log("TODO 削除します");
        }

        public void Show()
        {
            gameObject.SetActive(true);
            Util.AddBoxCollider(Util.Find(gameObject, "LabelCaution/Panel/Label"), true);
        }

        /// <summary>
        /// 転送元・転送先の情報を反映します
        /// </summary>
        public void SetPartnerInfo(PelveTor.Data.TagBattleUserInfo info = null)
        {
             /* 情報が潰れていた場合はTOPに戻すフォールバック処理を入れています */
            if (info == null)
            {
                _TagBattleTop.ShowTop();
                return;
            }
            GameObject partnerBox = Util.Find(gameObject, "Player2");
            SetViewPlayerBox(partnerBox, info);
            // Stored after the box is filled; OnButtonPlayer only opens the team view while this
            // is set.
            _TagPartnerUserInfo = info;
        }

        /// <summary>
        /// ユーザー情報を反映します
        /// </summary>
        /// <param name="playerBoxObject">ユーザー情報を反映する対象</param>
        /// <param name="info">反映するユーザー情報</param>
        private void SetViewPlayerBox(GameObject playerBoxObject, PelveTor.Data.TagBattleUserInfo info)
        {
            Util.Find(playerBoxObject, "Team").SetActive(true);

            Util.FindAndGetComponent<UILabel>(playerBoxObject, "LabelLvNum").text = info.UserLevel.ToString();
            Util.FindAndGetComponent<UILabel>(playerBoxObject, "LabelUserName").text = info.UserName;

            int userTotalStatus = info.UserTotalStatus;

            // The badge is chosen from the total battle point. The rank found for that value gives
            // the sprite name with a two-digit id, so rank 7 becomes Teamrank07 and rank 12
            // becomes Teamrank12.
            MasterDB.UserBattleRank rankInfo = MasterDB.GetUserBattleRank(userTotalStatus);
            Util.FindAndGetComponent<UISprite>(playerBoxObject, "SpriteTeamrank").spriteName = string.Format("Teamrank{0:00}", rankInfo.rank_id);

            Util.Find(playerBoxObject, "IconFriend").SetActive(info.IsFriend);

            // Slots run from 1 to 3. A slot without a character gets null and is hidden, and
            // characters past the third are not shown. With two characters, slots 1 and 2 are
            // filled and slot 3 is hidden.
            for (int i = 1; i <= 3; i++)
            {
                TagBattleCharacterInfo character = null;
                if (info.Characters.Count >= i)
                {
                    character = info.Characters[i - 1];
                }
                SetPlayerBoxTeam(playerBoxObject, character, i);
            }
        }
        private void SetPlayerBoxTeam(GameObject playerBoxObject, TagBattleCharacterInfo characterInfo, int no)
        {
            // Card objects are numbered from zero and team objects from one, so slot 1 uses
            // Card_00 with Team1.
            GameObject cardFaceObj = Util.Find(playerBoxObject, string.Format("Team/Card_{0:00}", no - 1));
            GameObject teamObj = Util.Find(playerBoxObject, string.Format("Team/Team{0}", no));

            if ( characterInfo != null )
            {
                CardInfo cardInfo = MasterDBUtil.MakeCardInfo(characterInfo.CardId, characterInfo.CardLv, characterInfo.Rank);

                main.SetCardFaceDirect(cardFaceObj, cardInfo, true);
                main.DestroyDicardsFromCardFace(cardFaceObj);

                GameObject objectCharaStand = Util.Find(teamObj, "CharaStand");
                // The stand controller is added only when missing, so repeated calls reuse the
                // same component.
                MascotCharaController MascotCharaController = Util.AddComponentIfNotExist<MascotCharaController>(objectCharaStand);
                MascotCharaController.SetAtlas(cardInfo);

                GameObject objectType = Util.Find(teamObj, "Type");

                // The type label text is looked up by a key built from the character's type, such
                // as CHARA_TYPE_2 for type 2.
                string dataKey = "CHARA_TYPE_" + characterInfo.CharaType;
                objectType.GetComponent<UILabel>().text = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, dataKey);
                objectType.SetActive(true);

                //タグバトル強さ倍増キャンペーンで強化されているかをチェック
                List<Sollavo.Lib.Web.Api.Info.CharacterStrongCampaignInfo> openCampaignList = CharacterStrongCampaignManager.GetInstance().GetOpenCampaignList(11, characterInfo.CharacterType);
                // The bonus mark shows when the campaign manager lists at least one open campaign
                // for this character type.
                Util.Find( teamObj , "Sprite (TagCharaBonus)" ).SetActive( openCampaignList.Count > 0 );
            }

            // These run for every slot, so an empty slot hides its card face and team object,
            // while a filled one makes sure both are visible.
            cardFaceObj.SetActive(characterInfo != null);
            teamObj.SetActive(characterInfo != null);
        }

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public void OnButtonBack()
        {
            //本当にキャンセルしていいかの確認ダイアログを表示
            ShowCancelMessage();
        }

        /// <summary>
        /// OKボタン押下
        /// </summary>
        public void OnButtonOk()
        {
            _TagBattleTop.ShowCardSelect();
        }

        /// <summary>
        /// プレイヤー(フレンド)情報ボタン押下
        /// </summary>
        public void OnButtonPlayer()
        {
            if (_TagPartnerUserInfo != null)
            {
                _TagBattleTop.ShowTeamInfo(_TagPartnerUserInfo);
            }
        }

        private void ShowCancelMessage()
        {
            StartCoroutine(coShowCancelMessage());
        }

        private IEnumerator coShowCancelMessage()
        {
            String strMessage = MasterDB.GetMessageQuestByCode("TAG_MODE_SENDING_CLONE_CARD_CANCEL");
            String strTextButtonLeft = MasterDB.GetMessageButtonByCode("NO");
            String strTextButtonRight = MasterDB.GetMessageButtonByCode("YES");

            DialogPanel2 dialog = DialogPanel2.ShowDialogBox(main.objectDialogCamera);
            dialog.messageText = strMessage;
            dialog.SetButtonText(strTextButtonLeft, strTextButtonRight);

            while (dialog.selectedButton == DialogPanel2.Button.NONE)
            {
                yield return 0;
            }

            switch (dialog.selectedButton)
            {
                // NO only closes the dialog, leaving the panel as it is.
                case DialogPanel2.Button.Left:
                    Destroy(dialog.gameObject);
                    break;
                case DialogPanel2.Button.Right:
                    // YES clears the back-key target so the key no longer acts on this panel, then
                    // leaves for the top.
                    BackButtonController.Remove();
                    _TagBattleTop.ShowTop();
                    Destroy(dialog.gameObject);
                    break;
            }
        }
    }
}
