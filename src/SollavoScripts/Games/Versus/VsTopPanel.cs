/*
 * Drives the versus-mode top menu panel, a single instance loaded from a Resources prefab and
 * reached through static accessors. Instantiate builds it hidden under a parent and asks main to
 * apply the current status. SetTopDisp then fills the poster, event period, three ranking rows,
 * start buttons, detail text and currency count from a VsStatus and the Received data. Awake wires
 * each button to a handler by method name and target object. Coroutines run on main.mainObj rather
 * than on this panel, which is created inactive, and Unity cannot start a coroutine on an inactive
 * object.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api;
using Sollavo.Lib.Web.Api.Ranking;
using Sollavo.Lib.Web.Api.Versus;
using static Sollavo.Lib.Web.Api.Versus.Info;

namespace EvleRex
{
	public class VsTopPanel : UnityEngine.MonoBehaviour
	{
		// ─────────────────────────────────────────
		// インスタンス
		private static VsTopPanel _Instance;

		// ゲームオブジェクトの取得
		private static UnityEngine.GameObject _GameObj = null;
		/// <summary>
		/// Null until Instantiate runs and again after OnDestroy, so callers must check it before
		/// use.
		/// </summary>
		public static UnityEngine.GameObject GameObj
		{
			get
			{
				return _GameObj;
			}
		}
		public static VsTopPanel Instance
		{
			get
			{
				return _Instance;
			}
		}

		// ─────────────────────────────────────────
		// 生成＆削除

		// インスタンス化＆配置
		public static void Instantiate(UnityEngine.GameObject parent)
		{
			// すでに存在していたら何もしない
			if (_GameObj != null)
			{
				// A second call while a panel exists does nothing, so the panel stays under the
				// parent from the first call.
				return;
			}

			// ロード＆配置
			_GameObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/Versus/Panel(Menu_VS_Top)", typeof(UnityEngine.GameObject))) as UnityEngine.GameObject;
			// Setting transform.parent keeps the world position, so local position and scale are
			// reset right after to sit at the parent's origin at unit size.
			_GameObj.transform.parent = parent.transform;

			// 位置調整
			_GameObj.transform.localPosition = UnityEngine.Vector3.zero;
			_GameObj.transform.localScale = UnityEngine.Vector3.one;
			_GameObj.name = "Panel(Menu_VS_Top)";
			_GameObj.SetActive(false);

			// インスタンス取得
			_Instance = _GameObj.GetComponent<VsTopPanel>();

			// 現在の状態を反映する
			main.StatusUpdate(true);
		}

		// インスタンスポイント破棄
		public static void Destroy()
		{
			if (_GameObj == null)
			{
				return;
			}
			// The statics are not cleared here; Unity destroys the object at the end of the frame
			// and OnDestroy clears them then, so an Instantiate in the same frame still returns
			// early.
			UnityEngine.Object.Destroy(_GameObj);
		}

		// ─────────────────────────────────────────
		// 対戦スタートボタンオブジェクト

		/* 1つのボタン */
		private VsStartButton _BtnOne;

		/* 2つのボタン */
		private VsStartButton _BtnTwoLeft;
		/// <summary>
		/// The three start buttons are created on the first SetTopDisp and reused; each getter
		/// returns null before then.
		/// </summary>
		private VsStartButton _BtnTwoRight;

		// ボタンチェッカー
		public VsStartButton BtnOne
		{
			get { return _BtnOne; }
		}
		public VsStartButton BtnTwoLeft
		{
			get { return _BtnTwoLeft; }
		}
		public VsStartButton BtnTwoRight
		{
			get { return _BtnTwoRight; }
		}

		// ─────────────────────────────────────────
		// Unityイベント処理

		// Awake
		void Awake()
		{
			// チャレンジ
			main.SetLabelText("Label", MasterDB.GetMessageVersusByCode("TOP_BUTTON_CHALLENGE"), transform.FindChild("Button_Link/ButtonToChallenge").gameObject);
			// Each button gets a handler name and the object that receives it; all target this
			// panel except the ranking history button, whose handler lives on main.mainObj.
			main.SetButtonMessage(transform.FindChild("Button_Link/ButtonToChallenge").gameObject, "OnButtonToChallenge", gameObject);

			// ランキング詳細ボタン
			main.SetButtonMessage(transform.FindChild("HighScore/SlicedSprite (ArenaRanking_BG)").gameObject, "OnButtonToRanking", gameObject);

			// イベント詳細ボタン
			main.SetButtonMessage(transform.FindChild("Btn/02 EventDetailBtn").gameObject, "OnButtonEventDetail", gameObject);

			// ランキング変動履歴
			main.SetButtonMessage(transform.FindChild("Btn/04 RankingHistoryBtn").gameObject, "OnButtonRankingLogShow", main.mainObj.gameObject);

			// イベント詳細の閉じる
			main.SetButtonMessage(transform.FindChild("PanelEventDetail/Button_Close/Background").gameObject, "OnButtonEventDetailClose", gameObject);

			// ショップボタン
			main.SetButtonMessage(transform.FindChild("Button_Link/ButtonToMedalExchange").gameObject, "OnButtonShop", gameObject);
		}

		// OnDestroy
		void OnDestroy()
		{
			// Clearing both statics lets a later Instantiate build a new panel.
			_GameObj = null;
			_Instance = null;
		}

		// OnEnable
		void OnEnable()
		{
		}

		// OnDisable
		void OnDisable()
		{
		}

		// ─────────────────────────────────────────
		// Top表示

		// Topの表示設定
		public void SetTopDisp(VsStatus vsStatus)
		{
			// The poster loads over later frames while the remaining parts are set at once; the
			// detail rows are also built by a coroutine.
			main.mainObj.StartCoroutine(SetTopDispPoster(vsStatus));

			// イベント時間
			SetTopDispEventTerm(vsStatus);

			// ランキング
			SetTopDispRanking();

			// スタートボタン
			SetTopDispStartButton();

			// 詳細の設定
			SetTopDetail();

			// ショップ情報の設定
			SetTopDispShop();
		}

		// Topのポスターを表示する
		private IEnumerator SetTopDispPoster(VsStatus vsStatus)
		{
			// 読み込みが終わるまでは空っぽにしておく
			transform.FindChild("LabelTitleNum").GetComponent<UILabel>().text = string.Empty;

			// The title number label stays empty until the image arrives, and stays empty if the
			// download fails.
			UnityEngine.Texture2D texture = null;
			UnityEngine.WWW www = NGUITools.OpenURL(WebFunc.GetImageUrl("/TopImage/TopEventSekai000.png"));

			while (!www.isDone) yield return 0;
			
			if (www.error == null)
			{
				UnityEngine.Texture2D loaded = www.texture;
				texture = UnityEngine.Object.Instantiate(loaded) as UnityEngine.Texture2D;
				UnityEngine.Object.Destroy(loaded);
				transform.FindChild("EventTopImg").GetComponent<UITexture>().mainTexture = texture;
				transform.FindChild("LabelTitleNum").GetComponent<UILabel>().text = vsStatus.VsSeq.ToString();
			}
			// The request is disposed whether or not the download succeeded.
			www.Dispose();
		}

		// Topの時間帯を表示する
		private void SetTopDispEventTerm(VsStatus vsStatus)
		{
			// Properの形式：2012年08月28日（火） 12:30～
			main.SetLabelText("LabelPeriod", string.Format
				(
					MasterDB.GetMessageVersusByCode("TOP_EVENT_TERM"),
					vsStatus.VsBegin.Month, vsStatus.VsBegin.Day, vsStatus.VsBegin.ToString("ddd", new CultureInfo("ja-JP")),
					vsStatus.VsBegin.Hour, vsStatus.VsBegin.Minute,
					vsStatus.VsEnd.Month, vsStatus.VsEnd.Day, vsStatus.VsEnd.ToString("ddd", new CultureInfo("ja-JP")),
					vsStatus.VsEnd.Hour, vsStatus.VsEnd.Minute
				 ), transform.FindChild("EventInfo").gameObject);
		}

		// ランキングの表示処理
		private void SetTopDispRanking()
		{
			// イベント期間の全国・地域・ライバルのランキングを取り出す
			RankingPlayerInfo Nationwide = null;
			RankingPlayerInfo Prefectures = null;
			RankingPlayerInfo Rival = null;

			// Each slot takes the event-term entry of its group; if several entries match one
			// group, the last one in the list wins.
			foreach (var player in Received.rankingPlayers)
			{
				if (player.RankingGroupType.Equals(RankingGroupType.ALL) &&
				    player.RankingTermType.Equals(RankingTermType.EVENT)) Nationwide = player;
				if (player.RankingGroupType.Equals(RankingGroupType.ZIP) &&
				    player.RankingTermType.Equals(RankingTermType.EVENT)) Prefectures = player;
				if (player.RankingGroupType.Equals(RankingGroupType.RIVAL) &&
				    player.RankingTermType.Equals(RankingTermType.EVENT)) Rival = player;
			}

			UnityEngine.GameObject rankingObj = transform.FindChild("HighScore").gameObject;

			// ラベルセット
			main.SetLabelText("Title", MasterDB.GetMessageVersusByCode("TOP_RANKING_TITLE"), rankingObj);
			main.SetLabelText("TitleW", MasterDB.GetMessageVersusByCode("TOP_RANKING_TERM_1"), rankingObj);
			main.SetLabelText("TitleD", MasterDB.GetMessageVersusByCode("TOP_RANKING_TERM_2"), rankingObj);

			main.SetLabelText("TitleAll", Ranking.RankingGroupTypeToString(RankingGroupType.ALL), rankingObj);
			main.SetLabelText("TitlePrefectures", Ranking.RankingGroupTypeToString(RankingGroupType.ZIP), rankingObj);
			main.SetLabelText("TitleRival", Ranking.RankingGroupTypeToString(RankingGroupType.RIVAL), rankingObj);

			// A missing entry or rank 0 counts as not ranked: the row shows 0 points, the
			// not-ranked message and no rank unit. The other two rows follow the same rule.
			if (Nationwide == null || Nationwide.Rank == 0)
			{
				main.SetLabelText("01_pt", "0", rankingObj);
				main.SetLabelText("01_order", MasterDB.GetMessageVersusByCode("TOP_RANKING_NOT_RANKIN"), rankingObj);
				main.SetLabelText("TextPlace1", string.Empty, rankingObj);
			}
			else
			{
				main.SetLabelText("01_pt", Nationwide.RankingPoint.ToString(), rankingObj);
				main.SetLabelText("01_order", Nationwide.Rank.ToString(), rankingObj);
				main.SetLabelText("TextPlace1", MasterDB.GetMessageRankingByCode("RANK_UNIT"), rankingObj);
			}

			if (Prefectures == null || Prefectures.Rank == 0)
			{
				main.SetLabelText("02_pt", "0", rankingObj);
				main.SetLabelText("02_order", MasterDB.GetMessageVersusByCode("TOP_RANKING_NOT_RANKIN"), rankingObj);
				main.SetLabelText("TextPlace2", string.Empty, rankingObj);
			}
			else
			{
				main.SetLabelText("02_pt", Prefectures.RankingPoint.ToString(), rankingObj);
				main.SetLabelText("02_order", Prefectures.Rank.ToString(), rankingObj);
				main.SetLabelText("TextPlace2", MasterDB.GetMessageRankingByCode("RANK_UNIT"), rankingObj);
			}

			if (Rival == null || Rival.Rank == 0)
			{
				main.SetLabelText("03_pt", "0", rankingObj);
				main.SetLabelText("03_order", MasterDB.GetMessageVersusByCode("TOP_RANKING_NOT_RANKIN"), rankingObj);
				main.SetLabelText("TextPlace3", string.Empty, rankingObj);
			}
			else
			{
				main.SetLabelText("03_pt", Rival.RankingPoint.ToString(), rankingObj);
				main.SetLabelText("03_order", Rival.Rank.ToString(), rankingObj);
				main.SetLabelText("TextPlace3", MasterDB.GetMessageRankingByCode("RANK_UNIT"), rankingObj);
			}
		}
		
		// Topのボタン情報を表示する
		private void SetTopDispStartButton()
		{
			/* ボタンの初期化 */
			if (_BtnOne == null)
			{
				// Each button wraps a child of this panel and is built only once; later calls
				// reuse it.
				_BtnOne = new VsStartButton(gameObject, "Button_Start/1btn", main.mainObj.gameObject);
			}
			if (_BtnTwoLeft == null)
			{
				_BtnTwoLeft = new VsStartButton(gameObject, "Button_Start/2btn01", main.mainObj.gameObject);
			}
			if (_BtnTwoRight == null)
			{
				_BtnTwoRight = new VsStartButton(gameObject, "Button_Start/2btn02", main.mainObj.gameObject);
			}

			// 取得してきた情報を平日（0）休日（1）に設定する
			Info.Response.Data WeekDay = null;
			Info.Response.Data HoliDay = null;

			// 受信したデータの中から現在開催中のものを選びだす
			foreach (var data in Received.datas)
			{
				// An entry is current when now lies between begin and end, both ends included. The
				// first two current entries in list order fill WeekDay and HoliDay and any others
				// are ignored; for example, with three running events only the first two are used.
				if (data.begin <= DateTime.Now && DateTime.Now <= data.end)
				{
					// 格納先が空なら入れてあげて、
					if (WeekDay == null) WeekDay = data;

					// もう一個目を入るくらいの隙間がないといけない
					else if (HoliDay == null) HoliDay = data;

					// そうじゃなければ何もしないので次へ行く
					else continue;
				}
			}

			// 現在の時間帯が使えるイベントを洗い出した後の空っぽかどうか。
			if (WeekDay == null)
			{
				// No current event: all start buttons are hidden.
				_BtnOne.SetActive(false);
				_BtnTwoRight.SetActive(false);
				_BtnTwoLeft.SetActive(false);
				return;
			}
			else
			{
				if (HoliDay == null)
				{
					// One current event: only the single button is shown.
					_BtnOne.SetInfo(WeekDay);
					_BtnOne.SetActive(true);

					_BtnTwoRight.SetActive(false);
					_BtnTwoLeft.SetActive(false);
					return;
				}
				else
				{
					// Two current events: the first goes to the right button and the second to the
					// left, and the single button is hidden.
					_BtnTwoRight.SetInfo(WeekDay);
					_BtnTwoLeft.SetInfo(HoliDay);

					_BtnOne.SetActive(false);
					_BtnTwoRight.SetActive(true);
					_BtnTwoLeft.SetActive(true);
				}
			}
		}

		// Topの詳細情報を設定する
		private void SetTopDetail()
		{
			// 詳細情報を表示するオブジェクト
			UnityEngine.GameObject detail = transform.FindChild("PanelEventDetail").gameObject;

			// 詳細欄の削除
			UnityEngine.GameObject[] childList = Util.GetAllChild(detail.transform.FindChild("Titles").gameObject);
			// Rows built by an earlier call are destroyed, keeping only the Base template, so
			// rebuilding on each open does not stack duplicate rows.
			foreach (var child in childList)
			{
				if (child.name.Equals("Base")) continue;

				UnityEngine.Object.Destroy(child);
			}

			// 詳細文を作る
			main.mainObj.StartCoroutine(CoSetTopDetail(detail));
		}

		// Topショップ情報を表示する
		private void SetTopDispShop()
		{
			// ショップボタンのオブジェクト
			UnityEngine.GameObject shopBtnObj = transform.FindChild("Button_Link/ButtonToMedalExchange").gameObject;

			// 所持している通貨の数を表示する
			main.SetLabelText("Label", UserData.getUserCurrencyNumByCurrencyId(VsShopPanel.VS_CURRENCY_ID).ToString(), shopBtnObj);

		}

		/* 詳細テキストの生成用コルーチン */
		private IEnumerator CoSetTopDetail(UnityEngine.GameObject detailPanel)
		{
			// 元になるテキストボックス。
			UnityEngine.GameObject box = detailPanel.transform.FindChild("Titles/Base").gameObject;
			// The template stays hidden; only its clones are shown.
			box.SetActive(false);

			// "TOP_DETAIL_BOX1"～"TOP_DETAIL_BOX20"のうち、
			// タイトルが設定されているものを順に表示する。
			for (int i = 1; i <= 20; i++)
			{
				// Keys run from index 1 to 20, and only the title decides whether a row is made,
				// so an index with a title but no body still gets a row. Example: titles at 1 and
				// 3 only give two rows.
				string title = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "TOP_DETAIL_BOX" + i + "_TITLE");

				// プロパティにデータがあるかを見ているので、Bodyは別に存在しなくても動く。
				// なのでここで一旦チェックしタイトルが見つからなかった場合はスルー。
				if (title == null || title.Length <= 0) continue;

				// タイトルが見つかったのでBodyを探す
				string body  = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "TOP_DETAIL_BOX" + i + "_BODY");
				string sub   = MasterMessage.GetMessage(MasterMessage.Situation.Versus, "TOP_DETAIL_BOX" + i + "_SUB");

				// 詳細欄に表示する。
				// クローンを作成してトランスフォームをコピー
				UnityEngine.GameObject clone = UnityEngine.Object.Instantiate(box) as UnityEngine.GameObject;
				// The parent setter keeps world position, so the template's local transform is
				// copied after reparenting and the clone lands where the template sits.
				clone.transform.parent = box.transform.parent;

				// トランスフォームのコピー
				clone.transform.localPosition = box.transform.localPosition;
				clone.transform.localRotation = box.transform.localRotation;
				clone.transform.localScale    = box.transform.localScale;

				// 連番で名前を付けておく
				clone.name = string.Format("Title:{0:D4}", i);

				// テキストを設定する
				main.SetLabelText("Label1", title, clone);
				main.SetLabelText("Label2", body, clone);
				main.SetLabelText("Label3", sub, clone);

				// 描画をオン
				clone.SetActive(true);

				// コライダーを付ける
				NGUITools.AddWidgetCollider(clone);
			}

			// Waiting one frame lets Unity finish destroying the old rows, since Destroy is
			// deferred to the end of the frame. Only then does UITable lay out the rows and the
			// scroll bar move back to the top.
			yield return 0;

			// テーブルを作る
			box.transform.parent.GetComponent<UITable>().Reposition();

			// スクロールバーの位置をリセット
			detailPanel.transform.FindChild("UIPanel (Scroll Bar)").GetComponent<UIScrollBar>().scrollValue = 0.0f;
		}

		// ─────────────────────────────────────────
		// ボタン処理

		// チャレンジボタンが押された
		public void OnButtonToChallenge()
		{
			// The challenge panel gets a back action that returns to the versus top and gets the
			// arena filter before the switch.
			PanelChallenge panelChallenge = main.objectPanelMenu90Challenge.GetComponent<PanelChallenge>();
			// 戻るボタンでVSトップに戻るようにする
			panelChallenge.onButtonBack = delegate { main.GoToVs(); };

			// アリーナ用のフィルターを設定する
			panelChallenge.SetFilterForArena();

			main.GoToChallenge();
		}
		
		// ランキング詳細ボタンが押された
		public void OnButtonToRanking()
		{
			main.GoToRanking();	
		}

		// イベント詳細ボタンが押された
		public void OnButtonEventDetail()
		{
			// Opening rebuilds the detail rows each time and registers the close handler with
			// BackButtonController, which the close handler removes again.
			transform.FindChild("PanelEventDetail").gameObject.SetActive(true);

			// 詳細文をもっかい作り
			SetTopDetail();

			// 戻るボタンの管理置き場に登録
			BackButtonController.SetTarget(gameObject, "OnButtonEventDetailClose");
		}

		// イベント詳細で閉じるが押された。
		public void OnButtonEventDetailClose()
		{
			// 登録の削除
			BackButtonController.Remove();

			transform.FindChild("PanelEventDetail").gameObject.SetActive(false);
		}

		// ショップボタンが押された
		public void OnButtonShop()
		{
			// The shop panel is shown without hiding this panel here; Hide and ShowFromShop below
			// only toggle this panel's GameObject.
			VsShopPanel.Instance.Show();
		}
		// ショップから戻した
		public void ShowFromShop()
		{
			gameObject.SetActive(true);
		}
		// ショップに飛ばした
		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
