/*
 * iOS side of WeldarenPush, set up like the Android one: the native interface is created once,
 * given this GameObject's name, and asked to register the device. A received token goes to
 * CallPushRegister, while unregistration, messages and errors are only logged.
 */
using UnityEngine;

public class WeldarenPushForIOS : WeldarenPush {

	private WeldarenPushForIOSIF _interface;

	public override void InitFunc() {
		if (null == _interface) {
			_interface = new WeldarenPushForIOSIF();
		}
		_interface.SetListener(GetObjectName());
	}

	public override string GetObjectName(){
		return(this.gameObject.name);
	}

	public override void RegisterDevice(){
		if (null != _interface) {
			_interface.RegisterDevice ();
		}
	}

	public override void OnRegistered(string deviceToken){
		CallPushRegister(deviceToken);
	}

	public override void OnUnregistered(string deviceToken){
		DebugTool.Log("WeldarenPushForIOS#OnUnregistered deviceToken="+deviceToken);
	}

	public override void OnMessage(string message){
		DebugTool.Log("WeldarenPushForIOS#OnMessage message="+message);
	}

	public override void OnError(string error){
		DebugTool.Log("WeldarenPushForIOS#OnError error="+error);
	}
}
