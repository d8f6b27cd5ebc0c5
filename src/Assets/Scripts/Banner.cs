/*
 * Runs a looping banner carousel that advances by itself. SetBannerList keeps only banners of the
 * requested type and sorts them by descending banner_order. It then clones the hidden banner and
 * page-button templates for up to nine entries and starts LoadTexture, which downloads each image
 * into the clone with the matching "BannerNN" name. Update moves to the next page after scrollTime
 * seconds without touch, and every touch or navigation call resets that timer. A banner tap is
 * only stored by OnSelectButton; Update forwards it on a later frame and then clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Banner : MonoBehaviour {

	ScrollPage scroll;
	GameObject selectObject;
	List<WebUtil.BannerInfo> banner_list;

	// 画像切り替え時間
	public float scrollTime = 4.5f;
	/// <summary>
	/// Seconds since the last page change or user input; Update compares it with scrollTime.
	/// </summary>
	float timeCount;
	/// <summary>
	/// Lets both Start and SetBannerList call Init, whichever runs first, while the setup still
	/// happens once.
	/// </summary>
	bool isInit;

	public int nowPos{
		get{ return scroll.GetPos();}
	}

	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
		// The timer is held at zero while a finger is down, so with scrollTime 4.5 the page moves
		// 4.5 s after release.
		if (scroll.swipe.isTouch)
		{
			timeCount = 0f;
		}
		else
		{
			timeCount += Time.deltaTime;
			if (timeCount >= scrollTime)
			{
				scroll.SetNextPosNoSE();
				timeCount = 0f;
			}
		}
		if (selectObject != null)
		{
			// The tap is forwarded unless the page is both moving and being swiped; the stored
			// object is cleared either way, so a tap dropped here is not retried.
			if (scroll.IsMove == false || scroll.swipe.isSwipe() == false)
			{
				selectObject.SendMessage("OnSelectButton");
				AudioToolkitRequest.PlaySE ("se_tap_02");
				timeCount = 0f;
			}
		    selectObject = null;
		}
	}

	/// <summary>
	/// Finds the ScrollPage on "offset_banner", adding one if it is absent, and turns on looping so
	/// the carousel wraps around.
	/// </summary>
	void Init(){
		if (isInit) return;

		GameObject SwipeObject = Util.Find(gameObject, "offset_banner", true);

		scroll = SwipeObject.GetComponent<ScrollPage>();
		if (scroll == null)
		{
			scroll = SwipeObject.AddComponent<ScrollPage>();
		}
		
		scroll.isLoop = true;
	    selectObject = null;
		banner_list = new List<WebUtil.BannerInfo>();
		timeCount = 0f;

		isInit = true;
	}

	void OnEnable(){
		timeCount = 0f;
	}

	public IEnumerator SetBannerList(List<WebUtil.BannerInfo> banner_info, int banner_type = 1){
		Init ();

		// This checks the list before the type filter, so a list with no banners of banner_type
		// still shows the object with no pages.
		if (banner_info.Count <= 0) {
			gameObject.SetActive( false );
			yield break;
		}

		gameObject.SetActive( true );

		GameObject offset_banner = Util.Find(gameObject, "offset_banner", true);
		GameObject BannerBase = Util.Find(offset_banner, "BannerBase", true);
		BannerBase.SetActive( false );
		GameObject offset_button = Util.Find(gameObject, "offset_button", true);
		GameObject ButtonBase = Util.Find(offset_button, "ButtonBase", true);
		ButtonBase.SetActive( false );

		// Clears clones left from a previous call. Destroy only takes effect at the end of the
		// frame, so each clone is also deactivated to hide it at once.
		foreach( Transform child in offset_banner.transform){
			if( child.gameObject != BannerBase){
				child.gameObject.SetActive( false );
				Destroy( child.gameObject );
			}
		}
		
		foreach( Transform child in offset_button.transform){
			if( child.gameObject != ButtonBase){
				child.gameObject.SetActive( false );
				Destroy( child.gameObject );
			}
		}
		
		GameObject Before = Util.Find(gameObject, "Before", true);
		GameObject Next = Util.Find(gameObject, "Next", true);
		
		if (banner_info.Count == 1)
		{
			Before.SetActive(false);
			Next.SetActive(false);
		}
		else
		{
			Before.SetActive(true);
			main.SetButtonMessage(Before, "OnButtonBefore", gameObject);
			Next.SetActive(true);
			main.SetButtonMessage(Next, "OnButtonNext", gameObject);
		}
		
		int num = 1;
		
		if (banner_list == null) banner_list = new List<WebUtil.BannerInfo>();
		banner_list.Clear ();
		banner_info.ForEach ((b) => { if(b.banner_type == banner_type) banner_list.Add (b);	});
		// b minus a sorts descending; orders 1, 3, 2 become 3, 2, 1.
		banner_list.Sort ((a, b) => { return b.banner_order - a.banner_order; });
		foreach( WebUtil.BannerInfo banner in banner_list){
			GameObject newBanner = (GameObject)Instantiate(BannerBase);
			newBanner.transform.parent = BannerBase.transform.parent;
			newBanner.transform.localPosition = BannerBase.transform.localPosition;
			newBanner.transform.localScale = BannerBase.transform.localScale;
			newBanner.transform.localRotation = BannerBase.transform.localRotation;
			newBanner.SetActive(true);
			// Names run Banner01 to Banner09, and LoadTexture finds the clones by these same names
			// and numbering.
			newBanner.name = string.Format ("Banner{0:00}", num);
			ButtonLink link = newBanner.GetComponent<ButtonLink>();
			if (link == null){
				link = newBanner.AddComponent<ButtonLink>();
			}
			link.linkURL = banner.banner_link;
			UIButtonMessage mes = newBanner.GetComponent<UIButtonMessage>();
			if (mes == null)
			{
				mes = newBanner.AddComponent<UIButtonMessage>();
			}
			mes.target = gameObject;
			mes.functionName = "OnSelectButton";
			SwipeContents sc = newBanner.GetComponent<SwipeContents>();
			if (sc == null){
				sc = newBanner.AddComponent<SwipeContents>();
			}
			GameObject label = Util.Find(newBanner, "Label", false);
			if (label != null){
				main.SetLabelText("Label", string.Empty, newBanner);
			}
			
			GameObject newButton = (GameObject)Instantiate(ButtonBase);
			newButton.transform.parent = ButtonBase.transform.parent;
			newButton.transform.localPosition = ButtonBase.transform.localPosition;
			newButton.transform.localScale = ButtonBase.transform.localScale;
			newButton.transform.localRotation = ButtonBase.transform.localRotation;
			newButton.SetActive(true);
			newButton.GetComponent<ScrollButton>().SetBannerNum(num - 1);
			newButton.name = string.Format ("Button{0:00}", num);
			main.SetButtonMessage(newButton, "OnClickSelf", newButton);
			
			GameObject Indicator = main.Find(main.objectPanelMenu01Menu, "Indicator" + num);
			if (Indicator != null){
				Indicator.SetActive(true);
			}
			
			// num is 1-based, so the loop stops after the ninth clone; 350 and 353 apply the same
			// cap of nine.
			if (++num > 9) break;
		}
		
		offset_banner.GetComponent<ScrollPage>().SetBannerNum( banner_list.Count > 9 ? 9 : banner_list.Count );
		offset_banner.GetComponent<UIGrid>().repositionNow = true;
		offset_button.GetComponent<UIGrid>().repositionNow = true;
		// Centres the button row: x = -cellWidth*(n-1)/2 + 145, so with a cellWidth of 40 and 5
		// buttons, -80 + 145 = 65.
		offset_button.transform.localPosition = new Vector3( offset_button.GetComponent<UIGrid>().cellWidth * ((banner_list.Count > 9 ? 9 : banner_list.Count) -1) / 2f * -1f + 145f, offset_button.transform.localPosition.y, offset_button.transform.localPosition.z );
		timeCount = 0f;

		StartCoroutine(LoadTexture());
	}

	/// <summary>
	/// Walks banner_list in the same order as SetBannerList. A failed download still increments
	/// num, so each later image lands in its own BannerNN clone.
	/// </summary>
	IEnumerator LoadTexture(){
		if (banner_list == null) yield break;

		GameObject offset_banner = Util.Find(gameObject, "offset_banner", true);

		int num = 1;
		foreach( WebUtil.BannerInfo banner in banner_list){
			DebugTool.Log("load banner image:" + banner.banner_img);
			WWW www = NGUITools.OpenURL( WebFunc.GetImageUrl("/Banner/" + banner.banner_img + ".png") );
			// Polls once per frame until the request finishes.
			while( !www.isDone )
				yield return 0;
			
			if (www.error != null)
			{
				DebugTool.LogError("Banner Not Found : " + WebFunc.GetImageUrl("/Banner/" + banner.banner_img + ".png"));
				www.Dispose();
				if (++num > 9) break;
				continue;
			}
			Texture2D loaded = www.texture;
			Texture2D tex = (Texture2D)Instantiate( loaded );
			Destroy( loaded );
			www.Dispose();
			DebugTool.Log("tex size:"+tex.width+","+tex.height);
			GameObject newBanner = Util.Find(offset_banner, string.Format ("Banner{0:00}", num), true);

			UITexture[] bgspr  = newBanner.GetComponentsInChildren<UITexture>(true);
			if( bgspr != null && bgspr.Length > 0 ){
				// Gives this UITexture its own material copy before its texture is set.
				Material material = Instantiate(bgspr[0].material) as Material;
				bgspr[0].material = material;
				bgspr[0].mainTexture = tex;				
				bgspr[0].MakePixelPerfect();
			}
			
			main.SetLabelText("Label", banner.banner_message, newBanner);
			
			if (++num > 9) break;
		}
	}

	/// <summary>
	/// A tap is recorded only when the scroll is not swiping; Update acts on it.
	/// </summary>
	void OnSelectButton(GameObject obj)
	{
		if (scroll.swipe.isSwipe() == false)
		{
		    selectObject = obj;
		}
	}
	
	void OnButtonNext()
	{
		timeCount = 0f;
		scroll.SetNextPos();
	}
	
	void OnButtonBefore()
	{
		timeCount = 0f;
		scroll.SetBeforePos();
	}

	/// <summary>
	/// Jumps straight to page pos and restarts the auto-advance timer.
	/// </summary>
	public void OnSelectPosition(int pos){
		timeCount = 0f;
		scroll.SetNewPos( pos, true );
	}
}
