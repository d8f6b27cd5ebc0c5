// ユーザ通知 (Sollavo.Lib.Web.Api.Notify.UserNotify) を出す場面
public enum NotifyScene
{
	HOME = 1,	// ホーム画面
}

// ユーザ通知の種類 (notifyDetail の中身が変わる)
public enum NotifyType
{
	MESSAGE = 1,	// notifyDetail の文をダイアログで出す
	RANKING = 2,	// ランキング結果: notifyDetail は {"ranking_seq":..., "ranking_name":"..."}、上位を PanelRankingDetail で出す
}
