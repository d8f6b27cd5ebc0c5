// JSON とオブジェクトの変換 (LitJson.JsonMapper)。
// API のレスポンスは共通項目 (datetime, result, code, clientVersion, resourceVersion) と受信データの項目が同じ階層に並ぶ。
using System.Text.Encodings.Web;
using System.Text.Json;
using LitJson;

public static class JsonUtil
{
	/// <summary>
	/// Used only when ToJson is asked to pretty print; the relaxed encoder leaves non-ASCII text
	/// such as Japanese unescaped.
	/// </summary>
	private static readonly JsonSerializerOptions IndentOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// 通信失敗時の応答 (WebUtil.PostDataWaitNoRetry) は共通項目を順に並べた配列: 配列はオブジェクトの項目に順に入れる
	public static T ToObject<T>(string json)
	{
		// Goes straight to LitJson unless the text is an array and T is either not a collection or
		// a JsonData type; only that case is rebuilt field by field below.
		if (!json.TrimStart().StartsWith("[") || typeof(System.Collections.IEnumerable).IsAssignableFrom(typeof(T)) && !typeof(JsonData).IsAssignableFrom(typeof(T)))
		{
			return JsonMapper.ToObject<T>(json);
		}
		JsonData values = JsonMapper.ToObject(json);
		JsonData obj = new JsonData();
		System.Reflection.FieldInfo[] fields = typeof(T).GetFields();
		// Pairs array items with T's public fields in the order GetFields returns them; extras on
		// either side are dropped, so three values into five fields fill only the first three.
		for (int i = 0; i < values.Count && i < fields.Length; i++)
		{
			obj[fields[i].Name] = values[i];
		}
		return JsonMapper.ToObject<T>(obj.ToJson());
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
			// Null or empty text gives default(T) without calling LitJson.
			return default(T);
		}
		return JsonMapper.ToObject<T>(json);
	}

	// ダウンロードしたファイルのテキスト (先頭の BOM・前後の空白を許す)
	public static T ToObjectExt<T>(string text)
	{
		// Trims whitespace on both sides of the BOM as well, so spaces before or after it are also
		// dropped.
		return JsonMapper.ToObject<T>(text.Trim().TrimStart('\uFEFF').Trim());
	}

	public static string ToJson(object obj, bool prettyPrint = false)
	{
		string json = JsonMapper.ToJson(obj);
		if (!prettyPrint)
		{
			return json;
		}
		// LitJson's compact output is reparsed with System.Text.Json only to indent it.
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			return JsonSerializer.Serialize(doc.RootElement, IndentOptions);
		}
	}
}
