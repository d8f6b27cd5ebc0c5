/*
 * Reads files from disk under Application.dataPath/UnityFile, using the container path with its
 * root directory removed. LoadStart only records the path and warns if the directory is missing.
 * All reads happen on demand through GetBytes, which GetString and TryLoadObject build on.
 * Textures are decoded from the bytes, cached by the requested name and destroyed in Destruct.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

// プロジェクトのAssets/UnityFile以下に置いたファイルをそのままロードするアセットの入れ物
// "/UnityFile/Dir/" のファイル名は拡張子付きで指定する (テクスチャは拡張子なしでもよい)
public class AssetUnityFileContainer : AssetContainer {
	private Dictionary<string, Texture2D> texture2DMap = new Dictionary<string, Texture2D>();

	public override void Destruct() {
		foreach( Texture2D tex in texture2DMap.Values ) {
			GameObject.Destroy( tex );
		}
		texture2DMap.Clear();
	}

	public override IEnumerator LoadStart( string assetpath ) {
		assetPath = assetpath;
		if( !Directory.Exists( FullPath( string.Empty ) ) ) {
			DebugTool.LogWarning( string.Format( "ディレクトリ'{0}'は存在しません。", FullPath( string.Empty ) ) );
		}
		isLoadComplete = true;
		yield break;
	}

	public override void LoadCancel() {
		isLoadComplete = false;
	}

	public override Object LoadObject( string name, System.Type type ) {
		if( type != typeof( Texture2D ) && type != typeof( Texture ) ) {
			DebugTool.LogError( string.Format( "UnityFileから{0}はロードできません。", type ) );
			return null;
		}
		return TryLoadObject( name, type );
	}

	public override Object TryLoadObject( string name, System.Type type ) {
		Texture2D tex;
		if( texture2DMap.TryGetValue( name, out tex ) ) {
			return tex;
		}
		// The exact name is tried first, then the name with ".png" and then with ".jpg", so "face"
		// can find "face.png".
		byte[] bytes = GetBytes( name ) ?? GetBytes( name + ".png" ) ?? GetBytes( name + ".jpg" );
		if( bytes == null || ( type != typeof( Texture2D ) && type != typeof( Texture ) ) ) {
			return null;
		}
		// LoadImage replaces the 0x0 size with the image's own size. The texture is cached under
		// the name as requested, not the name with the extension that was found.
		tex = new Texture2D( 0, 0 );
		tex.LoadImage( bytes );
		texture2DMap[name] = tex;
		return tex;
	}

	public override string GetString( string name ) {
		byte[] bytes = GetBytes( name );
		if( bytes == null ) {
			return null;
		}
		// A UTF-8 byte order mark (EF BB BF) is skipped so it does not become a leading character
		// of the string.
		int bom = ( bytes.Length >= 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf ) ? 3 : 0;
		return System.Text.Encoding.UTF8.GetString( bytes, bom, bytes.Length - bom );
	}

	public override byte[] GetBytes( string name ) {
		string path = FullPath( name );
		return File.Exists( path ) ? File.ReadAllBytes( path ) : null;
	}

	private string FullPath( string name ) {
		// For assetPath "/UnityFile/Dir/" and name "a.txt", this is dataPath +
		// "/UnityFile/Dir/a.txt".
		return Application.dataPath + "/UnityFile/" + AssetUtil.RemoveRootDirectory( assetPath, false ) + name;
	}
}
