/*
 * Maps directory prefixes to replacement directories, and ConvertPath swaps in the target of the
 * longest matching prefix. With "/Archive/" mapped to "/AssetBundle/" and "/Archive/Card/" mapped
 * to "/Resources/Card/", the path "/Archive/Card/a/" becomes "/Resources/Card/a/".
 */
using System.Collections.Generic;

// アセットパスのディレクトリの付け替え ("/Archive/" -> "/AssetBundle/" など)
public class AssetMapping {
	private Dictionary<string, string> mapping = new Dictionary<string, string>();

	public void Clear() {
		mapping.Clear();
	}

	// dir1以下のパスをdir2以下のパスとしてロードする
	public void AddMapping( string dir1, string dir2 ) {
		mapping[Util.AddSlashTail( dir1 )] = Util.AddSlashTail( dir2 );
	}

	// マッピングに基づいて実際にロードするパスを返す。当てはまるものが複数あれば一番深いものを使う
	public string ConvertPath( string path ) {
		string from = null;
		foreach( string dir in mapping.Keys ) {
			// A path that matches no key is returned unchanged.
			if( AssetUtil.IsParentDirectory( dir, path ) && ( from == null || dir.Length > from.Length ) ) {
				from = dir;
			}
		}
		if( from == null ) {
			return path;
		}
		return mapping[from] + path.Substring( from.Length );
	}
}
