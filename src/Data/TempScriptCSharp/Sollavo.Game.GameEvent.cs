/*
 * Reports whether game events from MasterDBGameEvent are currently open, either for all events or
 * by type (arena, marathon, tower), using its "play" or "show" queries.
 */
namespace Sollavo.Game.GameEvent
{
	//概要：ゲームイベントマネージャ。スタティククラスで使ってね。
	public class Manager
	{
		/// <summary>
		/// Each check returns true when its query gives at least one event, and false on an empty
		/// list.
		/// </summary>
		public static bool ExistsOpenPlayEvent() {
			return 0 < MasterDBGameEvent.GetOpenPlayEvents().Count;
		}

		public static bool ExistsOpenPlayArenaEvent() {
			return 0 < MasterDBGameEvent.GetOpenPlayEventsByGameEventType(GameEventType.ARENA).Count;
		}

		//Marathon(シングルモード)
		public static bool ExistsOpenPlayMarathonEvent() {
			return 0 < MasterDBGameEvent.GetOpenPlayEventsByGameEventType(GameEventType.MARATHON).Count;
		}
		public static bool ExistsOpenShowMarathonEvent() {
			return 0 < MasterDBGameEvent.GetOpenShowEventsByGameEventType(GameEventType.MARATHON).Count;
		}

		//Tower
		public static bool ExistsOpenPlayTowerEvent() {
			return 0 < MasterDBGameEvent.GetOpenPlayEventsByGameEventType(GameEventType.TOWER).Count;
		}
		public static bool ExistsOpenShowTowerEvent() {
			return 0 < MasterDBGameEvent.GetOpenShowEventsByGameEventType(GameEventType.TOWER).Count;
		}
	}
}
