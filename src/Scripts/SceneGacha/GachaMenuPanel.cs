/*
 * Builds and refreshes the gacha menu from a list of gacha stands. coInitialize hides the template
 * tabs and buy buttons and destroys earlier clones. It then fills the header labels and clones one
 * tab per stand and one buy button per in-stock gacha of the selected stand. It waits until both
 * clone passes have set their completion flags, then shows and repositions the grids. After that,
 * Update toggles the scroll arrows every frame from the clone counts and scroll values, and lets
 * MoveTab step the tab scroll while an arrow is held. Templates are found lazily and cached, and
 * DeleteGameObjects spares them so later passes can clone from them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SceneGacha
{
    // ガチャメニューの表示を制御する
    public class GachaMenuPanel : MonoBehaviour
    {
        /// <summary>
        /// Cached lookups that the Get methods below fill on first use; UnInitialize sets most of
        /// them back to null, so they are searched for again on the next pass.
        /// </summary>
        private GameObject panelTab;
        private GameObject panelText;
        private GameObject panelBanner;
        private GameObject gachaStandNormalTabBase;
        private GameObject gachaStandPremiumTabBase;
        private GameObject gachaStandNowTabBase;
        private GameObject gachaNormalBuyButtonBase;
        private GameObject gachaChallengeBuyButtonBase;
        private GameObject gachaChallengeBuyNextnBase;
        private GameObject gachaPremiumBuyButtonBase;
        /// <summary>
        /// Set to true when AddGachaStandTabs and AddGachaBuyButtons finish their loops;
        /// coInitialize waits until both are true before showing the menu.
        /// </summary>
        private bool isCompleteAddGachaStandTabs = false;
        private bool isCompleteAddGachaBuyButtons = false;

        // 矢印ボタン
        private GameObject arrowL;
        private GameObject arrowR;
        /// <summary>
        /// Unlike arrowL and arrowR, which follow the tab scroll, the up and down arrows sit under
        /// the parent object and follow the buy-button scroll.
        /// </summary>
        private GameObject offsetArrowUp;
        private GameObject offsetArrowDown;

        // ボタンの数
        private int gachaBuyButtonCount = 0;
        /// <summary>
        /// Number of clones created since the last coInitialize; Update uses both counts to decide
        /// whether any arrow can appear at all.
        /// </summary>
        private int gachaStandTabCount = 0;

        // 矢印ボタン押下状態
        private bool isPressArrowL = false;
        /// <summary>
        /// Held-arrow flags read by MoveTab; OnPressArrowLR leaves at most one of them true.
        /// </summary>
        private bool isPressArrowR = false;

        private void Awake()
        {
            // The arrows are resolved only here, so these objects must already exist under
            // PanelTab and under the parent when this component wakes.
            this.arrowL = Util.Find(this.GetPanelTab(), "arrowL");
            this.arrowR = Util.Find(this.GetPanelTab(), "arrowR");
            this.offsetArrowUp = Util.Find(this.gameObject.transform.parent.gameObject, "offset_arrowUp");
            this.offsetArrowDown = Util.Find(this.gameObject.transform.parent.gameObject, "offset_arrowDown");
        }

        private void Update()
        {
            // Tab arrows appear only with more than 4 tabs: the left arrow while the scroll is
            // above 0 and the right arrow while it is below 1. For example, 6 tabs at scrollValue
            // 0 show only arrowR.
            if (this.gachaStandTabCount > 0)
            {
                UIScrollBar bar = Util.GetComponent<UIScrollBar>(Util.Find(this.GetPanelTab(), "Items"));
                this.arrowL.SetActive(4 < this.gachaStandTabCount && 0.0f < bar.scrollValue);
                this.arrowR.SetActive(4 < this.gachaStandTabCount && bar.scrollValue < 1.0f);
                // MoveTab is driven only from here, so a held arrow scrolls the tabs only after at
                // least one tab exists.
                this.MoveTab();
            }

            if (this.gachaBuyButtonCount > 0)
            {
                UIScrollBar bar = Util.GetComponent<UIScrollBar>(this.gameObject);
                // Same rule for the buy buttons, with a threshold of 2; for example, 3 buttons at
                // scrollValue 1 show only the up arrow.
                this.offsetArrowUp.SetActive(2 < this.gachaBuyButtonCount && 0.0f < bar.scrollValue);
                this.offsetArrowDown.SetActive(2 < this.gachaBuyButtonCount && bar.scrollValue < 1.0f);
            }
        }

        private void OnDisable()
        {
            // Dropping the poster cache here means the next GachaPoster.Initialize starts a new
            // dictionary and downloads the posters again.
            Sollavo.Game.Gacha.GachaPoster.Instance.ClearPosters();
        }

        /// <summary>
        /// Coroutine, so it must be run through StartCoroutine. gachaStands needs a selected stand,
        /// because AddGachaBuyButtons is reached only for a selected one and the wait loop below
        /// ends only after it has run.
        /// </summary>
        public IEnumerator coInitialize(List<GachaStand> gachaStands)
        {
            DebugTool.Log(String.Empty);

            // The templates stay hidden; only their clones are switched on, so the templates never
            // appear in the lists.
            this.GetGachaStandNormalTabBase().SetActive(false);
            this.GetGachaStandPremiumTabBase().SetActive(false);
            this.GetGachaStandNowTabBase().SetActive(false);
            this.GetGachaPremiumBuyButtonBase().SetActive(false);
            this.GetGachaNormalBuyButtonBase().SetActive(false);
            this.GetGachaChallengeBuyButtonBase(0).SetActive(false);
            this.GetGachaChallengeBuyButtonBase(1).SetActive(false);
            this.GetGachaChallengeBuyButtonBase(2).SetActive(false);
            this.GetGachaChallengeBuyNextBase().SetActive(false);

            // Counters and completion flags restart so that the arrows and the wait loop reflect
            // only this pass.
            this.gachaBuyButtonCount = 0;
            this.gachaStandTabCount = 0;
            this.isCompleteAddGachaStandTabs = false;
            this.isCompleteAddGachaBuyButtons = false;

            // 矢印ボタン押下状態を初期化
            this.isPressArrowL = false;
            this.isPressArrowR = false;

            this.DeleteGameObjects();

            // Unity's Destroy takes effect at the end of the frame, so waiting one frame clears
            // the old clones before new ones are added under the same parents.
            yield return 0;

            main.SetLabelText("aLabel_menuTitle", MasterDB.GetMessageGachaByCode("TITLE1"), this.gameObject.transform.parent.gameObject);
            main.SetLabelText("aLabel_menuTitle2", MasterDB.GetMessageGachaByCode("TITLE2"), this.gameObject.transform.parent.gameObject);
            UserData.UserInfo userInfo = UserData.userData.info;

            // Without a card list the header shows the fixed numbers 4, 30 and 0 instead of user
            // values, although card_max_limit is still read from userInfo.
            if (UserData.userData.card_list == null)
            {
                main.SetLabelText("LabelTextCardNum", String.Format("{0}/{1}", 4, userInfo.card_max_limit), this.gameObject.transform.parent.gameObject);
                main.SetLabelText("LabelFriendPointNum", String.Format("{0}", 30), this.gameObject.transform.parent.gameObject);
                main.SetLabelText("LabelGemPointNum", String.Format("{0}", 0), this.gameObject.transform.parent.gameObject);
            }
            else
            {
                main.SetLabelText("LabelTextCardNum", String.Format("{0}/{1}", UserData.userData.card_list.Count, userInfo.card_max_limit), this.gameObject.transform.parent.gameObject);
                main.SetLabelText("LabelFriendPointNum", String.Format("{0}", userInfo.friend_point), this.gameObject.transform.parent.gameObject);
                main.SetLabelText("LabelGemPointNum", String.Format("{0}", userInfo.gem), this.gameObject.transform.parent.gameObject);
            }

            // A tab is built for every stand, whether selected or not.
            this.AddGachaStandTabs(gachaStands);

            // Each selected stand adds its buy buttons and overwrites the description and
            // recommend button, so with several selected stands the text panel ends up showing the
            // last one.
            foreach (var gachaStand in gachaStands)
            {
                if (gachaStand.isSelect == false)
                {
                    continue;
                }

                this.AddGachaBuyButtons(gachaStand.gachas);
                main.SetLabelText("contents/Label", gachaStand.gachaStandDescription, this.GetPanelText());

                GameObject buttonContents = Util.Find(this.GetPanelText(), "ButtonContents");
                // AddComponentIfNotExist reuses the existing component on later passes, and
                // SetInfo replaces its stored stand id.
                GachaRecommendButton button = Util.AddComponentIfNotExist<GachaRecommendButton>(buttonContents);
                button.SetInfo(gachaStand);

                GameObject scrollBarSObject = Util.Find(this.GetPanelText(), "ScrollBarS");
                UIScrollBar scrollBar = scrollBarSObject.GetComponent<UIScrollBar>();
                // Moves the description scroll back to its start for the text just set.
                scrollBar.scrollValue = 0;
            }

            // Both Add methods run synchronously, so the flags are normally set by now; this loop
            // only yields a frame while either one is false.
            while (this.isCompleteAddGachaStandTabs == false || this.isCompleteAddGachaBuyButtons == false)
            {
                yield return 0;
            }

            GameObject items = Util.Find(this.GetPanelTab(), "Items");
            // The buy-button list is scrolled back to the top before it is shown.
            Util.GetComponent<UIScrollBar>(this.gameObject).scrollValue = 0;
            this.SetActive(true);
            // Reposition runs after SetActive(true), so the grids lay out the newly activated
            // clones.
            Util.GetComponent<UIGrid>(items).Reposition();
            Util.GetComponent<UIGrid>(this.gameObject).Reposition();

            if (main.mainObj != null)
            {
                // After a successful gem purchase in the shop, the menu task is reactivated;
                // UnInitialize removes this callback again.
                Action onSuccessGemPurchase = (() =>
                {
                    Context.gachaMain.taskMenu.ReActive(true);
                });
                Util.GetComponent<ShopMenu>(main.mainObj.gameObject).SetOnSuccessGemPurchase(onSuccessGemPurchase);
            }
        }

        /// <summary>
        /// Counterpart to coInitialize: it hides the panels, destroys the clones and forgets the
        /// cached objects so that the next pass finds them again.
        /// </summary>
        public void UnInitialize()
        {
            DebugTool.Log(String.Empty);
            this.SetActive(false);
            this.DeleteGameObjects();

            this.panelTab = null;
            this.panelText = null;
            this.panelBanner = null;
            this.gachaStandNormalTabBase = null;
            this.gachaStandPremiumTabBase = null;
            this.gachaStandNowTabBase = null;
            this.gachaNormalBuyButtonBase = null;
            this.gachaPremiumBuyButtonBase = null;
            if (main.mainObj != null)
            {
                Util.GetComponent<ShopMenu>(main.mainObj.gameObject).SetOnSuccessGemPurchase(null);
            }
        }

        /// <summary>
        /// Lazy lookups: each finds its object under this object's parent on the first call and
        /// caches it, so this object must already have a parent.
        /// </summary>
        private GameObject GetPanelTab()
        {
            if (this.panelTab == null)
            {
                this.panelTab = Util.Find(this.gameObject.transform.parent.gameObject, "PanelTab");
            }
            return this.panelTab;
        }

        private GameObject GetPanelText()
        {
            if (this.panelText == null)
            {
                this.panelText = Util.Find(this.gameObject.transform.parent.gameObject, "PaneText");
            }
            return this.panelText;
        }

        private GameObject GetPanelBanner()
        {
            if (this.panelBanner == null)
            {
                this.panelBanner = Util.Find(this.gameObject.transform.parent.gameObject, "PanelBanner");
            }
            return this.panelBanner;
        }

        private GameObject GetGachaStandNormalTabBase()
        {
            if (this.gachaStandNormalTabBase == null)
            {
                this.gachaStandNormalTabBase = Util.Find(this.GetPanelTab(), "Button_normal");
            }
            return this.gachaStandNormalTabBase;
        }

        private GameObject GetGachaStandPremiumTabBase()
        {
            if (this.gachaStandPremiumTabBase == null)
            {
                this.gachaStandPremiumTabBase = Util.Find(this.GetPanelTab(), "Button_premium");
            }
            return this.gachaStandPremiumTabBase;
        }

        private GameObject GetGachaStandNowTabBase()
        {
            if (this.gachaStandNowTabBase == null)
            {
                this.gachaStandNowTabBase = Util.Find(this.GetPanelTab(), "Button_now");
            }
            return this.gachaStandNowTabBase;
        }

        /// <summary>
        /// The selected stand gets the "now" tab. Otherwise a stand whose first gacha has
        /// paymentValue 3 gets the normal tab and any other gets the premium tab, so an unselected
        /// stand needs at least one gacha.
        /// </summary>
        private GameObject GetGachaStandTabBase(GachaStand gachaStand)
        {
            GameObject ret = null;
            if (gachaStand.isSelect == true)
            {
                ret = this.GetGachaStandNowTabBase();
            }
            else if (gachaStand.gachas[0].paymentValue == 3L)
            {
                ret = this.GetGachaStandNormalTabBase();
            }
            else
            {
                ret = this.GetGachaStandPremiumTabBase();
            }
            return ret;
        }

        private GameObject GetGachaPremiumBuyButtonBase()
        {
            if (this.gachaPremiumBuyButtonBase == null)
            {
                this.gachaPremiumBuyButtonBase = Util.Find(this.gameObject, "item01_premium");
            }
            return this.gachaPremiumBuyButtonBase;
        }

        private GameObject GetGachaNormalBuyButtonBase()
        {
            if (this.gachaNormalBuyButtonBase == null)
            {
                this.gachaNormalBuyButtonBase = Util.Find(this.gameObject, "item01_normal");
            }
            return this.gachaNormalBuyButtonBase;
        }

        /// <summary>
        /// No caching here: every call searches again and overwrites the field. Status 1 gives
        /// item04_challengeResult, while 0 and every other value give item03_challenge, so 0 and 2
        /// return the same object.
        /// </summary>
        private GameObject GetGachaChallengeBuyButtonBase(int gachaChallengeStatus)
        {
            if (gachaChallengeStatus == 0)
            {
                this.gachaChallengeBuyButtonBase = Util.Find(this.gameObject, "item03_challenge");
            }
            else if (gachaChallengeStatus == 1)
            {
                this.gachaChallengeBuyButtonBase = Util.Find(this.gameObject, "item04_challengeResult");
            }
            else
            {
                this.gachaChallengeBuyButtonBase = Util.Find(this.gameObject, "item03_challenge");
            }
            return this.gachaChallengeBuyButtonBase;
        }

        private GameObject GetGachaChallengeBuyNextBase()
        {
            if (this.gachaChallengeBuyNextnBase == null)
            {
                this.gachaChallengeBuyNextnBase = Util.Find(this.gameObject, "ChallengeNext");
            }
            return this.gachaChallengeBuyNextnBase;
        }

        /// <summary>
        /// POINT payments with one of the four listed point types get the premium template, and
        /// GACHA_CHALLENGE payments get a challenge template chosen by challenge status. Everything
        /// else, including POINT payments with other point types, gets the normal template.
        /// </summary>
        private GameObject GetGachaBuyButtonBase(Gacha gacha)
        {
            GameObject ret = null;
            if (gacha.paymentType == (int)Constants.GachaPaymentType.POINT &&
            (gacha.paymentValue == (long)Constants.PointType.FILM ||
            gacha.paymentValue == (long)Constants.PointType.PRESIDENT ||
            gacha.paymentValue == (long)Constants.PointType.STAR_STONE ||
            gacha.paymentValue == (long)Constants.PointType.LUCKY_GEM))
            {
                ret = this.GetGachaPremiumBuyButtonBase();
            }
            else if (gacha.paymentType == (int)Constants.GachaPaymentType.GACHA_CHALLENGE)
            {
                ret = this.GetGachaChallengeBuyButtonBase(gacha.gachaChallengeStatus);
            }
            else
            {
                ret = this.GetGachaNormalBuyButtonBase();
            }
            return ret;
        }

        // ガチャ種類の選択ボタンをリストに追加
        public void AddGachaStandTabs(List<GachaStand> gachaStands)
        {
            // Clones are numbered from 1 and formatted to four digits; for example, the third
            // stand's tab is named 0003.
            int id = 0;

            foreach (GachaStand gachaStand in gachaStands)
            {
                GameObject gachaStandTabButtonBase = this.GetGachaStandTabBase(gachaStand);

                GameObject gachaStandTabButton = UnityEngine.Object.Instantiate(gachaStandTabButtonBase) as GameObject;
                // Copying the parent and local transform puts the clone in the same list as its
                // template, and the grid positions it later.
                gachaStandTabButton.transform.parent = gachaStandTabButtonBase.transform.parent;
                gachaStandTabButton.transform.localPosition = gachaStandTabButtonBase.transform.localPosition;
                gachaStandTabButton.transform.localRotation = gachaStandTabButtonBase.transform.localRotation;
                gachaStandTabButton.transform.localScale = gachaStandTabButtonBase.transform.localScale;
                GachaStandTab tabButton = Util.AddComponentIfNotExist<GachaStandTab>(gachaStandTabButton);
                tabButton.SetInfo(gachaStand);
                gachaStandTabButton.name = String.Format("{0:D4}", ++id);
                gachaStandTabButton.SetActive(true);
                // One increment per stand, so the count equals gachaStands.Count once the loop
                // ends.
                this.gachaStandTabCount++;
            }

            this.isCompleteAddGachaStandTabs = true;
        }

        // ガチャ種類を購入するボタンをリストに追加
        public void AddGachaBuyButtons(List<Gacha> gachas)
        {
            // Numbering restarts at 1 on each call.
            int id = 0;

            foreach (Gacha gacha in gachas)
            {
                // A gacha with stock of zero or less gets no button and is not counted, so the
                // numbering stays contiguous over the shown buttons.
                if (gacha.stock <= 0)
                {
                    continue;
                }

                GameObject gachaBuyButtonBase = this.GetGachaBuyButtonBase(gacha);

                GameObject gachaBuyButton = UnityEngine.Object.Instantiate(gachaBuyButtonBase) as GameObject;
                gachaBuyButton.transform.parent = gachaBuyButtonBase.transform.parent;
                gachaBuyButton.transform.localPosition = gachaBuyButtonBase.transform.localPosition;
                gachaBuyButton.transform.localRotation = gachaBuyButtonBase.transform.localRotation;
                gachaBuyButton.transform.localScale = gachaBuyButtonBase.transform.localScale;
                GachaBuyButton buyButton = Util.AddComponentIfNotExist<GachaBuyButton>(gachaBuyButton);
                gachaBuyButton.name = String.Format("{0:D4}", ++id);
                // Challenge gachas use SetInfoChallenge, which matches the challenge template
                // chosen in GetGachaBuyButtonBase.
                if (gacha.paymentType == (int)Constants.GachaPaymentType.GACHA_CHALLENGE)
                {
                    buyButton.SetInfoChallenge(gacha);
                }
                else
                {
                    buyButton.SetInfo(gacha);
                }
                this.gachaBuyButtonCount++;
            }

            this.isCompleteAddGachaBuyButtons = true;
        }

        // PanelTabとPanelのGameObjectを削除
        public void DeleteGameObjects()
        {
            // Everything under Items except the three tab templates is destroyed, which removes
            // the clones made by AddGachaStandTabs.
            GameObject items = Util.Find(this.GetPanelTab(), "Items");
            foreach (GameObject child in Util.GetAllChild(items))
            {
                if (child == this.GetGachaStandNowTabBase())
                {
                    continue;
                }
                else if (child == this.GetGachaStandNormalTabBase())
                {
                    continue;
                }
                else if (child == this.GetGachaStandPremiumTabBase())
                {
                    continue;
                }

                UnityEngine.Object.Destroy(child);
            }

            // The buy-button side works the same way: every child of this object except the buy
            // templates and ChallengeNext is destroyed.
            foreach (GameObject child in Util.GetAllChild(this.gameObject))
            {
                if (child == this.GetGachaPremiumBuyButtonBase())
                {
                    continue;
                }
                else if (child == this.GetGachaNormalBuyButtonBase())
                {
                    continue;
                }
                else if (child == this.GetGachaChallengeBuyButtonBase(0))
                {
                    continue;
                }
                else if (child == this.GetGachaChallengeBuyButtonBase(1))
                {
                    continue;
                }
                else if (child == this.GetGachaChallengeBuyButtonBase(2))
                {
                    continue;
                }
                else if (child == this.GetGachaChallengeBuyNextBase())
                {
                    continue;
                }
                // Destroy is deferred to the end of the frame, so a caller that rebuilds right
                // away must wait a frame first, as coInitialize does.
                UnityEngine.Object.Destroy(child);
            }
        }

        // GameObjectの表示切り替え
        public void SetActive(bool active)
        {
            // With true, the banner panel is left as it is; it is only switched when active is
            // false.
            this.gameObject.SetActive(active);
            this.GetPanelTab().gameObject.SetActive(active);
            this.GetPanelText().gameObject.SetActive(active);

            if (!active)
            {
                this.GetPanelBanner().gameObject.SetActive(active);
            }
        }

        // 矢印ボタンを押下した場合に状態を保持
        public void OnPressArrowLR(GameObject arrow)
        {
            // Compares the pressed object's name: arrowL sets only the left flag, arrowR only the
            // right flag, and any other name clears both.
            this.isPressArrowL = arrow.name == "arrowL";
            this.isPressArrowR = arrow.name == "arrowR";
        }

        // 矢印ボタンを離した際に押下状態を解除
        public void OnReleaseArrowLR()
        {
            this.isPressArrowL = false;
            this.isPressArrowR = false;
        }

        // ガチャ種類のタブを移動
        public void MoveTab()
        {
            // Runs every frame from Update, and each frame an arrow is held moves the tab scroll
            // by 0.1.
            if (!this.isPressArrowL && !this.isPressArrowR)
            {
                return;
            }

            GameObject items = Util.Find(this.GetPanelTab(), "Items");
            UIScrollBar scrollbar = Util.GetComponent<UIScrollBar>(items);

            if (this.isPressArrowL)
            {
                // Steps left by 0.1 while the value is above 0, and clears the flag once it reads
                // exactly 0, so a held arrow stops at the left end.
                scrollbar.scrollValue = 0 < scrollbar.scrollValue ? scrollbar.scrollValue - 0.1f : 0;
                if (scrollbar.scrollValue == 0)
                {
                    this.isPressArrowL = false;
                }
            }
            if (this.isPressArrowR)
            {
                // Mirror of the left case, stepping toward 1 and stopping there.
                scrollbar.scrollValue = scrollbar.scrollValue < 1 ? scrollbar.scrollValue + 0.1f : 1;
                if (scrollbar.scrollValue == 1)
                {
                    this.isPressArrowR = false;
                }
            }
        }
    }
}
