/*
 * Starts hidden and shows an icon for each of the user's ranking titles. A click handler opens the
 * class list dialog.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api.RankingTitle;

public class VSInfo : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive (false);
	}

    void OnEnable()
    {
    }

    void Refresh() {

        SetTitles();
    }

    void SetTitles() {
        int cnt = 1;
        // Titles map to icons by position: the first goes to icon/01, the second to icon/02, and
        // an empty title hides its icon.
        foreach (RankingTitle title in UserData.userData.ranking_titles) {
            GameObject titleIcon = Util.Find(this.gameObject, string.Format("icon/{0:D2}",cnt++),true);
            if (title.IsEmpty()) {
                titleIcon.SetActive(false);
            } else {
                UISprite titleSprite = Util.GetComponent<UISprite>(titleIcon,true);
                titleSprite.spriteName = title.RankingTitleImage;
                titleIcon.SetActive(true);
            }
        }
    }

	public void OnClickVSInfo()
	{
		// クラス説明表示する
		GameObject objClassDetail = Util.Find(main.objectUIRoot2D, "DialogCamera/Panel(ClassList)",true);
		objClassDetail.SetActive(true);
	}
}
