/*
 * Acts on a banner tap. If linkURL parses as an absolute URI, it is opened with
 * Application.OpenURL. Otherwise its lowercase form is matched against fixed keywords, each
 * calling a handler on the "MainObject" main component or on its Quest2 component. An empty value
 * or an unknown keyword does nothing.
 */
using UnityEngine;
using System;

public class ButtonLink : MonoBehaviour {

	private main _MainObject;
	public string linkURL = string.Empty;
	
	/// <summary>
	/// Looks the object up on first use, so OnSelectButton works even if it runs before Start.
	/// </summary>
	private main MainObject
	{
		get
		{
			if (_MainObject == null)
			{
				_MainObject = GameObject.Find("MainObject").GetComponent<main>();
			}
			return _MainObject;
		}
		set { _MainObject = value; }
	}
	
	void Start () {
		MainObject = GameObject.Find("MainObject").GetComponent<main>();
	}

	void OnSelectButton(){
		if (string.IsNullOrEmpty(linkURL)) return;

		Uri uri = null;
		// A bare keyword such as "gacha" has no scheme, fails absolute parsing and falls through
		// to the switch.
		if( Uri.TryCreate(linkURL, UriKind.Absolute,  out uri)){
			Application.OpenURL(linkURL);
		} else {
			switch( linkURL.ToLower() ){
			case "street":
				MainObject.gameObject.GetComponent<BraleTor.Quest2>().OnShowArcadeSelect();
				break;
			case "special":
				MainObject.gameObject.GetComponent<BraleTor.Quest2>().OnShowSpecialSelect();
				break;
			case "tag":	// OnButtonTagMode
				MainObject.OnButtonTagMode();
				break;
			case "marathon":
				MainObject.OnButtonMarathon();
				break;
			case "tower":
				MainObject.OnButtonTower();
				break;
			case "arena":	//OnButtonTaikai
				MainObject.OnButtonTaikai();
				break;
			case "fighter":	// OnButtonBattleRoad
				MainObject.OnButtonBattleRoad();
				break;
			case "training":	// OnButtonTraining
				MainObject.OnButtonTraining();
				break;
			case "gacha":	// OnButtonGacha
				MainObject.OnButtonGacha();
				break;
			case "friend":	// OnButtonFriend
				MainObject.OnButtonFriend();
				break;
			case "weldaren":	// OnButtonCOGCAPIPE
				DebugTool.Log("ButtonLink#OnSelectButton#weldaren-Start");
				// Set before the handler call, so the handler already sees state 1.
				main.weldaren_state = 1;
				MainObject.OnButtonCOGCAPIPE();
				break; 
				
			case "challenge":	// OnButtonChallenge
				MainObject.OnButtonChallenge();
				break;
			case "gem":
				MainObject.gameObject.SendMessage("OnButtonShopGem");
				break;
			case "serial":
				MainObject.OnButtonSerialFromMain();
				break;
			case "invite":
				MainObject.OnButtonInviteFromMain();
				break;
			}
		}
	}
}
