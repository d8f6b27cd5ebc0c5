/*
 * Requests the tower reward list for one game event by posting its game_event_id to
 * /Tower/TowerRewardList.
 */
namespace Sollavo.Lib.Web.Api.Tower
{
	public class Request : Api.Base
	{
		/// <summary>
		/// タワーの報酬一覧を取得
		/// </summary>
		public static void TowerRewardList(MasterDBGameEvent.Row gameEvent)
		{
			string url = "/Tower/TowerRewardList";
			string postdata = "game_event_id=" + gameEvent.game_event_id;
			Api.Base.CommonRequest (url, postdata, true);
		}
	}
}
