/*
 * Fetches text files for an asset directory from an HTTP server into memory. LoadStart first
 * downloads FileList.txt from that directory and splits it into lines. It then downloads each
 * listed file in order and shows the retry panel on errors. Files ending in .txt are decoded to
 * strings and stored under their name without extension, which is where GetString reads them;
 * LoadObject and GetBytes always return null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// HttpサーバからTxtファイルをロードするアセットコンテナ
/// </summary>
public class AssetHttpFileContainer : AssetContainer {

	/// <summary>
	/// Lists one file path per line, relative to the asset directory.
	/// </summary>
	private const string FileListName = "FileList.txt";
	private List<string> fileList;
	/// <summary>
	/// Values are strings for .txt files and null for any other extension.
	/// </summary>
	private Dictionary<string, object> fileDataMap;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AssetHttpFileContainer() {
		fileList = new List<string>();
		httpFileDirectoryURL = string.Empty;
		fileDataMap = new Dictionary<string, object>();
	}

	/// <summary>
	/// アセットバンドル保存ディレクトリ
	/// </summary>
	public string httpFileDirectoryURL {
		get;
		set;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public override void Destruct() {
		fileDataMap.Clear();
	}

	/// <summary>
	/// ロード処理をはじめる
	/// </summary>
	/// <param name="assetpath">ロード対象ディレクトリ</param>
	public override IEnumerator LoadStart( string target ) {
		assetPath = target;
		isLoadComplete = true;

		// ファイルリストを読み出し
		IEnumerator loadfilelist = LoadFileList();
		while( loadfilelist.MoveNext() ) {
			yield return loadfilelist.Current;
		}

		// リストに登録されたファイルをロード
		foreach( string file in fileList ) {
			// Files load one after another, so a failing file holds up the rest until a retry
			// succeeds.
			IEnumerator task = LoadFile( file );
			while( task.MoveNext() ) {
				yield return task.Current;
			}
		}
	}

	/// <summary>
	/// ロード処理をキャンセルする。
	/// </summary>
	public override void LoadCancel() {
	}

	/// <summary>
	/// アセットをロードする。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <param name="type">アセットタイプ</param>
	public override Object LoadObject( string name, System.Type type ) {
		return null;
	}

	/// <summary>
	/// 文字列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public override string GetString( string name ) {
		object dat;
		if( !fileDataMap.TryGetValue( name, out dat ) ) {
			return string.Empty;
		}

		var adat = dat as string;
		// A name stored from a non-.txt file holds null and fails this check.
		DebugTool.Assert( adat != null, string.Format( "ファイル {0} は文字列データではありません。", name ) );

		return adat;
	}

	/// <summary>
	/// バイト列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public override byte[] GetBytes( string name ) {
		return null;
	}

	/// <summary>
	/// ファイルリストファイルをロードする。
	/// </summary>
	private IEnumerator LoadFileList() {
		string url = GetFileURL( FileListName );
		fileList.Clear();

		string text;
		while( true ) {
			using( WWW www = new WWW( url ) ) {

				while( !www.isDone ) {
					yield return 0;
				}

				if( www.error != null ) {
					DebugTool.LogError( string.Format( "ファイルリストをロードできません。\nurl:{0}\n{1}", www.url, www.error.ToString() ) );
					yield return WebUtil.StartCorutine( coShowRetryPanel() );
					continue;
				}

				text = BytesToUTF8( www.bytes );
			}
			break;
		}

		// 改行を正規化
		text = text.Replace( "\r", string.Empty );

		string[] filelist = text.Split( new string[]{ "\n" }, System.StringSplitOptions.RemoveEmptyEntries );

		fileList.AddRange( filelist );
	}

	/// <summary>
	/// ファイルをロードする。
	/// </summary>
	/// <param name="filename">ロードするファイル名（相対パス）</param>
	private IEnumerator LoadFile( string filename ) {
		string url = GetFileURL( filename );

		while( true ) {
			using( WWW www = new WWW( url ) ) {
				DebugTool.Log( string.Format( "Load url:{0}", url ) );
				while( !www.isDone ) {
					yield return 0;
				}

				if( www.error != null ) {
					DebugTool.LogError( string.Format( "ファイルをロードできません。\nurl:{0}\n{1}", www.url, www.error.ToString() ) );
					yield return WebUtil.StartCorutine( coShowRetryPanel() );
					continue;
				}

				object filedat = null;
				// Only the last dot counts: data.v2.txt has extension .txt and is stored as
				// data.v2.
				string ext = GetFilenameExtention( filename );
				if( ext == ".txt" ) {
					filedat = BytesToUTF8( www.bytes );
				} else {
					DebugTool.LogError( string.Format( "扱えない拡張子です。filename:{0}", filename ) );
				}

				string nonext = GetFilenameNonExtention( filename );
				// Storing under the name without extension lets GetString find notes.txt as notes.
				// Two files that differ only in extension share a key, and the later one wins.
				fileDataMap[nonext] = filedat;
			}
			break;
		}
	}

	/// <summary>
	/// バイト列をUTF8の文字列に変換する。
	/// </summary>
	private string BytesToUTF8( byte[] bytes ) {
		string ret;
		// A leading UTF-8 byte order mark is skipped; text without it is decoded as is.
		if( bytes.Length > 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf ) {
			ret = System.Text.Encoding.UTF8.GetString( bytes, 3, bytes.Length - 3 );
		} else {
			ret = System.Text.Encoding.UTF8.GetString( bytes );
		}
		return ret;
	}

	/// <summary>
	/// ファイル名称からファイルのURLを取得する。
	/// </summary>
	/// <param name="filename">ファイル名称</param>
	/// <returns></returns>
	private string GetFileURL( string filename ) {
		string path = AssetUtil.Combine( assetPath, filename );
		// The asset path is joined with the file name and its root directory is stripped. The rest
		// is resolved against httpFileDirectoryURL, with a trailing slash ensured.
		string url = Util.ToAbsoluteUri( Util.AddSlashTail( httpFileDirectoryURL ), AssetUtil.RemoveRootDirectory( path, false ) );
		return url;
	}

	/// <summary>
	/// ファイル名から拡張子を取得する
	/// </summary>
	private string GetFilenameExtention( string filename ) {
		int pointpos = filename.LastIndexOf( '.' );
		// Position 0 counts as no extension, so GetFilenameNonExtention returns a name like
		// .profile whole.
		if( pointpos <= 0 ) {
			return string.Empty;
		}
		return filename.Substring( pointpos );
	}

	/// <summary>
	/// ファイル名から拡張子を除外したファイル名を取得する
	/// </summary>
	private string GetFilenameNonExtention( string filename ) {
		return filename.Substring( 0, filename.Length - GetFilenameExtention( filename ).Length );
	}
}
