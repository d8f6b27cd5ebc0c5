/*
 * Used on platforms other than Android and iOS; every override is empty, so push calls do nothing
 * there.
 */
using UnityEngine;

public class WeldarenPushForPC : WeldarenPush {

	public override void InitFunc() {
	}
	
	public override string GetObjectName(){
		return(this.gameObject.name);
	}
	
	public override void RegisterDevice(){
	}
	
	public override void OnRegistered(string deviceToken){
	}
	
	public override void OnUnregistered(string deviceToken){
	}
	
	public override void OnMessage(string message){
	}
	
	public override void OnError(string error){
	}
}
