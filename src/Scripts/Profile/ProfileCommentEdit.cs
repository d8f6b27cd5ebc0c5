/*
 * Lets the player pick a profile comment from the MasterDB comment table and confirm it with the
 * server. ShowProfileCommentEditDialog activates the dialog object and registers the back button.
 * OnEnable runs Init the first time and otherwise only rebuilds the list, so comments that embed
 * the player's area or leader card stay current. Picking a row stores its id, parsed from the
 * clone's name, and switches to the confirm panel. Confirming sends the change, then updates the
 * stored id and the profile label. Each back-button target set on the way in is removed by the
 * step that leaves that panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プロフィール用コメント選択クラス
/// </summary>
public class ProfileCommentEdit : MonoBehaviour {
    
    // プロフィールコメント選択画面のカメラ
    private GameObject parent;
    // メインパネル
    private GameObject panelCommentSelect1;
    // サブパネル
    private GameObject panelCommentSelect2;
    
    // コメントの種類管理
    private Dictionary<int, string> CommentList;
    
    // コメント選択中のID
    private int selectCommentId;
    
    // 初期化フラグ
    private bool isInit;
    
    #region private method
    
    /// <summary>
    /// Start
    /// </summary>
	void Start()
	{
        // OnEnable runs before Start and has already called Init, so the isInit guard makes this
        // call return at once.
        Init();
    }
    
    /// <summary>
    /// OnEnable
    /// </summary>
    void OnEnable()
    {
        // After the first run, only the list is rebuilt on each open, so the ZIP and LEADER texts
        // pick up the current user data.
        if (isInit == false) {
            Init();
        }else{
            InitCommentList();
        }
		// カメラを有効化
		parent.SetActive(true);
		
		// メインパネルを表示して初期位置にスクロールして
		panelCommentSelect1.SetActive(true);
		// Sends the list back to its top each time the dialog opens.
		Util.GetComponentInChildren<UIScrollBar>(panelCommentSelect1).scrollValue = 0.0f;
		
		// ページ遷移アニメーション
		panelCommentSelect1.animation.Play("dispFadeInAlpha_f15_noAudio");
		
		// サブパネルは非表示に
		panelCommentSelect2.SetActive(false);
    }
    
    /// <summary>
    /// Init
    /// </summary>
    void Init()
    {
        // Keeps the object lookups, button wiring and labels from running twice.
        if (isInit) {
            return;
        }
		
        // 使用オブジェクトのロード
        parent = gameObject;
        panelCommentSelect1 = Util.Find(parent, "Panel(CommentSelect1)", true);
        panelCommentSelect2 = Util.Find(parent, "Panel(CommentSelect2)", true);
        
        // Stays 0 until a row is picked in OnSelectComment.
        selectCommentId = 0;
        
        // プロフィールコメントのリスト作成
        InitCommentList();
        
        // ボタンメッセージセット
        SetButtonMessage();
        
        // タイトルのメッセージセット
        main.SetLabelText("atitle", MasterMessage.GetMessage(
                MasterMessage.Situation.Profile, "TITLE_COMMENT"), panelCommentSelect1);
        
        // 確認画面のメッセージセット
        main.SetLabelText("atitle", MasterMessage.GetMessage(
                MasterMessage.Situation.Profile, "TITLE_CONFIRM"), panelCommentSelect2);
        main.SetLabelText("message_continue", MasterMessage.GetMessage(
                MasterMessage.Situation.Profile, "COMMENT_CONFIRM"), panelCommentSelect2);
		
        isInit = true;
    }
    
    /// <summary>
    /// コメントリスト初期化
    /// </summary>
    void InitCommentList()
    {
        // コメントの種類管理テーブル初期化
        CommentList = new Dictionary<int, string>();
        
        // マスターテーブルのコメント情報から作成
        foreach (KeyValuePair<int,MasterDB.ProfileComment> comment in MasterDB.table_profile_comment) {
            MasterDB.ProfileComment data = comment.Value;
            
            // The table's profile_comment_id becomes the dictionary key. Dictionary.Add throws on
            // a repeated id, so ids must be unique.
            int commentId = data.profile_comment_id;
            string message = data.message;
            
            // 参照対象を設定を確認して必要データの反映
            switch(data.reference){
            case "ZIP":
                // The message is a format string. For ZIP, {0} is filled with the name of the
                // player's zip_id entry.
                message = string.Format(message, MasterDB.GetZipDataByID( UserData.userData.info.zip_id ).zip_name);
                break;
            case "LEADER":
                // For LEADER, {0} is filled with the name of the card in slot 1 of the deck in
                // use.
                message = string.Format(message, UserData.getUseDeck().GetMainCardInfo(1).name);
                break;
            }
            
            CommentList.Add(commentId, message);
        }
		
		// コメント作成
        CreateCommentList();
    }
    
    /// <summary>
    /// コメント一覧を作成
    /// </summary>
    void CreateCommentList()
    {
        // アイテム一覧生成先取得
		GameObject grid = Util.Find(panelCommentSelect1,"PanelComment/Grid",true);
		
        // コピー元を取得
		GameObject itemCopy = Util.Find(grid, "Item00", true);
        
        // 古いものは削除
		foreach (Transform itemOld in grid.transform)
		{
			// The Item00 template is kept. The other rows are hidden first because Destroy only
			// takes effect at the end of the frame.
			if (itemOld.gameObject != itemCopy)
			{
				itemOld.gameObject.SetActive(false);
				Destroy(itemOld.gameObject);
			}
		}
		
        // クローン用にコピー先は初期時は非表示にしておく
        itemCopy.SetActive(false);
        
        // コメント分ループ
		foreach (KeyValuePair<int, string> comment in CommentList){
            // 複製
            GameObject clone	= Instantiate(itemCopy) as GameObject;
            
			// クローンの名前を整理して
            clone.name = string.Format("Item{0:00}", comment.Key);
            
			// 親を指定する際ローカル位置情報を操作するので一時他と同じ位置にしておいて位置スクリップトで調整する
			// 親
			clone.transform.parent		= itemCopy.transform.parent;
			// 位置
			clone.transform.localPosition	= itemCopy.transform.localPosition;
			// スケール
			clone.transform.localScale	= itemCopy.transform.localScale;
			
			// クローンを表示状態に
			clone.SetActive( true );
			
			// 表示しているコメントのセット
			main.SetLabelText("Comment", comment.Value, clone);
			
			// 選択用アクションのセット
			main.SetButtonMessage(clone, "OnSelectComment", gameObject);
		}
        
        // 一覧生成先オブジェクトの位置を再設定
        grid.GetComponent< UIGrid >().repositionNow = true;
    }
    
    /// <summary>
    /// 各ボタンにメッセージをセットする
    /// </summary>
    void SetButtonMessage()
    {
        // 一覧画面
        GameObject obj = Util.Find(panelCommentSelect1, "Button_Back", true);
        // Closes the whole dialog from the list panel.
        main.SetButtonMessage(obj, "OnButtonBack", gameObject);
        main.SetLabelText("label", MasterMessage.GetMessage(
                MasterMessage.Situation.Button,"BACK"),obj);
        
        // 決定確認画面
        obj = Util.Find(panelCommentSelect2, "Button_Back", true);
        // Returns from the confirm panel to the list.
        main.SetButtonMessage(obj, "OnButtonConfirmBack", gameObject);
        main.SetLabelText("label", MasterMessage.GetMessage(
                MasterMessage.Situation.Button,"BACK"),obj);
        obj = Util.Find(panelCommentSelect2, "Button_Yes", true);
        main.SetButtonMessage(obj, "OnButtonConfirmOK", gameObject);
        main.SetLabelText("label", MasterMessage.GetMessage(
                MasterMessage.Situation.Button, "OK"),obj);
        
    }
    
    #endregion
    
    #region public method
    
    /// <summary>
    /// 戻るボタン
    /// </summary>
    void OnButtonBack()
    {
        // 編集用のパネルを閉じる
        gameObject.SetActive(false);
        
        // Removes the target registered by ShowProfileCommentEditDialog.
        BackButtonController.Remove();
    }
    
    /// <summary>
    /// 確認→戻る
    /// </summary>
    void OnButtonConfirmBack()
	{
        panelCommentSelect2.SetActive(false);
        panelCommentSelect1.SetActive(true);
        
        // Removes the target registered in OnSelectComment, leaving the list panel's target in
        // place.
        BackButtonController.Remove();
    }

    /// <summary>
    /// 選択確認後、決定
    /// </summary>
    void OnButtonConfirmOK()
	{
        // Both back-button targets are removed right away, while the request is still pending.
        StartCoroutine(coChangeComment());
        BackButtonController.Remove(); // panelCommentSelect2
        BackButtonController.Remove(); // parent
    }
    
    /// <summary>
    /// 保持しているコメントを変更する
    /// </summary>
    IEnumerator coChangeComment()
    {
        // 待機中表示
		WebUtil.SetWaitPanel(true);

		// コメント変更WEBリクエスト
		WebFunc.ChangeProfileCommentA(selectCommentId);
		
		// 受信待機
        while (WebUtil.WaitCheck( true ))
        {
            yield return 0;
        }
        
        // レスポンス内容を取得
        int code = WebUtil.ResponseData(WebUtil.GetComData);
        // On an error, the stored id, the label and the open panels all stay as they were.
        if (code != (int)Define.Error.NONE) {
			WebUtil.SetWaitPanel(false);
            main.SetErrorDialog(code);
            while (main.ErrorDialogState) {
                yield return 0;
            }
            yield break;
        }
        
        // コメントの更新
        UserData.userData.info.profile_comment_id = selectCommentId;
        string comment = CommentList[selectCommentId];

        // The label on the main profile panel is updated from the same text the list showed.
        main.SetLabelText("Comment/Label", comment, main.objectPanelProfile);
        
        // 編集用のパネルを閉じる
        gameObject.SetActive(false);
        
        // ローディング終了
		WebUtil.SetWaitPanel(false);
    }
    
    /// <summary>
    /// コメントが選択されたときの処理
    /// </summary>
    void OnSelectComment(GameObject obj)
	{
		// クローン用のボタンは付けられた名前に対応しているのでそれでID取得
		selectCommentId = int.Parse(obj.name.Substring(4));
		string comment = CommentList[selectCommentId];
        
		// 表示しているコメントのセット
		main.SetLabelText("Item/Comment", comment, panelCommentSelect2);
		
		// 指定コメント一覧パネルは非表示にして
		panelCommentSelect1.SetActive(false);
		// 決定確認用のパネルに遷移させる
		panelCommentSelect2.SetActive(true);
        
        // While the confirm panel is shown, the back button returns to the list.
        BackButtonController.SetTarget(gameObject, "OnButtonConfirmBack");
	}
    
    /// <summary>
    /// コメント変更パネルの表示
    /// </summary>
    static public ProfileCommentEdit ShowProfileCommentEditDialog()
	{
		// Returns null when the dialog object cannot be found under the 2D UI root.
		GameObject	obj = Util.Find(main.objectUIRoot2D, "DialogCamera/ProfileCommentEdit", true);
		if(obj == null){
			return(null);
		}
        
        // Activating the object runs OnEnable, which builds or refreshes the list before the
        // script is returned.
        obj.SetActive(true);
        
        BackButtonController.SetTarget(obj, "OnButtonBack");
		
		ProfileCommentEdit script = obj.GetComponent< ProfileCommentEdit >();
        if (script == null) {
            // Adds the component if the object lacks one, so callers always get a script when the
            // object exists.
            script = obj.AddComponent<ProfileCommentEdit>();
        }
		
        return(script);
    }
    
    #endregion


}
