using UnityEngine;

public class TalkEvent : MonoBehaviour {

	ScreenTouchEvent screenTouchEvent;

	public void Awake() {
		Util.GetComponent<ScreenTouchEvent>(out screenTouchEvent, gameObject, true);
		screenTouchEvent.onTouched += OnTouched;
		screenTouchEvent.enabled = true;
		}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Awake hooks the touch component and enables it, and each touch is handed to
	/// TalkEventManager.
	/// </summary>
	private void OnTouched(object sender, ScreenTouchEventArgs args)
	{
		TalkEventManager.OnTouched(sender, args);
	}



}
