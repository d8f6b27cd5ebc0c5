/*
 * Shows an area-clear result panel that lists up to three quest rewards and plays its reveal
 * animation. `Instance` instantiates the panel under the dialog camera and calls `Init`, which
 * wires the confirm button and then hides the panel. `Play` fills the reward slots, shows the
 * panel and starts the `PlayAnime` coroutine, which runs the panel animation, then reveals the
 * item row and notice and hands off to `WaitAnimationEnd`. The two stored actions are shared
 * between the coroutines and `OnButtonConfirm`: an animation-end action is consumed once, either
 * when the animation finishes or on the first confirm press, and only a later press closes and
 * destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.ResponseSub.Quest;
using UnityEngine;

namespace BraleTor
{
    /// <summary>
    /// エリアクリアリザルトのクラス
    /// </summary>
    public class AreaClearResult : MonoBehaviour
    {
        /// <summary>
        /// アニメーション終了時アクション
        /// </summary>
        Action _AnimeEndAction = null;

        /// <summary>
        /// 閉じる操作アクション
        /// </summary>
        Action _CloseAction = null;

        /// <summary>
        /// エリアクリアリザルトの機能を初期化して、シーンに搭載する
        /// </summary>
        public static AreaClearResult Instance()
        {
            GameObject prefab = Util.ResourceLoad<GameObject>("Prefab/BattleResult/Panel(Menu91BattleResultAreaClear)");
            // The dialog camera is looked up by name; when none is found, the camera held on
            // `main` is used, so the panel always gets a parent.
            GameObject dialogCamera = Util.FindActive("DialogCamera", true);
            if(dialogCamera == null)
            {
                dialogCamera = main.objectDialogCamera;
            }
            GameObject newObj = (GameObject)Instantiate(prefab);
            // Parenting first and then resetting scale and local position keeps the prefab at unit
            // scale, placed 50 units along z in front of the camera.
            newObj.transform.parent = dialogCamera.transform;
            newObj.transform.localScale = Vector3.one;
            newObj.transform.localPosition = new Vector3(0, 0, 50);
            // The component is added at runtime rather than taken from the prefab, so `Init` must
            // run here before `Play` can find the button and labels.
            AreaClearResult result = newObj.AddComponent<AreaClearResult>();
            result.Init();

            return result;
        }

        /// <summary>
        /// エリアリザルトを初期化する
        /// </summary>
        public void Init()
        {
            // 「Close」ボタンのターゲットを設定
            GameObject buttonOK = Util.Find(this.gameObject, "Button_Back", true);
            // Clicks on the button's Background child are sent by message name to this object, so
            // `OnButtonConfirm` must keep exactly the name set below.
            UIButtonMessage buttonMessage = Util.Find(buttonOK, "Background", true).GetComponent<UIButtonMessage>();

            buttonMessage.target = this.gameObject;
            buttonMessage.functionName = "OnButtonConfirm";

            main.SetLabelText("label", MasterDB.GetMessageButtonByCode("ACCEPT"), buttonOK);

            // メッセージ類に値を入れる
            main.SetLabelText("ClassupAmin/Background/Sprite (ClassUpTitle2)", MasterDB.GetMessageQuestByCode("AREA_CLEAR_RESULT_TITLE"), this.gameObject);
            main.SetLabelText("Label_Notice", MasterDB.GetMessageQuestByCode("AREA_CLEAR_RESULT_NOTICE"), this.gameObject);

            // The panel stays hidden after setup until `Play` activates it.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// エリアクリアリザルトを再生する
        /// </summary>
        /// <param name="rewardList">報酬リスト</param>
        /// <param name="closeAction">閉じた時のイベント</param>
        /// <param name="animeEndAction">アニメーション終了時アクション</param>
        public void Play(List<QuestReward> rewardList, Action closeAction, Action animeEndAction = null)
        {
            // アイテム報酬系
            GameObject item = Util.Find (this.gameObject, "Item", true);
            int count = rewardList.Count;
            // At most three rewards are shown; e.g. five rewards give count 3 and two rewards give
            // count 2.
            count = (count > 3) ? 3 : count;
            for (int i = 0; i < 3; i++)
            {
                GameObject itemContents = Util.Find (item, "ItemContents" + i, true);
                if (i < count)
                {
                    SetReward(itemContents, rewardList[i]);
                }
                else
                {
                    // Slots past the reward count are passed a null reward, which hides them, so
                    // leftover slots never show stale items.
                    SetReward(itemContents, null);
                }
            }

            UIGrid grid = Util.GetComponent<UIGrid>(item, true);
            // The row is shifted left by half a cell for each shown reward; the cast applies to
            // `cellWidth` before the integer division, so a cell width of 120 with count 3 gives
            // 100 - 60 * 3 = -80, and count 0 gives 100.
            int itemPosX = (100 - (int)grid.cellWidth / 2 * count);
            item.transform.localPosition = new Vector3(itemPosX, item.transform.localPosition.y, item.transform.localPosition.z);
            grid.repositionNow = true;
            // The item row and notice start hidden and are revealed by `PlayAnime` once the first
            // animation ends.
            item.SetActive(false);
            Util.Find (this.gameObject, "Label_Notice", true).SetActive(false);

            GameObject animeRoot = Util.Find (this.gameObject, "AnimationRoot", true);
            animeRoot.SetActive(false);
            this.gameObject.SetActive(true);
            AudioToolkitRequest.PlaySE ("se_sucs_syokaku");
            StartCoroutine(PlayAnime());

            // The actions are stored after the coroutine starts; this still works because
            // `PlayAnime` yields a frame before anything can read them.
            _CloseAction = closeAction;
            _AnimeEndAction = animeEndAction;
        }

        /// <summary>
        /// エリアリザルトアニメを再生する
        /// </summary>
        /// <returns>IEnumerator</returns>
        private IEnumerator PlayAnime()
        {
            // Waiting one frame lets the panel activated in `Play` become live before its
            // animation starts.
            yield return 0;

            // 終わるまで待機
            Animation anime = this.gameObject.GetComponent<Animation>();
            anime.Play();
            while (this.animation.isPlaying)
            {
                yield return 0;
            }
            
            GameObject animeRoot = Util.Find (this.gameObject, "AnimationRoot", true);
            GameObject item = Util.Find (animeRoot, "Item", true);
            animeRoot.SetActive(true);
            item.SetActive(true);
            anime = Util.GetComponent<Animation>(animeRoot, true);
            
            // 終わるまで待機
            while (this.animation.isPlaying)
            {
                yield return 0;
            }
            Util.Find (this.gameObject, "Label_Notice", true).SetActive(true);

            // Waiting for the inner animation runs in a separate coroutine, so the notice is
            // already visible while it plays.
            StartCoroutine(WaitAnimationEnd(anime));
        }

        public void OnButtonConfirm()
        {
            // While an animation-end action is still pending, the first press only runs it and
            // clears it; the panel stays open until the next press.
            if (_AnimeEndAction != null)
            {
                _AnimeEndAction();
                _AnimeEndAction = null;
                return;
            }

            // The panel is hidden before the close action runs and is destroyed after it, so the
            // callback never sees it on screen.
            this.gameObject.SetActive(false);
            if (_CloseAction != null)
            {
                _CloseAction();
            }

            Destroy(this.gameObject);
        }

        private IEnumerator WaitAnimationEnd(Animation animation)
        {
            while (animation.isPlaying)
            {
                yield return 0;
            }

            // The action is cleared after it runs, so it fires once even if the confirm button
            // already consumed it.
            if (_AnimeEndAction != null)
            {
                _AnimeEndAction();
                _AnimeEndAction = null;
            }
        }

        private void SetReward(GameObject itemObject, QuestReward reward)
        {
            if (itemObject == null)
            {
                return;
            }

            if (reward == null)
            {
                itemObject.SetActive(false);
                return;
            }

            // The reward id is cast to int to look up the currency image, whose battle-result
            // width and height set the sprite's x and y scale while its z scale is kept.
            MasterDB.CurrencyImage currency = MasterDB.GetCurrencyImageById((int)reward.reward_id);
            UISprite sprite = Util.FindAndGetComponent<UISprite>(itemObject, "Sprite");
            sprite.spriteName = currency.image;
            // サイズ
            sprite.transform.localScale = new Vector3(currency.battle_result_width, currency.battle_result_height, sprite.transform.localScale.z);

            main.SetLabelText("Label_Num", reward.reward_amount.ToString(), itemObject);
            main.SetLabelText("Label_X", "x", itemObject);

            itemObject.SetActive(true);
        }
    }
}
