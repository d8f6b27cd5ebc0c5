using System;
using LitJson;

/// <summary>
/// クエストのリタイア (/Quest/Retire) のレスポンス
/// </summary>
public class ResQuestRetire : JsonData
{
	public DateTime datetime;
	public string result;
	public int code;
	public string client_version;
	public string resource_version;
}
