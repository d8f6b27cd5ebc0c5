/*
 * Converts between DateTime and a zero-padded year-month-day hour:minute:second string on a
 * 24-hour clock; for example, month 3 and minute 5 come out as 03 and 05.
 */
using System;

// 時刻操作クラス.
public class WeldarenTime
{
	// 日時をweldaren用フォーマットに変換.
	public static string ChangeToWeldarenDate(DateTime date)
	{
		string str = string.Empty;
		str = string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
		
		return str;
	}
	// weldaren用フォーマットを日時に変換.
	public static DateTime ChangeToDateTime(string date_str = "1970-01-01 00:00:00")
	{
		return DateTime.Parse(date_str);
	}
}
