/*
 * Exposes CharacterID.None here as the named constant NONE.
 */
namespace BraleTor
{
	// クエスト報酬表示で使うキャラクターIDの定数
	public static class EnumCharacterId
	{
		public const CharacterID NONE = CharacterID.None;
	}
}
