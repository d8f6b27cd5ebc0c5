/*
 * Drives the popup where the player sets the conditions for tag battle entries: friends only, a
 * team rank limit with a comparison type, a numeric test word, and a comment. Initialize must run
 * first, since it stores the owning menu, fills the labels, installs the input checks and builds
 * both drop-down lists from master data. Show copies the menu's current ConfigInfo into the
 * controls. OK turns the controls back into a new config object, hands it to the menu's SaveConfig
 * and closes the popup. Back-key handling is registered on show and removed on close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.UI;
using PelveTor.Data;
using System.Text.RegularExpressions;

namespace PelveTor.MenuPanel
{
    public class TagBattleConfigPopup : MonoBehaviour
    {
        public UILabel LabelPopupTitle;

        public UILabel LabelItemTitleFriend;
        public UILabel LabelItemTitleTeamRank;
        public UILabel LabelItemTitleTestWord;
        public UILabel LabelItemTitleComment;
        public UILabel LabelUseTitleFriend;
        public UILabel LabelUseTitleTeamRank;
        public UILabel LabelUseTitleTestWord;
        public UILabel LabelCautionTestWord;
        public UILabel LabelCautionComment;
        public UILabel LabelOKBtn;
        public UILabel LabelOKBack;
        public UILabel LableInputTestWord;
        public UILabel LableInputComment;

        public UIInput InputTestWord;
        public UIInput InputComment;

        public UICheckbox CheckBoxFriend;
        public UICheckbox CheckBoxTeamRank;
        public UICheckbox CheckBoxTestWord;

        public UIPopupList PopupListTeamRank;
        public UIPopupList PopupListTeamRankLimitType;

        /// 自身のタグモードトップ
        private TagBattleMenuTop _TagBattleTop;


        void Start()
        {

        }


        void Update()
        {

        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="tagBattleTop">呼び出し元</param>
        public void Initialize(TagBattleMenuTop tagBattleTop)
        {
            // Kept for Show and OnButtonOK, which read and save the menu's config through it.
            _TagBattleTop = tagBattleTop;

            // 文言設定
            LabelPopupTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_TITLE");

            LabelItemTitleFriend.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_ITEM_FRIEND");
            LabelItemTitleTeamRank.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_ITEM_TEAM_RANK");
            LabelItemTitleTestWord.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_ITEM_TEST_WORD");
            LabelItemTitleComment.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_ITEM_COMMENT");

            LabelUseTitleFriend.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_USE_FRIEND");
            LabelUseTitleTeamRank.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_USE_TEAM_RANK");
            LabelUseTitleTestWord.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_USE_TEST_WORD");

            LabelCautionTestWord.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_CAUTION_TEST_WORD");
            LabelCautionComment.text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_CAUTION_COMMENT");

            // 入力欄の初期値
            InputTestWord.defaultText = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_INPUT_DEFAULT_TEST_WORD");
            InputComment.defaultText = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_INPUT_DEFAULT_COMMENT");

            LabelOKBtn.text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "OK");
            LabelOKBack.text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "BACK");



            // 暗号の入力ルール
            Util.UIInputSetupCommonChecker(InputTestWord.gameObject, delegate(string input)
            {
                string result = input;

                // The check looks only at the first TEST_WORD_LENGTH_MAX characters; when they are
                // all digits, the text as typed is returned.
                if (result.Length > TagBattleDefine.TEST_WORD_LENGTH_MAX)
                {
                    result = result.Substring(0, TagBattleDefine.TEST_WORD_LENGTH_MAX);
                }

                // The pattern accepts zero to TEST_WORD_LENGTH_MAX digits and nothing else, so an
                // empty entry passes. With a maximum of 4, "123" is kept, while "12a" clears the
                // field and unchecks the box.
                if (Regex.IsMatch(result, @"^\d{0," + TagBattleDefine.TEST_WORD_LENGTH_MAX + @"}$"))
                {
                    return input;
                }
                else
                {
                    // 変更された場合はチェックボタンを外す
                    CheckBoxTestWord.isChecked = false;
                    return string.Empty;
                }
            });


            // ひと言の入力ルール
            Util.UIInputSetupCommonChecker(InputComment.gameObject, null);


            // チーム力のアイテム

            string listTeamRankString = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIST_TEAM_RANK");
            // The master message holds one rank id per line. Each line is parsed and looked up,
            // and only ranks with an id above zero are listed, in the order given. For a text of
            // three lines holding 3, 5 and x, the names of ranks 3 and 5 are listed, while x fails
            // int.Parse and is only logged.
            string[] strings = listTeamRankString.Split('\n');

            List<string> listTeamRanks = new List<string>();

            foreach (string value in strings)
            {
                try
                {
                    int rank_id = int.Parse(value);

                    if (rank_id > 0)
                    {
                        MasterDB.UserBattleRank rankInfo = MasterDB.GetUserBattleRankById(rank_id);
                        // The lookup result is checked as well, so an id whose rank row has no
                        // positive id is skipped instead of adding its name.
                        if (rankInfo.rank_id > 0)
                        {
                            listTeamRanks.Add(rankInfo.rank_name);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugTool.LogError(ex.Message);
                }
            }


            // The popup shows rank names, not ids; GetConfigInfo maps the selected name back to an
            // id.
            PopupListTeamRank.items = listTeamRanks;

            List<string> listTeamRankLimitType = new List<string>();

            // These three entries appear in this order as the choices; GetConfigInfo compares the
            // selection against the same three messages.
            listTeamRankLimitType.Add(MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0"));
            listTeamRankLimitType.Add(MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_1"));
            listTeamRankLimitType.Add(MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_2"));

            PopupListTeamRankLimitType.items = listTeamRankLimitType;
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void MyDestroy()
        {

        }


        /// <summary>
        /// 表示する
        /// </summary>
        public void Show()
        {
            // 設定情報の反映
            Setup(_TagBattleTop.ConfigInfo);

            this.gameObject.SetActive(true);

            // The back key calls OnButtonBack by name, so that method must keep its name.
            BackButtonController.SetTarget(this.gameObject, "OnButtonBack");
        }

        /// <summary>
        /// 配信する設定情報をUIに反映する
        /// </summary>
        /// <param name="configInfo">設定情報</param>
        private void Setup(TagBattleConfigInfo configInfo)
        {
            configInfo.Validate();

            CheckBoxFriend.isChecked = configInfo.IsFriendLimit;
            CheckBoxTeamRank.isChecked = configInfo.IsTeamRankLimit;
            PopupListTeamRank.selection = configInfo.GetTeamRank();
            PopupListTeamRankLimitType.selection = configInfo.GetTeamRankLimitType();
            CheckBoxTestWord.isChecked = configInfo.IsTestWordLimit;
            InputTestWord.text = configInfo.TestWord;
            InputComment.text = configInfo.Comment;
        }

        /// <summary>
        /// UIから設定情報に変換する
        /// </summary>
        /// <returns>配信する設定情報</returns>
        public TagBattleConfigInfo GetConfigInfo()
        {
            // A new object is built on each call rather than editing the menu's stored config.
            TagBattleConfigInfo configInfo = new TagBattleConfigInfo();

            configInfo.IsFriendLimit = CheckBoxFriend.isChecked;
            configInfo.IsTeamRankLimit = CheckBoxTeamRank.isChecked;

            // The id comes from looking the shown name up again, so the stored value relies on
            // rank names being distinct.
            MasterDB.UserBattleRank rankInfo = MasterDB.GetUserBattleRankByName(PopupListTeamRank.selection);
            configInfo.TeamRankValue = rankInfo.rank_id;

            // Each choice becomes a stored code: the first becomes 1, the second 2 and the third
            // 4. Any other selection falls back to 1, the same as the first.
            if (PopupListTeamRankLimitType.selection == MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_0"))
            {
                configInfo.TeamRankLimitType = 1;
            }
            else if (PopupListTeamRankLimitType.selection == MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_1"))
            {
                configInfo.TeamRankLimitType = 2;
            }
            else if (PopupListTeamRankLimitType.selection == MasterMessage.GetMessage(MasterMessage.Situation.Quest, "TAG_CONFIG_LIMIT_TYPE_2"))
            {
                configInfo.TeamRankLimitType = 4;
            }
            else
            {
                configInfo.TeamRankLimitType = 1;
            }

            configInfo.IsTestWordLimit = CheckBoxTestWord.isChecked;

            configInfo.TestWord = InputTestWord.text;
            configInfo.Comment = InputComment.text;

            return configInfo;
        }

        /// <summary>
        /// OK押下時の挙動
        /// </summary>
        private void OnButtonOK()
        {
            // The config is read from the controls and saved while they still hold the player's
            // input; only then does the popup close.
            _TagBattleTop.SaveConfig(GetConfigInfo());

            OnButtonBack();
        }

        /// <summary>
        /// ポップアップウィンドウを閉じる
        /// </summary>
        private void OnButtonBack()
        {
            // The back-key target is removed before hiding, so the key no longer routes to this
            // hidden popup.
            BackButtonController.Remove();

            this.gameObject.SetActive(false);
        }
    }

}
