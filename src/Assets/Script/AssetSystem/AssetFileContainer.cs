/*
 * Serves assets from loose files under a File folder next to the project's data folder, in the
 * subdirectory named by the asset path. LoadStart records that path and preloads every .wav file
 * there as an AudioClip. Textures are read only when first requested and then cached, while text
 * and bytes are read from disk on each call. Both caches own their objects, and Destruct destroys
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// ファイルからロードするアセットの入れ物
/// </summary>
public class AssetFileContainer : AssetContainer {
	/// <summary>
	/// Keyed by file name without extension and filled only by ImportAudioClip.
	/// </summary>
	private Dictionary<string, AudioClip> audioClipMap;
	private Dictionary<string, Texture2D> texture2DMap;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AssetFileContainer() {
		audioClipMap = new Dictionary<string, AudioClip>();
		texture2DMap = new Dictionary<string, Texture2D>();
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public override void Destruct() {
		foreach( KeyValuePair<string, AudioClip> pair in audioClipMap ) {
			GameObject.Destroy( pair.Value );
		}
		foreach( KeyValuePair<string, Texture2D> pair in texture2DMap ) {
			GameObject.Destroy( pair.Value );
		}
		audioClipMap.Clear();
		texture2DMap.Clear();
	}

	/// <summary>
	/// ロード処理をはじめる
	/// </summary>
	/// <param name="assetpath">ロード対象ディレクトリ</param>
	public override IEnumerator LoadStart( string target ) {
		// This must be set first, because NameToFullPathLocal builds every path from it.
		assetPath = target;

		DebugTool.Log( string.Format( "LoadStart path:{0}", NameToFullPathLocal( "./" ) ) );

		// オーディオクリップファイルをロードする。
		IEnumerator import = ImportAudioClip();
		while( import.MoveNext() ) {
			yield return import.Current;
		}

		isLoadComplete = true;
		DebugTool.Log( "LoadEnd" );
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
		string path = NameToFullPathLocal( name );

		if( type == typeof( Texture2D ) ) {
			// Cached under the requested name, so the .png/.jpg lookup and decode happen once per
			// name until Destruct.
			if( texture2DMap.ContainsKey( name ) ) {
				return texture2DMap[name];
			}
			// A .png file is preferred; .jpg is tried only when the .png cannot be read.
			Texture2D tex = LoadTexture2DFromFullPath( path + ".png" );
			if( tex == null ) {
				tex = LoadTexture2DFromFullPath( path + ".jpg" );
				if( tex == null ) {
					return null;
				}
			}
			texture2DMap[name] = tex;
			return tex;
		} else if( type == typeof( AudioClip ) ) {
			// Audio is never read here; only clips preloaded by LoadStart can be returned.
			if( !audioClipMap.ContainsKey( name ) ) {
				return null;
			}
			return audioClipMap[name];
		}
		DebugTool.LogError( string.Format( "ファイルから{0}はロードできません。", type ) );
		return null;
	}

	/// <summary>
	/// 文字列のアセットをロードする。なければnullを返す。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public override string GetString( string name ) {
		byte[] bytes = LoadBytesFromFullPath( NameToFullPathLocal( name ) + ".txt" );
		if( bytes == null ) {
			return null;
		}
		string ret = string.Empty;
		// The file must start with the UTF-8 byte order mark, which is skipped. Without it an
		// error is logged and an empty string, not null, is returned. Null means the file could
		// not be read.
		if( bytes.Length > 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf ) {
			ret = System.Text.Encoding.UTF8.GetString( bytes, 3, bytes.Length - 3 );
		} else {
			DebugTool.LogError( string.Format( "テキストファイル'path:{0}/{1}'\nにBOMがありません。", assetPath, name ) );
		}
		return ret;
	}

	/// <summary>
	/// バイト列のアセットをロードする。なければnullを返す。
	/// 読み出したバイト列を改変してはならない。
	/// </summary>
	/// <param name="name">ファイル名</param>
	/// <returns></returns>
	public override byte[] GetBytes( string name ) {
		byte[] bytes = LoadBytesFromFullPath( NameToFullPathLocal( name ) + ".bytes" );
		return bytes;
	}

	/// <summary>
	/// オーディオクリップファイルのインポート
	/// </summary>
	private IEnumerator ImportAudioClip() {
		string dir = NameToFullPathLocal( "./" );
		string[] files = LocalFileUtil.EnumFileMatchExtention( dir, new string[]{ ".wav" } );
		foreach( string s in files ) {
			string uri = Util.LocalToAbsoluteUri( s );
			string nonext = Path.GetFileNameWithoutExtension( s );
			// Each file is retried behind the retry panel until its clip loads, so LoadStart does
			// not finish while any .wav fails.
			while( true ) {
				using( WWW www = new WWW( uri ) ) {
					while( !www.isDone ) {
						yield return 0;
					}
					if( www.error != null || www.audioClip == null ) {
						DebugTool.LogError( string.Format( "オーディオクリップをロードできません。uri:{0}\ne:{1}", uri, www.error ) );
						yield return WebUtil.StartCorutine( coShowRetryPanel() );
						continue;
					}

					audioClipMap[nonext] = www.audioClip;
				}

				break;
			}
		}
	}

	/// <summary>
	/// ファイル名に対応するフルパスを求める
	/// </summary>
	/// <param name="name">ファイル名</param>
	private string NameToFullPathLocal( string name ) {
		// With a root-stripped asset path of Sound/ and the name bgm, the file is resolved from
		// the File folder as Sound/bgm; callers add the extension.
		string path = AssetUtil.RemoveRootDirectory( assetPath, false ) + name;

		string fullpath = Util.ToAbsoluteLocalPath( Application.dataPath + "/../File/", path );

		return fullpath;
	}

	/// <summary>
	/// 指定したフルパスからバイト列を読み出す
	/// </summary>
	/// <param name="fullpath">フルパス</param>
	/// <returns>バイト列</returns>
	private byte[] LoadBytesFromFullPath( string fullpath ) {
		byte[] bytes = null;
		if( !File.Exists( fullpath ) ) {
			DebugTool.LogWarning( string.Format( "ファイル'{0}'は存在しません。", fullpath ) );
			// A missing file only warns and returns null, and LoadObject relies on that null to
			// fall back from .png to .jpg.
			return null;
		}

		try {
			using( FileStream stream = new FileStream( fullpath, FileMode.Open ) ) {
				using( BinaryReader reader = new BinaryReader( stream ) ) {
					bytes = reader.ReadBytes( (int)reader.BaseStream.Length );
				}
			}
		} catch ( System.Exception e ) {
			// A read failure is logged and also yields null, the same as a missing file.
			DebugTool.LogError( string.Format( "path:{0} error:{1}", fullpath, e.ToString() ) );
		}

		return bytes;
	}

	/// <summary>
	/// 指定したフルパスから2Dテクスチャを読み出す
	/// </summary>
	/// <param name="fullpath">フルパス</param>
	private Texture2D LoadTexture2DFromFullPath( string fullpath ) {
		DebugTool.Log( string.Format( "fullpath:{0}", fullpath ) );
		byte[] bytes = LoadBytesFromFullPath( fullpath );
		if( bytes == null ) {
			return null;
		}

		// LoadImage resizes the texture to the decoded image, so the initial size does not matter.
		Texture2D tex = new Texture2D( 0, 0 );
		tex.filterMode = FilterMode.Bilinear;
		tex.anisoLevel = 2;
		tex.LoadImage( bytes );
		return tex;
	}
}
