/*
 * Sends HTTP API requests through WebFunc, waits on them from Unity coroutines, and turns the JSON
 * replies into typed objects. Their contents go into static fields and into UserData, ShopData,
 * PaymentData, DisableData and PlayerPrefsManager. A caller starts a request (PostDataB,
 * PostDataBackground, a WebFunc call or Sync.PostData), polls WaitCheck each frame until it
 * returns false, then passes a parser such as GetLoginData to ResponseData, which reads the reply
 * text from the single static WebSync. Most parsers treat a code above zero as a server error that
 * is logged with WebFunc.GetError, store the payload otherwise, and return the code so the caller
 * decides what to show. Because WebSync, buf_url and buf_param are static, a request started
 * before the previous one is read replaces it, and only the latest one can be retried.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Ionic.Zlib;
using LitJson;

/// <summary>
/// The instance methods (PostDataB, PostDataBackground and the button handlers) need this component
/// in the scene; StartCorutine looks for it on the object named MainObject.
/// </summary>
public class WebUtil : MonoBehaviour
{
    /// <summary>
    /// Same count as the default retry argument of PostDataWaitNoRetry and PostDataBackground,
    /// which use the literal 3 themselves.
    /// </summary>
    public const int NO_WAIT_API_MAX_RETRY_DEFAULT = 3;

	public static bool raidFlag = false;
	/// <summary>
	/// Replaced by GetInfoAnnounce on success with only the announcements open at the server's
	/// time, ordered by id.
	/// </summary>
	public static List<AnnounceInfo> announce_info = new List<AnnounceInfo>();
	/// <summary>
	/// Rebuilt by GetPresentList; the constructor gives it a non-null present_list, so the sort
	/// there works even before any reply arrives.
	/// </summary>
	public static PresentBoxInfo present_box_info = new PresentBoxInfo();
	/// <summary>
	/// Replaced by GetPresentReceiveData on success; an error reply keeps the previous counts.
	/// </summary>
	public static PresentReceiveInfo present_receive_info = new PresentReceiveInfo();
	public static bool waitFlag = false;

	/// <summary>
	/// Component found lazily by StartCorutine and reused afterwards, so static code can start
	/// coroutines.
	/// </summary>
	private static WebUtil util;
	void Awake()
	{
	}
	// Use this for initialization
	void Start ()
	{

	}
	// Update is called once per frame
	 void Update () {
	}
   
	/// <summary>
	/// Returns only the code from a reply with the common header; a code above zero is logged with
	/// its text, and zero or below counts as success for the callers here.
	/// </summary>
	public static int GetComData(string json){
		ComData data = JsonUtil.ToObject<ComData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		}
		return data.code;
	}

	/// <summary>
	/// Same check as GetComData, but returns the whole header object so callers can also read
	/// datetime, result or the version strings.
	/// </summary>
	public static ComData GetComDataAll(string json){
		ComData data = JsonUtil.ToObject<ComData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		}
		return data;
	}

	/// <summary>
	/// On success stores the server-issued login_id and saves PlayerPrefsManager immediately; on
	/// error the stored id is left untouched.
	/// </summary>
	public static int GetUserCreateData(string json){
		UserCreateData data = JsonUtil.ToObject<UserCreateData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			PlayerPrefsManager.SetString("login_id",data.login_id);
			PlayerPrefsManager.Save();
		}
		return data.code;
	}

	/// <summary>
	/// On success UserData.Init and ShopData.Init run before user_id is assigned, so the id is
	/// written into the data they set up; an error reply changes no user state.
	/// </summary>
	public static int GetLoginData(string json){
		DebugTool.Log (json);
		LoginData data = JsonUtil.ToObject<LoginData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			UserData.Init ();
			ShopData.Init ();
			UserData.userData.info.user_id = data.user_id;
		}
		return data.code;
	}

	/// <summary>
	/// On success the server's deck_id becomes the current deck; the reply is logged twice, raw and
	/// re-serialized.
	/// </summary>
	public static int GetDeckChange(string json){
		DebugTool.Log (json);
		DeckChange data = JsonUtil.ToObject<DeckChange>(json);
		DebugTool.Log (data.ToJson ());
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			UserData.userData.info.deck_id = data.deck_id;
		}
		return data.code;
	}

	/// <summary>
	/// Returns null and starts nothing when no object named MainObject exists; once the component
	/// is found it is cached for later calls.
	/// </summary>
	public static Coroutine StartCorutine(IEnumerator func){
		if (util == null) {
			GameObject obj = GameObject.Find ("MainObject");
			if (obj) {
				util = obj.GetComponent<WebUtil> ();
			} else {
				return null;
			}
		}
		return util.StartCoroutine (func);
	}

	/*
	 * Wait API 
	 * Wait API は呼び出し中は処理がブロックされる仕組みを取っています。
	 */
	public static IEnumerator UpdateUserDataWait(bool panel = true){
		// Fetches the full user snapshot and holds the calling coroutine until it is parsed. With
		// panel false the wait panel is left shown on success for the caller to hide, while the
		// error path always hides it.
		int code = 0;
		// Set before GetUserData is called, since it is passed as static state rather than as an
		// argument.
		Sollavo.Lib.Web.Api.User.Request.GetUserDataParams.friendListStatus = 2; // 対象フレンドリストを取得する。
		Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]{
			Sollavo.Lib.Web.Api.User.Data.Type.Self,
			Sollavo.Lib.Web.Api.User.Data.Type.CardList,
			Sollavo.Lib.Web.Api.User.Data.Type.DeckList,
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
			Sollavo.Lib.Web.Api.User.Data.Type.FriendList,
			Sollavo.Lib.Web.Api.User.Data.Type.PresentCount,
			Sollavo.Lib.Web.Api.User.Data.Type.ChallengeList,
			Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
		});
		// Spins one frame at a time; WaitCheck also returns true while WebSync is null or a
		// maintenance flag is raised, so this loop holds during maintenance.
		while (WaitCheck()) { yield return 0; }
		// The reply is read from the shared WebSync; any nonzero code, negative included, counts
		// as failure here, unlike the code > 0 tests in the parsers.
		code = ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if (code != 0) {
			WebUtil.SetWaitPanel (false);
			// A failed fetch forces the title-return dialog; the coroutine waits until
			// main.ErrorDialogState clears and then ends without updating stats.
			main.SetForseMoveToTitleDialog ();
			while (main.ErrorDialogState) {
				yield return 0;			
			}
			yield break;
		}

        // Runs only after a successful parse, so deck HP/ATK are derived from the fresh card and
        // deck lists before the status display refreshes.
        UserData.GetDeckHPATK();
        main.StatusUpdate(true);
		if (panel) {
			WebUtil.SetWaitPanel (false);
		}
	}

	/// <summary>
	/// On success replaces raidList with the reply's raid_info; on error the previous list stays.
	/// </summary>
	public static int GetRaidList(string json){
		DebugTool.Log (json);
		RaidBossData data = JsonUtil.ToObject<RaidBossData>(json);
		DebugTool.Log (data.ToJson ());
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			raidList = data.raid_info;
		}
		return data.code;
	}



	/// <summary>
	/// On success keeps the full reply in compositResp, which gives access to the resulting
	/// user_card and the disable_card id list.
	/// </summary>
	public static int GetCompositeResp(string json){
		DebugTool.Log(json);
		CompositeResp data = JsonUtil.ToObject<CompositeResp>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			compositResp = data;
		}
		return data.code;
	}

	/// <summary>
	/// Holds the last successful quest status list; an error reply leaves it as it was.
	/// </summary>
	public static List<ResQuestStatus.QuestStatusQuestInfo> questStatusList;
	public static int GetResponseQuestStatus(string json){
		DebugTool.Log (json);
		ResQuestStatus data = JsonUtil.ToObject<ResQuestStatus>(json);
		DebugTool.Log (data.ToJson ());
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			questStatusList = data.quest_status;
		}
		return data.code;
	}

	/// <summary>
	/// Only checks and logs the code; nothing from the reply is stored.
	/// </summary>
	public static int GetResponseQuestRetire(string json){
		DebugTool.Log (json);
		ResQuestRetire data = JsonUtil.ToObject<ResQuestRetire>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		}
		return data.code;
	}

	/// <summary>
	/// On success stores the whole opponent list reply in battleList.
	/// </summary>
	public static int GetBattleList(string json){
		DebugTool.Log (json);
		BattleList data = JsonUtil.ToObject<BattleList>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			battleList = data;
		}
		return data.code;
	}

	/// <summary>
	/// On success stores the reply so the drawn cards in gacha_result can be read from
	/// gachaBuyData.
	/// </summary>
	public static int GetGachaBuyData(string json){
		DebugTool.Log (json);
		GachaBuyData data = JsonUtil.ToObject<GachaBuyData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			gachaBuyData = data;
		}
		return data.code;
	}

	/// <summary>
	/// On success keeps the whole login bonus reply, campaign_list included, in rewardLoginReceive.
	/// </summary>
	public static int GetRewardLoginReceive(string json){
		DebugTool.Log (json);
		RewardLoginReceive data = JsonUtil.ToObject<RewardLoginReceive>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			rewardLoginReceive = data;
		}
		return data.code;
	}

	/// <summary>
	/// Rebuilds infoBannerData on success, keeping a banner only when the server's datetime is at
	/// or after banner_begin and strictly before banner_end. For example, a banner ending at 12:00
	/// is dropped from a reply stamped 12:00. The device clock is not used. On error the old list
	/// stays, and it is null until the first success.
	/// </summary>
	public static int GetInfoBannerData(string json){
		DebugTool.Log (json);
		InfoBannerData data = JsonUtil.ToObject<InfoBannerData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			infoBannerData = new List<BannerInfo>();
			foreach(BannerInfo info in data.banner_info){
				if( data.datetime >=info.banner_begin && data.datetime < info.banner_end){
					infoBannerData.Add(info);
				}
			}
		}
		return data.code;
	}
	/// <summary>
	/// Unlike GetInfoBannerData this logs nothing and resets infoGlobalBannerData to an empty list
	/// on error, so after any call the list is non-null; on success the same half-open time filter
	/// applies.
	/// </summary>
	public static int GetInfoGlobalBannerData(string json){
		InfoBannerData data = JsonUtil.ToObject<InfoBannerData>(json);
		int resultCode = data.code;
		if (resultCode > 0) {
			infoGlobalBannerData = new List<BannerInfo>();
		} else {
			infoGlobalBannerData = new List<BannerInfo>();
			foreach(BannerInfo info in data.banner_info){
				if( data.datetime >= info.banner_begin && data.datetime < info.banner_end){
					infoGlobalBannerData.Add(info);
				}
			}
		}
		return resultCode;
	}
	/// <summary>
	/// Same rebuild and half-open time filter as GetInfoBannerData, applied to marquee_begin and
	/// marquee_end.
	/// </summary>
	public static int GetInfoMarqueeData(string json){
		DebugTool.Log (json);
		MarqueeInfoData data = JsonUtil.ToObject<MarqueeInfoData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			marqueeInfoData = new List<MarqueeInfo>();
			foreach(MarqueeInfo info in data.marquee_info){
				if( data.datetime >=info.marquee_begin && data.datetime < info.marquee_end){
					marqueeInfoData.Add(info);
				}
			}
		}
		return data.code;
	}
	public static List<BannerInfo> infoBannerData;
	public static List<BannerInfo> infoGlobalBannerData;
	public static List<MarqueeInfo> marqueeInfoData;

	/// <summary>
	/// Rebuilds announce_info from the entries open at the server time, then orders them by
	/// ascending announce_id, so ids 7, 3, 5 become 3, 5, 7. On error the previous list is kept.
	/// </summary>
	public static int GetInfoAnnounce(string json){
		DebugTool.Log (json);
		AnnounceInfoData data = JsonUtil.ToObject<AnnounceInfoData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			announce_info = new List<AnnounceInfo>();
			foreach(AnnounceInfo info in data.announce_info){
				if( data.datetime >= info.announce_begin && data.datetime < info.announce_end){
					announce_info.Add(info);
				}
			}
			announce_info.Sort((AnnounceInfo a, AnnounceInfo b) => {
				return a.announce_id - b.announce_id;
			});
		}
		return data.code;
	}

	/// <summary>
	/// On success builds a new PresentBoxInfo from the reply; on error the previous object and its
	/// list are kept.
	/// </summary>
	public static int GetPresentList(string json){
		DebugTool.Log (json);
		PresentListData data = JsonUtil.ToObject<PresentListData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			present_box_info = new PresentBoxInfo();
			// present_box_info is a positional int list: index 0 is the total count, 1 the current
			// page, 2 the last page.
			present_box_info.count_all = data.present_box_info[0];
			present_box_info.page_now = data.present_box_info[1];
			present_box_info.page_max = data.present_box_info[2];
			foreach(PresentInfo info in data.present_info){
				present_box_info.present_list.Add(info);
			}
		}
		// Runs on both paths, so an error reply re-sorts the previous list; the order is
		// descending by user_present_id, e.g. 4, 12, 9 become 12, 9, 4.
		present_box_info.present_list.Sort((PresentInfo a, PresentInfo b) => {
			return b.user_present_id - a.user_present_id;
		});
		return data.code;
	}

	/// <summary>
	/// On success copies the four counters into a fresh present_receive_info.
	/// </summary>
	public static int GetPresentReceiveData(string json){
		DebugTool.Log (json);
		PresentReceiveData data = JsonUtil.ToObject<PresentReceiveData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			present_receive_info = new PresentReceiveInfo();
			present_receive_info.all_count = data.all_count;
			present_receive_info.success_count = data.success_count;
			present_receive_info.failure_count = data.failure_count;
			present_receive_info.result_code = data.result_code;
		}
		return data.code;
	}

	public static MigrationPublishInfo migration_publish_info;
	/// <summary>
	/// On success keeps the issued migration code and its expiry; on error migration_publish_info
	/// keeps its old value, null until the first success.
	/// </summary>
	public static int GetMigrationPublishData(string json){
		DebugTool.Log (json);
		MigrationPublishData data = JsonUtil.ToObject<MigrationPublishData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			migration_publish_info = new MigrationPublishInfo();
			migration_publish_info.migration_code = data.migration_code;
			migration_publish_info.expired_at = data.expired_at;
		}
		return data.code;
	}

	/// <summary>
	/// On success clears tutorial progress, replaces the stored login_id with the one from the
	/// reply and saves, so later logins use the migrated account.
	/// </summary>
	public static int GetMigrationExecuteData(string json){
		DebugTool.Log (json);
		MigrationExecuteData data = JsonUtil.ToObject<MigrationExecuteData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			PlayerPrefsManager.TutorialClear ();
			PlayerPrefsManager.SetString("login_id",data.login_id);
			PlayerPrefsManager.Save();
		}
		return data.code;
	}

	public static bool isMigrationExecuted=false;
	/// <summary>
	/// Error codes are not logged here; on error isMigrationExecuted keeps its last value.
	/// </summary>
	public static int GetMigrationExecutedData(string json){
		DebugTool.Log (json);
		MigrationExecutedData data = JsonUtil.ToObject<MigrationExecutedData>(json);
		if (data.code > 0) {
		} else {
			isMigrationExecuted = data.isExecuted;
		}
		return data.code;
	}

	public static MaintenanceData maintenanceData;
	/// <summary>
	/// Stores the reply whatever its code and returns 0 in every case, so callers learn the
	/// maintenance state from maintenanceData, not from the return value.
	/// </summary>
	public static int GetMaintenanceData(string json){
		MaintenanceData data = JsonUtil.ToObject<MaintenanceData> (json);
		maintenanceData = data;
		return 0;
	}
	public static List<CompleteRewardInfo> completeRewardInfo;
	public static int GetRewardCompleteData(string json){
        // Cleared first so an error reply leaves null rather than an older reward list.
        completeRewardInfo = null;
		DebugTool.Log (json);
		CompleteRewardInfoData data = JsonUtil.ToObject<CompleteRewardInfoData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			completeRewardInfo = data.reward_info;
		}
		return data.code;
	}

	public static List<FriendInfo> friendInfo;
	public static List<FriendInfo> scoutInfo;
	public static FriendInfo searchInfo;
	public static int greetCount;

	/// <summary>
	/// On success the scout list is never null: a missing friend_info becomes an empty list before
	/// the time shift.
	/// </summary>
	public static int GetFriendScout(string json){
		DebugTool.Log (json);
		FriendInfoData data = JsonUtil.ToObject<FriendInfoData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			scoutInfo = data.friend_info;
			if (scoutInfo == null) {
				scoutInfo = new List<FriendInfo> ();
			}
			// 時間のずれ分の差異を、lastPlayTimeに反映
			TimeSpan diff = DateTime.Now - data.datetime;
			scoutInfo.ForEach((FriendInfo f) => {
				f.lastPlayTime += diff;
			});
		}
		return data.code;
	}

	/// <summary>
	/// Keeps only the first match, or null when friend_info is empty, and shifts its lastPlayTime
	/// by the same device-minus-server offset.
	/// </summary>
	public static int GetFriendSearch(string json){
		DebugTool.Log (json);
		FriendInfoData data = JsonUtil.ToObject<FriendInfoData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			searchInfo = data.friend_info.Count > 0 ? data.friend_info[0] : null;
			// 時間のずれ分の差異を、lastPlayTimeに反映
			TimeSpan diff = DateTime.Now - data.datetime;
			if (searchInfo != null) {
				searchInfo.lastPlayTime += diff;
			}
		}
		return data.code;
	}

	/// <summary>
	/// On success stores the reply's count in greetCount.
	/// </summary>
	public static int GetFriendGreetAll(string json){
		DebugTool.Log (json);
		FriendGreetAll data = JsonUtil.ToObject<FriendGreetAll>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			greetCount = data.count;
		}
		return data.code;
	}

	public static List<HelperInfo> helperInfo;
	/// <summary>
	/// Same null-to-empty and clock-offset handling as GetFriendScout, applied to last_play_time.
	/// </summary>
	public static int GetHelper(string json){
		DebugTool.Log (json);
		HelperInfoData data = JsonUtil.ToObject<HelperInfoData>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DebugTool.Log (JsonUtil.ToJson (data, false));
			helperInfo = data.helper_info;
			if (helperInfo == null) {
				helperInfo = new List<HelperInfo> ();
			}
			// 時間のずれ分の差異を、lastPlayTimeに反映
			TimeSpan diff = DateTime.Now - data.datetime;
			helperInfo.ForEach((HelperInfo f) => {
				f.last_play_time += diff;
			});
		}
		return data.code;
	}

	/// <summary>
	/// On success rebuilds the shop list from payment_list. Each entry starts with Enable false and
	/// Price 0, while the server price goes to PriceDB. The list ends ordered by
	/// ShopData.Info.Compare. On error the existing list stays.
	/// </summary>
	public static int GetShopData(string json){
		DebugTool.Log (json);
		ShopInfo data = JsonUtil.ToObject<ShopInfo>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			ShopData.data.info.Clear ();
			foreach (PaymentInfo info in data.payment_list) {
				ShopData.data.info.Add (new ShopData.Info (){
					Product_id = info.product_id,
					Enable = false,
					Price = 0,
					Gem_num = info.gem_num,
					Give_Gem_Num = info.give_gem_num,
					PriceDB = info.price
				});
				ShopData.data.info.Sort(ShopData.Info.Compare);
			}
		}
		return data.code;
	}

	/// <summary>
	/// On success BuyNum receives the gems added by this purchase, and normal_gem is overwritten
	/// with the server's total rather than incremented.
	/// </summary>
	public static int GetReceiptData(string json){
		DebugTool.Log (json);
		ReceiptInfo data = JsonUtil.ToObject<ReceiptInfo>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			ShopData.data.BuyNum = data.add_currency_gem;
			UserData.userData.info.normal_gem = data.total_currency_gem;
		}
		return data.code;
	}



	/// <summary>
	/// On success clears and refills the history and copies count and sum; on error the old history
	/// stays.
	/// </summary>
	public static int GetPaymentHistory(string json){
		DebugTool.Log (json);
		PaymentHistoryInfo data = JsonUtil.ToObject<PaymentHistoryInfo>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			PaymentData.data.history.Clear ();
			PaymentData.data.info.Count = data.count;
			PaymentData.data.info.Sum = data.sum;
			foreach (PaymentHistoryList info in data.payment_list) {
				PaymentData.data.history.Add(new PaymentData.History(){
					Prudouct_id = info.prudouct_id,
					Price = info.price,
					Curency_num = info.curency_num,
					Datetime = info.datetime
				});
			}
		}
		return data.code;
	}

	/// <summary>
	/// Only checks and logs the code; reward_info is not copied anywhere.
	/// </summary>
	public static int GetCodeReward(string json){
		DebugTool.Log (json);
		CodeRewardInfo data = JsonUtil.ToObject<CodeRewardInfo>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
		}
		return data.code;
	}


	/// <summary>
	/// On success rebuilds DisableData's list from disable_list, copying each work_id with its
	/// begin and end times.
	/// </summary>
	public static int GetDisableList(string json){
		DebugTool.Log (json);
		DisableInfo data = JsonUtil.ToObject<DisableInfo>(json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			DisableData.data.info.Clear ();
			foreach(DisableList info in data.disable_list){
				DisableData.data.info.Add(new DisableData.Info (){
					Work_id=info.work_id,
					Disable_begin=info.disable_begin,
					Disable_end=info.disable_end
				});
			}
		}
		return data.code;
	}

    /// <summary>
    /// On success hands the server-sent uri to WebFunc.ChangeFuncUri.
    /// </summary>
    public static int GetApiUri(string json){
		DebugTool.Log (json);
		ApiUri data = JsonUtil.ToObject<ApiUri> (json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			WebFunc.ChangeFuncUri (data.uri);
		}
		return data.code;
	}

	/// <summary>
	/// Values rise with progress, from NONE 0 to TUTORIAL_END 5, which UserStep relies on when
	/// comparing against the stored step.
	/// </summary>
	public enum USERSTEP{
		NONE=0,
		GAME_START,
		USER_CREATE,
		DATA_DOWNLOAD,
		TUTORIAL_BATTLE,
		TUTORIAL_END,
	}

	// ResponseData の戻り値
	public enum RESPONSE_RESULT{
		/// <summary>
		/// A parser returning 0 means success; GetSendClone also returns -1 on a successful bonus
		/// result.
		/// </summary>
		SUCCESS=0,
	}

	// お知らせの種類 (AnnounceInfo.announce_kind)
	public static class ANNOUNCE_KIND{
		public const int NORMAL=1;		// 通常
		public const int CAMPAIGN=2;	// 運営からのお知らせ
	}

	// フレンド関係 (FriendInfo.friendStatus, HelperInfo.friend_status)
	public enum FriendStatus{
		NONE=0,		// 未登録
		FRIEND,		// 登録済み
		REQUEST,	// 申請済み
		RECEIVE,	// 申請を受けている
		SEARCH,		// IDサーチ
	}

	/// <summary>
	/// Reports a progress step once. With UserStep stored as 2 (USER_CREATE), a call with
	/// DATA_DOWNLOAD (3) sends and then stores 3, while a call with GAME_START (1) does nothing. On
	/// error the stored step is not advanced, so the same call sends again next time.
	/// </summary>
	public static IEnumerator UserStep(USERSTEP state){
		int step=(int)state;
		int UserStep = PlayerPrefsManager.GetInt ("UserStep",(int)USERSTEP.NONE);
		if (UserStep < step) {
			WebFunc.UserStepA(step);
			while( WaitCheck() ){ yield return 0;}
			// Any nonzero result stops here, not only a positive code.
			int ret = ResponseData (GetComData);
            if (ret != 0) {
				WebUtil.SetWaitPanel (false);
				main.SetErrorDialog (ret);
				while (main.ErrorDialogState) {
					yield return 0;			
				}
				yield break;
			}
            
			// Saved only after the server accepted the step.
			PlayerPrefsManager.SetInt ("UserStep", step);
			PlayerPrefsManager.Save ();
		}
	}

	/// <summary>
	/// Rewrites a success code to -1 when is_bonus is set, so callers can tell a bonus result from
	/// plain success (0); error codes above zero pass through unchanged.
	/// </summary>
	public static int GetSendClone(string json){
		DebugTool.Log (json);
		SendCloneResult data = JsonUtil.ToObject<SendCloneResult> (json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
			data.code = data.is_bonus ? -1 : 0;
		}
		return data.code;
	}

	/// <summary>
	/// Only checks and logs the code.
	/// </summary>
	public static int GetDebugCommand(string json){
		DebugTool.Log (json);
		DebugCommandInfo data = JsonUtil.ToObject<DebugCommandInfo> (json);
		if (data.code > 0) {
			string error = WebFunc.GetError (data.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", data.code, error));
		} else {
		}
		return data.code;
	}



	/// <summary>
	/// Returns the HMAC-SHA256 of the UTF-8 text keyed with the UTF-8 key, as 64 uppercase hex
	/// characters.
	/// </summary>
	private static string sha256(string planeStr, string key){
		System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
		byte[] bPlane = enc.GetBytes(planeStr);
		byte[] bKey = enc.GetBytes(key);
		var hmac = new System.Security.Cryptography.HMACSHA256(bKey);
		var md5 = hmac.ComputeHash(bPlane);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (byte val in md5) {
			sb.AppendFormat("{0:X2}",val);
		}

		return sb.ToString();
	}

	/// <summary>
	/// Hashes text and key separately with MD5 and XORs the two 16-byte digests position by
	/// position, returning 32 uppercase hex characters after logging them; both digests have the
	/// same length, so every byte is mixed.
	/// </summary>
	private static string md5hash(string planeStr, string key){
		System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
		byte[] bPlane = enc.GetBytes(planeStr);
		byte[] bKey = enc.GetBytes(key);
		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes1 = md5.ComputeHash(bPlane);
		byte[] hashBytes2 = md5.ComputeHash(bKey);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		int i = 0;
		foreach (byte val in hashBytes1) {
			byte val2 = val;
			if (i < hashBytes2.Length) {
				val2 = (byte)(val ^ hashBytes2 [i++]);
			}
			sb.AppendFormat ("{0:X2}", val2);
		}

		DebugTool.Log (sb);
		return sb.ToString();
	}


	/// <summary>
	/// The default GUID text has 36 characters including four hyphens, leaving 32 hex characters
	/// after the replace, so the trim to the last 32 only acts on longer strings.
	/// </summary>
	public static string CreateLoginID(){
		string guid = System.Guid.NewGuid().ToString();
		guid = guid.Replace("-",string.Empty);
		if (guid.Length > 32) {
			guid = guid.Substring (guid.Length-32,32);
		}
		print ("Create ID:" + guid);
		return guid;
	}

	/// <summary>
	/// Clears locally saved progress and caches and resets UserStep to NONE, so every later
	/// UserStep call reports again; the login id is replaced only when reset_id is true, otherwise
	/// the same account is kept.
	/// </summary>
	public static void ResetAccount( bool reset_id = false ){
		if (reset_id) {
			string login_id = WebUtil.CreateLoginID ();
			PlayerPrefsManager.SetString ("login_id", login_id);
		}
		PlayerPrefsManager.SetString("last_sp_time", string.Empty);
		PlayerPrefsManager.SetString("last_bp_time", string.Empty);
		PlayerPrefsManager.SetString("RaidList", string.Empty);
		PlayerPrefsManager.SetString("QuestClearFlag", string.Empty);
		PlayerPrefsManager.SetString("QuestSaveData", string.Empty);
		PlayerPrefsManager.SetString("QuestHelperData", string.Empty);
		PlayerPrefsManager.SetString("ProtectCard",string.Empty);
		// These two get an empty JSON array rather than an empty string.
		PlayerPrefsManager.SetString("NewRaid","[]");
		PlayerPrefsManager.SetString("NewQuest","[]");
		PlayerPrefsManager.SetString("TutorialFlag", string.Empty); 
		PlayerPrefsManager.SetString("login_reward", string.Empty);
		PlayerPrefsManager.SetInt ("UserStep", (int)USERSTEP.NONE);
		PlayerPrefsManager.SetString("LastInformation", string.Empty);
		PlayerPrefsManager.SetString ("AgreementDispVersion", string.Empty);
		PlayerPrefsManager.SetInt("PaymentLimit",0);
		PlayerPrefsManager.SetString ("MaintenanceSaveUrl", string.Empty);
		PlayerPrefsManager.SetString ("MaintenanceSaveParam",string.Empty);
		PlayerPrefsManager.Save ();
	}
	/// <summary>
	/// Returns an empty string when no login id has been stored.
	/// </summary>
	public static string getLoginId(){
		string login_id = PlayerPrefsManager.GetString ("login_id", string.Empty);
		DebugTool.Log ("login_id:"+login_id);
		return login_id;
	}

	/// <summary>
	/// Static, so they hold the last request sent through PostDataB or PostDataBackground, which
	/// OnButtonRetry resends.
	/// </summary>
	private static string buf_url;
	private static string buf_param;
	/// <summary>
	/// Set true by OnButtonRetryNoApi for code that polls it.
	/// </summary>
	public static bool retry;
	/// <summary>
	/// Shows the wait panel when active is true and starts PostDataWait, which tries up to three
	/// times and opens the error panel when all attempts fail.
	/// </summary>
	public void PostDataB(string url,string param,bool active=true){
		buf_url = url;
		buf_param = param;
		if (active) {
			WebUtil.SetWaitPanel (true);
		}
		StartCoroutine(PostDataWait (url,param));
	}

	/// <summary>
	/// Starts PostDataWaitNoRetry; the wait panel is shown only when asked, and a failure does not
	/// open the error panel.
	/// </summary>
	public void PostDataBackground(string url,string param,int retry = 3, bool showWaitDialog=false){
		if (showWaitDialog) {
			WebUtil.SetWaitPanel (true);
		}
		buf_url = url;
		buf_param = param;
		StartCoroutine(PostDataWaitNoRetry(url,param,retry));
	}

	/// <summary>
	/// The one shared handle that WaitCheck, ResponseData and ResponseDataJson read; each new
	/// request replaces it.
	/// </summary>
	public static WebFunc.SyncState WebSync=null;
	/// <summary>
	/// Tries up to retry times and stops at the first attempt whose state reaches COMPLETE or
	/// beyond; with retry 3 and two failed attempts, the third attempt's result is kept.
	/// </summary>
	public static IEnumerator PostDataWaitNoRetry(string url,string param,int retry = 3){
		int repeat = 0;
		while(repeat<retry) {
			WebSync = WebFunc.ASyncRequest (url, param);
			while (WebSync.Wait ()) { yield return 0;}
			if(WebSync.state>= WebFunc.SyncState.STATE.COMPLETE){ break;}
			repeat++;

		}
		// When the last state is not COMPLETE or the body is empty, a fixed JSON array is written
		// to reciveData. It holds the current time, an error text, 9999 and the client version.
		// The state is then marked COMPLETE, so WaitCheck ends and the caller's parser still gets
		// text.
		if (WebSync.state != WebFunc.SyncState.STATE.COMPLETE||WebSync.reciveData.Length==0) {
			
			WebSync.reciveData = "[\""+System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+"\""+",\"Dummy UndefinedError\",9999,\""+GameSetting.ClientVersion+"\",\"0.00.00\"]";
			WebSync.state = WebFunc.SyncState.STATE.COMPLETE;
		}

	}

	/// <summary>
	/// Same three-attempt loop as PostDataWaitNoRetry, but a final failure or empty body hides the
	/// wait panel and shows the error panel, whose retry button reposts buf_url and buf_param; the
	/// wait panel is not hidden here on success.
	/// </summary>
	public static IEnumerator PostDataWait(string url,string param){
		int repeat = 0;
		while(repeat<3) {
			WebSync = WebFunc.ASyncRequest (url, param);
			while (WebSync.Wait ()) { yield return 0;}
			if(WebSync.state>= WebFunc.SyncState.STATE.COMPLETE){ break;}
			repeat++;

		}
		if (WebSync.state != WebFunc.SyncState.STATE.COMPLETE||WebSync.reciveData.Length==0) {
			SetWaitPanel (false);
			SetErrorPanel (true);
		}
	}

    /// <summary>
    /// 通信待ちかどうかを判定します。
    /// </summary>
    /// <returns>通信待ち中であればtrue. メンテナンス中であってもフラグを立てて戻ります。</returns>
	public static bool WaitCheck(bool maintenanceCheck=true){
        #region ガード
        // A null handle counts as still waiting, so a wait loop started before any request spins
        // until one exists.
        if (WebSync == null)
        {
            print("WebSync: null");
            return true;
        }
        #endregion

        // メンテナンス中フラグ
        if(maintenanceCheck){
            // With maintenanceCheck true, any of these flags keeps callers in their wait loops
            // even after the reply is in.
            if (MaintenanceManager.isMaintenance || 
                MaintenanceManager.isResourceup  || 
                MaintenanceManager.isVersionup) 
            {
                return true;
            }
        }
		return WebSync.state!=WebFunc.SyncState.STATE.COMPLETE;
	}
	/// <summary>
	/// Passes the body of the current WebSync to a parser and returns its code; call it only after
	/// WaitCheck returns false, since it reads whichever request is stored now.
	/// </summary>
	public static int ResponseData(Func<string,int> func){
		var data = WebSync;
		string json = data.reciveData;
		return func (json);
	}

    /// <summary>
    /// Like ResponseData, but builds the whole reply into receiver through GetCommonJson.
    /// </summary>
    public static int ResponseDataJson<T>(ref T receiver)
    {
        var data = WebSync;
        string json = data.reciveData;
        return GetCommonJson<T>(json, ref receiver);
    }
    
    /// <summary>
    /// Reads the code through the common header type first; only when it is not above zero is the
    /// full object built with JsonUtil.GetJsonObjectFromApi, so on error receiver keeps its prior
    /// value.
    /// </summary>
    private static int GetCommonJson<T>(string json, ref T receiver)
    {
        DebugTool.Log(json);
        ComData data = JsonUtil.ToObject<ComData>(json);
        if (data.code > 0)
        {
            string error = WebFunc.GetError(data.code);
            DebugTool.Log(string.Format("code:{0} error:{1}", data.code, error));
        }
        else
        {
            receiver = JsonUtil.GetJsonObjectFromApi<T>(json);
        }
        return data.code;
    }

	/// <summary>
	/// Wired to the error panel's retry button by SetErrorPanel; hides the panel and reposts the
	/// last stored request with the wait panel shown.
	/// </summary>
	private void OnButtonRetry(){
		SetErrorPanel (false);
		PostDataB (buf_url, buf_param);
	}

	private void OnButtonRetryNoApi(){
		retry = true;
	}

	/// <summary>
	/// Hides the error panel and then quits the application.
	/// </summary>
	private void OnButtonEscape(){
		SetErrorPanel (false);
		Application.Quit();
	}


	/// <summary>
	/// Panel(Modal) is shared with SetErrorPanel and SetNowLodingPanel, so turning any of them off
	/// also removes the modal blocker the others use.
	/// </summary>
	public static void SetWaitPanel(bool flag){
		main.ObjectEnable ("Panel(Modal)", flag, null);
		main.ObjectEnable ("Anchor_NowCommu", flag,null);
	}

	/// <summary>
	/// Shows or hides the modal blocker and the communication error anchor; each call rewires
	/// Button_Retry to OnButtonRetry.
	/// </summary>
	public static void SetErrorPanel(bool flag){
		main.ObjectEnable ("Panel(Modal)", flag, null);
		GameObject anchor = Util.Find ("UI Root (2D)","Anchor_Communication",true);
		anchor.SetActive (flag);
		GameObject btn = Util.Find (anchor, "Button_Retry",true);
		main.SetButtonMessage (btn, "OnButtonRetry", null);
	}

	public static void SetNowLodingPanel(bool flag){
		main.ObjectEnable ("Panel(Modal)", flag, null);
		main.ObjectEnable ("Anchor_Nowloading", flag,null);
	}

	/// <summary>
	/// Common reply header that GetComData, GetComDataAll and GetCommonJson read the code from.
	/// </summary>
	public class ComData : JsonData{
		public DateTime datetime;
		public object result;		// "success"/"error"、またはAPI固有の結果 (VSバトルの結果)
		public int code;
		public string client_version;
		public string resource_version;
	}

	public class UserCreateData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public string login_id;
	}

	public class LoginData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int user_id;
	}

	public class DeckChange : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int deck_id;
	}





	/// <summary>
	/// Runs an enumerator and exposes wait, which turns false when it finishes. task advances the
	/// inner enumerator once per frame and discards what it yields, so a yielded WaitForSeconds or
	/// nested coroutine does not delay it. If StartCorutine finds no MainObject, task never runs
	/// and wait stays true.
	/// </summary>
	public class CoRutine{
		public bool wait{get; private set;}
		public static CoRutine start(IEnumerator func){
			CoRutine subject = new CoRutine ();
			subject.wait = true;
			StartCorutine (subject.task (func));
			return subject;
		}

		private IEnumerator task(IEnumerator func){
			while (func.MoveNext ()) {
				yield return 0;
			}
			wait = false;
		}

	}

	/// RaidBoss情報
	public static List<RaidBossInfo> raidList;
	public class RaidBossData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public List<RaidBossInfo> raid_info;
	}

	/// Rad情報
	public class RaidBossInfo{
		public int raid_id;					//ユーザレイドID
		public int enemy_id;				//相手レイドユーザID
		public int enemy_hp;				//レイド相手HP
		public DateTime raid_expire;		//有効期限
		public int find_user_id;			//発見者ユーザーID
		public int public_flag;				//公開済みフラグ（0：未公開／1：公開済み）
		public int raid_attack;				//ユーザ現在ATK
		public int raid_level;				//ユーザ現在レベル
	}

	/// カード合成 
	public static CompositeResp compositResp;
	/// <summary>
	/// Full reply kept by GetCompositeResp in compositResp.
	/// </summary>
	public class CompositeResp : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;

		public List<int> disable_card;
		public CompositeRespUserCard user_card;
	}

	public class CompositeRespUserCard : JsonData{
		public int user_card_id;
		public long card_id;
		public int user_card_level;
		public int user_card_exp;
		public int user_card_evolution_num;
		public int user_card_comboup_num;
		public int user_card_type;
	}

	public class CompositeRespDisableCard : JsonData{
		public int user_card_id;
	}

	public class PhaseInfo : JsonData{
		public int phase_number;	//ゲームの現在フェーズ（1～5フェーズ）
		public int type;			//おすすめ内容（0：なし／1：カード以外（Zennyなど）／2：カード）
		public int value;			//おすすめZennyの量
		public int zenny;			//報酬Zenny
		public int exp;				//報酬経験値
		public RewardCardInfo option;			//おすすめカード
		public int fp;				//報酬フレンドポイント
	}
	public class RewardInfo : JsonData{
		public int fp;						//報酬FP
		public int zenny;					//所持Zenny
        public List<RewardCardInfo> card_info;				//拾得したレアカード情報
	}
	public class RewardCardInfo : JsonData{
		public long card_id;				//カード種別ID
		public int card_level;				//カードレベル
		public int card_type;				//カードタイプ（0：未使用／1_：一般カード／2：レアカード）
	}

	/// バトル
	public class BattleResult : JsonData{
		public int user_hp;				//自分のバトル終了時のHP
		public int enemy_hp;			//相手のバトル終了時のHP
        public List<BattleInfo> battle_info;		//バトルのラウンド別結果
        public RewardCardInfo reward;					//拾得したレアカード情報
    }
    public class BattleInfo:JsonData{
		public int round_num;			//バトルラウンド数
		public int user_damage;			//自分の被ダメージ
		public int enemy_damage;		//相手の被ダメージ
		public int winner;				//ラウンド勝利者（0：自分／1：相手）
	}

	/// PVP
	public static BattleList battleList;
	public static ResVersusList _vsList;
	public static ResVersusEnd _vsEnd;
	public static ResVersusDuel _vsDuel;
	public static ResVersusResolve _vsResolve;
	public class BattleList : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<PlayerInfo> player_info;
    }
    public class PlayerInfo{
		public int user_id;				//対戦ユーザID
		public string user_name;		//対戦ユーザ名
		public int title_id;			//対戦ユーザ称号ID
		public int pp;					//対戦ユーザのPP
        public List<CardInfo> card_id;				//対戦ユーザのデッキ

        public int zip;					//対戦ユーザのサーバ表示用ZipID
		public int rival;				//引き分け以上の勝利率

        public class CardInfo{
			public long card_id;					//対戦ユーザのデッキ情報
			public int card_type;				//対戦ユーザのデッキのカードタイプ（0：ノーマル／1：初代）
		}
	}
	/// <summary>
	/// One drawn card inside GachaBuyData.gacha_result.
	/// </summary>
	public class GachaCard{
		public int user_card_id;            //取得カードユーザーID
		public long card_id;                  //取得カードID
		public int user_card_level;         //取得カードレベル
		public int user_card_exp;           //取得カード経験値
		public int user_card_type;          //取得カードレアリティ	
	}

	/// ガチャ実行！
	public static GachaBuyData gachaBuyData;
	public class GachaBuyData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<GachaCard> gacha_result;
    }

	/// ログボ情報
	public class LoginRewardInfo{
        ///   報酬の種類（1：カード／2：所持ジェム）
		public int reward_type;
        ///   報酬の値（カード種別ID／所持ジェム枚数）
		public long reward_value;
        ///   報酬の値（カードの枚数）
		public int reward_num;
		public bool IsCard()
		{
			return (reward_type==1);
		}
		public bool IsCurrency()
		{
			return (reward_type==2);
		}
		/// <summary>
		/// Returns 0 unless the reward is a card, so callers check IsCard to tell a missing id from
		/// a real one.
		/// </summary>
		public long GetCardId(){
			long id = 0;
			if (IsCard ()) {
				id = reward_value;
			}
			return id;
		}
		/// <summary>
		/// Returns 0 unless the reward is currency; reward_value is narrowed from long to int.
		/// </summary>
		public int GetCurrencyId(){
			int id = 0;
			if (IsCurrency ()) {
				id = (int)reward_value;
			}
			return id;
		}
		public int GetNum(){
			return reward_num;
		}
	}


	/// 特別ログボ
	public class CampaignLoginBonus{
		/// 実施キャンペーンのID
		public int campaign_id;
		/// キャンペーン名
		public string detail;
		/// 開始日時
		public DateTime start_at;
		/// 終了日時
		public DateTime end_at;
		/// ログインボーナス情報
        public List<LoginRewardInfo> reward_list;
	}

	// 現在のログインリスト
	public static RewardLoginReceive rewardLoginReceive;

	///  ログボ情報取得
	public class RewardLoginReceive : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		/// ログイン累積報酬受取希望 0：犯し希望あり／1：受取希望なし
		public int login_received;
		/// 累積ログインボーナス回数
		public int login_sheet;
		/// 継続ログインボーナス回数
		public int next_login_sheet;
		/// 累積ログイン回数
		public int login_num;
		///   ログイン実施分の報酬の種類（1：カード／2：所持ジェム）
        public LoginRewardInfo reward;
		/// 特別ログボ情報
        public List<CampaignLoginBonus> campaign_list;
	}

	// バナー情報
	public class BannerInfo{
		public int banner_id;
		public string banner_img;
		public string banner_link;
		public DateTime banner_begin;
		public DateTime banner_end;
		public int banner_order;
        public int banner_type;
        public string banner_message;
    }
	// バナー取得
	public class InfoBannerData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<BannerInfo> banner_info;
    }

	public class MarqueeInfo{
		public int marquee_order;
		public string marquee_message;
		public DateTime marquee_begin;
		public DateTime marquee_end;
	}
	public class MarqueeInfoData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<MarqueeInfo> marquee_info;
    }

	/// アナウンスデータ
    public class AnnounceInfo{
		public int announce_id;
		public string announce_title;
		public string announce_message;
		public DateTime announce_begin;
		public DateTime announce_end;
        public int announce_kind;
        public string banner_image;
        public int banner_width;
        public int banner_height;
	}

    public class AnnounceInfoData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<AnnounceInfo> announce_info;
    }

	// プレゼントボックス情報 
	public class PresentBoxInfo{
		public int count_all;
		public int buf_count_all;
		public int page_now;
		public int page_max;
        public List<PresentInfo> present_list;

		/// <summary>
		/// Creates an empty present_list so the sort in GetPresentList never meets null;
		/// buf_count_all keeps its default of 0.
		/// </summary>
		public PresentBoxInfo(){
			this.count_all = 0;
			this.page_now = 0;
			this.page_max = 0;
			this.present_list = new List<PresentInfo> ();
		}
	}

	// プレゼント情報
	public class PresentInfo{
		public int user_present_id;
		public int present_type;
		public string present_desc;
		public DateTime show_begin;
		public DateTime show_end;
		public long target_id;
		public int target_value;

		/// <summary>
		/// present_type 1 counts as a card and 2 as currency, the same split LoginRewardInfo uses
		/// for reward_type.
		/// </summary>
		public bool isCard(){
			return (present_type==1);
		}
		public bool isCurrency(){
			return (present_type==2);
		}

	}

	// プレゼント受領情報
	public class PresentReceiveInfo{
		public int all_count;
		public int success_count;
		public int failure_count;
		public int result_code;
	}

	// プレゼントボックス取得データ
	public class PresentListData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		/// <summary>
		/// Positional counts read by GetPresentList at indexes 0 to 2.
		/// </summary>
		public List<int> present_box_info;
        public List<PresentInfo> present_info;
    }

	// プレゼント受領データ
	public class PresentReceiveData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int all_count;
		public int success_count;
		public int failure_count;
		public int result_code;
	}

	// 未受領プレゼント数データ
	public class PresentCountData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int count_all;
	}

	// 端末情報連携発行情報
	public class MigrationPublishInfo{
		/// 連携用コード
		public string migration_code;
		/// 有効期限
		public DateTime expired_at;
	}

	// 端末情報連携発行データ
	public class MigrationPublishData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		/// 連携用コード
		public string migration_code;
		/// 有効期限
		public DateTime expired_at;
	}

	// 端末情報連携実施データ
	public class MigrationExecuteData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public string login_id;
	}

	// 端末情報連携実施確認データ
	public class MigrationExecutedData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public bool isExecuted;
	}

	/// メンテナンスデータ保持
	public class MaintenanceData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int maintenance_flag;
		public string maintenance_message;
        public List<BannerInfo> banner_info;
    }

	/// チュートリアル完了報酬項目保持用
	public class CompleteRewardInfo{
		public int reward_type;
		public long reward_value;
		public int reward_option;
		public int reward_option2;
	}
	public class CompleteRewardInfoData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public List<CompleteRewardInfo> reward_info;
	}

	/// フレンド情報データ保持
	public class FriendInfoData : JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public List<FriendInfo> friend_info;
	}
	/// <summary>
	/// lastPlayTime is moved onto the device clock by GetFriendScout and GetFriendSearch after
	/// parsing.
	/// </summary>
	public class FriendInfo{
		public int userId;
		public string userName;
		public int friendStatus;
		public DateTime checkTime;
		public bool isGreeted;
		public int userLevel;
		public int zipId;
		public DateTime lastPlayTime;

		public long leaderCard;
		public int cardLevel;

		public int fighterRank;
		public int rank;
        //称号
        public List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> rankingTitles;
        public int personalTitle;
	}

	public class FriendScout{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public List<FriendInfo> friend_info;
	}

	public class FriendGreetAll{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int count;

	}

	public class HelperInfoData : LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public List<HelperInfo> helper_info;
	}
	/// <summary>
	/// last_play_time is moved onto the device clock by GetHelper after parsing.
	/// </summary>
	public class HelperInfo{
		// {"user_id":4,"user_name":"株式会社テスト1","friend_status":1,"check_time":"2016-05-20 18:53:07","user_level":5,"leader_card":337,"zip":1,"pp":0,"battle_group":2,"last_play_time":"2013-07-25 10:45:24"}
		public int user_id;
		public string user_name;
		public int friend_status;
		public DateTime check_time;
		public int user_level;
		public long leader_card;
		public int zip;
		public int pp;
		public int battle_group;
		public DateTime last_play_time;
		public int card_level;
		public int card_type;
		public int rank;
        // 助っ人
        public List<HelperSupportInfo> supportInfo;
        // 称号
        public List<Sollavo.Lib.Web.Api.RankingTitle.RankingTitle> rankingTitles;
        public int personalTitle;
	}
    // 助っ人構成カード
	public class HelperSupportInfo{
		public long card_id;					// 構成カード番号
		public int card_level;					// レベル
		public int card_type;					// 構成カードタイプ（0：ノーマル　／　1：　初代）
		public int rank;						// 構成カードランク
	}
	// 支払い情報
	public class PaymentInfo:LitJson.JsonData{
		public string product_id;
		public int gem_num;
		public int give_gem_num;
		public int price;
	}
	public class ShopInfo:LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<PaymentInfo> payment_list;
    }

	public class ReceiptInfo:LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int add_currency_gem;
		public int total_currency_gem;
		public int total_give_currency_gem;
	}

	public class PaymentHistoryList:LitJson.JsonData{
		public string prudouct_id;
		public int price;
		public int curency_num;
		public DateTime datetime;
	}
	public class PaymentHistoryInfo:LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public int count;
		public int sum;
        public List<PaymentHistoryList> payment_list;
    }

	// 特別報酬情報
	public class CodeRewardList{
		public int reward_type;
		public long reward_value;
		public int reward_num;
	}
	public class CodeRewardInfo{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<CodeRewardList> reward_info;
    }

	// 機能停止情報
	public class DisableList:LitJson.JsonData{
		public int work_id;
		public DateTime disable_begin;
		public DateTime disable_end;
	}
	public class DisableInfo:LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
        public List<DisableList> disable_list;
    }
	public class ApiUri:LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public string uri;
	}

	public class SendCloneResult:LitJson.JsonData{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
		public bool is_bonus;
	}

	public class DebugCommandInfo{
		public DateTime datetime;
		public string result;
		public int code;
		public string client_version;
		public string resource_version;
	}


	/// <summary>
	/// Per-request alternative to the static WebSync: each instance keeps its own handle, url and
	/// parameters, so reciveDate reads its own reply even if other requests run. PostData shows the
	/// wait panel but task does not hide it on success, which is left to the caller.
	/// </summary>
	public class Sync{

		private bool wait=false;
		private WebFunc.SyncState webSync=null;

		private string buf_url;
		private string buf_param;

		public static Sync PostData(string url,string param){
			Sync sync = new Sync ();
			sync.buf_url = url;
			sync.buf_param = param;
			WebUtil.SetWaitPanel(true);
			WebUtil.StartCorutine(sync.task(url,param));
			return sync;
		}

		/// <summary>
		/// Same three-attempt loop as PostDataWait, but an empty body is not treated as failure
		/// here; wait drops to false when the attempts end, whether or not they succeeded.
		/// </summary>
		private IEnumerator task(string url,string param){
			webSync=null;
			wait = true;
			int repeat = 0;
			while(repeat<3) {
				webSync = WebFunc.ASyncRequest (url, param);
				while (webSync.Wait ()) { yield return 0;}
				if(webSync.state>= WebFunc.SyncState.STATE.COMPLETE){ break;}
				repeat++;

			}

			if (webSync.state != WebFunc.SyncState.STATE.COMPLETE) {
				WebUtil.SetWaitPanel (false);
				WebUtil.SetErrorPanel (true);
			}
			wait = false;
		}

		/// <summary>
		/// Returns an empty string when task has not started a request, for example when
		/// StartCorutine found no MainObject.
		/// </summary>
		public string reciveDate(){
			if (webSync != null) {
				return webSync.reciveData;
			}
			return string.Empty;
		}

		/// <summary>
		/// Hides the error panel and runs the same request again; the wait panel is not shown again
		/// by this call.
		/// </summary>
		public void retry(){
			WebUtil.SetErrorPanel (false);
			WebUtil.StartCorutine(task(buf_url,buf_param));
		}
	}
}
