// PlayerPrefs の窓口と、端末に残すチュートリアル進行 ("TutorialFlag")。
// TutorialFlag: 空=未設定, TUTORIAL=チュートリアル中, CLEAR=クリア直後(最初のクエスト前), AFTER_END=最初のクエストを始めた後
using UnityEngine;

public static class PlayerPrefsManager
{
	private const string KEY_TUTORIAL = "TutorialFlag";
	private const string TUTORIAL = "TUTORIAL";
	private const string TUTORIAL_CLEAR = "CLEAR";
	private const string TUTORIAL_AFTER_END = "AFTER_END";

	/// <summary>
	/// These wrappers pass straight to PlayerPrefs. Values set here reach disk when Save is called
	/// or when Unity saves on quit.
	/// </summary>
	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	// 新規ユーザー作成時
	public static void TutorialInit()
	{
		SetTutorial(TUTORIAL);
	}

	public static bool IsTutorial()
	{
		// An unset key reads as the empty default, so a device with no saved flag is not treated
		// as in the tutorial.
		return GetString(KEY_TUTORIAL) == TUTORIAL;
	}

	public static void TutorialClear()
	{
		SetTutorial(TUTORIAL_CLEAR);
	}

	// チュートリアルクリア後、最初のクエストをまだ始めていない
	public static bool IsTutorialAfter()
	{
		// True only in the CLEAR state; after TutorialAfterEnd stores AFTER_END, this returns
		// false.
		return GetString(KEY_TUTORIAL) == TUTORIAL_CLEAR;
	}

	public static void TutorialAfterEnd()
	{
		SetTutorial(TUTORIAL_AFTER_END);
	}

	private static void SetTutorial(string state)
	{
		// Each state change is saved at once, so tutorial progress survives a quit straight after
		// it.
		SetString(KEY_TUTORIAL, state);
		Save();
	}
}
