/*
 * Keeps at most one clone of the marathon back panel, built from a template under the
 * UIRootMarathon root and reached through the static GameObj and Instance properties. Instantiate
 * does nothing while a clone exists. Destroy removes the clone, and OnDestroy clears both statics
 * so a later Instantiate can build a new one. The clone stays inactive until Show.
 */
using UnityEngine;
using System;

/// <summary>
/// マラソンの戻るパネル
/// </summary>
public class MarathonBackPanel : MonoBehaviour
{
	private static GameObject _GameObj = null;
	private static MarathonBackPanel _Instance = null;

	public static GameObject GameObj { get { return _GameObj; } }
	public static MarathonBackPanel Instance { get { return _Instance; } }

	public static void Instantiate(GameObject parent)
	{
		if (null != _GameObj)
		{
			return;
		}

		GameObject objResource = Util.Find("UIRootMarathon", "Camera/Anchor/PanelMarathonBack");
		_GameObj = UnityEngine.Object.Instantiate(objResource) as GameObject;
		_GameObj.transform.parent = parent.transform;
		_GameObj.transform.localPosition = objResource.transform.localPosition;
		_GameObj.transform.localScale = objResource.transform.localScale;
		_GameObj.name = "PanelMarathonBack";
		_GameObj.SetActive(false);

		_Instance = _GameObj.GetComponent<MarathonBackPanel>();
	}

	public static void Destroy()
	{
		if (null == _GameObj)
		{
			return;
		}

		// GameObject.Destroy is named explicitly because this class's static Destroy hides the
		// inherited method. The statics stay set until OnDestroy runs.
		GameObject.Destroy(_GameObj);
	}

	private void Awake()
	{
		
	}

	private void OnDestroy()
	{
		_GameObj = null;
		_Instance = null;
	}

	private void OnEnable()
	{
		
	}


	private void OnDisable()
	{
		
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
