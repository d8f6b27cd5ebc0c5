// /Logging で送るログの種類 (名前をそのまま送る)
public enum LoggingType
{
	None,
	GameEventMarathonTop,
	GameEventMarathonShop,
	GameEventTowerTop,
	GameEventVSTop,
}
