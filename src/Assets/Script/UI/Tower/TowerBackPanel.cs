/*
 * Keeps a single panel, cloned from a template under UIRootTower and reachable through the static
 * GameObj and Instance. Instantiate clones it under the given parent, keeps the template's local
 * position, scale and name, and leaves it hidden. OnDestroy clears both statics, so Instantiate
 * can create the panel again.
 */
using UnityEngine;

public class TowerBackPanel : MonoBehaviour
{
	private static GameObject _GameObj;
	public  static GameObject  GameObj  { get { return _GameObj; } }

	private static TowerBackPanel _Instance;
	public  static TowerBackPanel  Instance  { get { return _Instance; } }

	public static void Instantiate (GameObject parent)
	{
		// A second call while the clone exists does nothing.
		if (_GameObj != null) {
			return;
		}

		// プレハブのオリジナルを探す
		GameObject origin = Util.Find ("UIRootTower", "Camera/Anchor/PanelTowerBack", true);
		_GameObj = Object.Instantiate (origin) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = origin.transform.localPosition;
		_GameObj.transform.localScale = origin.transform.localScale;
		_GameObj.name = origin.name;
		_GameObj.SetActive (false);

		// スクリプトを取り出して起動引数に指定
		_Instance = _GameObj.GetComponent<TowerBackPanel> ();
	}

	public static void Destroy ()
	{
		if (_GameObj == null) {
			return;
		}
		Destroy (_GameObj);
	}


	// Use this for initialization
	void Awake ()
	{
	}

	void OnDestroy ()
	{
		_GameObj = null;
		_Instance = null;
	}

	void OnEnable ()
	{
	}
	void OnDisable ()
	{
	}

	/// <summary>Shows this instance.</summary>
	public void Show ()
	{
		gameObject.SetActive (true);
	}

	/// <summary>Hides this instance.</summary>
	public void Hide ()
	{
		gameObject.SetActive (false);
	}
}
