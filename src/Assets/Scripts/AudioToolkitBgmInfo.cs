// 再生中の BGM の情報 (AudioToolkitRequest.GetCurrentBgmInfo)。BGM が鳴っていなければ ID は null。
public class AudioToolkitBgmInfo
{
	public string ID;
}
