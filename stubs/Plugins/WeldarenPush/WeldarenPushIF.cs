// Stand-ins for the Weldaren push plugins' native bridges (Android and iOS): they keep the name of the listener
// object; registering the device answers, a frame later as a device does, with the device's token sent to the
// listener as OnRegistered. No message is ever delivered.
using System.Collections;
using UnityEngine;

public class WeldarenPushForAndroidIF
{
	public string Listener { get; private set; }

	public void SetListener(string objectName)
	{
		Listener = objectName;
	}

	public void RegisterDevice()
	{
		WeldarenPushForIOSIF.Answer(Listener);
	}
}

public class WeldarenPushForIOSIF
{
	public string Listener { get; private set; }

	public void SetListener(string objectName)
	{
		Listener = objectName;
	}

	public void RegisterDevice()
	{
		Answer(Listener);
	}

	internal static void Answer(string listener)
	{
		GameObject go = GameObject.Find(listener);
		if (go != null)
		{
			go.GetComponent<MonoBehaviour>().StartCoroutine(Registered(go));
		}
	}

	static IEnumerator Registered(GameObject listener)
	{
		yield return null;
		listener.SendMessage("OnRegistered", "token-" + SystemInfo.deviceUniqueIdentifier);
	}
}
