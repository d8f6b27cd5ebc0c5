/*
 * Wraps a shared WeldarenApi object and a small in-memory login session behind static helpers that
 * the rest of the game calls without needing an instance. InitFunc stores the API object and loads
 * the saved session and COG ID from disk, and DisposeFunc and Logout clear them again. Login,
 * Reverseauth and Reauth send credentials through the API. On success, the caller passes the
 * parsed response to SaveLoginSession or SaveReauthSession, which write the session to disk and
 * copy it into memory. Later calls such as Resume, Reauth and GetAPIResult read keys from that
 * session. Every network helper reports through a callback with the same four arguments: success,
 * parsed data, message, and a forced-logout flag.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Weldaren;

public class WeldarenFunc : MonoBehaviour {
    /// <summary>
    /// Read once during static initialization; when the environment variable is unset, it falls
    /// back to the loopback address. Because it is a mutable static rather than a const, it can be
    /// reassigned at runtime, and GetEndPointURL returns whatever value it holds at that moment.
    /// </summary>
    public static string WELDAREN_CONNET_URL  = Environment.GetEnvironmentVariable("WELDAREN_FRONTAPI_HOST") ?? "127.0.0.1"; // フロントAPIのホスト (環境変数 WELDAREN_FRONTAPI_HOST で指定する)
    public const int MAX_COUNT = 100;
    public const string RESOURCE_TYPE_ICON = "11";
    public const int CHAT_COUNT = 10;
    public const string CHAT_ID_TYPE_CHAT = "1";
    public const string WELDAREN_SFS_CONTENT_ID = "APP_SFBATTLE";
    public const int WELDAREN_SFS_TAG_ID = 8;

    //API名
    /******************
     * プロフィール
     *****************/
    //プロフィール
    public const string API_PROFILE                     = "/profile";               // プロフィール取得
    public const string API_PROFILE_MODIFY              = "/profile/modify";        // プロフィール更新
    //カプリンク内固定アイコン情報取得
    public const string API_RESOURCE_PRESET_LIST        = "/resource/preset/list";  // カプリンク内固定リソース情報の一覧取得
    public const string API_RESOURCE_PRESET_TOTAL       = "/resource/preset/total"; // カプリンク内固定リソース情報の件数取得

    /******************
     * フレンド関連
     *****************/
    //フレンド依頼
    public const string API_FRIEND_REQUEST              = "/friend/request";              // フレンド依頼
    public const string API_FRIEND_REQUEST_RECEIVE_TOTAL= "/friend/request/receive/total";// フレンド依頼受信件数
    public const string API_FRIEND_REQUEST_RECEIVE_LIST = "/friend/request/receive/list"; // フレンド依頼受信リスト
    public const string API_FRIEND_REQUEST_REPLY        = "/friend/request/reply";        // フレンド依頼応答
    //フレンド
    public const string API_FRIEND_TOTAL                = "/friend/total"; // フレンド総数取得
    public const string API_FRIEND_LIST                 = "/friend/list";  // フレンドリスト
    public const string API_FRIEND_RELEASE              = "/friend/release";  // フレンド解除
    public const string API_FRIEND_ATTRIBUTE            = "/friend/attribute";  // フレンド情報取得
    public const string API_FRIEND_TAG_CONTENT_TOTAL    = "/friend/tag/content/total"; // フレンドタグ保有件数取得
    public const string API_FRIEND_TAG_CONTENT_LIST     = "/friend/tag/content/list";  // フレンドタグ保有者一覧

    /******************
     * コンテンツ関連
     *****************/
    public const string API_CONTENT_TOTAL               = "/content/total"; // コンテンツ総数
    public const string API_CONTENT_LIST                = "/content/list"; // コンテンツ一覧
    public const string API_NOTIFY_TIME_MODIFY          = "/notify/time/modify"; // 通知許可時間設定
    public const string API_NOTIFY_TIME_GET             = "/notify/time/get"; // 通知許可時間取得
    public const string API_NOTIFY_DEVICE_SETTING_MODIFY= "/notify/device/setting/modify"; // デバイス各種有効設定
    public const string API_NOTIFY_DEVICE_SETTING       = "/notify/device/setting"; // デバイス各種有効設定取得


        /***************************
     * コンテンツ招待お変える関連
     **************************/
    public const string API_CONTENT_INVITE_AVAILABLE_LIST        = "/content/invite/available/list"; // 招待可能なフレンド取得
    public const string API_CONTENT_INVITE          = "/content/invite"; // 招待
    public const string API_CONTENT_INVITE_TOTAL    = "/content/invite/total"; // 招待済み件数
    public const string API_CONTENT_INVITE_LIST     = "/content/invite/list"; // 招待済みリスト
    public const string API_CONTENT_INVITE_REMOVE   = "/content/invite/remove"; // 招待解除
    /*********************
     * グループ関連
     ********************/
    public const string API_CHAT_GROUP_TOTAL        = "/chat/group/total"; // グループ件数取得
    public const string API_CHAT_GROUP_LIST         = "/chat/group/list"; // グループ情報
    public const string API_CHAT_LIST               = "/chat/list"; // グループチャット履歴取得
    public const string API_CHAT_LAST_ID            = "/chat/last_id"; // グループチャット最後のID取得
    public const string API_CHAT_SEND               = "/chat/send"; // チャット送信
    public const string API_CHAT_READ               = "/chat/read"; // チャット終端
    
    public const string API_WSSERVER_LIST           = "/resource/wsserver/list"; // WebSocketサーバー取得

    /*********************
     * セキュリティ
     *********************/
    public const string API_ACCOUNT_REVERSEAUTH     = "/account/reverseauth"; // 再認証方式更新（サーバ間枠組）

    /*********************
     * ユーザー連動設定
     *********************/
    public const string API_USER_CONTENT_SETGAMEKEY = "/user/content/setgamekey"; // CSPユーザへの連動設定（セッション） [POST]

    public const string API_CONTENTS_ACHIEVEMENT_REL = "/content/achievement/relation"; //コンテンツ達成状況送受用
    public const string API_CONTENTS_ACHIEVEMENT_LIST = "/content/achievement/list"; //蓄積情報取得用
    public const string API_CONTENTS_ACHIEVEMENT = "/content/achievement"; //コンテンツ達成状況管理 with BOM
	
    public const string API_CONTENTS_DOWNLOAD_URL_LIST = "/content/download/urllist"; // トレーナーカード配信URL一覧

    /// <summary>
    /// サポートURL
    /// </summary>
    public const string URL_WELDAREN_SUPPORT_FORMAT = "https://support.example/mail/inquiry/?title=sfb&id={0}&os={1}&ver={2}";

	/// <summary>
	/// キャプリンク初期化用
	/// </summary>
	private static WeldarenApi _weldaren = null;
	/// <summary>
	/// Holds the string keys common_key, unique_id, nickname, ca_key and cog_key. InitFunc fills it
	/// from disk, the two Save*Session methods overwrite it, and Logout and DisposeFunc clear it.
	/// Readers that index it directly throw when a key is absent.
	/// </summary>
	private static IDictionary<string, string> _sessionData = new Dictionary<string, string>();
	private static string _cogId = string.Empty;   // ログインCOG_ID

    /// <summary>
    /// 再認可完了フラグ
    /// </summary>
    public static bool isReauth = false;

	/// <summary>
	/// コンテンツリスト情報(content_id => jsonData)
	/// コンテンツ一覧取得時にセットされる
	/// </summary>
	private static IDictionary<string, LitJson.JsonData> _contentList = new Dictionary<string, LitJson.JsonData>();

	/// <summary>
	/// The MonoBehaviour hooks are empty; all behaviour is in static members and works without an
	/// instance.
	/// </summary>
	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// クラスの初期化
	/// およびメンバ変数の初期化
	/// </summary>
	public static void InitFunc(WeldarenApi weldarenApi)
	{
        // Must run before Resume, Login, Reauth, the save methods or GetAPIResult, since they all
        // depend on _weldaren or on the loaded session. LoadLoginSession fills the existing
        // dictionary object, and the COG ID is written back through ref.
        _weldaren = weldarenApi;
		WeldarenDataFile.LoadLoginSession(_sessionData);
		WeldarenDataFile.LoadCogId(ref _cogId );
	}

	/// <summary>
	/// termするさいの処理
	/// </summary>
	public static void DisposeFunc()
	{
		// Undoes InitFunc in memory only; the content list and the isReauth flag are left
		// untouched.
		_weldaren    = null;
		_sessionData.Clear();
		_cogId = string.Empty;
	}

	//////////////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////
	//////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// プラットフォームID取得
	/// </summary>
	public static int GetPlatformId()
	{
		// Only the iPhone player maps to IOS; every other runtime, including the editor and
		// desktop builds, reports the Android value.
		return (Application.platform == RuntimePlatform.IPhonePlayer) ? (int)Weldaren.WeldarenPlatform.IOS : (int)Weldaren.WeldarenPlatform.Android;
	}

	/// <summary>
	/// CallId取得
	/// </summary>
	public static string GetCogId()
	{
		return _cogId;
	}

	/// <summary>
	/// コンテンツ側のユーザIDを取得
	/// </summary>
	public static string GetContentsUserId()
	{
        // Depends on UserData.userData.info already being populated by the game's user load.
        return UserData.userData.info.user_id.ToString();
	}
	/// <summary>
	/// デバイスID取得
	/// </summary>
	public static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// HttpアクセスURI取得
	/// </summary>
	public static string GetEndPointURL()
	{
		return WELDAREN_CONNET_URL;
	}
	/// <summary>
	/// ユニークユーザID取得
	/// </summary>
	public static string GetMyUniqueId()
	{
		try
		{
			// A missing key makes the dictionary indexer throw, and the catch turns that into an
			// empty string. The same happens before InitFunc runs or after a logout.
			return _sessionData["unique_id"];
		}
		catch( Exception )
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// ゲーム簡易キー取得
	/// （ゲーム起動中のみ使用される）
	/// </summary>
	public static string GetGameKey()
	{
		if( null != _weldaren )
		{
			// An empty string stands for "no API object", for example before InitFunc or after
			// DisposeFunc.
			return _weldaren.GetGameKey();
		}
		return string.Empty;
	}

	/// <summary>
	/// WeldarenApi取得
	/// </summary>
	public static WeldarenApi GetWeldarenApi(){
		return _weldaren;
	}
	/// <summary>
	/// ログインされているかどうか
	/// </summary>
	public static bool IsLogin()
	{
		try
		{
			// The session counts as logged in only if an access key is stored and non-empty. A
			// missing key throws inside the try and yields false.
			return !string.IsNullOrEmpty(_sessionData["ca_key"]);
		}
		catch( Exception )
		{
			return false;
		}
	}

	/// <summary>
	/// コンテンツ一覧を取得したときにセットする
	/// </summary>
	/// <param name="data">コンテンツ情報</param>
	public static void SetContentListRecord(LitJson.JsonData data)
	{
		if(data == null )
		{
			DebugTool.Log("WeldarenFunc#SetContentListRecord-data == null");
			return;
		}
		// Records are keyed by content_id, so a second record with the same ID replaces the first.
		string cId = (string)data["content_id"];
		_contentList[cId] = data;
		DebugTool.Log("WeldarenFunc#SetContentListRecord-content_id      =[" + data["content_id"] + "]");		
		DebugTool.Log("WeldarenFunc#SetContentListRecord-content_fullname=[" + data["content_fullname"] + "]");		
	}

	/// <summary>
	/// コンテンツ名を取得
	/// WeldarenFunc.SetContentListRecordでセット後使用可能
	/// </summary>
	/// <return>コンテンツ名</return>
	/// <param name="contentId">コンテンツＩＤ</param>
	public static string GetContentName(string contentId)
	{
		// Unknown IDs, including any lookup before a content list has been stored, return an empty
		// string rather than throwing.
		if(_contentList.ContainsKey(contentId))
		{
			return (string)_contentList[contentId]["content_fullname"];
		}
		return string.Empty;
	}

    /// <summary>
    /// 再認可完了フラグ
    /// </summary>
    public static bool IsReauth()
    {
        // Only reports the public isReauth field; nothing in this class sets it.
        return isReauth;
    }

    //////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// WebSocket起動時に呼び出す処理
	/// </summary>
	public static void Resume()
	{
        DebugTool.Log("WeldarenFunc#Resume-Start");
		// Does nothing unless both the API object exists and an access key is stored, so calling
		// this before InitFunc or after Logout is a no-op.
		if( null != _weldaren && IsLogin())
		{
			string accessKey = _sessionData["ca_key"];
			// The stored common key is URL-safe Base64 text; it is turned back into raw bytes
			// before the API receives it.
			byte[] commonKey = WeldarenFunc.SafeBase64Decode( _sessionData["common_key"] );

            DebugTool.Log("WeldarenFunc.Resume accessKey=[***]");
            DebugTool.Log("WeldarenFunc.Resume commonKey=[***]");

            // Hands the saved access key and common key back to the API, so it can continue the
            // session without signing in again.
            _weldaren.Resume( accessKey, commonKey );

		}
        DebugTool.Log("WeldarenFunc#Resume-End");

	}

	/// <summary>
	/// ログイン処理
	/// </summary>
	/// <param name="cogId">アカウント復旧ＩＤ</param>
	/// <param name="cogPass">アカウント復旧パスワード</param>
	/// <param name="contentUserId">コンテンツ側ユーザID～</param>
	/// <param name="deviceId">デバイスＩＤ</param>
	/// <param name="callback">コールバック処理</param>
	public static void Login(string cogId, string cogPass, string contentUserId, string deviceId, WeldarenApiDelegate callback)
	{
		DebugTool.Log("WeldarenFunc.Login cogId         =["+cogId+"]");
		DebugTool.Log("WeldarenFunc.Login contentUserId =["+contentUserId+"]");
		DebugTool.Log("WeldarenFunc.Login cogPass       =[***]");
		DebugTool.Log("WeldarenFunc.Login deviceId      =["+deviceId+"]");
		if(_weldaren != null)
        {
		    // When _weldaren is null, nothing is sent and the callback is never invoked, unlike
		    // GetAPIResult, which reports an error. The same holds for Reverseauth and Reauth.
		    _weldaren.Auth(cogId, cogPass, contentUserId, deviceId, delegate (WeldarenResult result)
		    {
			    DebugTool.Log("code:("+result.Code+")="+result.Response);
			    // A 200 response must be JSON; its detail_message is passed to the callback as the
			    // message, and the parsed object as the data.
			    if(result.Code == 200){
			    	LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
					DebugTool.Log("parseData:="+parseData);
			    	callback(true, parseData, (string)parseData["detail_message"],false);
			    }else{
			    	string errorMessage = "Weldaren Api Error!!!";
					// When the response is missing, or has no detail_message, the generic error
					// text is kept.
					if(result.Response != null){
					    LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
					    DebugTool.Log("WeldarenFunc.GetAPIResult not Result parseData:="+parseData);
						if(parseData.Contains("detail_message"))
						{
							errorMessage = (string)parseData["detail_message"];
						}
					}
                    //291はサーバーからの強制ログアウトエラーなので、これをtrueにして呼び出し元でログアウト処理をする
					if(result.Code == 291)
					{
					    // The fourth callback argument is true only for code 291, telling the
					    // caller to run its forced-logout handling; every other failure passes
					    // false.
					    callback(false, null, errorMessage,true);
					}else{
					    callback(false, null, errorMessage,false);
					}
			    }
		    });
		}
	}

    /// <summary>
    /// サーバ間枠組ログイン処理
    /// </summary>
    /// <param name="cogId">アカウント復旧ＩＤ</param>
    /// <param name="cogPass">アカウント復旧パスワード</param>
    /// <param name="deviceId">デバイスＩＤ</param>
    /// <param name="callback">コールバック処理</param>
    public static void Reverseauth(string cogId, string cogPass, string deviceId, WeldarenApiDelegate callback)
    {
        DebugTool.Log("WeldarenFunc.Login cogId         =["+cogId+"]");
        DebugTool.Log("WeldarenFunc.Login cogPass       =[***]");
        DebugTool.Log("WeldarenFunc.Login deviceId      =["+deviceId+"]");
        if(_weldaren != null)
        {
            // Uses the same success and error handling as Login, but sends no content-side user
            // ID. The caller later saves the cog_key from the response through SaveLoginSession,
            // which Reauth depends on.
            _weldaren.Reverseauth(cogId, cogPass, deviceId, delegate (WeldarenResult result)
            {
                DebugTool.Log("code:("+result.Code+")="+result.Response);
                if(result.Code == 200){
                    LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
                    DebugTool.Log("parseData:="+parseData);
                    callback(true, parseData, (string)parseData["detail_message"],false);
                }else{
                    string errorMessage = "Weldaren Api Error!!!";
                    if(result.Response != null){
                        LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
                        DebugTool.Log("WeldarenFunc.GetAPIResult not Result parseData:="+parseData);
                        if(parseData.Contains("detail_message"))
                        {
                            errorMessage = (string)parseData["detail_message"];
                        }
                    }
                    //291はサーバーからの強制ログアウトエラーなので、これをtrueにして呼び出し元でログアウト処理をする
                    if(result.Code == 291)
                    {
                        callback(false, null, errorMessage,true);
                    }else{
                        callback(false, null, errorMessage,false);
                    }
                }
            });
        }
    }

    /// <summary>
    /// サーバ間枠組再認証処理
    /// </summary>
    /// <param name="contentUserId">コンテンツ側ユーザID</param>
    /// <param name="deviceId">デバイスＩＤ</param>
    /// <param name="callback">コールバック処理</param>
    public static void Reauth(string contentUserId, string deviceId, WeldarenApiDelegate callback)
    {
        DebugTool.Log("WeldarenFunc.Login cogPass =["+contentUserId+"]");
        DebugTool.Log("WeldarenFunc.Login deviceId=["+deviceId+"]");
        if(_weldaren != null)
        {
            // Indexes the session directly, so it throws if no cog_key was loaded by InitFunc or
            // saved by an earlier login.
            string cogKey = _sessionData["cog_key"];    // 前回のサーバ間枠組ログイン時に出力されたcog_key
            DebugTool.Log("WeldarenFunc.Reauth cogKey   =[***]");
            // Sends no password: the stored cog_key together with the content user ID and device
            // ID stand in for it. Results are handled exactly as in Login.
            _weldaren.Reauth(cogKey, contentUserId,deviceId, delegate (WeldarenResult result)
            {
                DebugTool.Log("code:("+result.Code+")="+result.Response);
                if(result.Code == 200){
                    LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
                    DebugTool.Log("parseData:="+parseData);
                    callback(true, parseData, (string)parseData["detail_message"],false);
                }else{
                    string errorMessage = "Weldaren Api Error!!!";
                    if(result.Response != null){
                        LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
                        DebugTool.Log("WeldarenFunc.GetAPIResult not Result parseData:="+parseData);
                        if(parseData.Contains("detail_message"))
                        {
                            errorMessage = (string)parseData["detail_message"];
                        }
                    }
                    //291はサーバーからの強制ログアウトエラーなので、これをtrueにして呼び出し元でログアウト処理をする
                    if(result.Code == 291)
                    {
                        callback(false, null, errorMessage,true);
                    }else{
                        callback(false, null, errorMessage,false);
                    }
                }
            });
        }
    }

    /// <summary>
    /// ログアウト
    /// </summary>
    public static void Logout(){
		// Clears the persisted session first and then the in-memory copy; the COG ID and the
		// content list stay.
		WeldarenDataFile.LogoutSession();
		_sessionData.Clear();
	}

	/// <summary>
	/// ログイン情報を永続的に保存する
	/// </summary>
	/// <param name="sessionData">ログイン情報</param>
	public static void SaveLoginSession( LitJson.JsonData sessionData )
	{
		if(sessionData == null){
			return;
		}
		string commonKey = System.Text.Encoding.ASCII.GetString(_weldaren.GetCommonKey());
		// Needs _weldaren to be set, because the common key and access key come from the API
		// object. unique_id, nickname and cog_key come from the login response JSON.
		IDictionary<string,string> apikey = new Dictionary<string,string>(){
			{ "common_key", _weldaren.GetCommonKeyDecodeStr() },
			{ "unique_id" , (string)sessionData["unique_id"] },
			{ "nickname"  , (string)sessionData["nickname"] },
			{ "ca_key"    , _weldaren.GetAccessKey() },
			{ "cog_key"   , (string)sessionData["cog_key"] },
		};
		DebugTool.Log("WeldarenFunc.SaveLoginSession SaveStart!!!");
		// The file is written before the in-memory dictionary is updated, and both receive the
		// same five values. As a result, IsLogin and GetMyUniqueId agree with what InitFunc will
		// load on the next start.
		WeldarenDataFile.SaveLoginSession( apikey );
		_sessionData["common_key"] = _weldaren.GetCommonKeyDecodeStr();
		_sessionData["unique_id" ] = (string)sessionData["unique_id"];
		_sessionData["nickname"  ] = (string)sessionData["nickname"];
		_sessionData["ca_key"    ] = _weldaren.GetAccessKey();
		_sessionData["cog_key"   ] = (string)sessionData["cog_key"];
		DebugTool.Log("WeldarenFunc.SaveLoginSession SaveEnd!!!");
	}
	/// <summary>
	/// ログイン情報を永続的に保存する(再認可の場合)
	/// </summary>
	/// <param name="sessionData">ログイン情報</param>
	public static void SaveReauthSession( LitJson.JsonData sessionData )
	{
		if(sessionData == null){
			return;
		}
		// Differs from SaveLoginSession in two values: common_key is stored as a single space, and
		// cog_key comes from the API object instead of the response.
		IDictionary<string,string> apikey = new Dictionary<string,string>(){
			{ "common_key", " " },
			{ "unique_id" , (string)sessionData["unique_id"] },
			{ "nickname"  , (string)sessionData["nickname"] },
			{ "ca_key"    , _weldaren.GetAccessKey() },
			{ "cog_key"   , _weldaren.GetCogKey() },
		};
		DebugTool.Log("WeldarenFunc.SaveReauthSession SaveStart!!!");
		WeldarenDataFile.SaveLoginSession( apikey );
		// The in-memory session mirrors the file here too, so the placeholder common key is the
		// value that Resume will later decode.
		_sessionData["common_key"] = " ";
		_sessionData["unique_id" ] = (string)sessionData["unique_id"];
		_sessionData["nickname"  ] = (string)sessionData["nickname"];
		_sessionData["ca_key"    ] = _weldaren.GetAccessKey();
		_sessionData["cog_key"   ] = _weldaren.GetCogKey();
		DebugTool.Log("WeldarenFunc.SaveReauthSession SaveEnd!!!");
	}

	/// <summary>
	/// cog_idを永続的に保存する
	/// </summary>
	/// <param name="cogId">cog_id</param>
	public static void SaveCogId(string cogId)
	{
		// Updates memory and disk together, so GetCogId matches what InitFunc loads next time.
		_cogId = cogId;
		WeldarenDataFile.SaveCogId (cogId);
	}

	/// <summary>
	/// Base64デコード
	/// Fileから呼ばれるのが正常で、それ以外は旧ログイン引き継ぎ時のみの実績あり
	/// </summary>
	/// <param name="str">デコード対象文字列</param>
	/// <return>変換後データ</return>
	public static byte[] SafeBase64Decode(string str)
	{
		// Converts the URL-safe alphabet back to standard Base64 before decoding.
		str = str.Replace("-", "+").Replace("_", "/");
		// Pads with '=' up to a multiple of four. For example, a 6-character input gets (4 - 6 %
		// 4) % 4 = 2 pad characters to reach 8, and an 8-character input gets (4 - 0) % 4 = 0.
		// Input that is still not valid Base64 makes Convert.FromBase64String throw
		// FormatException.
		str = str.PadRight(str.Length + (4 - str.Length % 4) % 4, '=');
		byte[] decodedBytes = Convert.FromBase64String(str);
		return decodedBytes;
	}

	/// <summary>
	/// Weldaren API結果取得処理(汎用)
	/// </summary>
	/// <param name="apiName">API名</param>
	/// <param name="param">parameter</param>
	/// <param name="callback">コールバック処理</param>
	public static void GetAPIResult(string apiName, IDictionary<string, object> param, WeldarenApiDelegate callback)
	{
		DebugTool.Log("WeldarenFunc.GetAPIResult apiName=["+apiName+"]");
		if(_weldaren != null)
        {
		    // Every call goes through the API's GET path; param is passed through unchanged.
		    _weldaren.Get(apiName, param, delegate (WeldarenResult result)
		    {
			    // Success requires both code 200 and a non-empty body; the parsed JSON becomes the
			    // data and the message is left empty.
			    if (result.Code == 200 && result.Response.Length > 0) {
					DebugTool.Log("WeldarenFunc.GetAPIResult responseData:=" + result.Response);
			    	LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
					DebugTool.Log("WeldarenFunc.GetAPIResult parseData:="+parseData);
			    	callback(true, parseData, string.Empty,false);
			    }else{
			    	string errorMessage = string.Empty;
					// With no response at all, the message stays empty.
					if(result.Response == null){
						// サーバ接続失敗時は応答なしでResultが無いのでErrorDialogの表示では何もしない
					}else if(result.Response.Length > 0){
				DebugTool.Log("WeldarenFunc.GetAPIResult responseData:=" + result.Response);
						DebugTool.Log("WeldarenFunc.GetAPIResult resultCode:=" + result.Code);
					    LitJson.JsonData parseData = LitJson.JsonMapper.ToObject(result.Response);
						// The message is set only when the error JSON carries detail_message;
						// otherwise it stays empty.
						if(parseData.Contains("detail_message"))
						{
							errorMessage = (string)parseData["detail_message"];
						}
					}else if(result.Code == 200){
						// A 200 reply with an empty body counts as failure and wipes the stored
						// session through Logout before the callback runs.
						Logout();
					}
                    //291はサーバーからの強制ログアウトエラーなので、これをtrueにして呼び出し元でログアウト処理をする
					if(result.Code == 291)
					{
					    callback(false, null, errorMessage,true);
					}else{
					    callback(false, null, errorMessage,false);
					}
			    }
		    });
		}else{
			// Unlike the login methods, a missing API object still reports back, with success
			// false and no forced logout.
			callback(false, null, "Weldaren class is null",false);
		}
	}

	/// <summary>
	/// 達成状況から指定行動がやるべき行動一覧にあるかを判定する
	/// </summary>
	/// <param name="achievement">達成状況(1から始まる)</param>
	/// <param name="achievementList">達成状況文字列</param>
	/// <returns>true:指定した行動がやるべき行動一覧にある false:ない 改変終了CSPでの達成状況返りがない時もfalse</returns>
    public static bool checkNotActiveAchievement(int achievement, string achievementList)
    {
        // The achievement string uses the URL-safe alphabet, so it is mapped back to standard
        // Base64 before decoding.
        achievementList = achievementList.Replace("-", "+").Replace("_", "/");
        // Padding here appends 'A' rather than '=', which extends the decoded data with zero bits.
        achievementList = achievementPadding(achievementList);
        byte[] checkArray = Convert.FromBase64String(achievementList);

        // BitArray numbers bits from the least significant bit of byte 0, so bit n is bit (n % 8)
        // of byte n / 8.
        System.Collections.BitArray bitArray = new System.Collections.BitArray(checkArray);

        bool check = false;
        int count = 0;
        foreach (bool ac in bitArray)
        {
            // The result becomes true when the bit at zero-based position achievement is clear.
            // For example, with decoded bytes 0x05, bits 0 and 2 are set, so achievement 1 gives
            // true and achievement 2 gives false.
            if (!ac && achievement == count)
            {
                check = true;
            }
            count++;
        }
        // After the loop, count is the index of the last bit. For example, 3 decoded bytes give 24
        // bits, and count ends at 23.
        count--;
        // Positions beyond the decoded bits also count as pending. An empty string pads to "AAAA",
        // which is 24 zero bits, so every non-negative achievement returns true. Negative values
        // always return false.
        if (count < achievement) check = true;
        return check;
    }

    public static string achievementPadding(string achievement)
    {
        // An empty or null list is treated as a single zero digit, so decoding never sees empty
        // input.
        if (string.IsNullOrEmpty(achievement)) achievement = "A";
        // The remainder decides how many digits are missing. For example, a 6-character string has
        // remainder 2 and gains 2 'A's, making 8 characters that decode to 6 bytes.
        int padding_cnt = achievement.Length % 4;
        if (padding_cnt > 0)
        {
            Debug.Log("achievement PADDING ******************************************");
            // 'A' is the Base64 digit for zero, so the added characters contribute only clear
            // bits, which read as pending achievements.
            achievement += new string('A', 4 - padding_cnt); ;
        }
        return achievement;
    }
}
