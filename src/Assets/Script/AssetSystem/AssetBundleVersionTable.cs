/*
 * Downloads a JSON version table for asset bundles and indexes it. LoadTable resets all state and
 * runs LoadCore on a FrameCoroutine. LoadCore fetches the URL and parses the text into
 * VersionTable. It then fills a map from file name to a version number parsed from hex and sums
 * the sizes. isReady turns true only after that map is filled, and AssetBundleContainer and
 * AssetContainerFactory check it before asking for versions or the resource version.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ダウンロードデータの定義
/// </summary>
namespace AssetBundleVersionTableDef {
	/// <summary>
	/// One table row: filename is stored without the .unity3d suffix that GetFilenameAt appends,
	/// and version is a hexadecimal string parsed by LoadCore.
	/// </summary>
	public class VersionInfo {
		public string filename;
		public string version;
		public long size;
	}

	public class VersionTable {
		public string resourceVersion = string.Empty;
		public List<VersionInfo> table = new List<VersionInfo>();
	}
}

/// <summary>
/// アセットバンドルのバージョンテーブル
/// バージョンテーブルはダウンロードデータ一式の中に格納される
/// </summary>
public class AssetBundleVersionTable {
	private Dictionary<string, int> versionMap;
	private AssetBundleVersionTableDef.VersionTable versionTable;
	private long totalFileSize;
	private FrameCoroutine frameCoroutine;
	private string errorMessage;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AssetBundleVersionTable() {
		frameCoroutine = new FrameCoroutine();
		versionMap = new Dictionary<string, int>();
		Clear();
	}

	/// <summary>
	/// テーブルをロードする
	/// </summary>
	/// <param name="tableurl">アセットバンドルバージョンテーブルURL</param>
	public void LoadTable( string tableurl, System.Action<bool> end ) {
		// Clearing first sets isReady false, so containers waiting on the table hold off until
		// this load finishes.
		Clear();
		frameCoroutine.Start( LoadCore( tableurl, end ) );
	}

	/// <summary>
	/// クリア処理
	/// ダウンロード処理をキャンセルする。
	/// 他のデータは保存しておく
	/// </summary>
	public void Clear() {
		frameCoroutine.Clear();
		versionMap.Clear();
		versionTable = new AssetBundleVersionTableDef.VersionTable();
		isReady = false;
		errorMessage = string.Empty;
		totalFileSize = 0;
	}

	/// <summary>
	/// エラーの有無
	/// </summary>
	public string error {
		get {
			if( string.IsNullOrEmpty( errorMessage ) ) {
				return null;
			}
			return errorMessage;
		}
	}

	/// <summary>
	/// 準備完了フラグ
	/// </summary>
	public bool isReady {
		get;
		set;
	}

	/// <summary>
	/// テーブルのサイズ
	/// </summary>
	public int tableSize {
		get { return versionTable.table.Count; }
	}

	/// <summary>
	/// リソースバージョンの取得
	/// ファイル配置ディレクトリと、アセットバンドル文字列フォーマットに使われる。
	/// new AssetBundleVersionTable()でバージョンテーブルを作っても、
	/// ロード完了しないとリソースバージョンを取得できないので注意する。
	/// </summary>
	public string resourceVersion {
		get { return versionTable.resourceVersion; }
	}

	/// <summary>
	/// indexが指すファイル名称を返す
	/// </summary>
	/// <param name="index">テーブルのインデックス</param>
	public string GetFilenameAt( int index ) {
		DebugTool.Assert( index < tableSize );
		// Adds the same .unity3d suffix that AssetBundleContainer.GetAssetBundleFilename produces,
		// so the names match.
		return versionTable.table[index].filename + ".unity3d";
	}

	/// <summary>
	/// indexが指すファイルサイズを返す
	/// </summary>
	/// <param name="index">テーブルのインデックス</param>
	public long GetFileSizeAt( int index ) {
		DebugTool.Assert( index < tableSize );
		return versionTable.table[index].size;
	}

	/// <summary>
	/// ロード中データのトータルサイズを取得する。
	/// リソースのロード中に更新される。
	/// ロード完了時が最終結果になる。
	/// </summary>
	public long GetTotalFileSize() {
		return totalFileSize;
	}

	/// <summary>
	/// ファイル名称からファイルのバージョンを取得する。
	/// 指定するファイル名は拡張子を抜いた名称でなければならない。
	/// </summary>
	/// <param name="name">ファイル名称</param>
	/// <returns></returns>
	public int GetVersion( string name ) {
		// This also strips any directory part, so both Chara+Model and x/Chara+Model.unity3d look
		// up the key Chara+Model.
		name = Path.GetFileNameWithoutExtension( name );
		DebugTool.Assert( versionMap.ContainsKey( name ), string.Format( "{0}に対応するバージョン値を取得できません", name ) );
		return versionMap[name];
	}

	/// <summary>
	/// テーブルのロード処理
	/// </summary>
	private IEnumerator LoadCore( string tableurl, System.Action<bool> end ) {
		using( WWW www = new WWW( tableurl ) ) {
			while( !www.isDone ) {
				yield return 0;
			}

			// On failure isReady stays false from the earlier Clear, so anything polling it keeps
			// waiting until a later LoadTable succeeds.
			if( www.error != null || string.IsNullOrEmpty( www.text ) ) {
				errorMessage = string.Format( "アセットバンドルバージョンテーブルが読めません。\nurl:{0}\nerror:{1}\ntext:{2}", tableurl, www.error, www.text );
				DebugTool.LogWarning( string.Format( "エラー:{0}", errorMessage ) );
				if( end != null ) {
					end( false );
				}
				yield break;
			}

			versionTable = JsonUtil.ToObjectExt<AssetBundleVersionTableDef.VersionTable>( www.text );
			DebugTool.Log( string.Format( "versionTable resourceVersion:{0}", versionTable.resourceVersion ) );

			// バージョンマップに登録する
			versionMap.Clear();
			totalFileSize = 0;
			versionTable.table.ForEach( (AssetBundleVersionTableDef.VersionInfo info) => {
				totalFileSize += info.size;
				// Parses hex, so 1f gives 31. A later row with the same filename overwrites the
				// earlier one, while its size is still added to the total.
				versionMap[info.filename] = System.Convert.ToInt32( info.version, 16 );
			} );
		}

		isReady = true;
		DebugTool.Log( "IsReady" );
		errorMessage = string.Empty;

		if( end != null ) {
			end( true );
		}
	}
}
