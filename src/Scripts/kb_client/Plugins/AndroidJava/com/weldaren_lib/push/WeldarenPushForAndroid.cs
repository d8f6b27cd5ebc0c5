/*
 * Android side of WeldarenPush: creates the native interface once, registers this GameObject's
 * name as its listener, and forwards device registration. Registration and unregistration
 * callbacks pass the token to CallPushRegister and CallPushRemove, while messages are only logged
 * and errors are ignored.
 */
using UnityEngine;

public class WeldarenPushForAndroid : WeldarenPush {

    private WeldarenPushForAndroidIF _interface;

	public override void InitFunc() {
		if (null == _interface) {
			_interface = new WeldarenPushForAndroidIF();
		}
		_interface.SetListener(GetObjectName());
	}

	public override string GetObjectName(){
		// Logs the object and its name before returning that name, which is what InitFunc hands to
		// the native interface.
		DebugTool.Log( "WeldarenPushForAndroid#GetObjectName Dump Start" );
		DebugTool.Log( "WeldarenPushForAndroid#GetObjectName this=" + this );
		DebugTool.Log( "WeldarenPushForAndroid#GetObjectName this.gameObject=" + this.gameObject );
		DebugTool.Log( "WeldarenPushForAndroid#GetObjectName this.gameObject.name=" + this.gameObject.name );
		DebugTool.Log( "WeldarenPushForAndroid#GetObjectName Dump End" );
		return(this.gameObject.name);
	}
	
	public override void RegisterDevice(){
		// Does nothing until InitFunc has created the interface.
		if (null != _interface) {
			_interface.RegisterDevice ();
		}
	}
	
	public override void OnRegistered(string deviceToken){
		DebugTool.Log("WeldarenPushForAndroid#OnRegistered deviceToken="+deviceToken);
		CallPushRegister(deviceToken);
	}
	
	public override void OnUnregistered(string deviceToken){
		DebugTool.Log("WeldarenPushForAndroid#OnUnregistered deviceToken="+deviceToken);
		CallPushRemove(deviceToken);
	}

	public override void OnMessage(string message){
		DebugTool.Log("WeldarenPushForAndroid#OnMessage message="+message);
	}

	public override void OnError(string error){
		// NOOP
	}

}
