/*
 * Page-indicator button that highlights its sprite while its bannerNum is the current page of the
 * Banner object found by name. When clicked, it asks that Banner to jump to its page.
 */
using UnityEngine;

public class ScrollButton : MonoBehaviour {
    public int bannerNum = 0;
    Banner scrollBanner;
    bool isSelect = false;

    public Color selectColor = Color.black;
    public Color notSelectColor = Color.white;
    
    // Use this for initialization
    void Start () {
        GameObject banner = GameObject.Find("Banner");
        scrollBanner = banner.GetComponent<Banner>();
        transform.FindChild("Image").GetComponent<UISprite>().color = notSelectColor;
	}
	
	// Update is called once per frame
	void Update () {
        int nowBanner = scrollBanner.nowPos;
        // The isSelect flag makes the color change only on a transition. For example, when nowPos
        // moves from 1 to 2, button 2 turns selectColor and button 1 turns back once each, not
        // every frame.
        if (!isSelect && nowBanner == bannerNum) {
            transform.FindChild("Image").GetComponent<UISprite>().color = selectColor;
            isSelect = true;
        } else if (isSelect && nowBanner != bannerNum) {
            transform.FindChild("Image").GetComponent<UISprite>().color = notSelectColor;
            isSelect = false;
        }
	}

    public void SetBannerNum(int num) {
        bannerNum = num;
    }

    public void OnClickSelf() {
        if (scrollBanner != null) scrollBanner.OnSelectPosition(bannerNum);
    }
}
