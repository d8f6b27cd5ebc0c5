// アセットパスの操作
// アセットパスは "/ルート/ディレクトリ/ファイル名" の形で、ディレクトリは末尾が '/' になる
public static class AssetUtil {
	// '/' で始まる絶対パスか
	public static bool IsAbsolutePath( string path ) {
		return !string.IsNullOrEmpty( path ) && path[0] == '/';
	}

	// 末尾が '/' のディレクトリか
	public static bool IsDirectory( string path ) {
		return !string.IsNullOrEmpty( path ) && path[path.Length - 1] == '/';
	}

	// ファイルの入っているディレクトリ (末尾 '/' 付き)
	public static string GetDirectoryName( string path ) {
		// With no '/', LastIndexOf gives -1 and the result is empty; "/a/b.png" gives "/a/".
		return path.Substring( 0, path.LastIndexOf( '/' ) + 1 );
	}

	// ディレクトリを除いたファイル名
	public static string GetFileName( string path ) {
		// "/a/b.png" gives "b.png", and a directory path ending in '/' gives an empty name.
		return path.Substring( path.LastIndexOf( '/' ) + 1 );
	}

	// ディレクトリとファイル名をつなぐ
	public static string Combine( string dir, string name ) {
		// Leading slashes of name are dropped, so "/a" and "/b" join to "/a/b" with one separator.
		return Util.AddSlashTail( dir ) + name.TrimStart( '/' );
	}

	// pathがparentディレクトリ以下にあるか
	public static bool IsParentDirectory( string parent, string path ) {
		// The added '/' and the ordinal comparison keep "/Archive2/x" from counting as under
		// "/Archive".
		return path != null && path.StartsWith( Util.AddSlashTail( parent ), System.StringComparison.Ordinal );
	}

	// 先頭のルートディレクトリを取り除く ("/AssetBundle/Quest/SF4/" -> "Quest/SF4/")
	public static string RemoveRootDirectory( string path, bool slashhead ) {
		// For an absolute path the search starts after the leading '/'. A path with no further
		// '/', such as "/Root", gives "" (or "/" with slashhead).
		int pos = path.IndexOf( '/', IsAbsolutePath( path ) ? 1 : 0 );
		string ret = pos < 0 ? string.Empty : path.Substring( pos + 1 );
		return slashhead ? "/" + ret : ret;
	}
}
