/*
 * Provides a lazily created singleton that survives scene loads and runs two server coroutines.
 * The first fetches the user notification list. The second shows the given scene's unread,
 * in-period notifications in order and marks each as notified after it is closed. Network waits
 * poll WebUtil every frame, and a nonzero response code shows the error dialog and waits until it
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Sollavo.Lib.Web.Api.Notify;
using UnityEngine;

// ユーザ通知の取得 (/User/UserNotifyList) と、場面ごとの未読通知の表示 (表示したものは /User/UserNotifyNotified で既読にする)
public class NotifyHelper : NotifyBase
{
	private static NotifyHelper _Instance;
	public static NotifyHelper Instance
	{
		get {
			if (_Instance == null) {
				GameObject obj = new GameObject("NotifyHelper");
				DontDestroyOnLoad(obj);
				_Instance = obj.AddComponent<NotifyHelper>();
			}
			return _Instance;
		}
	}

	public IEnumerator CoGetUserNotify()
	{
		Request.UserNotifyList();
		while (WebUtil.WaitCheck(true)) {
			yield return 0;
		}
		int code = WebUtil.ResponseData(Response.GetUserNotifyList);
		if (code != 0) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(code);
			while (main.ErrorDialogState) {
				yield return 0;
			}
		}
	}

	// scene で出す通知のうち、期間中で未読のものを表示順に出す
	public IEnumerator CoShowUserNotifies(NotifyScene scene)
	{
		DateTime now = DateTime.Now;
		// A notification shows only when NotifyBegin <= now < NotifyEnd by device local time, so
		// one ending exactly now is skipped.
		List<UserNotify> list = Response.userNotifies.FindAll(n => n.NotifyScene == scene && !n.IsNotified && n.NotifyBegin <= now && now < n.NotifyEnd);
		list.Sort((a, b) => a.NotifyOrder.CompareTo(b.NotifyOrder));
		foreach (UserNotify notify in list) {
			if (notify.NotifyType == NotifyType.RANKING) {
				JsonData detail = JsonMapper.ToObject(notify.NotifyDetail);
				GameObject obj = Util.Find(main.objectUIRoot2D, "Panel(RankingDetail)", true);
				obj.SetActive(true);
				// The detail JSON must hold ranking_seq as an int and ranking_name as a string,
				// and the loop below waits until the panel deactivates itself.
				obj.GetComponent<PanelRankingDetail>().InitializeForNotify((int)detail["ranking_seq"], (string)detail["ranking_name"]);
				while (obj.activeSelf) {
					yield return 0;
				}
			} else {
				DialogPanel1 dialog = DialogPanel1.ShowDialogBox(main.objectDialogCamera);
				dialog.messageText = notify.NotifyDetail;
				dialog.SetButtonText(MasterDB.GetMessageButtonByCode("OK"));
				while (dialog.selectedButton == DialogPanel1.Button.NONE) {
					yield return 0;
				}
				Destroy(dialog.gameObject);
			}

			// A notification is marked as notified only after the user closes it. On an error the
			// remaining ones are left unmarked for a later call.
			Request.UserNotifyNotified(notify);
			while (WebUtil.WaitCheck(true)) {
				yield return 0;
			}
			int code = WebUtil.ResponseData(Response.GetUserNotifyNotified);
			if (code != 0) {
				WebUtil.SetWaitPanel(false);
				main.SetErrorDialog(code);
				while (main.ErrorDialogState) {
					yield return 0;
				}
				yield break;
			}
		}
		WebUtil.SetWaitPanel(false);
	}
}
