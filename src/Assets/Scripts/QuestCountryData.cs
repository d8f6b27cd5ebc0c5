/*
 * Keeps country rows parsed from CSV in a static dictionary keyed by country_id. The getters
 * return null both when the id is unknown and when no CSV has been loaded.
 */
using System.Collections.Generic;

public class QuestCountryData
{
	public int country_id;

	public string country_name;

	public string country_panel_name;

	public string country_panel_img;

	private static Dictionary<int, QuestCountryData> countryDic;

	/// <summary>
	/// Rebuilds the dictionary from scratch on every call. Dictionary.Add throws on a repeated
	/// country_id, so ids in the CSV must be unique.
	/// </summary>
	public static void loadCSVData(string csv)
	{
		countryDic = new Dictionary<int, QuestCountryData>();
		List<QuestCountryData> list = CSVUtil.ToObject<QuestCountryData>(csv);
		foreach (QuestCountryData current in list)
		{
			countryDic.Add(current.country_id, current);
		}
	}

	public static string getCountryName(int countryId)
	{
		QuestCountryData data = getData(countryId);
		if (data == null)
		{
			return null;
		}
		return data.country_name;
	}

	public static string getCountryPanelImage(int countryId)
	{
		QuestCountryData data = getData(countryId);
		if (data == null)
		{
			return null;
		}
		return data.country_panel_img;
	}

	public static string getCountryPanelName(int countryId)
	{
		QuestCountryData data = getData(countryId);
		if (data == null)
		{
			return null;
		}
		return data.country_panel_name;
	}

	/// <summary>
	/// TryGetValue leaves result null on a miss, and the null check covers calls made before
	/// loadCSVData.
	/// </summary>
	private static QuestCountryData getData(int countryId)
	{
		QuestCountryData result = null;
		if (countryDic != null)
		{
			countryDic.TryGetValue(countryId, out result);
		}
		return result;
	}
}
