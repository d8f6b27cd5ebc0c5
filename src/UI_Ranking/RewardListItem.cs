/*
 * Fills one reward row from a list of rewards. It first hides every template and card slot, then
 * clones the card or currency template into a UITable for each card or currency reward, and
 * repositions the table at the end. Recommended cards are also shown in the first two card-face
 * slots in list order. Rewards that are neither cards nor currencies add nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs.Api;

public class RewardListItem : MonoBehaviour
{
    /// <summary>
    /// Hides both card-face slots and every template, so templates never show. A slot shows only
    /// after SetCardFace fills it. Clones made by earlier Set calls are not destroyed here.
    /// </summary>
    public void Initialize()
    {
        Util.Find(gameObject, "CardFace:0001", true).SetActive(false);
        Util.Find(gameObject, "CardFace:0002", true).SetActive(false);
        Util.Find(gameObject, "UITable/BattleCoinBase", true).SetActive(false);
        Util.Find(gameObject, "UITable/CardBase", true).SetActive(false);
        Util.Find(gameObject, "UITable/FriendPtBase", true).SetActive(false);
        Util.Find(gameObject, "UITable/GemBase", true).SetActive(false);
        Util.Find(gameObject, "UITable/ShinkaBase", true).SetActive(false);
        Util.Find(gameObject, "UITable/ZennyBase", true).SetActive(false);
        Util.Find(gameObject, "UITable/CurrencyBase", true).SetActive(false);
    }

    public void Set(List<Sollavo.Lib.Web.Api.Reward.Reward> rewards )
    {
        Initialize();

        // allCount counts every reward, including skipped types, so names can have gaps. For the
        // list card, other, currency, the clones are named Reward:0001 and Reward:0003.
        int allCount = 0;
        int recommendCount = 0;
        foreach( Sollavo.Lib.Web.Api.Reward.Reward reward in rewards ){
            string rewardItemName = string.Format("Reward:{0:D4}", ++allCount);
            if( reward.IsCard() ){
                SetCard(rewardItemName, reward);
                // recommendCount counts only recommended cards. A third one gets order 3, and
                // SetCardFace ignores it.
                if( reward.isRecommend ){
                    // The card face is built from the master record found by RewardValue, not from
                    // the reward's own CardId and CardLevel.
                    MasterDB.RewardCard rewardCard = MasterDB.GetRewardCardById(reward.RewardValue);
                    SetCardFace(rewardCard.card_id, rewardCard.card_level, rewardCard.rank, ++recommendCount);
                }
            }else if( reward.IsCurrency() ){
                GameObject obj = SetCurrency(rewardItemName, reward);

                UISprite sprite = Util.Find(obj, "Icon", true).GetComponent<UISprite>();

                // The currency master gives the icon sprite, and its ranking_reward_width and
                // ranking_reward_height become the icon's x and y scale.
                MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById(reward.CurrencyId);
                sprite.spriteName = currencyImage.image;
                sprite.transform.localScale = new Vector3(currencyImage.ranking_reward_width, currencyImage.ranking_reward_height, 1.0f);
            }
        }

        // The table is repositioned once, after all clones exist.
        UITable table = Util.GetComponent<UITable>(Util.Find(gameObject, "UITable", true), true);
        table.Reposition();
    }

    public void SetCardFace(long cardId, int cardLevel, int rank, int order)
    {
        // Only orders 1 and 2 have slots, named CardFace:0001 and CardFace:0002. Any other order
        // returns and changes nothing.
        if( order < 1 || 2 < order ){
            return;
        }

        GameObject parentObj = Util.Find(gameObject, string.Format("CardFace:{0:D4}", order), true);
        
        CardInfo info = MasterDBUtil.MakeCardInfo(cardId, cardLevel, rank);
        GameObject obj = main.SetCardFace(parentObj, info);

        // A long touch on the built face sends ShowDetail to that face object.
        main.SetLongTouchEvent(obj, "ShowDetail", obj);

        UIPanel panel = Util.Find(parentObj, "CardFace", true).GetComponent<UIPanel>();
        // GetComponent returns null when the child has no UIPanel, so the component is removed
        // only if present.
        if( panel != null ){
            Destroy(panel);
        }

        parentObj.SetActive(true);
    }

    /// <summary>
    /// Clones CardBase next to the template and sets its text from makeRewardSimpleText.
    /// </summary>
    void SetCard(string name, Sollavo.Lib.Web.Api.Reward.Reward reward)
    {
        CardInfo info = MasterDBUtil.MakeCardInfo(reward.CardId, reward.CardLevel);

        GameObject objBase = Util.Find(gameObject, "UITable/CardBase", true);

        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        string rarityStr = MasterDBCardRarity.ByCardRarity(info.rarity, info.cardMode).rarity_name;
        main.SetLabelText("Text", reward.makeRewardSimpleText(), obj);

        obj.SetActive(true);
    }

    /// <summary>
    /// Clones ZennyBase under the template's parent and shows the amount as "x" plus num, so 5
    /// gives "x5".
    /// </summary>
    void SetZenny(string name, int num)
    {
        GameObject objBase = Util.Find(gameObject, "UITable/ZennyBase", true);
        
        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        main.SetLabelText("Num", string.Format("x{0}",num), obj);

        obj.SetActive(true);
    }

    /// <summary>
    /// Same pattern as SetZenny, using the FriendPtBase template.
    /// </summary>
    void SetFriendPt(string name, int num)
    {
        GameObject objBase = Util.Find(gameObject, "UITable/FriendPtBase", true);
        
        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        main.SetLabelText("Num", string.Format("x{0}",num), obj);

        obj.SetActive(true);
    }

    /// <summary>
    /// Same pattern as SetZenny, and also clones the ZennyBase template.
    /// </summary>
    void SetGem(string name, int num)
    {
        GameObject objBase = Util.Find(gameObject, "UITable/ZennyBase", true);
        
        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        main.SetLabelText("Num", string.Format("x{0}",num), obj);

        obj.SetActive(true);
    }

    /// <summary>
    /// Same pattern as SetZenny, using the ShinkaBase template.
    /// </summary>
    void SetEvolution(string name, int num)
    {
        GameObject objBase = Util.Find(gameObject, "UITable/ShinkaBase", true);
        
        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        main.SetLabelText("Num", string.Format("x{0}",num), obj);

        obj.SetActive(true);
    }

    /// <summary>
    /// Same pattern as SetZenny, using the BattleCoinBase template.
    /// </summary>
    void SetBattleCoin(string name, int num)
    {
        GameObject objBase = Util.Find(gameObject, "UITable/BattleCoinBase", true);
        
        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        main.SetLabelText("Num", string.Format("x{0}",num), obj);

        obj.SetActive(true);
    }

    /// <summary>
    /// Returns the clone so that Set can set its icon sprite and scale afterwards.
    /// </summary>
    GameObject SetCurrency(string name, Sollavo.Lib.Web.Api.Reward.Reward reward)
    {
        GameObject objBase = Util.Find(gameObject, "UITable/CurrencyBase", true);
        
        GameObject obj = Instantiate(objBase) as GameObject;
        
        Util.AddChildNormal(objBase.transform.parent.gameObject, obj);
        obj.transform.localPosition = objBase.transform.localPosition;
        obj.transform.localRotation = objBase.transform.localRotation;
        obj.transform.localScale = objBase.transform.localScale;

        obj.name = name;
        main.SetLabelText("Num", reward.makeRewardSimpleText(), obj);

        obj.SetActive(true);

        return obj;
    }
}
