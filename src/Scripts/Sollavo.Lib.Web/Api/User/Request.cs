/*
 * Sends the user API calls through Api.Base.CommonRequest: user data for chosen data types, and
 * loading or saving the read tutorial history. The static friendListStatus goes with every
 * GetUserData request and is also read by Response.GetUserData.
 */
using System;
using System.Text;

namespace Sollavo.Lib.Web.Api.User
{
	public class Request : Api.Base
	{
		/// <summary>
		/// GetUserData の追加の条件
		/// </summary>
		public static class GetUserDataParams
		{
			public static int friendListStatus = (int)WebUtil.FriendStatus.FRIEND;	// 取得するフレンドの状態 (WebUtil.FriendStatus)
		}

		/// <summary>
		/// ユーザーデータを取得 (指定した種類のものだけ)
		/// </summary>
		public static void GetUserData(params Data.Type[] types)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Data.Type type in types)
			{
				if (type != Data.Type.NONE)
				{
					// NONE is dropped and the rest are joined by commas, so (NONE, CardList,
					// DeckList) sends [3,4] URL-escaped, and only NONE sends [].
					sb.Append(sb.Length > 0 ? "," : string.Empty).Append((int)type);
				}
			}
			string postdata = "types=" + Uri.EscapeDataString("[" + sb + "]");
			postdata += "&friend_list_status=" + GetUserDataParams.friendListStatus;
			Api.Base.CommonRequest ("/User/GetUserData", postdata, true);
		}

		/// <summary>
		/// チュートリアルの既読を取得
		/// </summary>
		public static void GetUserTutorialHistory()
		{
			Api.Base.CommonRequest ("/User/GetUserTutorialHistory", string.Empty, true);
		}

		/// <summary>
		/// チュートリアルの既読を保存
		/// </summary>
		/// <param name="history">既読のチュートリアル番号の JSON 配列</param>
		public static void SetUserTutorialHistory(string history)
		{
			Api.Base.CommonRequest ("/User/SetUserTutorialHistory", "tutorial_history=" + Uri.EscapeDataString(history), true);
		}
	}
}
