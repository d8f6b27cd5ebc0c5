/*
 * Lists files directly inside a directory whose extension matches one of exts, ignoring case.
 * Entries in exts need the leading dot that Path.GetExtension returns, such as ".png".
 */
using System.IO;

// 端末内のファイル操作
public static class LocalFileUtil {
	// ディレクトリ直下で、拡張子がextsのどれかに合うファイルのパス (ディレクトリが無ければ空)
	public static string[] EnumFileMatchExtention( string dir, string[] exts ) {
		if( !Directory.Exists( dir ) ) {
			return new string[0];
		}
		return System.Array.FindAll( Directory.GetFiles( dir ), file =>
			System.Array.Exists( exts, ext => string.Equals( Path.GetExtension( file ), ext, System.StringComparison.OrdinalIgnoreCase ) ) );
	}
}
