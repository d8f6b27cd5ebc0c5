/*
 * Fills one row of an achievement list with its term, difficulty stars, condition text and a
 * detail button. For entries that are not SFS, it also fills a reward button and a reward icon. A
 * parent WeldarenMenu calls UpdateView after setting AchievementInfo, and the menu reference
 * stored there is reused by the detail click handler and by the reward request. Pressing the
 * enabled reward button goes through OnButtonAchieve to the ApiCall coroutine. On success, ApiCall
 * clears GetPresent and calls UpdateView again so the row redraws in its new state.
 */
using System.Collections;

using UnityEngine;

using Weldaren.Data;
using static Sollavo.Lib.Web.Api.Weldaren.Response;
using RewardType = BraleTor.RewardType;

namespace Weldaren
{
	public class WeldarenAchievementListItem : MonoBehaviour
	{
		/// <summary>
		/// Must be set before UpdateView or OnButtonAchieve is called; both return early when it is
		/// null.
		/// </summary>
		public WeldarenAchievementInfo AchievementInfo = null;
		/// <summary>
		/// Sent together with the achievement id in the reward request made by ApiCall.
		/// </summary>
		public string ContentId = null;
		/// <summary>
		/// Assigned in UpdateView and read later by the detail click handler and by ApiCall, so
		/// UpdateView has to run before any button on the row is used.
		/// </summary>
		private WeldarenMenu _WeldarenMenu = null;

