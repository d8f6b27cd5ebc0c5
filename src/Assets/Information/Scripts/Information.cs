/*
 * Fetches announcements from the server, splits them into two static lists sorted newest first,
 * and shows them in the "Panel(Information)" UI as clickable rows that open a detail view with an
 * optional downloaded banner. The static coroutines fill AnnounceList1 and AnnounceList2 and then
 * call the instance methods on the Information component attached to the panel. Those methods
 * clone a row template per entry and route button messages back to the same component. The time of
 * the last fetch is kept in PlayerPrefs under "LastInformation", and the static wait_flag makes
 * coGetInformation pause until the user closes each list.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public class Information : MonoBehaviour {
	/// <summary>
	/// Number of days after announce_begin during which a row shows its "new" marker;
	/// InitAnnounceList1 turns it into a TimeSpan of that many days.
	/// </summary>
	private const int IS_NEW_SPAN = 3;	// NEW表示期間
	
	/// <summary>
	/// The "more" button requests OLD_INFO_LIMIT entries starting at offset NEW_INFO_LIMIT, so the
	/// 20 entries after the first 10; going back requests NEW_INFO_LIMIT from offset 0.
	/// </summary>
	private const int NEW_INFO_LIMIT = 10;			// お知らせ最新10件
	private const int OLD_INFO_LIMIT = 20;			// お知らせ20件

	private const string SLST = "SLST:";
	
	/// <summary>
	/// Static so the static coroutines can fill them and the instance handlers can read them; rows
	/// are named by their 1-based position in these lists, so a list and its rows must be rebuilt
	/// together or a click opens a different entry.
	/// </summary>
	public static List<WebUtil.AnnounceInfo> AnnounceList1;
	/// <summary>
	/// coInformationRenewal fills this with every kind other than NORMAL, and ShowAnnounceList3
	/// fills it with CAMPAIGN entries only.
	/// </summary>
	public static List<WebUtil.AnnounceInfo> AnnounceList2;


	// 20131104:お知らせ画像が反映されない不具合対応
	private static Comparison<WebUtil.AnnounceInfo> ank = (a,b)=>{return b.announce_begin.CompareTo(a.announce_begin);};


	/// <summary>
	/// Raised before a list is shown; coGetInformation spins on it until OnButtonAnnounceClose
	/// clears it, so the second list opens only after the first is closed.
	/// </summary>
	private static bool wait_flag = false;	// 閲覧待ち

	private void Awake(){

	}
	
	private void Start() {
	}
	
	private void Update () {
	
	}
	
	/// <summary>
	/// お知らせ情報コルーチン
	/// </summary>
	public static IEnumerator coGetInformation(int limit=10, int offset=0) {
		// The request fills WebUtil.announce_info; the loop waits for the reply, and ResponseData
		// decodes it with GetInfoAnnounce.
		WebFunc.InfoAnnounceA(limit, offset);
		while(WebUtil.WaitCheck(true))	yield return 0;
		int ret = WebUtil.ResponseData(WebUtil.GetInfoAnnounce);
		// On failure the wait panel is hidden, the coroutine waits for the error dialog to close
		// and stops before the lists or the stored time are touched.
		if(ret != (int)WebUtil.RESPONSE_RESULT.SUCCESS) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(ret);
			while(main.ErrorDialogState) yield return 0;
			yield break;
		}

		// 前回ログイン時からの時間を取得
		DateTime last = new DateTime(0);
		// With no stored value, last stays at DateTime(0), the smallest DateTime, so every
		// announcement counts as newer.
		string str = PlayerPrefsManager.GetString("LastInformation", string.Empty);
		if(str.Length > 0) last = DateTime.Parse(str);

		// 今回のログイン時間を保存
		PlayerPrefsManager.SetString("LastInformation", DateTime.Now.ToString());

		// 通常
		AnnounceList1 = new List<WebUtil.AnnounceInfo>();
		// 運営からのお知らせ
		AnnounceList2 = new List<WebUtil.AnnounceInfo>();
		
		// リストに入る情報が有るかを確認
		bool dispFlag = false;
		// One announcement beginning after the stored time is enough; then every NORMAL
		// announcement is listed, not just the new ones. Example: stored 1 Nov, entries beginning
		// 28 Oct and 2 Nov are both listed; if both began before 1 Nov the list stays empty and no
		// panel opens.
		foreach(WebUtil.AnnounceInfo info in WebUtil.announce_info) {
			if(last < info.announce_begin) {
				dispFlag = true;
				break;
			}
		}
		if(dispFlag) {
			// リスト生成
			foreach(WebUtil.AnnounceInfo info in WebUtil.announce_info) {
				if(info.announce_kind == WebUtil.ANNOUNCE_KIND.NORMAL) AnnounceList1.Add(info);
			}
		}
		AnnounceList1.Sort(ank);
		AnnounceList2.Sort(ank);
		WebUtil.SetWaitPanel(false);	// リンゴ非表示

		// パネルをアクティブにしてInformationスクリプトを取得
		GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		Information panelInfo = panel.GetComponent<Information>();
		// The component is added on demand because the instance methods bind buttons and the back
		// key to base.gameObject, which must be this panel.
		if(panelInfo == null)	panelInfo = panel.AddComponent<Information>();
		
		// 通常のお知らせ
		if(AnnounceList1.Count > 0) {
			// Raised before the list is built so the wait loop below holds until the user closes
			// it.
			wait_flag = true;
			DebugTool.Log("InitAnnounceList1");
			panelInfo.InitAnnounceList1();
			while(wait_flag)	yield return 0;
		}

		// 運営のお知らせ
		if(AnnounceList2.Count > 0) {
			wait_flag = true;
			DebugTool.Log("InitAnnounceList2");
			panelInfo.InitAnnounceList2();
			while(wait_flag)	yield return 0;
		}
	
	}


	/// <summary>
	/// Reads the stored time, waits one frame, makes sure the panel carries an Information
	/// component as coGetInformation does, and then calls callBack with false, since nothing in
	/// between changes homeReturn.
	/// </summary>
	public static IEnumerator coGetCodeInformation(Action<bool> callBack){
		// 前回ログイン時からの時間を取得
		DateTime last = new DateTime(0);
		string str = PlayerPrefsManager.GetString("LastInformation", string.Empty);
		if(str.Length > 0) last = DateTime.Parse(str);

		bool homeReturn = false;
		yield return 0;

		// パネルをアクティブにしてInformationスクリプトを取得
		GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		Information panelInfo = panel.GetComponent<Information>();
		if(panelInfo == null)	panelInfo = panel.AddComponent<Information>();

		callBack(homeReturn);
	}
	
	// 記号の後にある文字列をcolorに置換
	private string ParseColor(string str){
		string s = str.Clone() as string;
		// Each marker such as \col=SR\ becomes a bracketed hex color tag, and Regex.Escape makes
		// its backslashes literal. Example: "\col=SR\Gold\col_end\" becomes
		// "[FFD700]Gold[FFFFFF]".
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=INFO1\"), COLOR_INFO1);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=INFO2\"), COLOR_INFO2);
		
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=DATE\"), COLOR_DATE);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=SR\"), COLOR_SR);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=R\"), COLOR_R);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=N\"), COLOR_N);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=GEM\"), COLOR_GEM);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=PURPLE\"), COLOR_PURPLE);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=SKY\"), COLOR_SKY);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col=GLASS\"), COLOR_GLASS);
		s = System.Text.RegularExpressions.Regex.Replace(s, System.Text.RegularExpressions.Regex.Escape(@"\col_end\"), COLOR_WHITE);
		
		return s;
	}

	/// <summary>
	/// Bracketed six-digit hex codes are NGUI's inline label color markup; COLOR_DATE and
	/// COLOR_WHITE also prefix each row's date and title.
	/// </summary>
	private const string COLOR_INFO1 = "[DC143C]";
	private const string COLOR_INFO2 = "[FFA500]";
	
	private const string COLOR_DATE = "[F0E68C]";
	private const string COLOR_SR = "[FFD700]";
	private const string COLOR_R = "[B0C4DE]";
	private const string COLOR_N = "[B886DB]";
	private const string COLOR_GEM = "[90EE90]";
	private const string COLOR_PURPLE = "[EE82EE]";
	private const string COLOR_SKY = "[AFEEEE]";
	private const string COLOR_GLASS = "[00FF7F]";
	
	private const string COLOR_WHITE = "[FFFFFF]";
	
	// お知らせ本文
	IEnumerator coInitAnnounce(WebUtil.AnnounceInfo announceInfo) {
		// アンドロリンゴ表示
		main.SetWaitPanel(true);
		
		// Detail view: hides the list (typeA) and shows typeB, fills the title, banner and message
		// of one entry, and keeps the wait panel up until the banner download finishes.
		GameObject PanelInformation = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(PanelInformation, "offsetPanel_typeA", true);
		GameObject offsetPanel_typeB = Util.Find(PanelInformation, "offsetPanel_typeB", true);
		offsetPanel_typeA.SetActive(false);
		offsetPanel_typeB.SetActive(true);
		PanelInformation.SetActive(true);
		
		GameObject panel = offsetPanel_typeB;
		
		// 戻るボタン(全て共通)
		GameObject Button_close = Util.Find(panel, "Button_close", true);
		main.SetButtonMessage(Button_close, "OnButtonAnnounceClose", base.gameObject);
		
		// タイトル
		main.SetLabelText("messageTitle", announceInfo.announce_title, panel);
		
		// テキスト
		GameObject textPanel = Util.Find(panel, "textPanel", true);
		GameObject table = Util.Find(panel, "UITable", true);
		
		GameObject Image = Util.Find(table, "01_Image", true);
		// Both sections start hidden and are shown only when their field is non-empty, so an entry
		// without a banner or text leaves no area from a previously opened entry.
		Image.SetActive(false);
		GameObject Text = Util.Find(table, "02_Text", true);
		Text.SetActive(false);
		
		// バナー
		if(string.IsNullOrEmpty(announceInfo.banner_image)==false) {
			GameObject Sprite = Util.Find(Image, "Sprite", true);
			
			UISprite spr = Sprite.GetComponent<UISprite>();
			// The prefab's Sprite object may carry a UISprite; it is removed and a UITexture is
			// ensured so the downloaded image can be assigned to it.
			if(spr != null) Destroy(spr);
			
			UITexture tex = Sprite.GetComponent<UITexture>();
			if(tex == null) tex = Sprite.AddComponent<UITexture>();
			
			// Awaited before sizing the collider, which copies the scale that coSetTexture sets;
			// if the download fails the scale keeps its earlier value.
			yield return StartCoroutine(coSetTexture(tex, announceInfo.banner_image, announceInfo.banner_width, announceInfo.banner_height));
			
			// Colliderを表示の縦幅に合わせる
			GameObject col = Util.Find(Image, "Collider", true);
			col.transform.localPosition = Sprite.transform.localPosition;
			col.transform.localScale = new Vector3(col.transform.localScale.x, Sprite.transform.localScale.y, 0.0f);	// UIPanelをスクロールさせる為には大きさが正しくないとダメ
			
			Image.SetActive(true);
		}
		
		// お知らせ
		if(string.IsNullOrEmpty(announceInfo.announce_message)==false) {
			main.SetLabelText("text", announceInfo.announce_message, Text);
			
			Text.SetActive(true);
		}
		
		// Repositioned after the sections are toggled so hidden ones take no space in the table.
		table.GetComponent<UITable>().Reposition();
		
		// UIPanelを一番上にセット
		resetPanel(textPanel);
		
		// 上に戻るボタンを2つ目表示
		GameObject Window = Util.Find(panel, "Window1", true);
		Window.SetActive(true);
		GameObject Button = Util.Find(Window, "Button", true);
		main.SetButtonMessage(Button, "OnButtonAnnounceBack", base.gameObject);
		// The hardware back key now returns to the list instead of closing the panel.
		BackButtonController.SetTarget(base.gameObject, "OnButtonAnnounceBack");
		
		// リンゴ非表示
		main.SetWaitPanel(false);
	}
	
	// テクスチャをURLから取得してUITextureに割り当て
	private IEnumerator coSetTexture(UITexture target, string path, int width, int height) {
		// WWWでURLから引っ張る
		WWW www = NGUITools.OpenURL(WebFunc.GetImageUrl(path));
		while(!(www.isDone)) yield return 0;
		
		// エラーの場合
		if(www.error != null) {
			// On error the target keeps its old texture and is not enabled.
			DebugTool.Log("画像の読み込みに失敗しました path:" + path);
			www.Dispose();
			yield break;
		}
		
		// 画像のサイズ確認
		Texture2D loaded = www.texture;
		// The downloaded texture is copied and the original destroyed before the WWW is disposed,
		// so only the copy, owned by the widget, remains.
		Texture2D tex = (Texture2D)Instantiate(loaded);
		Destroy(loaded);
		www.Dispose();
		DebugTool.Log("tex size:" + tex.width + "," + tex.height);
		
		// マテリアルをコピー
		if(target.material != null) {
			// The widget gets its own material instance instead of the one it was set up with.
			Material material =  Instantiate(target.material) as Material;
			target.material = material;
		}

		target.mainTexture = tex;
		
		// UITextureを画像サイズに合わせる
		target.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, -1.0f);
		// Size comes from the server's banner_width and banner_height, not from the texture's
		// pixel size; z is pushed to -1 just above.
		target.transform.localScale = new Vector3(width, height, 1.0f);
		
		// 有効化
		target.enabled = true;
	}

	/// <summary>
	/// Needs a UIDraggablePanel with a vertical scroll bar; scrollValue 0 is the top, and
	/// UpdateScrollbars recomputes the bar from the current content.
	/// </summary>
	private void resetPanel(GameObject panel) {
		UIDraggablePanel dp = panel.GetComponent<UIDraggablePanel>();
		
		dp.verticalScrollBar.scrollValue = 0.0f;
		dp.verticalScrollBar.barSize = 1.0f;
		dp.verticalScrollBar.alpha = 0.0f;
		
		dp.UpdateScrollbars(true);
	}
	
	/// <summary>
	/// Leaves the detail view for the list and removes the back-key target registered in
	/// coInitAnnounce.
	/// </summary>
	private void OnButtonAnnounceBack() {
		GameObject PanelInformation = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(PanelInformation, "offsetPanel_typeA", true);
		GameObject offsetPanel_typeB = Util.Find(PanelInformation, "offsetPanel_typeB", true);
		offsetPanel_typeA.SetActive(true);
		offsetPanel_typeB.SetActive(false);
		BackButtonController.Remove();
	}
	
	/// <summary>
	/// Shows the menu's "Card" object again, hides the panel and clears wait_flag, which lets
	/// coGetInformation go on to the next list or finish.
	/// </summary>
	private void OnButtonAnnounceClose() {
		GameObject panel = Util.Find(main.objectPanelMenu01Menu, "Card", true);
		panel.SetActive(true);
		
		GameObject PanelInformation = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		PanelInformation.SetActive(false);

		wait_flag = false;
		
		BackButtonController.Remove();
	}	
	
	// もっと見るボタン
	private void OnButtonAnnounceMore() {
		// The button alternates: after "more" it is rebound to OnButtonAnnounceMoreBack, and
		// OnButtonAnnounceMoreBack binds it back to this handler.
		StartCoroutine(coInformationRenewal(OLD_INFO_LIMIT, NEW_INFO_LIMIT));
		
		// もっと見るボタンの差し替え
		GameObject PanelInformation = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(PanelInformation, "offsetPanel_typeA", true);
		GameObject Button_more = Util.Find(offsetPanel_typeA, "Button_more", true);
		main.SetButtonMessage(Button_more, "OnButtonAnnounceMoreBack", base.gameObject);
	}
	
	// もっと見るボタンを押した時の戻るボタン
	private void OnButtonAnnounceMoreBack() {
		StartCoroutine(coInformationRenewal(NEW_INFO_LIMIT, 0));

		// もっと見るボタンの差し替え
		GameObject PanelInformation = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(PanelInformation, "offsetPanel_typeA", true);
		GameObject Button_more = Util.Find(offsetPanel_typeA, "Button_more", true);
		main.SetButtonMessage(Button_more, "OnButtonAnnounceMore", base.gameObject);
	}

	/// <summary>
	/// Unlike coGetInformation, this skips the stored-time check and always rebuilds list 1,
	/// sorting every non-NORMAL entry into AnnounceList2, which is not rendered here.
	/// </summary>
	private IEnumerator coInformationRenewal(int limit, int offset) {
		main.SetWaitPanel(true);

		// お知らせ情報通信
		WebFunc.InfoAnnounceA(limit, offset);
		while(WebUtil.WaitCheck(true))	yield return 0;
		int ret = WebUtil.ResponseData(WebUtil.GetInfoAnnounce);
		if(ret != (int)WebUtil.RESPONSE_RESULT.SUCCESS) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(ret);
			while(main.ErrorDialogState) yield return 0;
			yield break;
		}

		// 今回のログイン時間を保存
		PlayerPrefsManager.SetString("LastInformation", DateTime.Now.ToString());
		
		// 通常
		AnnounceList1 = new List<WebUtil.AnnounceInfo>();
		// 運営からのお知らせ
		AnnounceList2 = new List<WebUtil.AnnounceInfo>();
		// リスト生成
		foreach(WebUtil.AnnounceInfo info in WebUtil.announce_info) {
			if(info.announce_kind == WebUtil.ANNOUNCE_KIND.NORMAL) AnnounceList1.Add(info);
			else AnnounceList2.Add(info);
		}
		AnnounceList1.Sort(ank);
		AnnounceList2.Sort(ank);

		// パネルをアクティブにしてInformationスクリプトを取得
		GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		Information panelInfo = panel.GetComponent<Information>();

		// 通常のお知らせ
		DebugTool.Log("InitAnnounceList1");
		panelInfo.InitAnnounceList1();

		// もっと見るボタン押してヘッダーを切り替える
		GameObject PanelInformation = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(PanelInformation, "offsetPanel_typeA", true);
		GameObject Label = Util.Find(offsetPanel_typeA, "Label", true);
		// Offset 0 shows Label and messageTitle, and any other offset shows the _more variants;
		// "more" passes offset 10, so the _more labels appear.
		Label.SetActive((offset==0) ? true : false );
		Label = Util.Find(offsetPanel_typeA, "Label_more", true);
		Label.SetActive((offset==0) ? false : true );
		Label = Util.Find(offsetPanel_typeA, "messageTitle", true);
		Label.SetActive((offset==0) ? true : false );
		Label = Util.Find(offsetPanel_typeA, "messageTitle_more", true);
		Label.SetActive((offset==0) ? false : true );

		// リンゴ非表示
		main.SetWaitPanel(false);
	}
	
	// 初期化:通常
	public void InitAnnounceList1() {
		// Builds the normal list view: binds close to the back button and back key, sets both
		// header titles, clears old rows and clones the hidden ListMenu001 template once per
		// AnnounceList1 entry.
		GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(panel, "offsetPanel_typeA", true);
		GameObject offsetPanel_typeB = Util.Find(panel, "offsetPanel_typeB", true);
		offsetPanel_typeA.SetActive(true);
		offsetPanel_typeB.SetActive(false);
		panel.SetActive(true);
		
		GameObject Panel = offsetPanel_typeA;
		
		// タイトル
		GameObject Button_Back = Util.Find(Panel, "Button_Back", true);
		main.SetButtonMessage(Button_Back, "OnButtonAnnounceClose", base.gameObject);
		BackButtonController.SetTarget(base.gameObject, "OnButtonAnnounceClose");
		
		GameObject Button_more = Util.Find(offsetPanel_typeA, "Button_more", true);

		UIButtonMessage buttonMessage = Util.Find(Button_more, "Background", true).GetComponent<UIButtonMessage>();
		// Bound only when no function is set yet, so re-initialising does not undo the more/back
		// toggle on this button.
		if(String.IsNullOrEmpty(buttonMessage.functionName) == true){
			main.SetButtonMessage(Button_more, "OnButtonAnnounceMore", base.gameObject);
		}

		main.SetLabelText("messageTitle", MasterDB.GetMessageTitleByCode("NORMAL_ANNOUNCE"), Panel);
		
		// 20131009:もっと見る対応
		main.SetLabelText("messageTitle_more", MasterDB.GetMessageTitleByCode("NORMAL_ANNOUNCE_MORE"), Panel);

		GameObject Window1 = Util.Find(Panel, "Window1", true);
		GameObject Window1textPanel = Util.Find(Panel, "Window1textPanel", true);
		Window1.SetActive(true);
		Window1textPanel.SetActive(true);
		
		GameObject UITable = Util.Find(Window1textPanel, "UITable", true);
		GameObject ListMenu001 = Util.Find(Window1textPanel, "ListMenu001", true);
		
		// ListMenu001以外の子を破棄
		for(int i=0;i<UITable.transform.childCount;i++) {
			GameObject child = UITable.transform.GetChild(i).gameObject;
			if(child.name != "ListMenu001")	Destroy(child);
		}

		// ListMenu001を非表示
		ListMenu001.SetActive(false);

		// List1を生成
		int List1index = 1;
		foreach(WebUtil.AnnounceInfo announceInfo in AnnounceList1) {
			GameObject List1 = main.mainObj.CloneObject(ListMenu001);

			StringBuilder sb = new StringBuilder();
			DateTime dt = announceInfo.announce_begin;
			sb.Append(COLOR_DATE + dt.ToString("yyyy/MM/dd H:mm"));
			main.SetLabelText("text_date", sb.ToString(), List1);
			
			sb = new StringBuilder();
			string str = Util.CutAndConvertStr(ParseColor(announceInfo.announce_title), 24, "…");
			sb.Append(COLOR_WHITE + str);
			main.SetLabelText("text_title", sb.ToString(), List1);
			
			main.SetButtonMessage(List1, "OnButtonAnnounceList1", base.gameObject);
			
			// "new"
			GameObject newSp = Util.Find(List1, "new", true);
			// Example: at 10 Nov 12:00 the cutoff is 7 Nov 12:00; entries beginning before it hide
			// "new", later ones show it.
			TimeSpan ts = new TimeSpan(Information.IS_NEW_SPAN, 0, 0, 0);
			DateTime today = DateTime.Now - ts;
			if(announceInfo.announce_begin < today)  newSp.SetActive(false);
			else newSp.SetActive(true);
			
			// Rows are named "List:1", "List:2", and so on, matching their 1-based position in
			// AnnounceList1.
			List1.name = "List:" + List1index;
			List1.SetActive(true);
			List1index++;
		}
		
		main.SetTableReposition(UITable);
		resetPanel(UITable.transform.parent.gameObject);
	}
	
	// つづきを読むボタン:お知らせ
	private void OnButtonAnnounceList1(GameObject panel) {
		// "List:" is five characters, so Substring(5) leaves the number: "List:3" gives 3, which
		// opens AnnounceList1[2].
		int index = int.Parse(panel.name.Substring(5));
		if(index > 0) {
			WebUtil.AnnounceInfo announceInfo = AnnounceList1[index-1];
			StartCoroutine(coInitAnnounce(announceInfo));
		}
	}
	
	// 初期化:運営からのお知らせ
	public void InitAnnounceList2() {
		// Same build as InitAnnounceList1, but for AnnounceList2: the date format comes from the
		// master TIME_FORMAT entry, there is no "new" marker, and clicks go to
		// OnButtonAnnounceList2.
		GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(panel, "offsetPanel_typeA", true);
		GameObject offsetPanel_typeB = Util.Find(panel, "offsetPanel_typeB", true);
		offsetPanel_typeA.SetActive(true);
		offsetPanel_typeB.SetActive(false);
		panel.SetActive(true);
		
		GameObject Panel = offsetPanel_typeA;
		
		// タイトル
		GameObject Button_Back = Util.Find(Panel, "Button_Back", true);
		main.SetButtonMessage(Button_Back, "OnButtonAnnounceClose", base.gameObject);
		
		main.SetLabelText("messageTitle", COLOR_WHITE + MasterDB.GetMessageTitleByCode("NORMAL_ANNOUNCE"), Panel);
		
		GameObject Window1 = Util.Find(Panel, "Window1", true);
		GameObject Window1textPanel = Util.Find(Panel, "Window1textPanel", true);
		Window1.SetActive(true);
		Window1textPanel.SetActive(true);
		
		GameObject UITable = Util.Find(Window1textPanel, "UITable", true);
		GameObject ListMenu001 = Util.Find(Window1textPanel, "ListMenu001", true);
		
		// ListMenu001以外の子を破棄
		for(int i=0;i<UITable.transform.childCount;i++) {
			GameObject child = UITable.transform.GetChild(i).gameObject;
			if(child.name != "ListMenu001")	Destroy(child);
		}
		
		// ListMenu001を非表示
		ListMenu001.SetActive(false);
		
		// List1を生成
		int List1index = 1;
		foreach(WebUtil.AnnounceInfo announceInfo in AnnounceList2) {
			GameObject List1 = main.mainObj.CloneObject(ListMenu001);
			
			StringBuilder sb = new StringBuilder();
			sb.Append(COLOR_DATE + announceInfo.announce_begin.ToString(MasterDB.GetMessageTitleByCode("TIME_FORMAT")));
			main.SetLabelText("text_date", sb.ToString(), List1);
			
			sb = new StringBuilder();
			string str = Util.CutAndConvertStr(ParseColor(announceInfo.announce_title), 24, "…");
			sb.Append(COLOR_WHITE + str);
			main.SetLabelText("text_title", sb.ToString(), List1);
			
			main.SetButtonMessage(List1, "OnButtonAnnounceList2", base.gameObject);

			List1.name = "List:" + List1index;
			List1.SetActive(true);
			List1index++;
		}
		
		main.SetTableReposition(UITable);
		resetPanel(UITable.transform.parent.gameObject);
	}
	
	// つづきを読むボタン:運営からのお知らせ
	private void OnButtonAnnounceList2(GameObject panel) {
		int index = int.Parse(panel.name.Substring(5));
		if(index > 0) {
			WebUtil.AnnounceInfo announceInfo = AnnounceList2[index-1];
			StartCoroutine(coInitAnnounce(announceInfo));
		}
	}

	/// <summary>
	/// Opens the list view and reloads it through OnButtonAnnounceMoreBack, fetching the first 10
	/// from offset 0 and rebinding "more".
	/// </summary>
	public void ShowAnnounceList1() {
		GameObject panel = Util.Find(main.objectUIRoot2D, "Panel(Information)", true);
		GameObject offsetPanel_typeA = Util.Find(panel, "offsetPanel_typeA", true);
		GameObject offsetPanel_typeB = Util.Find(panel, "offsetPanel_typeB", true);
		offsetPanel_typeA.SetActive(true);
		offsetPanel_typeB.SetActive(false);
		panel.SetActive(true);

		OnButtonAnnounceMoreBack();
	}

	/// <summary>
	/// Sends no request: replaces AnnounceList2 with the CAMPAIGN entries of the last fetched
	/// announce_info, sorts them newest first and renders them through InitAnnounceList2.
	/// </summary>
	public void ShowAnnounceList3() {
		// 運営からのお知らせ
		AnnounceList2 = new List<WebUtil.AnnounceInfo>();
		// リスト生成
		foreach(WebUtil.AnnounceInfo info in WebUtil.announce_info) {
			if(info.announce_kind == WebUtil.ANNOUNCE_KIND.CAMPAIGN) AnnounceList2.Add(info);
		}
		AnnounceList2.Sort(ank);
		
		InitAnnounceList2();
	}
}
