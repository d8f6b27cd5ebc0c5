/*
 * Sends the game's requests as form-encoded HTTP POSTs to a base URL plus an endpoint path. The
 * base is GameSetting.serverURL, or the one set by ChangeFuncUri. Calls that return a string block
 * on Send and return the response body. The A calls and the void calls without a suffix record the
 * command for maintenance replay, then hand the URL to a persistent WebUtil component; the BG
 * calls do the same through its background post. ASyncRequest starts Send on the thread pool and
 * returns a SyncState that the caller polls with Wait. Answers handled in this class pass through
 * Receive, which sets Status and on success lets CheckResponse raise MaintenanceManager's flags.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

// ゲームサーバーとの通信(HTTP POST)。
// XxxA: WebUtil のコルーチンで非同期に送り、WebUtil.WaitCheck / ResponseData で結果を読む。
// XxxBG: 待機パネルなしで送り、失敗時は WebUtil がダミーのエラー応答(9999)を入れる。
// 接尾辞なしで文字列を返すもの: その場で送り、応答の JSON を返す(結果は Status)。
// 応答のコード・バージョンを見て MaintenanceManager のメンテナンス／バージョンアップのフラグを立てる。
public static class WebFunc
{
	/// <summary>
	/// HttpClient.Timeout for every request on the shared client; a request still unanswered after
	/// 20 seconds ends with Status Timeout.
	/// </summary>
	private const int TIMEOUT_SECONDS = 20;
	/// <summary>
	/// Inclusive bounds: response codes 150, 151 and 152 mark maintenance, while 149 and 153 do
	/// not.
	/// </summary>
	private const int MAINTENANCE_CODE_MIN = 150;
	private const int MAINTENANCE_CODE_MAX = 152;

	/// <summary>
	/// One client for all requests, so its CookieContainer carries the server session cookies from
	/// call to call until InitCookie replaces it.
	/// </summary>
	private static HttpClient client = NewClient();
	/// <summary>
	/// Null until ChangeFuncUri gets a non-empty value; GetFuncUrl then uses it instead of
	/// GameSetting.serverURL.
	/// </summary>
	private static string funcUri;
	/// <summary>
	/// The first non-empty resource_version seen since start or since InitCookie; CheckResponse
	/// compares later responses against it.
	/// </summary>
	private static string resourceVersion;
	private static WebUtil runner;

	/// <summary>
	/// Outcome of the last answer passed through Receive, that is, of a blocking call or of a
	/// SyncState whose Wait saw its task finish.
	/// </summary>
	public static WebExceptionStatus Status { get; private set; }

	public class SyncState
	{
		public enum STATE
		{
			NONE,
			CONNECT,		// 通信中
			ERROR,			// つながらなかった(再試行する)
			COMPLETE,		// 応答あり
			HTTP_ERROR,		// サーバーがエラーを返した(再試行しない)
		}

		/// <summary>
		/// NONE and CONNECT sort below ERROR; Wait relies on that order.
		/// </summary>
		public STATE state = STATE.NONE;
		/// <summary>
		/// Filled only on success; error answers leave it empty.
		/// </summary>
		public string reciveData = string.Empty;
		/// <summary>
		/// Set by ASyncRequest before the state becomes CONNECT; Wait only reads it in that state.
		/// </summary>
		internal Task<Answer> task;

		/// <summary>
		/// Meant to be polled, for example once a frame; true means keep waiting. On the first poll
		/// after the task finishes, Receive moves the state to COMPLETE, ERROR or HTTP_ERROR, so
		/// false is returned from then on.
		/// </summary>
		public bool Wait()
		{
			if (state == STATE.CONNECT && task.IsCompleted)
			{
				// Reading Result does not block here because IsCompleted was just checked.
				Receive(this, task.Result);
			}
			return state < STATE.ERROR;
		}
	}

	// 助っ人のカード
	public class BattleHelper : WebUtil.HelperSupportInfo
	{
	}

	internal class Answer
	{
		public WebExceptionStatus status;
		public string body = string.Empty;
	}

	/// <summary>
	/// A fresh handler and cookie container for each client, so replacing the client also drops its
	/// cookies.
	/// </summary>
	private static HttpClient NewClient()
	{
		HttpClientHandler handler = new HttpClientHandler();
		handler.CookieContainer = new CookieContainer();
		HttpClient c = new HttpClient(handler);
		c.Timeout = TimeSpan.FromSeconds(TIMEOUT_SECONDS);
		return c;
	}

	/// <summary>
	/// Turns both transport failures and HTTP error replies into an Answer status rather than an
	/// exception, so callers only look at status.
	/// </summary>
	private static async Task<Answer> Send(HttpClient c, string url, string param)
	{
		Answer answer = new Answer();
		try
		{
			// The content is posted as given, so values inside param must already be escaped with
			// Esc.
			StringContent content = new StringContent(param, Encoding.UTF8, "application/x-www-form-urlencoded");
			using (HttpResponseMessage res = await c.PostAsync(url, content))
			{
				answer.body = await res.Content.ReadAsStringAsync();
				// The body is read before the status is chosen, so a 4xx or 5xx reply keeps its
				// body; PostData returns it, while Receive does not copy it.
				answer.status = res.IsSuccessStatusCode ? WebExceptionStatus.Success : WebExceptionStatus.ProtocolError;
			}
		}
		catch (OperationCanceledException)
		{
			// HttpClient reports its own timeout as a TaskCanceledException, which this
			// OperationCanceledException catch also takes.
			answer.status = WebExceptionStatus.Timeout;
		}
		catch (HttpRequestException)
		{
			answer.status = WebExceptionStatus.ConnectFailure;
		}
		return answer;
	}

	private static void Receive(SyncState sync, Answer answer)
	{
		Status = answer.status;
		if (answer.status == WebExceptionStatus.Success)
		{
			sync.reciveData = answer.body;
			sync.state = SyncState.STATE.COMPLETE;
			CheckResponse(answer.body);
		}
		else
		{
			// ProtocolError means the server answered with an error, giving HTTP_ERROR; Timeout
			// and ConnectFailure give ERROR.
			sync.state = answer.status == WebExceptionStatus.ProtocolError ? SyncState.STATE.HTTP_ERROR : SyncState.STATE.ERROR;
		}
	}

	// 応答の共通部分からメンテナンス中・クライアント更新・リソース更新を判定する
	private static void CheckResponse(string json)
	{
		// A reply that does not convert to ComData gives null, and then none of the flags below
		// are touched.
		WebUtil.ComData data = JsonUtil.ToObject<WebUtil.ComData>(json);
		if (data == null)
		{
			return;
		}
		if (data.code >= MAINTENANCE_CODE_MIN && data.code <= MAINTENANCE_CODE_MAX)
		{
			MaintenanceManager.maintenanceCode = data.code;
			MaintenanceManager.isMaintenance = true;
		}
		Version server, own;
		// Version compares each part as a number: a server "1.2.10" beats a client "1.2.9", which
		// plain string order would not. If either string fails to parse, no flag is set.
		if (Version.TryParse(data.client_version, out server) && Version.TryParse(GameSetting.ClientVersion, out own) && server > own)
		{
			MaintenanceManager.isVersionup = true;
		}
		if (string.IsNullOrEmpty(data.resource_version))
		{
			return;
		}
		// メイン画面に入ってからリソースが変わったらタイトルからやり直す
		if (resourceVersion != null && resourceVersion != data.resource_version && main.mainObj)
		{
			MaintenanceManager.isResourceup = true;
		}
		else
		{
			// Before main.mainObj tests true, a changed version is simply adopted: for example,
			// "5" then "6" on the title screen just stores "6".
			resourceVersion = data.resource_version;
		}
	}

	private static WebUtil Runner()
	{
		if (runner == null)
		{
			// DontDestroyOnLoad keeps the WebUtil host, and its running coroutines, across scene
			// loads; Unity objects must be created on the main thread, so the first A or BG call
			// has to come from there.
			GameObject obj = new GameObject("WebFunc");
			UnityEngine.Object.DontDestroyOnLoad(obj);
			runner = obj.AddComponent<WebUtil>();
		}
		return runner;
	}

	private static string GetFuncUrl(string uri)
	{
		// Plain concatenation: the path starts with "/", which is why ChangeFuncUri trims trailing
		// slashes from the base.
		return (funcUri ?? GameSetting.serverURL) + uri;
	}

	private static string Esc(string value)
	{
		// Null is sent as an empty value. Reserved characters are percent-encoded, so "a&b=c"
		// becomes "a%26b%3Dc" and cannot split the form into extra fields.
		return Uri.EscapeDataString(value ?? string.Empty);
	}

	private static string JsonList(System.Collections.Generic.IEnumerable<int> values)
	{
		// {3, 5} gives "[3,5]" and an empty list gives "[]"; a null list makes string.Join throw.
		return "[" + string.Join(",", values) + "]";
	}

	public static SyncState ASyncRequest(string url, string param)
	{
		SyncState sync = new SyncState();
		// Copying the static into a local keeps this request on the client it started with, even
		// if InitCookie swaps the field meanwhile.
		HttpClient c = client;
		sync.task = Task.Run(() => Send(c, url, param ?? string.Empty));
		// Neither SaveCommand nor WebUtil is involved, so these requests are not replayed after
		// maintenance.
		sync.state = SyncState.STATE.CONNECT;
		return sync;
	}

	public static void PostDataByFuncUrl(string uri, string param, bool active = true)
	{
		// The command is recorded before sending, so a reply that turns on maintenance can be
		// followed by a resend of this same request.
		SaveCommand(uri, param);
		Runner().PostDataB(GetFuncUrl(uri), param, active);
	}

	public static void PostDataBGByFuncUrl(string uri, string param)
	{
		SaveCommand(uri, param);
		Runner().PostDataBackground(GetFuncUrl(uri), param);
	}

	// メンテナンスで中断したときに再送できるよう、最後のコマンドを覚えておく
	private static void SaveCommand(string uri, string param)
	{
		// Once maintenance is flagged, later calls do not overwrite the command that was
		// interrupted; MaintenanceAgainA also skips this step.
		if (!MaintenanceManager.isMaintenance)
		{
			MaintenanceManager.saveCommand(uri, param);
		}
	}

	private static string PostData(string uri, string param)
	{
		HttpClient c = client;
		// Task.Run moves Send's awaits off the caller's synchronization context, so blocking on
		// GetResult here does not wait on the thread it holds; the caller is held for up to the
		// 20-second timeout.
		Answer answer = Task.Run(() => Send(c, GetFuncUrl(uri), param)).GetAwaiter().GetResult();
		// The throwaway SyncState exists only to let Receive set Status and run CheckResponse.
		Receive(new SyncState(), answer);
		// Returned whatever the status; it is empty after a timeout or connect failure, so callers
		// must check Status.
		return answer.body;
	}

	public static void InitCookie()
	{
		// Resetting resourceVersion makes the next response's version be adopted instead of
		// raising isResourceup.
		client = NewClient();
		resourceVersion = null;
	}

	public static void ChangeFuncUri(string uri)
	{
		if (!string.IsNullOrEmpty(uri))
		{
			// "base/" and "base//" both become "base", so the call gives "base/User/UserLogin".
			// Null or empty keeps the current base.
			funcUri = uri.TrimEnd('/');
		}
	}

	public static string GetImageUrl(string path)
	{
		return GameSetting.imageDirectoryURL + path;
	}

	public static string GetError(int code)
	{
		MasterDB.ErrorMessage error = null;
		if (MasterDB.table_error_message != null)
		{
			MasterDB.table_error_message.TryGetValue(code, out error);
		}
		// A missing table or a code absent from it gives the fallback, for example "error code:
		// 42".
		return error != null ? error.error_message : string.Format("error code: {0}", code);
	}

	public static void MaintenanceAgainA(string url, string param)
	{
		// Posts the given path and param as an A call but without SaveCommand, so the saved
		// command stays as it was.
		Runner().PostDataB(GetFuncUrl(url), param, true);
	}

	// User
	public static string Login(string login_id)
	{
		// Blocking variant; LoginA sends the same request through WebUtil.
		return PostData("/User/UserLogin", "login_id=" + Esc(login_id));
	}

	public static void LoginA(string login_id)
	{
		PostDataByFuncUrl("/User/UserLogin", "login_id=" + Esc(login_id));
	}

	public static string UserCreate(string login_id, string user_name, int zip_id, int platform)
	{
		return PostData("/User/UserCreate", string.Format("login_id={0}&user_name={1}&zip_id={2}&platform={3}", Esc(login_id), Esc(user_name), zip_id, platform));
	}

	public static void UserCreateA(string login_id, string user_name, int zip_id, int platform)
	{
		PostDataByFuncUrl("/User/UserCreate", string.Format("login_id={0}&user_name={1}&zip_id={2}&platform={3}", Esc(login_id), Esc(user_name), zip_id, platform));
	}

	public static string UserStep(int step)
	{
		return PostData("/User/UserStep", "step=" + step);
	}

	public static void UserStepA(int step)
	{
		PostDataByFuncUrl("/User/UserStep", "step=" + step);
	}

	public static void UserStepBG(int step)
	{
		PostDataBGByFuncUrl("/User/UserStep", "step=" + step);
	}

	public static void UserModifyBG(string user_name, int zip_id)
	{
		PostDataBGByFuncUrl("/User/UserModify", string.Format("user_name={0}&zip_id={1}", Esc(user_name), zip_id));
	}

	public static void UserWarningCheckA(int user_id)
	{
		PostDataByFuncUrl("/User/UserWarningCheck", "user_id=" + user_id);
	}

	// deck: 行ごとに [キャラ, サポート1..3] のユーザーカードID
	public static void UserDeckSetA(Deck deck)
	{
		// Rows run from 1 to DECK_ROW_MAX and columns from 0 to DECK_COL_MAX inclusive. If those
		// were 2 and 3, the text would be like "[[11,21,22,0],[12,0,0,0]]", with a comma before
		// every row but the first. It is escaped as a whole when posted.
		StringBuilder rows = new StringBuilder("[");
		for (int row = 1; row <= Deck.DECK_ROW_MAX; ++row)
		{
			int[] cols = new int[Deck.DECK_COL_MAX + 1];
			for (int col = 0; col <= Deck.DECK_COL_MAX; ++col)
			{
				cols[col] = deck.GetCardId(1, row, col);
			}
			rows.Append(row > 1 ? "," : string.Empty).Append(JsonList(cols));
		}
		rows.Append("]");
		PostDataByFuncUrl("/User/UserDeckSet", string.Format("deck_id={0}&deck={1}", deck.deck_id, Esc(rows.ToString())));
	}

	public static void ChangeDeckIdA(int deck_id)
	{
		PostDataByFuncUrl("/User/ChangeDeckId", "deck_id=" + deck_id);
	}

	public static void ChangeProtectA(int user_card_id, bool protect)
	{
		// The flag travels as 1 or 0, as do the other bool fields in this class.
		PostDataByFuncUrl("/User/ChangeProtect", string.Format("user_card_id={0}&protect={1}", user_card_id, protect ? 1 : 0));
	}

	public static void ChangeProfileCommentA(int profile_comment_id)
	{
		PostDataByFuncUrl("/User/ChangeProfileComment", "profile_comment_id=" + profile_comment_id);
	}

	public static void UserCardCompositeA(int base_user_card_id, int[] material_user_card_ids)
	{
		// The ids go as one escaped JSON array, for example
		// base_user_card_id=7&material_user_card_ids=%5B3%2C5%5D.
		PostDataByFuncUrl("/User/UserCardComposite", string.Format("base_user_card_id={0}&material_user_card_ids={1}", base_user_card_id, Esc(JsonList(material_user_card_ids))));
	}

	public static void UserCardEvolutionA(int base_user_card_id)
	{
		PostDataByFuncUrl("/User/UserCardEvolution", "base_user_card_id=" + base_user_card_id);
	}

	public static void UserCardSellA(int[] user_card_ids)
	{
		PostDataByFuncUrl("/User/UserCardSell", "user_card_ids=" + Esc(JsonList(user_card_ids)));
	}

	// Friend
	public static void FriendRequestA(int user_id)
	{
		PostDataByFuncUrl("/Friend/FriendRequest", "user_id=" + user_id);
	}

	// answer: 1 承認 / 0 拒否
	public static void FriendResponseA(int user_id, int answer)
	{
		PostDataByFuncUrl("/Friend/FriendResponse", string.Format("user_id={0}&answer={1}", user_id, answer));
	}

	// 送ったフレンド申請の取り消し
	public static void FriendCancelA(int user_id)
	{
		PostDataByFuncUrl("/Friend/FriendCancel", "user_id=" + user_id);
	}

	public static void FriendDeleteA(int user_id)
	{
		PostDataByFuncUrl("/Friend/FriendDelete", "user_id=" + user_id);
	}

	public static void FriendGreetA(int user_id)
	{
		PostDataByFuncUrl("/Friend/FriendGreet", "user_id=" + user_id);
	}

	public static void AllFriendGreetA()
	{
		PostDataByFuncUrl("/Friend/AllFriendGreet", string.Empty);
	}

	// おすすめフレンド: num 人、レベルの下限・上限(0 は指定なし)
	public static void FriendScout(int num, int level_min, int level_max)
	{
		// No A suffix, yet it is sent like the A calls, so the answer arrives through WebUtil
		// rather than as a return value; the same holds for the Gacha, Versus and SendClone calls
		// below.
		PostDataByFuncUrl("/Friend/FriendScout", string.Format("num={0}&level_min={1}&level_max={2}", num, level_min, level_max));
	}

	public static void FriendSearchA(int user_id)
	{
		PostDataByFuncUrl("/Friend/FriendSearch", "user_id=" + user_id);
	}

	// Shop / Payment
	public static void ShopExtraFriendA()
	{
		PostDataByFuncUrl("/Shop/ShopExtraFriend", string.Empty);
	}

	public static void ShopExtraStorageA()
	{
		PostDataByFuncUrl("/Shop/ShopExtraStorage", string.Empty);
	}

	// recovery_type: 1 SP / 2 BP
	public static void ShopRecoveryA(int recovery_type)
	{
		PostDataByFuncUrl("/Shop/ShopRecovery", "recovery_type=" + recovery_type);
	}

	public static void PaymentAndroidListA()
	{
		PostDataByFuncUrl("/Payment/PaymentAndroidList", string.Empty);
	}

	public static void PaymentAndroidHistoryA()
	{
		PostDataByFuncUrl("/Payment/PaymentAndroidHistory", string.Empty);
	}

	public static void PaymentAndroidBuyA(string receipt, string signature)
	{
		PostDataByFuncUrl("/Payment/PaymentAndroidBuy", string.Format("receipt={0}&signature={1}", Esc(receipt), Esc(signature)));
	}

	// Present
	public static void PresentListA(int page)
	{
		PostDataByFuncUrl("/Present/PresentList", "page=" + page);
	}

	public static void PresentReceiveA(int user_present_id)
	{
		PostDataByFuncUrl("/Present/PresentReceive", "user_present_id=" + user_present_id);
	}

	public static void PresentReceiveAllA(int page)
	{
		PostDataByFuncUrl("/Present/PresentReceiveAll", "page=" + page);
	}

	public static void PresentReceiveOtherCardA()
	{
		PostDataByFuncUrl("/Present/PresentReceiveOtherCard", string.Empty);
	}

	// Gacha
	public static void GachaListA(int gacha_stand_id)
	{
		PostDataByFuncUrl("/Gacha/GachaList", "gacha_stand_id=" + gacha_stand_id);
	}

	public static void GachaRecommendA(int gacha_stand_id)
	{
		PostDataByFuncUrl("/Gacha/GachaRecommend", "gacha_stand_id=" + gacha_stand_id);
	}

	/// <summary>
	/// The four gacha calls share this builder, so their three fields always go in the same order.
	/// </summary>
	private static string GachaParam(int gacha_stand_id, int gacha_id, int gacha_round)
	{
		return string.Format("gacha_stand_id={0}&gacha_id={1}&gacha_round={2}", gacha_stand_id, gacha_id, gacha_round);
	}

	public static string GachaBuy(int gacha_stand_id, int gacha_id, int gacha_round)
	{
		// Blocking variant returning the reply body; GachaBuyA sends the same request through
		// WebUtil.
		return PostData("/Gacha/GachaBuy", GachaParam(gacha_stand_id, gacha_id, gacha_round));
	}

	public static void GachaBuyA(int gacha_stand_id, int gacha_id, int gacha_round)
	{
		PostDataByFuncUrl("/Gacha/GachaBuy", GachaParam(gacha_stand_id, gacha_id, gacha_round));
	}

	public static void GachaChallenge(int gacha_stand_id, int gacha_id, int gacha_round)
	{
		PostDataByFuncUrl("/Gacha/GachaChallenge", GachaParam(gacha_stand_id, gacha_id, gacha_round));
	}

	public static void GachaChallengeBuy(int gacha_stand_id, int gacha_id, int gacha_round)
	{
		PostDataByFuncUrl("/Gacha/GachaChallengeBuy", GachaParam(gacha_stand_id, gacha_id, gacha_round));
	}

	// Versus
	public static void VersusList()
	{
		PostDataByFuncUrl("/Versus/VersusList", string.Empty);
	}

	public static void VersusDuel(int target_number, bool is_challenger)
	{
		PostDataByFuncUrl("/Versus/VersusDuel", string.Format("target_number={0}&is_challenger={1}", target_number, is_challenger ? 1 : 0));
	}

	public static void VersusResolve(int win, string result, string record, int max_damage)
	{
		// result and record are free text, so they are escaped; the numbers go as they are.
		PostDataByFuncUrl("/Versus/VersusResolve", string.Format("win={0}&result={1}&record={2}&max_damage={3}", win, Esc(result), Esc(record), max_damage));
	}

	public static void VersusEnd()
	{
		PostDataByFuncUrl("/Versus/VersusEnd", string.Empty);
	}

	// Quest
	public static void QuestRetireA()
	{
		PostDataByFuncUrl("/Quest/Retire", string.Empty);
	}

	// タッグの相手にクローンカードを贈る
	public static void SendClone(int tag_user_id, int user_card_id)
	{
		PostDataByFuncUrl("/Quest/SendClone", string.Format("tag_user_id={0}&user_card_id={1}", tag_user_id, user_card_id));
	}

	// Info / Reward
	public static void InfoBannerA(int platform)
	{
		PostDataByFuncUrl("/Info/Banner", "platform=" + platform);
	}

	public static void InfoGrobalBannerBG(int banner_type, int platform)
	{
		PostDataBGByFuncUrl("/Info/GlobalBanner", string.Format("banner_type={0}&platform={1}", banner_type, platform));
	}

	public static void InfoAnnounceA(int limit, int offset)
	{
		PostDataByFuncUrl("/Info/Announce", string.Format("limit={0}&offset={1}", limit, offset));
	}

	public static void InfoMaintenanceA(int platform)
	{
		PostDataByFuncUrl("/Info/Maintenance", "platform=" + platform);
	}

	public static void GetDisableListA()
	{
		PostDataByFuncUrl("/Info/DisableList", string.Empty);
	}

	public static void RewardLoginA()
	{
		PostDataByFuncUrl("/Reward/RewardLogin", string.Empty);
	}

	// Migration / Code
	public static void MigrationPublishA()
	{
		PostDataByFuncUrl("/Migration/MigrationPublish", string.Empty);
	}

	public static void MigrationExecuteA(string migration_code, int platform)
	{
		PostDataByFuncUrl("/Migration/MigrationExecute", string.Format("migration_code={0}&platform={1}", Esc(migration_code), platform));
	}

	public static void MigrationExecutedA(string login_id, bool is_through)
	{
		PostDataByFuncUrl("/Migration/MigrationExecuted", string.Format("login_id={0}&is_through={1}", Esc(login_id), is_through ? 1 : 0));
	}

	public static void InviteInputA(string code)
	{
		PostDataByFuncUrl("/Code/InviteInput", "code=" + Esc(code));
	}

	public static void EventCodeInputA(string code)
	{
		PostDataByFuncUrl("/Code/EventCodeInput", "code=" + Esc(code));
	}

	// Dev (デバッグ用)
	public static void UserLevelA(int level)
	{
		PostDataByFuncUrl("/Dev/UserLevel", "level=" + level);
	}

	public static void UserExpA(int exp)
	{
		PostDataByFuncUrl("/Dev/UserExp", "exp=" + exp);
	}

	public static void UnlockA()
	{
		PostDataByFuncUrl("/Dev/Unlock", string.Empty);
	}

	public static void CurrencyA(int currency_type, int value, int mode)
	{
		PostDataByFuncUrl("/Dev/Currency", string.Format("currency_type={0}&value={1}&mode={2}", currency_type, value, mode));
	}

	public static string DevCurrency(int currency_type, int value, int mode)
	{
		// Blocking twin of CurrencyA with identical fields.
		return PostData("/Dev/Currency", string.Format("currency_type={0}&value={1}&mode={2}", currency_type, value, mode));
	}

	public static void CardAddA(long card_id, int card_level, int card_num, int rank, int clone)
	{
		PostDataByFuncUrl("/Dev/CardAdd", string.Format("card_id={0}&card_level={1}&card_num={2}&rank={3}&clone={4}", card_id, card_level, card_num, rank, clone));
	}

	public static void DevResetA()
	{
		PostDataByFuncUrl("/Dev/Reset", string.Empty);
	}
}
