/*
 * Sends the marathon calls. Each posts the game_event_id of the given MasterDBMarathon row, and
 * the episode calls also post the episode order; the replies are read by the matching Get methods
 * of Marathon.Response.
 */
namespace Sollavo.Lib.Web.Api.Marathon
{
	public class Request : Api.Base
	{
		/// <summary>
		/// マラソン情報を取得
		/// </summary>
		public static void MarathonTop(MasterDBMarathon.Row marathon)
		{
			string url = "/Marathon/MarathonTop";
			string postdata = "game_event_id=" + marathon.game_event_id;
			Api.Base.CommonRequest (url, postdata, true);
		}
		/// <summary>
		/// 獲得済報酬エピソードを設定
		/// </summary>
		public static void MarathonEpisodeCheck(MasterDBMarathon.Row marathon, int episodeOrder)
		{
			string url = "/Marathon/MarathonEpisodeCheck";
			string postdata = "game_event_id=" + marathon.game_event_id;
			// Check and save send the same two keys and differ only in path.
			postdata += "&episode_order=" + episodeOrder;
			Api.Base.CommonRequest (url, postdata, true);
		}

		/// <summary>
		/// 報酬獲得エピソードを保存
		/// </summary>
		public static void MarathonEpisodeSave(MasterDBMarathon.Row marathon, int episodeOrder)
		{
			string url = "/Marathon/MarathonEpisodeSave";
			string postdata = "game_event_id=" + marathon.game_event_id;
			postdata += "&episode_order=" + episodeOrder;
			Api.Base.CommonRequest (url, postdata, true);
		}
	}
}
