/*
 * Queues directory load requests and shares one AssetContainer per converted load path.
 * AddLoadQueue converts the path through containerFactory and then does one of three things: it
 * starts a load when no container exists, does nothing when the container is still loading, or
 * schedules a next-frame notification when the container has finished. A container in both
 * containerMap and loadingSet is still loading, and one in containerMap only is ready. Loads and
 * notifications run as FrameCoroutine routines. Taking a container out of loadingSet is what stops
 * its running load loop.
 */
using System.Collections;
using System.Collections.Generic;

// アセットコンテナのロードキュー
// 同じディレクトリへの要求はひとつのコンテナにまとめ、ロードが終わると要求ごとに通知する
public class AssetLoader {
	private class Request {
		public int serial;
		public string path;
		public string loadPath;
		public System.Action<int, string, AssetContainer> onEnd;
	}

	private List<Request> requestList = new List<Request>();
	private Dictionary<string, AssetContainer> containerMap = new Dictionary<string, AssetContainer>();
	private HashSet<AssetContainer> loadingSet = new HashSet<AssetContainer>();
	private FrameCoroutine frameCoroutine = new FrameCoroutine();
	private int lastSerial;

	public AssetLoader() {
		containerFactory = new AssetContainerFactory();
	}

	// コンテナを作るファクトリ (マッピングとアセットバンドルの設定を持つ)
	public AssetContainerFactory containerFactory {
		get;
		private set;
	}

	// ディレクトリのロードを要求する。ロードが終わると次フレーム以降にonend(シリアル, path, コンテナ)が呼ばれる
	public int AddLoadQueue( string path, System.Action<int, string, AssetContainer> onend ) {
		// Requests are keyed by the converted path, so two source paths that convert to the same
		// directory share one container. Serials start at 1 and only grow.
		Request req = new Request() { serial = ++lastSerial, path = path, loadPath = containerFactory.ConvertPath( path ), onEnd = onend };
		requestList.Add( req );

		AssetContainer container;
		// A container still in loadingSet needs no extra step, because LoadContainer notifies
		// every waiting request when it ends. A finished container is reported a frame later so
		// the caller has the returned serial first.
		if( !containerMap.TryGetValue( req.loadPath, out container ) ) {
			StartLoad( req.loadPath );
		} else if( !loadingSet.Contains( container ) ) {
			frameCoroutine.Start( NotifyNextFrame( req.loadPath, container ) );
		}
		return req.serial;
	}

	// 要求を取り下げる。そのコンテナを待つ要求がなくなればロードも止める
	public void RemoveLoadQueue( int serial ) {
		Request req = requestList.Find( r => r.serial == serial );
		if( req == null ) {
			return;
		}
		requestList.Remove( req );

		AssetContainer container;
		// The load is cancelled only while it is still loading and only when this was the last
		// request for that path. A finished container stays in containerMap for reuse.
		if( containerMap.TryGetValue( req.loadPath, out container ) && loadingSet.Contains( container )
			&& !requestList.Exists( r => r.loadPath == req.loadPath ) ) {
			container.LoadCancel();
			loadingSet.Remove( container );
			containerMap.Remove( req.loadPath );
		}
	}

	// 参照がなくなったコンテナを外す
	public void Remove( AssetContainer container ) {
		// One container may sit under several keys, so the matching keys are collected first and
		// removed after the loop, since removing inside foreach would break the enumeration.
		loadingSet.Remove( container );
		List<string> keys = new List<string>();
		foreach( KeyValuePair<string, AssetContainer> pair in containerMap ) {
			if( pair.Value == container ) {
				keys.Add( pair.Key );
			}
		}
		keys.ForEach( key => containerMap.Remove( key ) );
	}

	// ロード中のものを止めて、要求と設定をすべて捨てる
	public void Clear() {
		// Bumping the frameCoroutine generation also stops any pending LoadContainer and
		// NotifyNextFrame routines.
		foreach( AssetContainer container in loadingSet ) {
			container.LoadCancel();
		}
		frameCoroutine.Clear();
		loadingSet.Clear();
		containerMap.Clear();
		requestList.Clear();
		containerFactory.Clear();
	}

	private void StartLoad( string loadpath ) {
		AssetContainer container = containerFactory.MakeAssetContainer( loadpath );
		// With no container nothing is recorded, so the request stays in requestList and gets no
		// callback.
		if( container == null ) {
			return;
		}
		container.assetLoader = this;
		containerMap[loadpath] = container;
		loadingSet.Add( container );
		frameCoroutine.Start( LoadContainer( loadpath, container ) );
	}

	private IEnumerator LoadContainer( string loadpath, AssetContainer container ) {
		// 要求元がシリアルを受け取ってから通知するため、1フレーム待つ
		yield return 0;

		IEnumerator wait = containerFactory.WaitSetAssetBundle( loadpath );
		// Both wait loops check loadingSet on every step, so RemoveLoadQueue, Remove or Clear
		// taking the container out ends the load on its next step.
		while( loadingSet.Contains( container ) && wait.MoveNext() ) {
			yield return wait.Current;
		}
		// アセットバンドルの設定を待っていたコンテナには、揃った設定を渡す
		AssetBundleContainer bundle = container as AssetBundleContainer;
		if( bundle != null ) {
			bundle.assetBundleDirectoryURL = containerFactory.assetBundleDirectoryURL;
			bundle.versionTable = containerFactory.assetBundleVersionTable;
		}
		IEnumerator load = container.LoadStart( loadpath );
		while( loadingSet.Contains( container ) && load.MoveNext() ) {
			yield return load.Current;
		}
		// A false Remove means the load was withdrawn meanwhile, and no one is notified.
		if( !loadingSet.Remove( container ) ) {
			yield break;
		}
		DebugTool.Log( string.Format( "AssetLoader LoadEnd path:{0}", loadpath ) );
		NotifyLoadEnd( loadpath, container );
	}

	private IEnumerator NotifyNextFrame( string loadpath, AssetContainer container ) {
		yield return 0;
		AssetContainer now;
		// Only the same container is reported; if the path now maps to a newer container, that
		// container's own load does the notifying.
		if( containerMap.TryGetValue( loadpath, out now ) ) {
			if( now == container ) {
				NotifyLoadEnd( loadpath, container );
			}
		} else if( requestList.Exists( r => r.loadPath == loadpath ) ) {
			// 待つ間に破棄されたので読み直す
			StartLoad( loadpath );
		}
	}

	private void NotifyLoadEnd( string loadpath, AssetContainer container ) {
		// The matches are copied because a callback may call RemoveLoadQueue, and requests it
		// removed are skipped. A request for this path added during a callback finds the finished
		// container and is reported by its own NotifyNextFrame.
		List<Request> ends = requestList.FindAll( r => r.loadPath == loadpath );
		foreach( Request req in ends ) {
			if( !requestList.Remove( req ) ) {
				continue;
			}
			if( req.onEnd != null ) {
				req.onEnd( req.serial, req.path, container );
			}
		}
	}
}
