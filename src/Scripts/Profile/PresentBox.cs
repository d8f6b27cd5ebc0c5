/*
 * Shows the player's gift box one server page at a time, with rows built from a hidden template.
 * Each enable resets the paging state, wires the pager and footer buttons on the first run only,
 * and starts ResetView. ResetView clears old rows, fetches the current page through coBoxReset,
 * refreshes the pager and builds one PresentBoxItem row per entry. The three claim coroutines
 * share one pattern: send the claim and wait, then reload the user data, update the status, show a
 * result dialog and start ResetView again. page, pageMax, totalPresentNum, presentList and
 * cloneBase are shared across these steps and refilled on every reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレゼントボックス
/// </summary>
public class PresentBox : MonoBehaviour
{
	/// <summary>
	/// 表示数
	/// </summary>
	const int VIEW_COUNT = 10;
	
	/// ページ番号（１～）
	private int page = 1;
	
	/// ボックス最大品数
	const int PRESENT_BOX_MAX = 600;
	
	/// プレゼントリスト
	private List< WebUtil.PresentInfo > presentList;
	
	/// 総プレゼント件数
	private int totalPresentNum;
	
	// プレゼント受け取り音
	public string SEPresentReceive = "se_gift";
	
	// プレゼント無し音
	public string SEPresentNothing = "se_game_error";
	
	/// ページ数
	private int pageMax;
	
	/// 複製ベース
	private GameObject cloneBase;

	/// <summary>
	/// Set after the button wiring and static labels are done, and never cleared by InitParam, so
	/// that setup runs once for the life of this component.
	/// </summary>
	private bool isInitialized;

	// Use this for initialization
	void Start()
	{
	}


    /// <summary>
    /// OnEnable
    /// </summary>
    void OnEnable()
    {
		// Runs before the first-time block and before ResetView, so each open starts on page 1.
		// Its SetLayout call sees page == pageMax == 1 and hides all four pager buttons until the
		// server's values arrive.
		InitParam();
		// 初回フラグ
		if (!isInitialized) {

			// ページ遷移ボタン
			// 「先頭」
			GameObject obj;
			obj = Util.Find(gameObject,"Top",true);
			// The handler is named by a string message sent to this object, so each string here
			// must match a method name in this class.
			main.SetButtonMessage(
				obj, "OnButtonPageTop", gameObject);
			main.SetLabelText("Pager_text_top",MasterDB.GetMessagePresentBoxDialogByCode( "TOP" ) ,obj);
			// 「最後」
			obj = Util.Find(gameObject,"End",true);
			main.SetButtonMessage(
				obj, "OnButtonPageEnd", gameObject);
			main.SetLabelText("Pager_text_end",MasterDB.GetMessagePresentBoxDialogByCode( "END" ) ,obj);
			// 「<」
			obj = Util.Find(gameObject,"Pager_Arrow_Back",true);
			main.SetButtonMessage(
				obj, "OnButtonPageBack", gameObject);
			// 「>」
			obj = Util.Find(gameObject,"Pager_Arrow_Next",true);
			main.SetButtonMessage(
				obj, "OnButtonPageNext", gameObject);

			// フッタ操作系
			// 「ページ内まとめて受取」
			obj = Util.Find(gameObject,"Button_all02",true);
			main.SetButtonMessage(
				obj, "OnButtonReceiveAll", gameObject);
			main.SetLabelText("Label",MasterDB.GetMessagePresentBoxDialogByCode( "BUTTOM_BUNDLE_PIC_IN_PAGE" ) ,obj);
			// 「カード以外まとめて受取」
			obj = Util.Find(gameObject,"Button_all01",true);
			main.SetButtonMessage(
				obj, "OnButtonReceiveItemAll", gameObject);
			main.SetLabelText("Label",MasterDB.GetMessagePresentBoxDialogByCode( "BUTTOM_BUNDLE_PIC_OUT_CARD" ) ,obj);
			// 「閉じる」
			obj = Util.Find(gameObject,"Button_close",true);
			main.SetButtonMessage(
				obj, "OnButtonBoxClose", gameObject);

			//その他テキストの設定
			//最大数用   /600
			main.SetLabelText("Window1/text_num",string.Format("/{0}",PRESENT_BOX_MAX),gameObject);
			//ダイアログタイトル   プレゼントボックス
			main.SetLabelText("mainTitle",MasterDB.GetMessagePresentBoxDialogByCode( "DIALOG_TITLE" ) ,gameObject);
			//キャプション  ※最大{0}件のプレゼントが保管されます。
			main.SetLabelText("caution",string.Format(MasterDB.GetMessagePresentBoxDialogByCode( "CAUTION" ),PRESENT_BOX_MAX) ,gameObject);
			//初回のみ
			isInitialized = true;
		}
        // Run as a coroutine because the reload waits on the network across frames.
        StartCoroutine(ResetView());

        // Makes the device back button close the box; OnDisable removes this target again.
        BackButtonController.SetTarget(gameObject, "OnButtonBoxClose");
    }

    /// <summary>
    /// OnDisable
    /// </summary>
    void OnDisable()
    {
        BackButtonController.Remove();
    }

	/// <summary>
	/// 各種パラメータの初期化
	/// </summary>
	private void InitParam()
	{
		// Clearing cloneBase makes the next ResetView, DeleteClones or CreateClone look up the
		// "ListBase" template again.
		this.presentList	= null;
		this.totalPresentNum= 0;
		this.page			= 1;
		this.pageMax		= 1;
		
		this.cloneBase		= null;
		
		// レイアウト設定
		this.SetLayout();
	}

	/// <summary>
	/// 表示リセット
	/// </summary>
	private IEnumerator ResetView()
	{
		// nullだったらなんか設定する
		if (cloneBase == null) {
			SetCloneBase();
		}

		// Runs before the fetch, so rows from the previous page disappear while the request is
		// pending.
		DeleteClones();
		
		// スクロールバーを初期位置にリセット
		UIScrollBar scrollBar = Util.FindAndGetComponent< UIScrollBar >( gameObject, "UIPanel (Scroll Bar)" );
		// Puts the list back at its top whenever the page changes or the box reopens.
		scrollBar.scrollValue = 0.0f;

		// Waits for the fetch to finish. If the request fails, coBoxReset stops after its error
		// dialog, leaving presentList empty and the counters unchanged, and the steps below still
		// run.
		yield return StartCoroutine( coBoxReset() );
		// レイアウトの再設定
		SetLayout();
		// The check uses the server's count_all, not presentList.Count. A page whose entries are
		// all filtered out by date can therefore still show a nonzero total and no rows.
		if( totalPresentNum == 0 ){	// ゼロの場合ここで終了
			// The empty dialog ends by deactivating this object, which closes the box.
			yield return StartCoroutine( coShowNothingDialog() );
		}
		
		CreateClone();	// 渡された量に合わせて複製
		
		GameObject Window1textPanel = Util.Find(gameObject,"Window1textPanel",true);
		GameObject test = Util.Find(Window1textPanel,"UITable",true);
		UITable UIT = test.GetComponent< UITable >();
		// Asks the NGUI table to lay out the new rows again, since every clone was placed at the
		// template's position.
		UIT.repositionNow = true;
	}
	
	/// <summary>
	/// プレゼントボックスのリセット
	/// </summary>
	private IEnumerator coBoxReset()
	{
		//ローディングを表示
		main.SetWaitPanel(true);
		
		// Replaced before the request, so a failed request leaves an empty list rather than the
		// previous page's entries.
		presentList = new List< WebUtil.PresentInfo >();
		WebFunc.PresentListA(page);
		// WaitCheck is polled once per frame until the request completes.
		while( WebUtil.WaitCheck( true ) ){
			yield return 0;
		}
		int code = WebUtil.ResponseData( WebUtil.GetPresentList );
		if (code != (int)Define.Error.NONE) {
			// The loading panel is hidden before the error dialog so the dialog is not covered.
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}
		// プレゼント数分ループ
		foreach(WebUtil.PresentInfo data in WebUtil.present_box_info.present_list){
			//受取日より前
			if(data.show_begin <= System.DateTime.Now ){
				//期限無し または 受取〆より前
				if( data.show_end.Ticks==0 || System.DateTime.Now <=data.show_end){
					//表示リストに追加
					presentList.Add( data );
				}
			}
		}
		
		// The three pager values come from the server response. page becomes page_now, so the page
		// the server reports replaces the one that was requested.
		totalPresentNum	= WebUtil.present_box_info.count_all;
		page			= WebUtil.present_box_info.page_now;
		pageMax			= WebUtil.present_box_info.page_max;

		//　ローディング終了
		main.SetWaitPanel( false );
	}

	private void SetCloneBase()
	{
		// The template row that every clone copies. It is kept under the table and only hidden,
		// never destroyed.
		cloneBase = Util.Find( gameObject, "ListBase", true );
	}
	

	/// <summary>
	/// 複製を削除
	/// </summary>
	private void DeleteClones()
	{
		GameObject Window1textPanel = Util.Find(gameObject,"Window1textPanel",true);
		GameObject test = Util.Find(Window1textPanel,"UITable",true);
		GameObject[ ] objList = Util.GetAllChild( test );

		if( cloneBase == null ){
			SetCloneBase();
		}

		// Every child except the template is destroyed, and the template is deactivated. Destroy
		// takes effect at the end of the frame, which is why ResetView requests the table
		// reposition only after the new rows exist.
		foreach( GameObject obj in objList ){
			if( obj != cloneBase ){
				Destroy( obj );
				}
			else
				obj.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// 複製を生成
	/// </summary>
	private void CreateClone()
	{
		if( cloneBase == null ){
			SetCloneBase();
		}
		
		// A 1-based row counter used only for names. For example, the third entry becomes
		// "presentList:003".
		int num = 1;
		foreach( WebUtil.PresentInfo info in presentList ){
			GameObject clone	= Instantiate( cloneBase ) as GameObject;
			// The parent is set before the local position, scale and rotation, so those values are
			// copied relative to the same parent the template has.
			clone.transform.parent	    = cloneBase.transform.parent;
			clone.transform.localPosition = cloneBase.transform.localPosition;
			clone.transform.localScale= cloneBase.transform.localScale;
			clone.transform.localRotation	= cloneBase.transform.localRotation;
			//もう一度親を設定しなおす
			clone.transform.parent = cloneBase.transform.parent;
			
			PresentBoxItem item = clone.GetComponent< PresentBoxItem >();
			if( item == null ){
				// Adds the row script if the template lacks it, so SetPresentInfo always has a
				// target.
				item = clone.AddComponent<PresentBoxItem>();
			}
			// Fills the row straight away. The row's own Start wires its receive button later,
			// once the clone is active.
			item.SetPresentInfo( info );
			
			clone.name = string.Format( "presentList:{0:D3}", num );
			
			// Needed because the template was deactivated by DeleteClones, so every copy starts
			// inactive.
			clone.SetActive( true );
			
			num++;
		}
		// The list is used once per reload. The next ResetView fetches it again.
		presentList = null;
	}


	/// <summary>
	/// ページ内まとめて受取
	/// </summary>
	private IEnumerator coReceiveAll()
	{
		//ローディングを表示
		main.SetWaitPanel(true);
		
		// Claims everything on the page currently shown, using the current value of page.
		WebFunc.PresentReceiveAllA(page);
		while( WebUtil.WaitCheck( true ) ){
			yield return 0;
		}
		// Parses the claim result into WebUtil.present_receive_info, which the dialog text below
		// reads.
		int code = WebUtil.ResponseData( WebUtil.GetPresentReceiveData );
		if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}

		// After a successful claim, reloads the player's own data, cards, currencies, present
		// count and bonus list so the status reflects the new items.
		Sollavo.Lib.Web.Api.User.Request.GetUserData(
			Sollavo.Lib.Web.Api.User.Data.Type.Self,
			Sollavo.Lib.Web.Api.User.Data.Type.CardList,
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
			Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
			Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
			);
		while (WebUtil.WaitCheck(true)) {
			yield return 0;
		}
		
		code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
			// A failure here shows the move-to-title dialog instead of the normal error dialog
			// used for the claim itself.
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		
		// ステータス更新
		main.StatusUpdate(true);
		
		//ローディング終了
		main.SetWaitPanel(false);
		
		// ダイアログ表示
		string text = string.Empty;
		string button = string.Empty;
		// With no failures the text is RECEIVED. Otherwise result_code picks the message: 1 is
		// cards, 2 is currency, 3 joins both with a newline, and any other value falls back to
		// RECEIVED.
		if( WebUtil.present_receive_info.failure_count == 0)
		{
			text = MasterDB.GetMessagePresentBoxDialogByCode( "RECEIVED" );	// ”プレゼントを受け取りました。”
		}
		else
		{
			switch( WebUtil.present_receive_info.result_code )
			{
			case 1:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CARD_MULTI" );		// $”カードの上限数を超えた為${0}件のプレゼントを受け取れませんでした。”
				break;
			case 2:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CURRENCY_MULTI" );	// $”所持数上限の為${0}件のプレゼントを受け取れませんでした。”
				break;
			case 3:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CARD_MULTI" ) + "\n" + MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CURRENCY_MULTI" );		// $”カードの上限数を超え、所持数上限の為、${0}件のプレゼントを受け取れませんでした。”
				break;
			default:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "RECEIVED" );	// ”プレゼントを受け取りました。”
				break;
			}
		}
		button = MasterDB.GetMessageButtonByCode( "ACCEPT" );
		// Waits until the player closes the result dialog before reloading the list.
		yield return StartCoroutine( coShowResultDialog( text, button ) );
		
		// リセット
		StartCoroutine(ResetView());
	}
	
	/// <summary>
	/// カード以外まとめて受取
	/// </summary>
	private IEnumerator coReceiveItemAll()
	{
		//ローディングを表示
		main.SetWaitPanel(true);
		
		// Unlike coReceiveAll, no page number is sent with this request.
		WebFunc.PresentReceiveOtherCardA();
		while( WebUtil.WaitCheck( true ) ){
			yield return 0;
		}
		int code = WebUtil.ResponseData( WebUtil.GetPresentReceiveData );
		if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}
		
		Sollavo.Lib.Web.Api.User.Request.GetUserData(
			Sollavo.Lib.Web.Api.User.Data.Type.Self,
			Sollavo.Lib.Web.Api.User.Data.Type.CardList,
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
			Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
			Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
			);
		while (WebUtil.WaitCheck(true)) {
			yield return 0;
		}
		
		code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		
		// ステータス更新
		main.StatusUpdate(true);
		
		//ローディング終了
		main.SetWaitPanel(false);
		
		// ダイアログ表示
		string text = string.Empty;
		string button = string.Empty;
		// Checked before failure_count, so a claim that got nothing shows EMPTY even when failures
		// are reported.
		if( WebUtil.present_receive_info.success_count == 0 )	// 1件も取れなかった
		{
			text = MasterDB.GetMessagePresentBoxDialogByCode( "EMPTY" );					// ”受取可能なプレゼントがありません。”
		}
		else if( WebUtil.present_receive_info.failure_count == 0)
		{
			text = MasterDB.GetMessagePresentBoxDialogByCode( "RECEIVED" );					// ”プレゼントを受け取りました。”
		}
		else
		{
			switch( WebUtil.present_receive_info.result_code )
			{
			case 1:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CARD_MULTI" );		// $”カードの上限数を超えた為${0}件のプレゼントを受け取れませんでした。”
				break;
			case 2:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CURRENCY_MULTI" );	// $”所持数上限の為${0}件のプレゼントを受け取れませんでした。”
				break;
			case 3:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CARD_MULTI" ) + "\n" + MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CURRENCY_MULTI" );		// $”カードの上限数を超え、所持数上限の為、${0}件のプレゼントを受け取れませんでした。”
				break;
			default:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "RECEIVED" );	// ”プレゼントを受け取りました。”
				break;
			}
		}
		button = MasterDB.GetMessageButtonByCode( "ACCEPT" );
		yield return StartCoroutine( coShowResultDialog( text, button ) );
		
		// リセット
		StartCoroutine(ResetView());
	}
	
	
	/// <summary>
	/// 個別受取
	/// </summary>
	public IEnumerator coReceive( int present_id )
	{
		//ローディングを表示
		main.SetWaitPanel(true);
		
		// Claims the single entry whose user_present_id the row passed in.
		WebFunc.PresentReceiveA(present_id);
		while( WebUtil.WaitCheck( true ) ){
			yield return 0;
		}
		int code = WebUtil.ResponseData( WebUtil.GetPresentReceiveData );
		if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}
		
		Sollavo.Lib.Web.Api.User.Request.GetUserData(
			Sollavo.Lib.Web.Api.User.Data.Type.Self,
			Sollavo.Lib.Web.Api.User.Data.Type.CardList,
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
			Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
			Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
			);
		while (WebUtil.WaitCheck(true)) {
			yield return 0;
		}
		
		code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while (main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		
		// ステータス更新
		main.StatusUpdate(true);
		
		//ローディング終了
		main.SetWaitPanel(false);
		
		// ダイアログ表示
		string text = string.Empty;
		string button = string.Empty;
		if( WebUtil.present_receive_info.failure_count == 0)
		{
			text = MasterDB.GetMessagePresentBoxDialogByCode( "RECEIVED" );	// ”プレゼントを受け取りました。”
		}
		else
		{
			switch( WebUtil.present_receive_info.result_code )
			{
			case 1:
				// Uses the single-item texts, which have no count, unlike the multi-item texts
				// used by the bulk claims.
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CARD_SINGLE" );	// ”カードの上限数を超えた為受け取れませんでした。”
				break;
			case 2:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CURRENCY_SINGLE" );// ”所持数上限の為受け取れませんでした。”
				break;
			case 3:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CARD_SINGLE" ) + "\n" + MasterDB.GetMessagePresentBoxDialogByCode( "FAILD_CURRENCY_SINGLE" );	// ”カードの上限数を超え、所持数上限の為受け取れませんでした。”
				break;
			default:
				text = MasterDB.GetMessagePresentBoxDialogByCode( "RECEIVED" );	// ”プレゼントを受け取りました。”
				break;
			}
		}
		button = MasterDB.GetMessageButtonByCode( "ACCEPT" );
		
		yield return StartCoroutine( coShowResultDialog( text, button ) );
		
		// リセット
		StartCoroutine(ResetView());
	}
	
	/// <summary>
	/// 受取結果ダイアログを表示
	/// </summary>
	private IEnumerator coShowResultDialog( string text, string button )
	{
		// SE
		AudioToolkitRequest.PlaySE( SEPresentReceive );

		//ダイアログを表示
		DialogPanel1 dialog = DialogPanel1.ShowDialogBox(Util.FindActive("DialogCamera",true));

		//セットしたい文字列を入れる
		dialog.messageText = text;
		
		//指定のボタンに文字列を設定する。ボタンは3つ下に順次追加される。空白文字列のボタンは追加されない。
		dialog.SetButtonText(button);
		
		// Polled once per frame until any button is pressed; the choice itself is not used.
		while(dialog.selectedButton == DialogPanel1.Button.NONE){
			yield return 0;//指定フレーム待つ
		}
		
		Destroy(dialog.gameObject);		//処理が終わったらダイアログは閉じる
	}

	/// <summary>
	/// 受け取りが無い場合のダイアログ表示
	/// </summary>
	private IEnumerator coShowNothingDialog()
	{
		// SE
		AudioToolkitRequest.PlaySE( SEPresentNothing );

		//ダイアログを表示
		DialogPanel1 dialog = DialogPanel1.ShowDialogBox(Util.FindActive("DialogCamera",true));
		
		//セットしたい文字列を入れる
		dialog.messageText = MasterDB.GetMessagePresentBoxDialogByCode( "EMPTY" );
		
		//指定のボタンに文字列を設定する。ボタンは3つ下に順次追加される。空白文字列のボタンは追加されない。
		dialog.SetButtonText( MasterDB.GetMessageButtonByCode( "ACCEPT" ) );
		
		while(dialog.selectedButton == DialogPanel1.Button.NONE){
			yield return 0;//指定フレーム待つ
		}
		
		Destroy(dialog.gameObject);		//処理が終わったらダイアログは閉じる

		// Closes the whole box after the empty notice. This triggers OnDisable and its back-button
		// removal.
		gameObject.SetActive(false);

	}

	/// <summary>
	/// ページ内まとめて受取り
	/// </summary>
	private void OnButtonReceiveAll()
	{
		StartCoroutine( coReceiveAll() );
	}
	
	/// <summary>
	/// カード以外まとめて受取り
	/// </summary>
	private void OnButtonReceiveItemAll()
	{
		StartCoroutine( coReceiveItemAll() );
	}

	/// <summary>
	/// ページ遷移：次へ
	/// </summary>
	private void OnButtonPageNext()
	{
		// The page stays within 1..pageMax. The list reloads even when the page does not change;
		// for example, Next on page 3 of 3 refetches page 3.
		if( page < pageMax ){
			page++;
		}
		StartCoroutine(ResetView());
	}

	/// <summary>
	/// ページ遷移：前へ
	/// </summary>
	private void OnButtonPageBack()
	{
		// Page 1 is the lower bound, so Back on the first page only reloads it.
		if( page > 1 ){
			page--;
		}
		StartCoroutine(ResetView());
	}
	
	/// <summary>
	/// ページ遷移：先頭へ
	/// </summary>
	private void OnButtonPageTop()
	{
		// Top from page 1 leaves the page as it is but still triggers a reload.
		if( page > 1 ){
			page = 1;
		}
		StartCoroutine(ResetView());
	}
	
	/// <summary>
	/// ページ遷移：最後へ
	/// </summary>
	private void OnButtonPageEnd()
	{
		// The page jumps straight to pageMax, the last value the server reported.
		if( page < pageMax ){
			page = pageMax;
		}
		StartCoroutine(ResetView());
	}
	         

	/// <summary>
	/// パネルを閉じる
	/// </summary>
	private void OnButtonBoxClose()
	{
		// Deactivating first runs OnDisable, which removes the back-button target. The clones and
		// state are then cleared so the next open starts fresh.
		gameObject.SetActive(false);

		DeleteClones();
		InitParam();
	}
 
	/// <summary>
	/// OnButtonPopUpClose
	/// </summary>
	private void OnButtonPopUpClose()
	{
		SetPopUpFlag(false);
	}
	
	
	private void SetPopUpFlag(bool active)
	{
	}
	
	
	private void SetPopUpView()
	{
	}
	
	/// <summary>
	/// レイアウト設定
	/// </summary>
	private void SetLayout()
	{
		GameObject obj;
		
		obj = Util.Find(gameObject,"Top",true);
		// Top and Back are hidden on page 1, and End and Next are hidden on page pageMax. With
		// pageMax 1, all four are hidden.
		obj.SetActive(!(page==1));
		
		obj = Util.Find(gameObject,"End",true);
		obj.SetActive(!(page==pageMax));
		
		//ページが最初
		obj = Util.Find(gameObject,"Pager_Arrow_Back",true);
		obj.SetActive(!(page==1));
		obj = Util.Find(gameObject,"Pager_Arrow_Next",true);
		obj.SetActive(!(page==pageMax));
		
		main.SetLabelText("Pager_text_now",page.ToString(),gameObject);
		// Shows the page as "now/all". For example, page 2 of 5 shows "2" and "/5".
		main.SetLabelText("Pager_text_all",string.Format("/{0}",pageMax),gameObject);
		//　件数（ページ数の次）
		main.SetLabelText("Window1/text",totalPresentNum.ToString(),gameObject);

	}
	
}
