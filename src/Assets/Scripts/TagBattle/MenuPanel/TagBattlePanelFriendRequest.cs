/*
 * Shows a confirmation popup for sending a friend request to a player from the tag battle lists.
 * Show fills the popup from a TagBattleUserInfo and registers the back key, unless the caller says
 * a request cannot be sent. The request button starts the API call, and the popup hides after the
 * call whether it succeeded or failed. Initialize sets the fixed texts and must run before use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelveTor.Data;
using System.Collections;

namespace PelveTor.MenuPanel
{
    /// <summary>
    /// フレンド申請表示
    /// </summary>
    public class TagBattlePanelFriendRequest : MonoBehaviour
    {
        public UILabel LableTitle;

        public UILabel LableExplain;

        public UILabel LableBoxUserLv;
        public UILabel LableBoxUserLocation;
        public UILabel LableBoxUserName;

        public UILabel LableButtonCancel;
        public UILabel LableButtonRequest;

        public List<UISprite> ListSpriteRankingTitles;
        public CardFace CardFaceBoxMain;

        /// <summary>
        /// 自身のパネル
        /// </summary>
        private TagBattleMenuTop _TagBattleTop;

        /// <summary>
        /// 表示対象ユーザ情報
        /// </summary>
        private TagBattleUserInfo _TargetUserInfo;


        void Start()
        {


        }


        void Update()
        {

        }

        /// <summary>
        /// Invoked by name through the back key registered in Show, so its name must stay as is.
        /// </summary>
        private void OnButtonCancel()
        {
            Hide();
        }

        private void OnButtonRequest()
        {
            // The target id comes from the user stored by Setup, so Show must have run first.
            // Hiding is passed as the callback, so it runs after the request ends.
            StartCoroutine(CallApiFriendRequest(_TargetUserInfo.UserId,() =>
            {
                Hide();
            }));
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="TagBattleTop">タグモードトップ</param>
        public void Initialize(TagBattleMenuTop TagBattleTop)
        {
            _TagBattleTop = TagBattleTop;

            LableTitle.text = MasterMessage.GetMessage(MasterMessage.Situation.Title, "FRIEND_APPLY");
            LableExplain.text = MasterMessage.GetMessage(MasterMessage.Situation.Friend, "CONFIRM_APPLY");
            LableButtonCancel.text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "CANCEL");
            LableButtonRequest.text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "FRIEND_APPLY");

        }

        /// <summary>
        /// 削除
        /// </summary>
        public void MyDestroy()
        {

        }

        /// <summary>
        /// フレンドリクエスト送信
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        private IEnumerator CallApiFriendRequest(int userId ,Action callback)
        {
            WebFunc.FriendRequestA(userId);

            while (WebUtil.WaitCheck())
            {
                yield return 0;
            }

            int ret = WebUtil.ResponseData(WebUtil.GetComData);
            main.SetWaitPanel(false);

            // Any non-zero result is treated as an error code. The error dialog is awaited before
            // the callback runs, so the popup closes only after the player dismisses it.
            if (ret != 0)
            {
                main.SetErrorDialog(ret);

                while (main.ErrorDialogState)
                {
                    yield return 0;
                }

                callback();

                yield break;
            }

           
            callback();
        }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="userInfo">表示するユーザ情報</param>
        public void Show(TagBattleUserInfo userInfo,bool sendable)
        {
            // When no request can be sent, the popup is neither filled nor shown, and no back-key
            // target is registered.
            if (!sendable)
            {
                DebugTool.Log("すでにフレンドです");
                return;
            }

            Setup(userInfo);

            // The back key calls OnButtonCancel by name, which closes the popup like the cancel
            // button does.
            BackButtonController.SetTarget(this.gameObject, "OnButtonCancel");
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            BackButtonController.Remove();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 画面に情報を反映
        /// </summary>
        /// <param name="userInfo"></param>
        private void Setup(TagBattleUserInfo userInfo)
        {

            _TargetUserInfo = userInfo;

            LableBoxUserLv.text = _TargetUserInfo.UserLevel.ToString();
            LableBoxUserName.text = _TargetUserInfo.UserName;
            LableBoxUserLocation.text = MasterDB.GetZipDataByID(_TargetUserInfo.ZipId).zip_name;

            int countRankingTitle = 0;
            // Each sprite slot shows the title at the same position in RankingTitleIds. Slots
            // beyond the list, or whose id has no master entry, are hidden. With three slots and
            // ids for two titles, the first two show their images and the third is hidden.
            foreach (UISprite spriteRankingTitle in ListSpriteRankingTitles)
            {
                if (countRankingTitle < _TargetUserInfo.RankingTitleIds.Count)
                {
                    MasterDB.RankingTitle rankingTitle = MasterDB.GetRankingTitleById(_TargetUserInfo.RankingTitleIds[countRankingTitle]);

                    if (rankingTitle == null)
                    {
                        spriteRankingTitle.gameObject.SetActive(false);
                    }
                    else
                    {
                        spriteRankingTitle.gameObject.SetActive(true);


                        spriteRankingTitle.spriteName = rankingTitle.ranking_title_image;

                    }
                }
                else
                {
                    spriteRankingTitle.gameObject.SetActive(false);
                }

                countRankingTitle++;
            }


            // The card face always shows the first character, so Characters must hold at least one
            // entry.
            CardInfo card =
                MasterDBUtil.MakeCardInfo(
                    _TargetUserInfo.Characters[0].CardId,
                    _TargetUserInfo.Characters[0].CardLv,
                    _TargetUserInfo.Characters[0].Rank);

            CardFaceBoxMain.autoResourceControl = false;
            CardFaceBoxMain.SetCardInfo(card, true);

            UIPanel panel = CardFaceBoxMain.gameObject.GetComponent<UIPanel>();

            if (panel != null)
            {
                // 上でパネルの追加書いてるから更新
                Destroy(panel);
            }
        }
    }
}
