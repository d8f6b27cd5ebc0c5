// ゲームイベントの種類 (table_master_game_event.csv の game_event_type)
public enum GameEventType
{
	ARENA = 1,
	MARATHON = 2,
	TOWER = 3,
	EXTRA_STAGE = 4,
}
