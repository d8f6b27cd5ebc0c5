/*
 * Static entry point for push setup. The first InitFunc creates one GameObject and adds the
 * Android, iOS or PC WeldarenPush component for the running platform, and every later InitFunc
 * call runs that component's own InitFunc again. RegisterDevice initialises first when needed.
 */
using UnityEngine;

public class WeldarenPushFunc {
	private static WeldarenPush _instance;
	private static bool _initialize;
	
	// ユーザとの契約に同意した後コールすること.
	// OK を押した時にコールすること.
    private static GameObject _object = null;
	/// <summary>
	/// Repeat calls reuse the existing instance; only its InitFunc runs again.
	/// </summary>
	public static void InitFunc(){
		if (_instance == null) {
			Debug.Log("WeldarenPushFunc#InitFunc Execute CreateInstance Start");
			_instance = CreateInstance();
			Debug.Log("WeldarenPushFunc#InitFunc Execute CreateInstance End");
		}
		_instance.InitFunc();
		_initialize = true;
	}
	
    private static WeldarenPush CreateInstance()
    {
		_object = new GameObject("WeldarenPushObject");

		// Any platform other than Android or the iPhone player, including the editor, falls
		// through to the PC component.
		if (Application.platform == RuntimePlatform.Android) {
			Debug.Log("WeldarenPushFunc#CreateInstance For Android");
			return _object.AddComponent<WeldarenPushForAndroid>();
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Debug.Log("WeldarenPushFunc#CreateInstance For iOS");
			return _object.AddComponent<WeldarenPushForIOS>();
		}
		Debug.Log("WeldarenPushFunc#CreateInstance For PC");
		return _object.AddComponent<WeldarenPushForPC>();
    }
	
	public static void RegisterDevice(){
		Debug.Log("WeldarenPushFunc#RegisterDevice Start");
		if (false == _initialize) {
			InitFunc();
		}
		Debug.Log("WeldarenPushFunc#RegisterDevice Execute Start");
		_instance.RegisterDevice();
		Debug.Log("WeldarenPushFunc#RegisterDevice Execute End");
		Debug.Log("WeldarenPushFunc#RegisterDevice End");
	}
}
