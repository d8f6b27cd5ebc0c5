/*
 * Drives the marathon screens as a group. CoLoadScene loads the EventMarathon scene additively,
 * clones the seven panels from it under the menu anchor, and then destroys the scene's own
 * UIRootMarathon root. CoShowTop uses that load to open the top screen behind the loading panel,
 * while CleanUp and Hide act on all seven panels at once. The server-backed coroutines share one
 * pattern: send a request, poll WaitCheck each frame, and on a nonzero code hide the wait panel,
 * show the error dialog and wait for it to close before stopping. CoLoadEpisode chains a check
 * request, skit playback and, for a first viewing, CoSaveEpisode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Web.Api.Marathon;

/// <summary>
/// マラソンで利用する 汎用メソッドを管理
/// </summary>
public static class MarathonHelper {
	/// <summary>
	/// マラソンで使用するPrefabを読みこみ
	/// </summary>
	public static IEnumerator CoLoadScene() {
		//シーン読み込み
		AsyncOperation op = Application.LoadLevelAdditiveAsync("EventMarathon");
		
		//prefab読み込み
		yield return op;
		
		// Each Instantiate returns early for a panel that already exists, so a repeated load keeps
		// the existing panels.
		MarathonTopPanel.Instantiate(main.objectAnchorMenu);
		MarathonDetailPanel.Instantiate(main.objectAnchorMenu);
		MarathonShopPanel.Instantiate(main.objectAnchorMenu);
		MarathonShopExchangePanel.Instantiate(main.objectAnchorMenu);
		MarathonShopExchangeResultPanel.Instantiate(main.objectAnchorMenu);
		MarathonEpisodePanel.Instantiate(main.objectAnchorMenu);
		MarathonBackPanel.Instantiate(main.objectAnchorMenu);
		
		// いらないビューを削除
		while (MarathonTopPanel.GameObj == null
		    || MarathonDetailPanel.GameObj == null
		    || MarathonShopPanel.GameObj == null
		    || MarathonShopExchangePanel.GameObj == null
		    || MarathonShopExchangeResultPanel.GameObj == null
		    || MarathonEpisodePanel.GameObj == null
		    || MarathonBackPanel.GameObj == null) {
		}

		yield return 0;
		
		// The panels are clones parented under the menu anchor, so destroying the loaded scene
		// root leaves them in place.
		GameObject.Destroy(Util.FindActive("UIRootMarathon", true));
	}
	
	/// <summary>
	/// マラソン本体のクリア
	/// </summary>
	public static void CleanUp() {
		// Panel destruction is deferred by Unity. Each panel's OnDestroy clears its static
		// references, after which CoLoadScene can build the panels again.
		Response.Clear();
		
		MarathonTopPanel.Destroy();
		MarathonDetailPanel.Destroy();
		MarathonShopPanel.Destroy();
		MarathonShopExchangePanel.Destroy();
		MarathonShopExchangeResultPanel.Destroy();
		MarathonEpisodePanel.Destroy();
		MarathonBackPanel.Destroy();
	}
	
	public static void ShowTop(MasterDBGameEvent.Row gameEvent) {
		main.mainObj.StartCoroutine(CoShowTop(gameEvent));
	}
	
	public static IEnumerator CoShowTop(MasterDBGameEvent.Row gameEvent) {
		main.SetNowLodingPanel(true);
		
		// The panel Instance properties stay null until CoLoadScene has finished, so the panels
		// can only be shown after this yield.
		yield return main.mainObj.StartCoroutine(CoLoadScene());
		MarathonBackPanel.Instance.Show();
		yield return main.mainObj.StartCoroutine(MarathonTopPanel.Instance.Show(gameEvent));
		
		// log
		yield return main.mainObj.StartCoroutine(Sollavo.Lib.Web.Api.Logging.Call(LoggingType.GameEventMarathonTop, gameEvent.game_event_id.ToString()));
		main.SetNowLodingPanel(false);
	}
	
	public static IEnumerator CoGetUserMarathon(MasterDBMarathon.Row marathon, IEnumerator callback) {
		Sollavo.Lib.Web.Api.Marathon.Request.MarathonTop(marathon);
		while(WebUtil.WaitCheck()) { yield return 0; }
		int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.Marathon.Response.GetMarathonTop);
		if(code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		// The callback runs only on success; on an error code the coroutine ends after the dialog
		// closes, without calling it.
		yield return main.mainObj.StartCoroutine(callback);
		WebUtil.SetWaitPanel(false);
	}
	
	public static IEnumerator CoLoadEpisode(MasterDBMarathon.Row marathon, int episodeOrder, UserMarathon userMarathon) {
		// The episode row is looked up first because the currency guard uses its currency_num. Any
		// failed guard ends the coroutine silently, with no request sent: a mismatched event, an
		// episode beyond NextEpisodeOrder, or too little currency.
		MasterDBMarathonEpisode.Row episode = MasterDBMarathonEpisode.GetByMarathonAndEpisodeOrder(marathon, episodeOrder);
		
		// 本当にありえないと思うが一応チェック
		if(marathon.game_event_id != userMarathon.GameEventId) {
			yield break;
		}
		if(userMarathon.NextEpisodeOrder < episodeOrder) {
			yield break;
		}
		if(userMarathon.GetCurrencyNum < episode.currency_num) {
			yield break;
		}
		
		Request.MarathonEpisodeCheck(marathon, episodeOrder);
		while(WebUtil.WaitCheck()) { yield return 0; }
		int code = WebUtil.ResponseData(Response.GetMarathonEpisodeCheck);
		if(code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState) {
				yield return 0;
			}
			yield break;
		}
		WebUtil.SetWaitPanel(false);
		
		// ストーリー「スキット」再生
		string[] skitIds = episode.skit_ids.Split(new char[] { ',' });
		// skit_ids is a comma list such as "12,15", which becomes the event list 12, 15; int.Parse
		// throws on any entry that is not a number.
		List<int> eventList = new List<int>();
		foreach(string  skitId in skitIds) {
			eventList.Add(int.Parse(skitId));
		}
		bool isEpisodeEnd = false;
		BackButtonController.SetTarget(null, string.Empty);
		EvnoLix.MovieSkit.SkitPlay(eventList,() => {
			// Progress is saved only when the episode just watched is the next one; replays finish
			// straight away.
			if (userMarathon.ExistsNextEpisode() && episodeOrder == userMarathon.NextEpisodeOrder) {
				main.mainObj.StartCoroutine(CoSaveEpisode(marathon, episodeOrder, () =>{
					isEpisodeEnd = true;
					BackButtonController.Remove();
				}));
			} else {
				isEpisodeEnd = true;
				BackButtonController.Remove();
			}
		});
		// isEpisodeEnd is set only inside the skit completion callback, so this coroutine lasts
		// until the skit ends and any save has finished.
		while(!isEpisodeEnd) {
			yield return 0;
		}
	}
	
	public static IEnumerator CoSaveEpisode(MasterDBMarathon.Row marathon, int episodeOrder, Action callback) {
		Request.MarathonEpisodeSave(marathon, episodeOrder);
		while(WebUtil.WaitCheck()) { yield return 0; }
		int code = WebUtil.ResponseData(Response.GetMarathonEpisodeSave);
		if(code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while(main.ErrorDialogState) {
				yield return 0;
			}
			// The callback runs on failure too, so the wait in CoLoadEpisode ends either way.
			callback();
			yield break;
		}
		WebUtil.SetWaitPanel(false);
		callback();
	}
	
	/// <summary>
	/// 表示しているマラソンの全パネルを非表示
	/// </summary>
	public static void Hide() {
		// Every panel's Instance is dereferenced, so this needs CoLoadScene to have run, with no
		// CleanUp since.
		MarathonTopPanel.Instance.Hide();
		MarathonDetailPanel.Instance.Hide();
		MarathonShopPanel.Instance.Hide();
		MarathonShopExchangePanel.Instance.Hide();
		MarathonShopExchangeResultPanel.Instance.Hide();
		MarathonEpisodePanel.Instance.Hide();
		MarathonBackPanel.Instance.Hide();
	}
}
