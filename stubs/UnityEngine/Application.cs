// Stand-in for Unity's Application: scene loading from the World's scene table (LoadLevel destroys what is not kept,
// LoadLevelAdditiveAsync adds to it; loads happen in the World's step), platform and paths, OpenURL, Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string loadedLevelName { get; internal set; } = "";

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isLoadingLevel
		{
			get { return World.loads.Count > 0 || World.replacing; }
		}

		public static string dataPath
		{
			get { return Folder("Data"); }
		}

		public static string persistentDataPath
		{
			get { return Folder("Persistent"); }
		}

		static string Folder(string name)
		{
			string dir = Path.Combine(Environment.GetEnvironmentVariable("UNITY_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "unity-data"), name);
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void LoadLevel(string name)
		{
			World.loads.Add(new World.SceneLoad { name = name, frame = Time.frameCount });
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			World.loads.Add(new World.SceneLoad { name = name, additive = true, frame = Time.frameCount, operation = op });
			return op;
		}

		public static void OpenURL(string url)
		{
			World.OpenedURL = url;
		}

		public static void Quit()
		{
			World.QuitRequested = true;
		}
	}
}
