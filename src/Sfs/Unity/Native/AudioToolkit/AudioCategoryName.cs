// Audio Toolkit のカテゴリ名 (AudioToolkitRequest が音量設定と音源の登録に使う)。
namespace Sfs.Unity.Native.AudioToolkit
{
	public static class AudioCategoryName
	{
		public const string BGM = "BGM";
		public const string SE = "SE";
		public const string VOICE = "VOICE";

		// ID の接頭辞からカテゴリを決める (se_ は SE、vo_ は VOICE、それ以外は BGM)
		public static string FromAudioId(string id)
		{
			return id.StartsWith("se_") ? SE : id.StartsWith("vo_") ? VOICE : BGM;
		}
	}
}
