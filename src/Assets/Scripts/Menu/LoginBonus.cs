/*
 * Asks the server for today's login bonus and shows the bonus panel when the reward is not yet
 * received and its sheet exists in LoginBonusData. state is true while this runs, drops to false
 * on error, an already received reward or an unknown sheet, and stays true after the panel is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
///  ログインボーナス受け渡し用の静的クラス
/// </summary>
public class LoginBonus {

	public static bool state = false;
	/// <summary>
	/// ロビー界面で処理を呼ぶと、まず何もなかったかのような表示をしてから
	/// 表示をするようになりました。 ✞
	/// </summary>
	public static void	LoginBonusStart() {
		state = true;
		WebUtil.StartCorutine (GetRewardLoginReceive ());
	}

	public static IEnumerator GetRewardLoginReceive() {
		state = true;

		// 通信中
		main.SetWaitPanel(true);
		WebFunc.RewardLoginA();
		while(WebUtil.WaitCheck(true)) yield return (object)0;
		int ret = WebUtil.ResponseData(WebUtil.GetRewardLoginReceive);
		
		// エラー判定
		if(ret != (int)WebUtil.RESPONSE_RESULT.SUCCESS) {
			WebUtil.SetWaitPanel(false);
			main.SetErrorDialog(ret);
			while(main.ErrorDialogState) yield return (object)0;
			state = false;
			yield break;
		}

		// 正常終了
		// マンタ離脱
		main.SetWaitPanel(false);

		// 取得データがないので帰る
		WebUtil.RewardLoginReceive reward = WebUtil.rewardLoginReceive;
		
		// A positive login_received means the reward was already taken, so nothing is shown.
		if(reward.login_received>0)
		{
			state = false;
			yield break;
		}
		// ログインシート情報の取得
		if( LoginBonusData.SheetCheck(reward.login_sheet)) {
			main.SetWaitPanel(false);
			LoginBonusPanel.ShowLoginBonusPanel(null);
		}
		else {
			DebugTool.LogWarning("ログインボーナス情報が異常です:" + reward.login_sheet);
			state = false;
		}
	}
}
