/*
 * Loads lazily through Unity's Resources API. LoadStart only records the directory. Each
 * TryLoadObject builds the Resources path by dropping the root directory and caches results that
 * are not null, keyed by name and type. LoadObject, GetString and GetBytes all go through that
 * cache, and LoadObject also warns on a miss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Resourcesフォルダからロードするアセットの入れ物
// "/Resources/Dir/" の name は Resources.Load("Dir/name") で読む。Unity と同じく name はアセット名
// (ファイル名から最後の拡張子を除いたもの) なので、"table_master_error.csv" は Resources/Dir/table_master_error.csv.txt
// (Title2 の Resources.Load("Message/message_title.csv") と同じ形)
public class AssetResourceContainer : AssetContainer {
	private Dictionary<string, Object> objectMap = new Dictionary<string, Object>();

	public override void Destruct() {
		objectMap.Clear();
	}

	public override IEnumerator LoadStart( string assetpath ) {
		// Resourcesは使うときに同期でロードするので、ここでは場所を覚えるだけ
		assetPath = assetpath;
		isLoadComplete = true;
		yield break;
	}

	public override void LoadCancel() {
		isLoadComplete = false;
	}

	public override Object LoadObject( string name, System.Type type ) {
		Object obj = TryLoadObject( name, type );
		if( obj == null ) {
			DebugTool.LogWarning( string.Format( "リソースをロードできません。path:{0} type:{1}", ResourcePath( name ), type ) );
		}
		return obj;
	}

	public override Object TryLoadObject( string name, System.Type type ) {
		// The type is part of the key because one name can load as different objects for different
		// requested types.
		string key = name + ":" + type.FullName;
		Object obj;
		// A cached entry that Unity has destroyed compares equal to null, so it is loaded again
		// rather than returned.
		if( objectMap.TryGetValue( key, out obj ) && obj != null ) {
			return obj;
		}
		obj = Resources.Load( ResourcePath( name ), type );
		if( obj != null ) {
			objectMap[key] = obj;
		}
		return obj;
	}

	public override string GetString( string name ) {
		TextAsset asset = TryLoadObject( name, typeof( TextAsset ) ) as TextAsset;
		return asset == null ? null : asset.text;
	}

	public override byte[] GetBytes( string name ) {
		TextAsset asset = TryLoadObject( name, typeof( TextAsset ) ) as TextAsset;
		return asset == null ? null : asset.bytes;
	}

	private string ResourcePath( string name ) {
		// For assetPath "/Resources/Message/" and name "a.csv", this gives "Message/a.csv".
		return AssetUtil.RemoveRootDirectory( assetPath, false ) + name;
	}
}
