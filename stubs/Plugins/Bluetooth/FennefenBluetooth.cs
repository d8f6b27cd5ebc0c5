// Stand-in for the Fennefen native Bluetooth plugin that BluetoothHandler drives. The adapter is on and the
// device can host and search once set up, but no peer is ever around: a search finds no device (the plugin's
// OnDeviceFound message never comes), hosting waits for nobody, nothing connects, nothing is read, writes go nowhere.
public static class FennefenBluetooth
{
	static bool setUp;
	static bool discoverable;

	public static void Setup(string serviceName, string callbackObjectName, string userInfo)
	{
		setUp = true;
	}

	public static void EnableBluetoothDiscoverable()
	{
		discoverable = setUp;
	}

	public static bool IsBtEnable()
	{
		return true;
	}

	public static bool IsBtHostEnable()
	{
		return discoverable;
	}

	public static bool StartHostConnect()
	{
		return discoverable;
	}

	public static bool StartBtSearch()
	{
		return setUp;
	}

	public static void StopBtSearch()
	{
	}

	public static bool StartClientConnect(int deviceIndex)
	{
		return false;
	}

	public static bool IsConnected()
	{
		return false;
	}

	public static void Write(string message)
	{
	}

	public static string GetRead()
	{
		return null;
	}

	public static bool IsReadExist()
	{
		return false;
	}

	public static void Disconnect()
	{
	}

	public static void Destroy()
	{
		setUp = false;
		discoverable = false;
	}
}
