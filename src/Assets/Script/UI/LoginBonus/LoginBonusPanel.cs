/*
 * Plays the login bonus sequence on a panel prefab: first the daily bonus strip, then each
 * campaign bonus in turn, and at the end it deactivates and destroys itself. ShowLoginBonusPanel
 * creates the panel under a parent. Start then runs Init, which looks up and hides the three root
 * objects, and starts coShowLoginBonus. That coroutine calls NormalBonusInit to fill five grid
 * items and build the two ordered reveal lists, and plays them through coShowNormalBonus. For each
 * campaign it fills the shared CampaignBonus object through CampaignBonusInit and shows it with
 * coShowCampaignBonus. Mouse taps advance each step, and a tap during the reveal animations skips
 * them to their end through SkipAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SupportClass;


/// <summary>
/// LoginBonusPanel
/// </summary>
public class LoginBonusPanel : MonoBehaviour
{
    /// <summary>
    /// Root objects found by name in Init. NormalShining is a child of NormalBonus, and the one
    /// CampaignBonus object is refilled and reused for every campaign.
    /// </summary>
    GameObject NormalBonus;
    GameObject NormalShining;
    GameObject CampaignBonus;

    /// <summary>
    /// Objects revealed in order by coShowNormalBonus. BeforeGet holds the background, the
    /// separator and the five day items, shown before the GetAll animation. AfterGet holds today's
    /// get-message label, shown after it. NormalBonusInit rebuilds both lists.
    /// </summary>
    List<GameObject> NormalObjectBeforeGet;
    List<GameObject> NormalObjectAfterGet;

    bool isInit = false;




    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Init();

        //メインコルーチン開始
        StartCoroutine(coShowLoginBonus());
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
    }


    /// <summary>
    /// Init
    /// </summary>
    void Init()
    {
        // The flag makes repeat calls return early, so the lookups and the hiding run only once
        // per instance.
        if (this.isInit)
        {
            return;
        }

        //最初に開くボーナス
        this.NormalBonus = Util.Find(this.gameObject, "NormalBonus");
        this.NormalBonus.SetActive(false);

        //背景のキラキラ（回転）のオブジェクト
        this.NormalShining = Util.Find(NormalBonus, "Shining");
        this.NormalShining.SetActive(false);

        //キャンペーンボーナスは最初は非表示
        this.CampaignBonus = Util.Find(this.gameObject, "CPBonus");
        this.CampaignBonus.SetActive(false);

        this.isInit = true;
    }


    /// <summary>
    /// Show LoginBonus
    /// </summary>
    /// <returns>
    /// IEnumerator
    /// </returns>
    IEnumerator coShowLoginBonus()
    {
        // Clears the back-button target while the sequence runs; Remove is called once the
        // sequence has finished.
        BackButtonController.SetTarget(null, string.Empty);

        //前準備
        this.NormalBonusInit();

        //最初に開くボーナス
        yield return StartCoroutine(this.coShowNormalBonus());

        // Campaigns are shown only when the server response holds a non-empty campaign_list.
        // Otherwise the panel closes right after the tap on the normal bonus.
        if (WebUtil.rewardLoginReceive.campaign_list != null &&
            WebUtil.rewardLoginReceive.campaign_list.Count > 0)
        {
            //キャンペーンボーナスがあるならアニメーションを逆再生して開いたボーナスを閉じる
            this.NormalBonus.animation.Play("outNormal");
            // Waiting on IsPlaying frame by frame lets the close animation finish before the
            // object is hidden.
            while (this.NormalBonus.animation.IsPlaying("outNormal"))
            {
                yield return 0;
            }
            this.NormalBonus.SetActive(false);

            //キャンペーンボーナス（全部）を表示
            int cnt = 1;
            foreach (WebUtil.CampaignLoginBonus campaign in WebUtil.rewardLoginReceive.campaign_list)
            {
                //前準備
                CampaignBonusInit(campaign);

                //開いた状態を表示
                yield return StartCoroutine(this.coShowCampaignBonus());

                //タップして開いた状態を表示の場合タップで連続で表示するためにアニメーション
                if (cnt < WebUtil.rewardLoginReceive.campaign_list.Count)
                {
                    // The close animation plays between campaigns but not after the last one. With
                    // three campaigns, cnt takes this branch at 1 and 2, and the third campaign
                    // stays open until the panel is destroyed.
                    CampaignBonus.animation.Play("outCP");
                    while (CampaignBonus.animation.IsPlaying("outCP"))
                    {
                        yield return 0;
                    }
                    cnt++;
                }

            }
            
        }

        //自殺
        if (gameObject.activeSelf)
        {
            // Destroy is deferred to the end of the frame and no yield follows, so Remove below
            // still runs. LoginBonus.state is set false only when the panel was still active.
            gameObject.SetActive(false);
            Destroy(gameObject);
            LoginBonus.state = false;
        }

        BackButtonController.Remove();
    }


    /// <summary>
    /// Show NormalBonus
    /// </summary>
    /// <returns>
    /// IEnumerator
    /// </returns>
    IEnumerator coShowNormalBonus()
    {
        // Once a tap sets this flag it is never reset. Every remaining reveal animation in the
        // method, GetAll included, then jumps to its end as soon as it starts.
        bool isSkip = false;

        NormalBonus.SetActive(true);
        AudioToolkitRequest.PlaySE("se_login_win_01");

        //各種アイテムアニメーション
        int count = 0;
        foreach (GameObject obj in NormalObjectBeforeGet)
        {
            obj.SetActive(true);

            // Items with a child named anim animate that child; the rest animate themselves.
            GameObject anim = Util.Find(obj, "anim", false);
            if (anim == null)
            {
                //anim objが存在しないアイテムたち
                anim = obj;
            }
            anim.animation.Play();
            
            // count follows the BeforeGet order built by NormalBonusInit: background is 1,
            // separator is 2, and the five day items are 3 to 7. The extra sound therefore plays
            // for each day item only.
            if (++count >= 3)
            {
                AudioToolkitRequest.PlaySE("se_login_cd");
            }
            

            while (anim.animation.isPlaying)
            {
                if (isSkip)
                {
                    this.SkipAnimation(anim);
                    break;
                }

                // The tap is only recorded here. The skip takes effect at the next frame's check,
                // and at once for every later animation.
                if (Input.GetMouseButtonDown(0))
                {
                    isSkip = true;
                }
                yield return 0;
            }
        }


        //いっぱいもらったアニメーション
        gameObject.animation.Play("GetAll");
        AudioToolkitRequest.PlaySE("se_login_get");

        while (gameObject.animation.IsPlaying("GetAll"))
        {
            if (isSkip)
            {
                this.SkipAnimation(gameObject);
                break;
            }

            if (Input.GetMouseButtonDown(0))
            {
                isSkip = true;
            }
            yield return 0;
        }


        foreach (GameObject obj in NormalObjectAfterGet)
        {
            obj.SetActive(true);

            GameObject anim = Util.Find(obj, "anim", false);
            if (anim == null)
            {
                //anim objが存在しないアイテムたち
                anim = obj;
            }
            anim.animation.Play();

            while (anim.animation.isPlaying)
            {
                if (isSkip)
                {
                    this.SkipAnimation(anim);
                    break;
                }

                if (Input.GetMouseButtonDown(0))
                {
                    isSkip = true;
                }
                yield return 0;
            }
        }


        // The shining turns on only after all reveals. The coroutine then waits for one more tap
        // before returning to coShowLoginBonus.
        NormalShining.SetActive(true);


        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                AudioToolkitRequest.PlaySE("se_tap_01");
                break;
            }
            yield return 0;
        }

    }


    /// <summary>
    /// Rebuilds both reveal lists and fills grid items Item01 to Item05 with today's reward and the
    /// next four days. Each item is hidden so coShowNormalBonus can reveal it.
    /// </summary>
    void NormalBonusInit()
    {
        NormalObjectBeforeGet = new List<GameObject>();
        NormalObjectAfterGet = new List<GameObject>();

        //背景
        GameObject bg = Util.Find(this.gameObject, "Background");
        NormalObjectBeforeGet.Add(bg);  //あとでアニメーションするので登録
        bg.SetActive(false);

        //区切り線
        GameObject seleter = Util.Find(NormalBonus, "SlicedSprite (partition_wh)");
        NormalObjectBeforeGet.Add(seleter);     //あとでアニメーションするので登録
        seleter.SetActive(false);


        //前準備
        WebUtil.RewardLoginReceive rewardLoginReceive = WebUtil.rewardLoginReceive;

        // data holds the sheet for login_sheet and is replaced by the next_login_sheet entry once
        // the day count runs past the sheet's seven days.
        int sheet = rewardLoginReceive.login_sheet;
        LoginBonusData.Sheet data;
        LoginBonusData.login_sheet_list.TryGetValue(sheet, out data);



        GameObject uiGrid = Util.Find(NormalBonus, "UIGrid");

        //ログイン日数選定
        int row = rewardLoginReceive.login_num;

        //シート内の曜日アイテム数
        int daysInSheet = 7;

        //表示するボーナス数は(UIGridのアイテム数)と固定なので穴埋め方式で以下ループ
        //今日とその後4日分アイテムに表示する(ItemNumで調べるのではなくアイテム数決めうち)
        for (int i = 1; i <= 5; i++)
        {
            GameObject uiItem = Util.Find(uiGrid,
                string.Format("Item{0:00}", i));

            // Worked example: login_num 6 gives rows 6 and 7 (SAT, SUN) from the current sheet.
            // Row 8 then becomes 1, and the next sheet supplies MON, TUE and WED. Starting within
            // 1 to 7, five items need at most one wrap.
            if (row > daysInSheet)
            {
                //日数がシートの日数上限を超えた場合はシートを次のシートに変更
                row -= daysInSheet;     //日数をシートの次のシートの増加数に調整                

                sheet = rewardLoginReceive.next_login_sheet; //シートを次のシートに変更
                LoginBonusData.login_sheet_list.TryGetValue(sheet, out data);
            }


            // 選択されたログイン日数による各リストへのアクセスコードを生成
            string code = string.Empty;
            long reward_id = 0;
            // A row outside 1 to 7 matches no case and leaves code empty and reward_id 0.
            switch (row)
            {
                case 1:
                    code = MasterDB.GetMessageLoginbonusByCode("MON");
                    reward_id = data.mon_reward_id;
                    break;
                case 2:
                    code = MasterDB.GetMessageLoginbonusByCode("TUE");
                    reward_id = data.tue_reward_id;
                    break;
                case 3:
                    code = MasterDB.GetMessageLoginbonusByCode("WED");
                    reward_id = data.wed_reward_id;
                    break;
                case 4:
                    code = MasterDB.GetMessageLoginbonusByCode("THU");
                    reward_id = data.thu_reward_id;
                    break;
                case 5:
                    code = MasterDB.GetMessageLoginbonusByCode("FRI");
                    reward_id = data.fri_reward_id;
                    break;
                case 6:
                    code = MasterDB.GetMessageLoginbonusByCode("SAT");
                    reward_id = data.sat_reward_id;
                    break;
                case 7:
                    code = MasterDB.GetMessageLoginbonusByCode("SUN");
                    reward_id = data.sun_reward_id;
                    break;
            }

            main.SetLabelText("anim/Label/LabelToday", code, uiItem);

            GameObject card = Util.Find(uiItem, "anim/CardFace");
            card.SetActive(false);

            GameObject icon = Util.Find(uiItem, "anim/iconZn01");
            icon.SetActive(false);

            LoginBonusData.Reward reward;
            LoginBonusData.login_reward_list.TryGetValue(reward_id, out reward);
            // reward_type 1 fills the card face. Any other type is treated as a currency and shows
            // the icon, scaled to the currency's box width and height.
            if (reward.reward_type == 1)
            {
                MasterDB.RewardCard rewardCard =
                    MasterDB.GetRewardCardById(reward.reward_value);
                CardInfo cardinfo = MasterDBUtil.MakeCardInfo(rewardCard.card_id,
                    rewardCard.card_level, rewardCard.rank, false, false);

                main.SetCardFace(Util.Find(uiItem, "anim"), cardinfo, true);


                Destroy(card.GetComponent<UIPanel>());
                card.SetActive(true);

            }
            else
            {
                MasterDB.CurrencyImage currency =
                    MasterDB.GetCurrencyImageById((int) reward.reward_value);

                UISprite sprite = icon.GetComponent<UISprite>();
                sprite.spriteName = currency.image_back;
                
                //箱サイズ変更
                icon.transform.localScale =
                    new Vector3(currency.present_box_width, currency.present_box_height, 1.0f);

                icon.SetActive(true);

            }

            main.SetLabelText("anim/Label/Labelnum", reward.reward_num.ToString(), uiItem);
            NormalObjectBeforeGet.Add(uiItem);
            uiItem.SetActive(false);

            // Only the first item, today's reward, sets the get label. The GET message is a format
            // string that receives the item name from GetItemName.
            if (i == 1)
            {
                string item = GetItemName(reward.reward_type, reward.reward_value, reward.reward_num);
                item = string.Format(
                    MasterDB.GetMessageLoginbonusByCode("GET"), item);

                GameObject label = Util.Find(NormalBonus, "LabelGet");
                label.GetComponent<UILabel>().text = item;

                NormalObjectAfterGet.Add(label);
                label.SetActive(false);
            }

            // row advances one day per grid item, which makes the wrap check above apply to later
            // items.
            row++;  // 次の項目の為にインクリメント
        }
    }

    /// <summary>
    /// Plays the shared campaign object's opening animation, then waits for a tap, playing a sound
    /// on it, before returning to the campaign loop.
    /// </summary>
    IEnumerator coShowCampaignBonus()
    {
        CampaignBonus.SetActive(true);
        CampaignBonus.animation.Play("inCP");
        AudioToolkitRequest.PlaySE("se_login_win_01");

        while (CampaignBonus.animation.IsPlaying("inCP"))
        {
            yield return 0;
        }


        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                AudioToolkitRequest.PlaySE("se_tap_01");
                break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Fills the shared campaign object for one campaign: title, end date, and one row per reward
    /// cloned from the ItemBase template, with LineBase clones between the rows.
    /// </summary>
    void CampaignBonusInit(WebUtil.CampaignLoginBonus campaign)
    {
        //ボーナス名タイトルセット
        main.SetLabelText("Label/LabelTitle", campaign.detail, CampaignBonus);

        //ボーナス終了日セット
        main.SetLabelText("Label/Labeldate", campaign.end_at.ToString("yyyy/MM/dd H:mm"), CampaignBonus);


        GameObject grid = Util.Find(CampaignBonus, "List/UITable");
        GameObject item = Util.Find(grid, "ItemBase");
        GameObject line = Util.Find(grid, "LineBase");

        //再利用があり得るのでリワードコンポーネント削除時に付属するItemとLine破棄
        foreach (Transform trans in grid.transform)
        {
            GameObject gameObj = trans.gameObject;
            // Clears rows cloned for an earlier campaign and keeps the two templates. Destroy is
            // deferred, so removing objects while iterating the transform does not disturb the
            // loop.
            if (gameObj == grid || gameObj == item || gameObj == line)
            {
                continue;
            }
            gameObj.SetActive(false);
            Destroy(gameObj);
        }

        //報酬リストのアイテム摘出
        int cnt = 1;
        foreach (WebUtil.LoginRewardInfo info in campaign.reward_list)
        {
            //アイテムクローン
            GameObject clone = Instantiate(item) as GameObject;
            clone.transform.parent = item.transform.parent;
            clone.transform.localPosition = item.transform.localPosition;
            clone.transform.localScale = item.transform.localScale;
            clone.name = string.Format("{0}item", cnt);

            // Both reward visuals start hidden. Type 1 shows the card face, type 2 shows the
            // currency icon, and any other type shows neither.
            GameObject card = Util.Find(clone, "CardFace");
            card.SetActive(false);

            GameObject icon = Util.Find(clone, "iconZn01");
            icon.SetActive(false);

            //中身入れ替え
            if (info.reward_type == 1)
            {
                //カードの場合
                MasterDB.RewardCard rewardCard =
                    MasterDB.GetRewardCardById(info.reward_value);
                CardInfo cardinfo = MasterDBUtil.MakeCardInfo(rewardCard.card_id,
                    rewardCard.card_level, rewardCard.rank, false, false);

                main.SetCardFace(clone, cardinfo, true);
                card.SetActive(true);

            }
            else if (info.reward_type == 2)
            {
                MasterDB.CurrencyImage currency =
                    MasterDB.GetCurrencyImageById((int) info.reward_value);

                UISprite sprite = icon.GetComponent<UISprite>();
                sprite.spriteName = currency.image_back;

                icon.transform.localScale =
                    new Vector3(currency.present_box_width, currency.present_box_height, 1.0f);
                icon.SetActive(true);
            }

            //テキストを取り出す
            string itemName = GetItemName(info.reward_type, info.reward_value, info.reward_num);
            main.SetLabelText("LabelItem", itemName, clone);

            clone.SetActive(true);

            // Separators go only between rows. With three rewards, 1line and 2line follow the
            // first and second items.
            if (cnt < campaign.reward_list.Count)
            {
                GameObject lineClone = Instantiate(line) as GameObject;
                lineClone.transform.parent = line.transform.parent;
                lineClone.transform.localPosition = line.transform.localPosition;
                lineClone.transform.localScale = line.transform.localScale;
                lineClone.name = string.Format("{0}line", cnt);
                lineClone.SetActive(true);
            }

            cnt++;
        }

        // The templates are hidden so only the clones appear. repositionNow asks the UITable to
        // lay out the new rows again.
        item.SetActive(false);
        line.SetActive(false);
        grid.GetComponent<UITable>().repositionNow = true;
    }


    /// <summary>
    /// Builds a reward's display text. A card with count 2 gives the bracketed rarity name, the
    /// card name, then x2. Currency types 2 and 3 put the count before the name; other currencies
    /// give the name, x, then the count. Any reward_type besides 1 or 2 returns an empty string.
    /// </summary>
    string GetItemName(int reward_type, long reward_value, int reward_num)
    {
        string str = string.Empty;

        //片変っとやねんけどもカードだけ例外。
        if (reward_type == 1)
        {
            //カードの場合
            MasterDB.RewardCard rewardCard =
                MasterDB.GetRewardCardById(reward_value);

            //カード取得
            CardInfo cardinfo =
                MasterDBUtil.MakeCardInfo(rewardCard.card_id, rewardCard.card_level, rewardCard.rank, false, false);

            MasterDBCardInfo.Row rowCardInfo = MasterDBCardInfo.ByCardID(cardinfo.cardID);
            MasterDBCardRarity.Row rarity = MasterDBCardRarity.ByCardRarity(cardinfo.rarity, cardinfo.cardMode);

            str += "[" + rarity.rarity_name + "]";
            //カード名取得
            str += rowCardInfo.card_name;

            str += "x";
            str += reward_num.ToString();

        }
        else if (reward_type == 2)
        {
            MasterDB.Currency currency =
                MasterDB.GetCurrencyById((int) reward_value);

            if (currency.currency_type == 2 || currency.currency_type == 3)
            {
                //aくん、bくん、zn付与はx表記しない
                str += reward_num.ToString();
                str += currency.currency_name;
                
            }
            else
            {
                str += currency.currency_name;
                str += "x";
                str += reward_num.ToString();

            }
        }

        return str;
    }

    /// <summary>
    /// Moves the first animation found playing on target to its end by setting its time to the clip
    /// length. If nothing is playing, it returns without change.
    /// </summary>
    void SkipAnimation(GameObject target)
    {
        //アニメーション名を取得
        string myAnimeName = string.Empty;
        foreach (AnimationState animeState in target.animation)
        {
            //再生中のアニメは一度に１つしかありえないので最初に見つかったアニメのみ登録
            if (target.animation.IsPlaying(animeState.name))
            {
                myAnimeName = animeState.name;
                break;
            }
        }

        if (string.IsNullOrEmpty(myAnimeName))
        {
            return;
        }
        
        //アニメーションを最終位置に設定
        target.animation[myAnimeName].time = target.animation.GetClip(myAnimeName).length;
    }


    /// <summary>
    /// Creates the panel under parent, falling back to the active DialogCamera object, and returns
    /// null when neither is found. The prefab is loaded, instantiated and attached, and the
    /// component is added if the prefab lacks it. Start on the new panel then begins the sequence.
    /// </summary>
    public static LoginBonusPanel ShowLoginBonusPanel(GameObject parent = null)
    {
        if (parent == null)
        {
            parent = Util.FindActive("DialogCamera");
            if (parent == null)
            {
                return null;
            }
        }

        const string resourcePath = "Prefab/LoginBonus/Panel(LoginBonus)";
        GameObject resource = Util.ResourceLoad<GameObject>(resourcePath);
        GameObject component = Util.Instantiate<GameObject>(resource);
        Util.AddChildKeepLocalParam(parent, component, true);

        LoginBonusPanel loginBonus = component.GetComponent<LoginBonusPanel>();
        if (loginBonus == null)
        {
            loginBonus = component.AddComponent<LoginBonusPanel>();
        }

        return loginBonus;
    }
}
