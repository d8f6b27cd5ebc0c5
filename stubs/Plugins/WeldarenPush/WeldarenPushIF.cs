// Stand-ins for the Weldaren push plugins' native bridges (Android and iOS): they keep the name of the listener
// object, and registering the device gets no token here, so the listener is never sent OnRegistered, OnMessage or
// anything else: push registers and delivers nothing.
public class WeldarenPushForAndroidIF
{
	public string Listener { get; private set; }

	public void SetListener(string objectName)
	{
		Listener = objectName;
	}

	public void RegisterDevice()
	{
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
	}
}
