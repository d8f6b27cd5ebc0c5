/*
 * Implements the connection handler by forwarding hosting, search, client connection, reads and
 * writes to the Bluetooth plugin class. Found devices arrive through the OnDeviceFound callback
 * and are appended to _Devices, and an index in that list is the device_id StartClient expects.
 * StartClientAuto starts a search and stores a target; Update then tries each matching device
 * every frame until a connection start succeeds. The link is dropped when the app quits, or when
 * it pauses while Bluetooth is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SfsConnection
{
    public class BluetoothHandler : MonoBehaviour, IConnectionHandler
    {
        List<string> _Devices;
        string _AutoConnectDevice;
        bool _IsSearching;

        void Update()
        {
            if (!string.IsNullOrEmpty(_AutoConnectDevice)) {
                // Entries are compared as whole strings, so the target must equal the stored field
                // exactly.
                for (int i = 0; i < _Devices.Count; ++i) {
                    if (_Devices[i] == _AutoConnectDevice) {
                        if (StartClient(i)) {
                            DebugTool.Log("Bluetooth Connect Start : " + _AutoConnectDevice);

                            // Cleared only on success, so a failed StartClient is retried on the
                            // next frame.
                            _AutoConnectDevice = null;
                            return;
                        }
                    }
                }
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Disconnects only when pausing, not when resuming, and only if Bluetooth is enabled.
            if (Useable() && pauseStatus) {
                Disconnect();
            }
        }

        /// <summary>
        /// アプリケーション終了時のコールバック
        /// </summary>
        void OnApplicationQuit()
        {
            Disconnect();
        }

        public void Setup(string user_info)
        {
            // Setup or SetupAsHost must run first, since the device list stays null until then;
            // both pass this object's name to the plugin.
            _Devices = new List<string>();
            _IsSearching = false;
            FennefenBluetooth.Setup("sfbc", base.name, user_info);
        }

        public void SetupAsHost(string user_info)
        {
            _Devices = new List<string>();
            FennefenBluetooth.Setup("sfbc", base.name, user_info);
            FennefenBluetooth.EnableBluetoothDiscoverable();
        }

        public bool StartHosting()
        {
            if (!FennefenBluetooth.IsBtEnable()) return false;
            if (!FennefenBluetooth.IsBtHostEnable()) return false;
            DebugTool.Log("Bluetooth Start Hosting");

            return FennefenBluetooth.StartHostConnect();
        }

        public void StopHosting()
        {
            if (!FennefenBluetooth.IsBtEnable()) return;
            DebugTool.Log("Bluetooth Stop Hosting");

            FennefenBluetooth.Disconnect();
        }

        public bool StartSearch()
        {
            if (!FennefenBluetooth.IsBtEnable()) return false;

            // _IsSearching takes the plugin's result, so a search that failed to start is not
            // flagged as running.
            _IsSearching = FennefenBluetooth.StartBtSearch();
            return _IsSearching;
        }

        public void StopSearch()
        {
            if (FennefenBluetooth.IsBtEnable()) FennefenBluetooth.StopBtSearch();
            _IsSearching = false;
        }

        public int GetDeviceCount()
        {
            return _Devices.Count;
        }

        public string GetDeviceInfo(int device_id)
        {
            return _Devices[device_id];
        }

        public bool StartClient(int device_id)
        {
            if (!FennefenBluetooth.IsBtEnable()) return false;

            return FennefenBluetooth.StartClientConnect(device_id);
        }

        public bool StartClientAuto(string info)
        {
            if (!StartSearch()) return false;

            _AutoConnectDevice = info;
            return true;
        }

        public bool IsBtHostEnable()
        {
            return FennefenBluetooth.IsBtHostEnable();
        }

        public bool Useable()
        {
            return FennefenBluetooth.IsBtEnable();
        }

        public bool IsConnected()
        {
            return FennefenBluetooth.IsConnected();
        }

        public void Write(string message)
        {
            FennefenBluetooth.Write(message);
        }

        public string Read()
        {
            return FennefenBluetooth.GetRead();
        }

        public bool IsReadExist()
        {
            return FennefenBluetooth.IsReadExist();
        }

        public void Destroy()
        {
            FennefenBluetooth.Destroy();
            _IsSearching = false;
        }

        public void Disconnect()
        {
            FennefenBluetooth.Disconnect();
            _IsSearching = false;
        }

        void OnDeviceFound(string info)
        {
            DebugTool.Log("Bluetooth DEVICE FOUND : " + _Devices.Count + " info : " + info);
            string[] datas = info.Split(',');
            // Only the field after the first comma is kept; an info of a,b,c stores b.
            _Devices.Add(datas[1]);
        }

        void OnConnectResultSuccess(string blank)
        {
        }

        void OnConnectResultFail(string blank)
        {
        }
    }
}
