using UnityEngine;

namespace MelbeRex.Data
{
	// BattleLoader が読むテクスチャ1枚 (パスごと)
	public class BattleTexture
	{
		public string Path;
		public CharacterID Owner;		// デモのテクスチャならそのキャラクター (ClearTexture で捨てる)
		public AssetHolder Holder;		// 読んでいる入れ物 (null はまだ読み始めていない)
		public bool ManualRegister;		// 読み終わっても RegisterLoadedTexture まで登録しない
		public bool IsLoaded;
		public bool IsRegistered;
		public Texture2D Texture;		// 登録したテクスチャ (アセットに無ければ null)

		public BattleTexture(string path, CharacterID owner)
		{
			Path = path;
			Owner = owner;
		}
	}
}
