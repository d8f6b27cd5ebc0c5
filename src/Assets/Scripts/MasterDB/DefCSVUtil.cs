// 定義 CSV (バトル・イベントの調整データ) の読み込み。読めないときはパス付きでエラーを出し、空のリストを返す。
using System;
using System.Collections.Generic;

public static class DefCSVUtil
{
	public static List<T> ToObject<T>(string text, string path) where T : new()
	{
		if (text == null)
		{
			DebugTool.LogError(string.Format("CSV が無い path:{0}", path));
			return new List<T>();
		}
		// A parse error, such as a malformed number or date, is logged with the path and gives an
		// empty list instead of an exception.
		try
		{
			return CSVUtil.ToObject<T>(text);
		}
		catch (Exception e)
		{
			DebugTool.LogError(string.Format("CSV の読み込みに失敗 path:{0}\ne:{1}", path, e));
			return new List<T>();
		}
	}
}
