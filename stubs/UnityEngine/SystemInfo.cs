// Stand-in for Unity's SystemInfo: describes this machine (a desktop), with a stable device id made from it.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; } }
		/// <summary>
		/// Always Desktop; Unity reports the running device's type.
		/// </summary>
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}
}
