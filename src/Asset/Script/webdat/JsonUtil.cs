// JSON とオブジェクトの変換 (LitJson.JsonMapper)。
// API のレスポンスは共通項目 (datetime, result, code, clientVersion, resourceVersion) と受信データの項目が同じ階層に並ぶ。
using System.Text.Encodings.Web;
using System.Text.Json;
using LitJson;

public static class JsonUtil
{
	private static readonly JsonSerializerOptions IndentOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static T ToObject<T>(string json)
	{
		return JsonMapper.ToObject<T>(json);
	}

	public static T ToObject<T>(JsonData data)
	{
		return JsonMapper.ToObject<T>(data.ToJson());
	}

	// レスポンスの受信データ部分を T にする (共通項目は T に無ければ読み捨てる)
	public static T GetJsonObjectFromApi<T>(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return default(T);
		}
		return JsonMapper.ToObject<T>(json);
	}

	// ダウンロードしたファイルのテキスト (先頭の BOM・前後の空白を許す)
	public static T ToObjectExt<T>(string text)
	{
		return JsonMapper.ToObject<T>(text.Trim().TrimStart('\uFEFF').Trim());
	}

	public static string ToJson(object obj, bool prettyPrint = false)
	{
		string json = JsonMapper.ToJson(obj);
		if (!prettyPrint)
		{
			return json;
		}
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			return JsonSerializer.Serialize(doc.RootElement, IndentOptions);
		}
	}
}
