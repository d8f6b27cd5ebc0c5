/*
 * A purchase button for one gacha offering. SetInfo or SetInfoChallenge copies a Gacha's fields
 * onto the button, writes its labels and decides whether it is shown. Start then routes clicks to
 * OnButton, or to OnButtonChallenge for challenge payments. OnButton compares the user's gem or
 * friend point balance and free card box slots with the cost, then opens a confirmation, shortage
 * or box-full dialog. The confirmation dialogs share the GachaDialogue panel and send Yes back to
 * GachaMain.SwitchTaskBuy with this button. While a challenge is in progress, Update counts down
 * to the challenge deadline in LabelTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SceneGacha 
{
	public class GachaBuyButton : MonoBehaviour
	{
    
        public const int HEIGHT = 152;                          // ボタンの高さ

        /// <summary>
        /// The challenge deadline is one second before this hour, so with 11 it is 10:59:59, and
        /// the challenge confirmation text shows "10:59".
        /// </summary>
        public const int GACHA_CHALLENGE_START_HOUR = 11;       // ガチャ挑戦の数字が変わる時刻


        //////////////////////////////////////////////////

        public int gachaId;                         // ガチャID

        public int gachaStandId;                    // ガチャ台ID

        public int gachaRoundMin;                   // 引ける最小の回数

        public int gachaRoundMax;                   // 引ける最大の回数

        /// <summary>
        /// Zero means no round count has been chosen, and the gachaRound getter then falls back to
        /// gachaRoundMin.
        /// </summary>
        private int _gachaRound = 0;                // UIで変更された現在の回数

        public int paymentType;                     // 支払い種類

        public long paymentValue;                   // 支払い値

        public int paymentAmount;                   // 支払い量

        public int gachaChallengeStatus;            // 挑戦ステータス（0:未挑戦 1:挑戦中 2:挑戦済み）

        /// <summary>
        /// Only SetInfoChallenge sets this; SetInfo leaves it as it was. When null, Update computes
        /// the deadline from the clock instead of parsing it.
        /// </summary>
        public string gachaChallengeEnd = null;     // 挑戦終了時間

        public List<GachaCard> challengeCardList;   // 挑戦カード

        /// <summary>
        /// Cleared once the countdown reaches zero, which stops Update from rewriting LabelTime.
        /// </summary>
        private bool setTime;                       // カウントダウン中かどうか

        public string buyButtonMessage;             // ボタンのメッセージ

        /// <summary>
        /// Update recomputes the countdown only when the current time differs from this value.
        /// </summary>
        private DateTime elapsed;                   // 前回カウントダウンを更新した時刻

        public int gachaRound
        {
            get {
                // Any non-positive stored value yields gachaRoundMin; for example, stored 0 with
                // min 1 gives 1.
                return ( 0 < _gachaRound ) ? ( _gachaRound ) : ( gachaRoundMin );
            }
            set {
                _gachaRound = value;
            }
        }

        public int paymentAmountTotal
        {
            get {
                // A gacha with a fixed round count charges paymentAmount once, as the whole price.
                // Otherwise the price is per round: amount 5 with 10 rounds gives 50.
                if(gachaRoundMin == gachaRoundMax){
                    return paymentAmount;
                }else{
                    return (int)(paymentAmount * gachaRound);
                }
            }
        }


        //////////////////////////////////////////////////
        // ボタンイベントをアサイン

        private void Start()
        {
            // Start reads paymentType and gachaChallengeStatus, so SetInfo or SetInfoChallenge has
            // to run before Unity calls Start for the wiring and countdown to match the data.
            if (paymentType == (int)UserData.PAYMENT_TYPE.CHALLENGE)
            {
                if (gachaChallengeStatus == 1)
                {
                    // The countdown is armed only for status 1 (in progress); other challenge
                    // statuses only get the click handler.
                    setTime = true;
                    elapsed = DateTime.Now;
                }
                main.SetButtonMessage (this.gameObject, "OnButtonChallenge", this.gameObject);
            }
            else main.SetButtonMessage (this.gameObject, "OnButton", this.gameObject);
        }

        private void Update()
        {
            // チャレンジ用のカウントダウン
            if (paymentType == (int)UserData.PAYMENT_TYPE.CHALLENGE && gachaChallengeStatus == 1)
            {
                DateTime current = DateTime.Now;
                // end starts as now so that, when no explicit end is given, its date serves as the
                // base for the computed deadline.
                DateTime end = DateTime.Now;

                if (current != elapsed && setTime)
                {
                    int hour = current.Hour;

                    // 11時を超えた時は、次の日のタイムリミットに '11:59' を直接指定
                    // 11時を超えていない時は、当日のタイムリミットに '11:59' を直接指定
                    // ※11時ジャストは、次の日の扱いになる
                    if (gachaChallengeEnd != null)
                    {
                        end = DateTime.Parse(gachaChallengeEnd);
                    }
                    else
                    {
                        // For example, at 14:00 on day D the deadline becomes D+1 10:59:59, while
                        // at 09:00 it is D 10:59:59; 11:00 exactly already counts as the next day.
                        if (hour >= GACHA_CHALLENGE_START_HOUR) 
                        { 
                            // 次の日にする
                            end = end.AddDays(1.0);
                        }
    
                        end = new DateTime(end.Year, end.Month, end.Day, GACHA_CHALLENGE_START_HOUR -1 , 59, 59);
                    }


                    // The span is negative once the deadline has passed, and its components then
                    // go below zero.
                    TimeSpan span = end - current;

                    // Only the Hours, Minutes and Seconds components are printed; any whole-day
                    // part of the span is not shown.
                    if(span.Hours < 0 || span.Minutes < 0 || span.Seconds < 0)
                    {
                        // ガチャ挑戦期間終了
                        main.SetLabelText ("LabelTime", "保持期限 " + "00:00:00" , this.gameObject);
    
                        // Clearing setTime freezes the label at 00:00:00, because the outer check
                        // skips all later frames.
                        setTime = false;
                    }
                    else
                    {
                        // 残り num 日 、 time で抽選可能
                        main.SetLabelText ("LabelTime", "保持期限 " + span.Hours.ToString("D2") + ":" + span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2") , this.gameObject);
                    }


                    elapsed = DateTime.Now;
                }
            }
        }


        //////////////////////////////////////////////////

        public void SetInfo(Gacha gacha)
        {
            // Copies every field except gachaChallengeEnd; that one is set only by
            // SetInfoChallenge.
            this.gachaId = gacha.gachaId;
            this.gachaStandId = gacha.gachaStandId;
            this.gachaRoundMin = gacha.gachaRoundMin;
            this.gachaRoundMax = gacha.gachaRoundMax;
            this.paymentType = gacha.paymentType;
            this.paymentValue = gacha.paymentValue;
            this.paymentAmount = gacha.paymentAmount;
            // Assigned through the property, so a 0 from the Gacha makes later reads fall back to
            // gachaRoundMin.
            this.gachaRound = gacha.gachaRound;
            this.gachaChallengeStatus = gacha.gachaChallengeStatus;
            this.buyButtonMessage = gacha.buyButtonMessage;
            this.challengeCardList = gacha.challenge;

            // ボタンのラベルを設定
            main.SetLabelText ("LabelRound", gachaRound + ((gachaRound == 1) ? MasterDB.GetMessageGachaByCode ("BUY_BUTTON_ROUND_SINGLE") : MasterDB.GetMessageGachaByCode ("BUY_BUTTON_ROUND_MULTI")), this.gameObject);

            // LabelNum shows the total cost computed by paymentAmountTotal, not the per-round
            // amount.
            main.SetLabelText ("LabelMessage", buyButtonMessage, this.gameObject);
            main.SetLabelText ("LabelNum", "" + paymentAmountTotal, this.gameObject);



            //--------------------------------------------------
            // ボタンを表示するかどうかを判定
            bool is_valid = true;

            // Gem and gacha point payments are always shown. Any other payment is hidden only when
            // it draws more than one round and the friend point balance is below the total cost.
            if (paymentType == (int)UserData.PAYMENT_TYPE.ALL_VALUE && ( paymentValue == (long)UserData.SHOP_ITEM.GEM	// ジェム
                                                                     || paymentValue == (long)UserData.SHOP_ITEM.GACHA_PT_1	// ガチャPt1
                                                                     || paymentValue == (long)UserData.SHOP_ITEM.GACHA_PT_5	// ガチャPt5
                                                                     || paymentValue == (long)UserData.SHOP_ITEM.GACHA_PT_10	// ガチャPt10
                                                                   )
            ){

            } else
            if (1 < gachaRound && UserData.userData.info.friend_point < paymentAmountTotal) {
                is_valid = false;
            }

            // A hidden button is inactive, so Unity also stops calling its Update.
            this.gameObject.SetActive (is_valid);

        }

        /// <summary>
        /// Unlike SetInfo, this always shows the button and also stores the challenge end time used
        /// by the countdown.
        /// </summary>
        public void SetInfoChallenge(Gacha gacha)
        {
            this.gachaId = gacha.gachaId;
            this.gachaStandId = gacha.gachaStandId;
            this.gachaRoundMin = gacha.gachaRoundMin;
            this.gachaRoundMax = gacha.gachaRoundMax;
            this.paymentType = gacha.paymentType;
            this.paymentValue = gacha.paymentValue;
            this.paymentAmount = gacha.paymentAmount;
            this.gachaRound = gacha.gachaRound;
            this.buyButtonMessage = gacha.buyButtonMessage;
            this.gachaChallengeStatus = gacha.gachaChallengeStatus;
            this.gachaChallengeEnd = gacha.gachaChallengeEnd;
            this.challengeCardList = gacha.challenge;

            // 挑戦ボタンのラベルを設定
            if ( gachaChallengeStatus != (int)UserData.GACHA_CHALLENGE_STATUS.NOW_CHALLENGE )
            {
                // ボタンのラベルを設定
                main.SetLabelText ("LabelRound", gachaRound + ((gachaRound == 1) ? MasterDB.GetMessageGachaByCode ("BUY_BUTTON_ROUND_SINGLE") : MasterDB.GetMessageGachaByCode ("BUY_BUTTON_ROUND_MULTI")), this.gameObject);

                main.SetLabelText ("LabelMessage", buyButtonMessage, this.gameObject);
                // A challenge costs nothing on the button, so the number label is fixed at 0.
                main.SetLabelText ("LabelNum", "" + 0, this.gameObject);

                // Only a finished challenge reveals the ChallengeNext child; the other statuses
                // leave it as it is.
                if (gachaChallengeStatus == (int)UserData.GACHA_CHALLENGE_STATUS.FINISHED)
                {
                    // 挑戦完了なら「次回挑戦権は～」を表示
                    GameObject challengeNext = Util.Find(this.gameObject, "ChallengeNext", true);
                    challengeNext.gameObject.SetActive(true);
                    
                }
            }

            // Wires the click directly, so the handler is in place even before Start runs.
            main.SetButtonMessage (this.gameObject, "OnButtonChallenge", this.gameObject);

            this.gameObject.SetActive (true);
        }

        /// <summary>
        /// Checks balance and space, then opens the matching dialog. Purchasing itself happens only
        /// after the player confirms, through the dialog's Yes handler.
        /// </summary>
        public void OnButton()
        {
            // 各消費アイテムの所持数を調べる

            // ジェムの場合
            if ( paymentType == (int)UserData.PAYMENT_TYPE.ALL_VALUE && paymentValue == (long)UserData.SHOP_ITEM.GEM ||	// ジェム
                 paymentType == (int)UserData.PAYMENT_TYPE.ALL_VALUE && paymentValue == (long)UserData.SHOP_ITEM.GACHA_PT_1 ||	// ガチャPt1
                 paymentType == (int)UserData.PAYMENT_TYPE.ALL_VALUE && paymentValue == (long)UserData.SHOP_ITEM.GACHA_PT_5 ||	// ガチャPt5
                 paymentType == (int)UserData.PAYMENT_TYPE.ALL_VALUE && paymentValue == (long)UserData.SHOP_ITEM.GACHA_PT_10	// ガチャPt10
            ) {
                // All four payment values in the condition above are compared against the gem
                // balance, using the total for the chosen rounds.
                if (UserData.userData.info.gem < paymentAmountTotal) {
                    ShowShortageGemDialog ();
                } else {
                    ShowConfirmGemDialog ();
                }
            } else if (paymentType == (int)UserData.PAYMENT_TYPE.ALL_VALUE && paymentValue == (long)UserData.SHOP_ITEM.FRIEND_POINT) {
                // とも
                if (UserData.userData.info.friend_point < paymentAmountTotal) {
                    // 足りない場合
                    ShowShortageFriendDialog ();
                } else {
                    // 足りる場合

                    // スペースの空き状況を調べる
                    if (UserData.userData.card_box_free_num < gachaRound) {
                        // 二枚格納できない可能性があるので、ガチャを引くのを停止する
                        ShowCardBoxFullDialog ();
                    } else {
                        // Reached only when the friend points cover the cost and the card box has
                        // at least one free slot per round; for example, 10 rounds with 9 free
                        // slots shows the box-full dialog instead.
                        ShowConfirmFriendDialog ();
                    }
                }
            } else {
                // 通常入らない
                ShowUndefinedErrorDialog ();
            }
        }

        /// <summary>
        /// Statuses other than the three handled below do nothing on click.
        /// </summary>
        public void OnButtonChallenge()
        {
            if (gachaChallengeStatus == (int)UserData.GACHA_CHALLENGE_STATUS.GET_READY)
            {
                // まだ挑戦権が配布されいない場合は、挑戦確認畫面のダイアログを表示する。
                ShowConfirmChallengeDialog ();
            }
            else if (gachaChallengeStatus == (int)UserData.GACHA_CHALLENGE_STATUS.NOW_CHALLENGE)
            {
                // 挑戦中なら「挑戦」ボタンで挑戦できる。

                GameObject resultChallengePanel = Util.Find (Context.gachaMain.gameObject.transform.parent.gameObject, "ResultChallenge", true);
                // The result panel is a sibling area under GachaMain's parent. Its coroutine
                // receives the challenge cards and purchase parameters and initializes them there.
                ChallengeGachaResultPanel panel = Util.GetComponent<ChallengeGachaResultPanel> (resultChallengePanel, true);

                // 遅延初期化
                WebUtil.StartCorutine (panel.coInitialize (challengeCardList,
                                                           gachaId,
                                                           gachaStandId,
                                                           gachaRound,
                                                           paymentType,
                                                           paymentValue,
                                                           gachaChallengeStatus,
                                                           paymentAmount
                ));
            }
            else if (gachaChallengeStatus == (int)UserData.GACHA_CHALLENGE_STATUS.FINISHED)
            {
                // 挑戦完了なら結果を隠す。
                GameObject resultPanel = Util.Find (Context.gachaMain.gameObject.transform.parent.gameObject, "ResultChallenge", true);
                // Hiding only when active makes repeated clicks after a finished challenge
                // harmless.
                if(resultPanel.activeSelf){
                    resultPanel.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the gem balance panel and the Message_PremiumGacha variant of the shared dialogue,
        /// hiding the other three variants so only one message is visible.
        /// </summary>
        private void ShowConfirmGemDialog ()
        {
            // Panel/Gem_PawerPointを出す
            GameObject gemPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GemPoint)", true);
            main.SetLabelText("LabelGemPointNum", string.Format("{0}", UserData.userData.info.gem), gemPointPanel);

            // Panel/GachaDialogaueを出す
            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            GameObject message_1 = Util.Find (gachaDialoguePanel, "Message_Gacha", true);
            GameObject message_2 = Util.Find (gachaDialoguePanel, "Message_PremiumGacha", true);
            GameObject message_3 = Util.Find (gachaDialoguePanel, "Message_WarningGachaPt", true);
            GameObject message_4 = Util.Find (gachaDialoguePanel, "Message_WarningGem", true);

            // The template receives the total cost as {0} and the round count as {1}.
            main.SetLabelText ("message", string.Format(MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_GEM"), paymentAmountTotal, gachaRound), message_2);
            main.SetLabelText ("button_txt", MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_YES"), Util.Find (message_1, "Button_Yes", true));
            main.SetLabelText ("button_txt", MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_NO"), Util.Find (message_1, "Button_Back", true));

            // Yes and Back on this variant are routed to the gem handlers below, which close both
            // panels.
            main.SetButtonMessage (Util.Find (message_2, "Button_Yes", true), "OnButtonConfirmGemDialogYes", this.gameObject);
            main.SetButtonMessage (Util.Find (message_2, "Button_Back", true), "OnButtonConfirmGemDialogBack", this.gameObject);

            gemPointPanel.SetActive (true);

            message_1.SetActive (false);
            message_2.SetActive (true);
            message_3.SetActive (false);
            message_4.SetActive (false);

            gachaDialoguePanel.SetActive (true);


            // AndroidのBackボタンイベントをセット
            BackButtonController.SetTarget (this.gameObject, "OnButtonConfirmGemDialogBack");
        }

        /// <summary>
        /// Uses the same panels, layout and Yes/Back handlers as the gem dialog, so confirming a
        /// challenge also goes through OnButtonConfirmGemDialogYes to SwitchTaskBuy.
        /// </summary>
        private void ShowConfirmChallengeDialog ()
        {
            // Panel/Gem_PawerPointを出す
            GameObject gemPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GemPoint)", true);
            main.SetLabelText("LabelGemPointNum", string.Format("{0}", UserData.userData.info.gem), gemPointPanel);

            // Panel/GachaDialogaueを出す
            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            GameObject message_1 = Util.Find (gachaDialoguePanel, "Message_Gacha", true);
            GameObject message_2 = Util.Find (gachaDialoguePanel, "Message_PremiumGacha", true);
            GameObject message_3 = Util.Find (gachaDialoguePanel, "Message_WarningGachaPt", true);
            GameObject message_4 = Util.Find (gachaDialoguePanel, "Message_WarningGem", true);

            string message = MasterDB.GetMessageGachaByCode("CONFIRM_DIALOG_TRY");
            // The template receives the round count as {0} and the deadline text as {1}; with a
            // start hour of 11 that text is "10:59".
            main.SetLabelText ("message", string.Format(MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_TRY"), gachaRound, (GachaBuyButton.GACHA_CHALLENGE_START_HOUR - 1) + ":59"), message_2);
            main.SetLabelText ("button_txt", MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_YES"), Util.Find (message_1, "Button_Yes", true));
            main.SetLabelText ("button_txt", MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_NO"), Util.Find (message_1, "Button_Back", true));

            main.SetButtonMessage (Util.Find (message_2, "Button_Yes", true), "OnButtonConfirmGemDialogYes", this.gameObject);
            main.SetButtonMessage (Util.Find (message_2, "Button_Back", true), "OnButtonConfirmGemDialogBack", this.gameObject);

            gemPointPanel.SetActive (true);

            message_1.SetActive (false);
            message_2.SetActive (true);
            message_3.SetActive (false);
            message_4.SetActive (false);

            gachaDialoguePanel.SetActive (true);

            // AndroidのBackボタンイベントをセット
            BackButtonController.SetTarget (this.gameObject, "OnButtonConfirmGemDialogBack");
        }

        /// <summary>
        /// Closes both panels, then hands this button's current values to GachaMain, which copies
        /// them into the buy task and activates it.
        /// </summary>
        public void OnButtonConfirmGemDialogYes()
        {
            GameObject gemPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GemPoint)", true);
            gemPointPanel.SetActive (false);

            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            gachaDialoguePanel.SetActive (false);

            Context.gachaMain.SwitchTaskBuy (this);
        }

        public void OnButtonConfirmGemDialogBack()
        {
            // Unregisters the Android back target set when the dialog opened, then closes the same
            // two panels the dialog showed.
            BackButtonController.Remove ();

            GameObject gemPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GemPoint)", true);
            gemPointPanel.SetActive (false);

            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            gachaDialoguePanel.SetActive (false);
        }

        // 確認
        private void ShowConfirmFriendDialog()
        {
            // Panel/GachaPointを出す
            GameObject gachaPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GachaPt)", true);
            // The friend dialog shows the gacha point panel with the friend point balance instead
            // of the gem panel.
            main.SetLabelText("LabelGachaPtNum", string.Format("{0}", UserData.userData.info.friend_point), gachaPointPanel);

            // Panel/GachaDialogaueを出す
            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            GameObject message_1 = Util.Find (gachaDialoguePanel, "Message_Gacha", true);
            GameObject message_2 = Util.Find (gachaDialoguePanel, "Message_PremiumGacha", true);
            GameObject message_3 = Util.Find (gachaDialoguePanel, "Message_WarningGachaPt", true);
            GameObject message_4 = Util.Find (gachaDialoguePanel, "Message_WarningGem", true);

            // メッセージと挙動をセット
            main.SetLabelText ("message", string.Format(MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_FP"), paymentAmountTotal, gachaRound), message_1);
            main.SetLabelText ("button_txt", MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_YES"), Util.Find (message_1, "Button_Yes", true));
            main.SetLabelText ("button_txt", MasterDB.GetMessageGachaByCode ("CONFIRM_DIALOG_NO"), Util.Find (message_1, "Button_Back", true));

            // This variant uses Message_Gacha's own buttons and the friend handlers below, unlike
            // the gem and challenge dialogs.
            main.SetButtonMessage (Util.Find (message_1, "Button_Yes", true), "OnButtonConfirmFriendDialogYes", this.gameObject);
            main.SetButtonMessage (Util.Find (message_1, "Button_Back", true), "OnButtonConfirmFriendDialogBack", this.gameObject);

            gachaPointPanel.SetActive (true);

            message_1.SetActive (true);
            message_2.SetActive (false);
            message_3.SetActive (false);
            message_4.SetActive (false);

            gachaDialoguePanel.SetActive (true);


            // AndroidのBackボタンイベントをセット
            BackButtonController.SetTarget (this.gameObject, "OnButtonConfirmFriendDialogBack");
        }

        // 確認：はい
        public void OnButtonConfirmFriendDialogYes()
        {
            // Mirrors the gem Yes handler but closes the GachaPt panel that the friend dialog
            // opened.
            GameObject gachaPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GachaPt)", true);
            gachaPointPanel.SetActive (false);

            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            gachaDialoguePanel.SetActive (false);

            // Same handoff as the gem path; the buy task receives paymentType and paymentValue,
            // which tell the two payments apart.
            Context.gachaMain.SwitchTaskBuy (this);
        }

        // 確認：戻る
        public void OnButtonConfirmFriendDialogBack()
        {
            // Removes the back target registered by ShowConfirmFriendDialog, then hides its
            // panels.
            BackButtonController.Remove ();

            GameObject gachaPointPanel = Util.Find (main.objectUIRoot2D, "Panel(GachaPt)", true);
            gachaPointPanel.SetActive (false);

            GameObject gachaDialoguePanel = Util.Find (main.objectUIRoot2D, "Panel(GachaDialogue)", true);
            gachaDialoguePanel.SetActive (false);
        }

        private void ShowShortageGemDialog ()
        {
            // The shortage, box-full and confirmation paths are mutually exclusive within one
            // OnButton call.
            main.SetShortageGemDialog ();
        }

        private void ShowShortageFriendDialog ()
        {
            main.SetShortageFpDialog ();
        }

        private void ShowCardBoxFullDialog ()
        {
            main.SetCardBoxFullDialog ();
        }

        private void ShowUndefinedErrorDialog ()
        {
            
        }


	}
}