		public void UpdateView(WeldarenMenu weldarenMenu)
		{
			if (AchievementInfo == null) {
				DebugTool.LogError ("コンテンツ情報が設定されていない、ありえない");
				return;
			}

			_WeldarenMenu = weldarenMenu;

			GameObject obj = null;

			obj = Util.Find (gameObject, "LabelTerm", true);
			{
				obj.SetActive (true);
				UILabel label = Util.GetComponent<UILabel> (obj);
				label.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_TERM");
			}

			obj = Util.Find (gameObject, "LabelTermNum", true);
			{
				obj.SetActive (true);
				UILabel label = Util.GetComponent<UILabel> (obj);
				string str = null;
				// When IndefiniteFlag is true, the term shows the first ten characters of StartAt
				// and EndAt joined by a wave dash. Otherwise it shows the no-limit message, and
				// both labels are placed further right.
				if (AchievementInfo.IndefiniteFlag) {
					str = string.Format ("{0}～{1}", AchievementInfo.StartAt.Substring(0,10), AchievementInfo.EndAt.Substring (0, 10));
					// 期限ありの場合は長いのでずらす
					GameObject labelTerm = Util.Find (gameObject, "LabelTerm", true);
					labelTerm.transform.localPosition = new Vector3 (42.0f, 40.0f, 0.0f);
					obj.transform.localPosition = new Vector3 (204.0f, 40.0f, 0.0f);
				} else { 
					str = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_TERM_NO_LIMIT");
					GameObject labelTerm = Util.Find (gameObject, "LabelTerm", true);
					labelTerm.transform.localPosition = new Vector3 (180.0f, 40.0f, 0.0f);
					obj.transform.localPosition = new Vector3 (270.0f, 40.0f, 0.0f);
				}
				// 期限
				label.text = str;
			}

			obj = Util.Find (gameObject, "LabelDifficulty", true);
			{
				obj.SetActive (true);
				UILabel label = Util.GetComponent<UILabel> (obj);
				label.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_DIFFICULTY");
			}

			// Runs at least five times so that each of the five star slots is set, and keeps going
			// up to Difficulty when that is above five. Counts past five wrap onto the same slots.
			// With Difficulty 7, counts 6 and 7 map to slots 1 and 2 and switch them to the full
			// front sprite, while slots 3 to 5 keep the back sprite. With Difficulty 3, slots 4
			// and 5 are hidden.
			for (int cnt = 1; cnt <= 5 || cnt <= AchievementInfo.Difficulty; ++cnt) {
				int index = cnt % 5 == 0 ? 5 : cnt % 5;
				obj = Util.Find (gameObject, string.Format ("Star/Star_{0:00}",index), true);
				if (cnt <= AchievementInfo.Difficulty) {
					obj.SetActive (true);
					GameObject front = Util.Find (obj, "ItemStar_Front", true);
					GameObject back = Util.Find (obj, "ItemStar_Back", true);
					if (cnt < 6) {
						front.SetActive (false);
						back.SetActive (true);
					} else {
						front.SetActive (true);
						back.SetActive (false);
						// フィルをフルに
						Util.GetComponent<UIFilledSprite> (front).fillAmount = 1.0f;
					}
				} else {
					obj.SetActive (false);
				}
			}
			// Lays out the grid again after stars were shown or hidden, so the active stars are
			// packed together.
			Util.FindAndGetComponent<UIGrid> (gameObject, "Star").Reposition ();

			// 取得条件
			obj = Util.Find (gameObject, "LabelCondition", true);
			{
				obj.SetActive (true);
				UILabel label = Util.GetComponent<UILabel> (obj);
				label.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_CONDITION");
			}

			obj = Util.Find (gameObject, "LabelConditionTitle", true);
			UILabel conditionTitle = null;
			{
				obj.SetActive (true);
				conditionTitle = Util.GetComponent<UILabel> (obj);
				// The helper cuts the detail text to 17 characters with an ellipsis; for SFS
				// entries an achieved marker may be appended to it further down.
				conditionTitle.text = Util.CutAndConvertStr (AchievementInfo.AchievementDetail, 17, "…");
			}

			obj = Util.Find (gameObject, "BtnMore", true);
			{
				obj.SetActive (true);
				UILabel labelDetail = Util.FindAndGetComponent<UILabel> (obj, "LabelDetail");
				labelDetail.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_DETAIL_BTN");
				UIEventListener listener = Util.AddComponentIfNotExist<UIEventListener> (obj);
				// Assigning with = replaces any earlier handler, so repeated UpdateView calls do
				// not stack click actions.
				listener.onClick = (p) => {
					_WeldarenMenu.ShowAchievementDetail(AchievementInfo);
				};
			}

			if (AchievementInfo.IsSFS) {
				// 獲得済表示を追記
				if (AchievementInfo.Bit) {
					// The achieved text is wrapped in an NGUI colour tag so that only the marker
					// renders in red-orange.
					conditionTitle.text = string.Format (conditionTitle.text + " [ff3300]{0}[-]", MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_ACHIEVED"));
				}
				UpdateViewSFSOnly ();
			} else {
				UpdateViewOtherContentOnly ();
			}
		}

		public void OnButtonAchieve()
		{
			DebugTool.Log ("OnButtonAchieve");
			if (AchievementInfo == null) {
				return;
			}
			// Each call starts a new request coroutine.
			StartCoroutine (ApiCall ());
		}

		IEnumerator ApiCall()
		{
			Sollavo.Lib.Web.Api.Weldaren.Request.CaptrophyAchieve (WeldarenFunc.GetMyUniqueId (), ContentId, AchievementInfo.AchievementId);
			// Yields one frame at a time until the web base no longer reports the request as
			// waiting.
			while (Sollavo.Lib.Web.Api.Base.WaitCheck (true)) {
				yield return 0;
			}
			WebUtil.SetWaitPanel (false);

			// Only 0 counts as success; every other code, including no matching target, shows the
			// connection error message.
			int result = WebUtil.ResponseData (WebUtil.GetComData);
			switch (result) {
			// Once GetPresent is false, the redraw makes UpdateViewOtherContentOnly choose
			// Complete or Unachieve, so the reward button is replaced by the off state.
			case 0:
				{
					// 報酬をもらったというフラグだからもう一度店頭で受け取れないように。
					AchievementInfo.GetPresent = false;
					//  報酬ウインドウと
					_WeldarenMenu.ShowAchievementClear(AchievementInfo);
					//ボタンを押下状態に
					UpdateView (_WeldarenMenu);
					break;
				}
			default:
				{
					// 対象なしでも通信エラーと扱って表示する
					_WeldarenMenu.ErrorDisplayMessage (MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_CONNECTION_ERROR"), false);
					break;
				}
			}
		}
		enum BtnState {
			Unachieve,
			Achieved,
			Complete
		};

		private void UpdateViewSFSOnly()
		{
		}

		private void UpdateViewOtherContentOnly()
		{
			// ボタンの状態を選択
			BtnState btnState = BtnState.Unachieve;
			// GetPresent is checked before Bit, so an entry with both set still shows the
			// receivable button.
			if (AchievementInfo.GetPresent) {
				// 報酬を受け取れる
				btnState = BtnState.Achieved;
			} else if (AchievementInfo.Bit) {
				// ビット済
				btnState = BtnState.Complete;
			}

			// 達成ボタン周辺を更新する
			GameObject objBtn = Util.Find (gameObject, "Btn", true);
			GameObject objBtnOff = Util.Find (gameObject, "BtnOff", true);

			// ボタン状態によって切り替え
			switch (btnState) {
			case BtnState.Achieved:// 受け取れる
				{
					objBtn.SetActive (true);
					objBtnOff.SetActive (false);
					UILabel label = Util.FindAndGetComponent<UILabel> (objBtn, "LabelGetReward");
					label.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_ACHIEVED");
					// 受け取ってボタンをおせるようにする
					UIButtonMessage receiveButton = Util.AddComponentIfNotExist<UIButtonMessage> (objBtn);
					receiveButton.functionName = "OnButtonAchieve";
					receiveButton.target = gameObject;
					break;
				}

			case BtnState.Unachieve:// 達成できていない
			case BtnState.Complete:// 達成済
				{
					objBtn.SetActive (false);
					objBtnOff.SetActive (true);
					GameObject objAchieved = Util.Find (objBtnOff, "LabelAchieved", true);
					GameObject objUnachieve = Util.Find (objBtnOff, "LabelUnachieve", true);
					// 通常のとき、状態のラベル表示を切り替える
					if (btnState == BtnState.Unachieve) {
						objAchieved.SetActive (false);
						objUnachieve.SetActive (true);
						UILabel labelUnachieve = Util.GetComponent<UILabel>(objUnachieve);
						labelUnachieve.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_UNACHIEVED");
					}
					else {
						objAchieved.SetActive (true);
						objUnachieve.SetActive (false);
						UILabel labelAchieved = Util.GetComponent<UILabel> (objAchieved);
						labelAchieved.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_COMPLETE");
					}
					break;
				}
			}

			// 報酬
			GameObject objL = Util.Find (gameObject, "LabelReward", true);
			{
				objL.SetActive (true);
				UILabel labelL = Util.GetComponent<UILabel> (objL);
				labelL.text = MasterDB.GetMessageWeldarenByCode ("WELDAREN_TROPHY_REWARD_REWARD");
			}

			GameObject objAmo = Util.Find (gameObject, "LabelRewardAmount", true);
			GameObject objSp = Util.Find (gameObject, "SpriteRewardIcon", true);
			// Only the first entry of RewardList is shown, even when it holds more.
			if (AchievementInfo.RewardList.Count > 0) {
				objAmo.SetActive (true);	
				UILabel labelAmo = Util.GetComponent<UILabel> (objAmo);
				labelAmo.text = string.Format("x{0}", AchievementInfo.RewardList[0].Amount);

				// Type and Id arrive as strings; both are parsed to int, and Type is then cast to
				// RewardType.
				RewardType rewardType = (RewardType)(int.Parse (AchievementInfo.RewardList [0].Type));
				switch (rewardType) {
				case RewardType.CURRENCY:
					{
						// 画像の設定
						MasterDB.CurrencyImage currencyImage = MasterDB.GetCurrencyImageById (int.Parse (AchievementInfo.RewardList [0].Id));
						if (currencyImage == null) {
							// あるべきの画像が表示できない場合は隠す
							objSp.SetActive (false);
						} else {
							// 画像があったらそれを利用する
							UISprite sp = Util.GetComponent<UISprite> (objSp);
							sp.spriteName = currencyImage.image;
							// Sizes the icon from the currency's challenge result width and
							// height, with depth kept at 1.
							objSp.transform.localScale = new Vector3 (
								(float)currencyImage.challenge_result_width,
								(float)currencyImage.challenge_result_height, 
								1.0f);
						}
						break;
					}
				default:// 通貨以外の報酬は利用できない
					{
						DebugTool.LogError ("通貨以外の設定は認めない");
						objAmo.SetActive (false);
						objSp.SetActive (false);
						break;
					}
				}
			} else {// 報酬がない時はそもそも表示させない
				objSp.SetActive (false);
				objAmo.SetActive (false);
			}
		}
	}
}
