/*
 * A row in the challenge list. SetInfo stores a Challenge and fills the row: one frame variant
 * picked by course type, title and name, clear and new icons, the first reward as card text or a
 * currency icon with an amount, and the end term. Awake makes the row its own button, and a click
 * passes the challenge to the PanelChallenge four levels up. SetInfo has to run before clicks or
 * GetChallengeCourseType, because both read challenge.
 */
using Sollavo.Lib.Web.Api.Challenge;
using Sollavo.Lib.Web.Api.Reward;
using UnityEngine;

public sealed class ChallengeListItem : MonoBehaviour
{
    private Challenge challenge;

    private void Awake()
    {
        main.SetButtonMessage(this.gameObject, "OnSelectItem", this.gameObject);
    }

    private void OnDestroy()
    {
        this.challenge = null;
    }

    public void SetInfo(Challenge challenge)
    {
        this.challenge = challenge;
        this.Initialize();
    }

    private void Initialize()
    {
        // All eight frames are hidden first, so only the frame chosen below ends up visible.
        this.transform.FindChild("Frame/01").gameObject.SetActive(false);
        this.transform.FindChild("Frame/02").gameObject.SetActive(false);
        this.transform.FindChild("Frame/03").gameObject.SetActive(false);
        this.transform.FindChild("Frame/04").gameObject.SetActive(false);
        this.transform.FindChild("Frame/05").gameObject.SetActive(false);
        this.transform.FindChild("Frame/06").gameObject.SetActive(false);
        this.transform.FindChild("Frame/07").gameObject.SetActive(false);
        this.transform.FindChild("Frame/08").gameObject.SetActive(false);

        var target = default(GameObject);
        switch (this.challenge.ChallengeCourseType) {
        case ChallengeCourseType.USER_LEVEL_UP:
            target = this.transform.FindChild("Frame/02").gameObject;
            break;
        // ARENA uses the same frame as DAILY. Types without a case, such as TUTORIAL and FIGHTER,
        // fall to Frame/08.
        case ChallengeCourseType.DAILY:
        case ChallengeCourseType.ARENA:
            target = this.transform.FindChild("Frame/03").gameObject;
            break;
        case ChallengeCourseType.WEEKLEY:
            target = this.transform.FindChild("Frame/04").gameObject;
            break;
        case ChallengeCourseType.QUEST_CLEAR:
            target = this.transform.FindChild("Frame/05").gameObject;
            break;
        case ChallengeCourseType.LOGIN:
            target = this.transform.FindChild("Frame/06").gameObject;
            break;
        case ChallengeCourseType.VARIETY:
            target = this.transform.FindChild("Frame/07").gameObject;
            break;
        default:
            target = this.transform.FindChild("Frame/08").gameObject;
            break;
        }

        main.SetLabelText("LabelTitle", this.challenge.ChallengeCourseTypeName, target);
        main.SetLabelText("LabelName", this.challenge.ChallengeName, target);

        target.SetActive(true);

        this.transform.FindChild("IconClear").gameObject.SetActive(this.challenge.IsClear);
        // The New icon shows until the challenge is confirmed.
        this.transform.FindChild("IconNew").gameObject.SetActive(!this.challenge.IsConfirmed);

        main.SetLabelText("Reward/Fixed", MasterDB.GetMessageChallengeByCode("CHALLENGE_LIST_ITEM_REWARD_TITLE"), this.gameObject);
        // Only the first reward is shown. A reward that is neither a card nor a currency leaves
        // Reward/Label and Reward/Gem as they were.
        var reward = this.challenge.Rewards[0];
        if (reward.IsCard()) {
            this.transform.FindChild("Reward/Label").gameObject.SetActive(true);
            this.transform.FindChild("Reward/Gem").gameObject.SetActive(false);

            var info = MasterDBUtil.MakeCardInfo(reward.CardId, reward.CardLevel);
            main.SetLabelText("Label", reward.makeRewardSimpleText(), this.transform.FindChild("Reward").gameObject);
        }
        else if (reward.IsCurrency()) {
            this.transform.FindChild("Reward/Label").gameObject.SetActive(false);
            this.transform.FindChild("Reward/Gem").gameObject.SetActive(true);

            var info = MasterDB.GetCurrencyImageById(reward.CurrencyId);
            // The icon size comes from the currency image's challenge-reward width and height, not
            // from the sprite.
            this.transform.FindChild("Reward/Gem/Icon").localScale = new Vector3(info.challenge_reward_width, info.challenge_reward_height, 1f);
            this.transform.FindChild("Reward/Gem/Icon").GetComponent<UISprite>().spriteName = info.image;
            main.SetLabelText("Num", reward.makeRewardSimpleText(), this.transform.FindChild("Reward/Gem").gameObject);
            this.transform.FindChild("Reward/Gem/Unit").gameObject.SetActive(false);
        }


        main.SetLabelText("Term/Fixed", MasterDB.GetMessageChallengeByCode("CHALLENGE_LIST_ITEM_TERM_TITLE"), this.gameObject);
        var endYear = this.challenge.ChallengeCourseEnd.Year;
        var go = this.transform.FindChild("Term").gameObject;
        // An end year outside the accepted range hides the whole Term block.
        if (2014 <= endYear && endYear <= 2100) {
            // "g" in the ja-JP culture gives a short date with a short time, whatever the device
            // culture is.
            main.SetLabelText("Label", this.challenge.ChallengeCourseEnd.ToString("g", new System.Globalization.CultureInfo("ja-JP")), go);
            go.SetActive(true);
        }
        else {
            go.SetActive(false);
        }
    }

    public void OnSelectItem()
    {
        // Relies on PanelChallenge being exactly four transforms above this row; a change to that
        // hierarchy breaks the click.
        this.gameObject.transform.parent.parent.parent.parent.GetComponent<PanelChallenge>().ShowDialog(this.challenge);
    }

    public ChallengeCourseType GetChallengeCourseType()
    {
        return this.challenge.ChallengeCourseType;
    }
}
