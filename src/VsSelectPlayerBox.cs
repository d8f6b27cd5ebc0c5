/*
 * Component on the opponent list object that builds the scrollable list of player boxes a little
 * at a time. StartListLoadAndSetUp stores the challenger and target lists and starts a coroutine
 * on the main object, which picks the entries to show. Update then fills one box per interval,
 * reusing pooled boxes first and instantiating the prefab once the pool runs out, until every
 * chosen entry has a box. IsLoadEnd turns true when the coroutine finishes. A click on any box
 * comes back through OnPlayerBox, which maps the box's pool index to its shown entry and hands
 * that entry to Vs.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;


namespace EvleRex {
	/**
	 * 対戦相手リスト表示のコンポーネント
	 * コンポーネントが付いているオブジェクトの下にスクロールで表示される箱を表示する
	 */
	public class VsSelectPlayerBox : MonoBehaviour {
		const string LIST_NAME_FORMAT = "PlayerBoxInfo_{0:00}";
		const int DISP_TARGET_MAX = 10;
		const float UPDATE_INTERVAL = 0.1f;


		/// <summary>
		/// Box objects in list order: first the dummy children found at Init, then the boxes made
		/// from the prefab. Index n holds the box for _dispTargets[n].
		/// </summary>
		List<GameObject> _pool;
		int _poolCount = 0;
		List<ResVersusList.VersusTarget> _targetAll;
		List<ResVersusList.VersusTarget> _challengerAll;
		List<ResVersusList.VersusTarget> _dispTargets;
		Vs _vs;				// メインクラス

		GameObject _root;
		GameObject _prefab;
		UIGrid _Grid;
		bool _isLoadEnd = false;

		bool _isLoad = false;
		int _nextNodeNumber = 0;
		float _UpdateWait = 0f;	// Update()を呼び出す間隔を調整

		/// <summary>
		/// プレイヤーリストのロード終了のフラグのゲッター
		/// </summary>
		public bool IsLoadEnd { 
			get {
				return _isLoadEnd;
			}
		}

		/// <summary>
		/// Runs once per UPDATE_INTERVAL (0.1 s of accumulated frame time) while _isLoad is set,
		/// and handles one box per run, so ten entries take about a second.
		/// </summary>
		public void Update() {
			// プレイヤーボックスの生成を行うフェイズ中
			if (_isLoad) {
				// 前回処理から一定時間が経っていなければ何もせずリターン
				if (_UpdateWait < UPDATE_INTERVAL) {
					_UpdateWait += Time.deltaTime;
					return;
				}
				_UpdateWait = 0.0f;

				// 次の作成場所がプール数に達したら・・・
				if (_nextNodeNumber >= _poolCount) {
					// プレイヤーボックスをプレハブから生成する
					GameObject box = Instantiate(_prefab) as GameObject;
					box.transform.parent = _root.transform;
					box.name = string.Format(LIST_NAME_FORMAT, _nextNodeNumber);
					box.transform.localPosition = Vector3.zero;
					box.transform.localScale = Vector3.one;

					SetMessage(box);
					_pool.Add(box);
				}
				// テーブルに表示するプレイヤー情報数に達するまで
				if (_nextNodeNumber < _dispTargets.Count) {
					GameObject box = _pool[_nextNodeNumber];
					PlayerBox playerBox = box.GetComponent<PlayerBox>();
					if (playerBox == null) {
						playerBox = box.AddComponent<PlayerBox>();
					}

					// ここでプレイヤー情報を反映
					playerBox.SetVersusTargetInfo(_dispTargets[_nextNodeNumber]);
					box.SetActive(true);
					
					// 次のプレイヤーボックスへ進む
					++_nextNodeNumber;
					// The grid is repositioned after each box, so the growing list is laid out
					// right away.
					_Grid.Reposition();

					//　テーブルに表示するプレイヤー情報数に達した時はプレイヤーボックス生成を終了する
					if (_nextNodeNumber >= _dispTargets.Count) {
						_isLoad = false;
					}
				}
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name='root'>対戦相手リストのルートオブジェクト（ex:"ListAnim/ScrollList/UITable(PvP)"）</param>
		public void Init(GameObject root, Vs vs) {
			_vs = vs;
			_root = root;

			DebugTool.Assert(_root != null, "Not Found ScrollList in Vs Select Panel.");

			_root.transform.localPosition = new Vector3(
				_root.transform.localPosition.x,
				_root.transform.localPosition.y,
				-200f
			);

			// リストを並べるUIGridコンポーネントを取得
			_Grid = _root.GetComponent<UIGrid>();
			if (_Grid == null) {
				_Grid = _root.AddComponent<UIGrid>();
			}

			_pool = new List<GameObject>();

			// 既存のダミーのプレイヤーボックスをリストに登録しておく
			foreach (Transform box in _root.transform) {
				SetMessage(box.gameObject);
				_pool.Add(box.gameObject);
			}

			// リストに並べるオブジェクトのプレハブを呼び出す
			_prefab = Resources.Load("Prefab/PlayerBox/PlayerBoxInfoAll") as GameObject;
			DebugTool.Assert(_prefab != null, "Not Found Prefab for Vs Select.");
		}

		/// <summary>
		/// リスト作成開始と作成終了のセットアップを行う
		/// </summary>
		/// <param name='list'>.</param>
		public void StartListLoadAndSetUp(ResVersusList list) {
			_targetAll = list.targets;
			if (_targetAll == null) {
				_targetAll = new List<ResVersusList.VersusTarget>();
				DebugTool.LogError("Not Found Targets Info.");
			}
			_challengerAll = list.challengers;
			if (_challengerAll == null) {
				_challengerAll = new List<ResVersusList.VersusTarget>();
				DebugTool.LogError("Not Found Challenger Info.");
			}

			foreach (GameObject box in _pool) {
				box.SetActive(false);
			}

			// Cleared here, so IsLoadEnd stays false from the moment a new load starts until the
			// coroutine ends.
			_isLoadEnd = false;
			// The coroutine runs on main.mainObj rather than on this component, so it keeps
			// running even while this object is inactive.
			main.mainObj.StartCoroutine(ListLoadAndSetUp());
		}

		/// <summary>
		/// プレイヤーリストを作成するコルーチン
		/// </summary>
		private IEnumerator ListLoadAndSetUp() {
			_root.SetActive(true);

			main.SetNowLoadingPopup(true);

			// リストの座標を一番上に戻す
			ResetListPosition();

			// テーブルに表示するエネミー情報リストを作る
			ChooseDispTargets();

			// A snapshot of the pool size; Update compares against it to decide when new boxes
			// must be created.
			_poolCount = _pool.Count;

			//　プレイヤーボックスの生成開始
			_isLoad = (_dispTargets.Count > 0);
			_nextNodeNumber = 0;
			_UpdateWait = 0.0f;
			// プレイヤーボックスの生成フラグが降りるのを待つ（＝プレイヤーボックス生成終了）
			while (_isLoad) {

				// Unity does not call Update on an inactive object, so the coroutine drives it by
				// hand to keep the load going.
				if (!gameObject.activeInHierarchy) {
					Update();
				}
				yield return 0;
			}

			UIDraggablePanel dragPanel = Util.GetComponent<UIDraggablePanel>(transform.parent.gameObject, true);
			dragPanel.repositionClipping = true;

			// One more frame passes before the loading popup is hidden and IsLoadEnd is set.
			yield return 0;
			main.SetNowLoadingPopup(false);
			_isLoadEnd = true;
		}

		/// <summary>
		/// 対戦相手リスト表示オブジェクトの座標を初期化する
		/// </summary>
		void ResetListPosition() {
			// 座標をリセット
			transform.parent.localPosition = new Vector3(
				transform.parent.localPosition.x,
				-280f,
				transform.parent.localPosition.z
			);
			
			// DragPanelの表示をリセット
			UIDraggablePanel dragPanel = Util.GetComponent<UIDraggablePanel>(transform.parent.gameObject, true);
			dragPanel.SetDragAmount(0f, 0f, true);
		}
		
		// テーブルに表示するプレイヤー情報を挑戦者リストからピックアップする
		void ChooseDispTargets() {
			// Every challenger is shown, and the rest of the ten slots are filled from the start
			// of the shuffled target list. With 3 challengers and 20 targets, 7 targets are added
			// for 10 in total. With 12 challengers, num is -2, no targets are added and 12 entries
			// are shown.
			_dispTargets = new List<ResVersusList.VersusTarget>();

			// 挑戦者リストに含まれる人は必ず表示する
			foreach (ResVersusList.VersusTarget target in _challengerAll) {
				_dispTargets.Add(target);
			}

			TargetsShuffle();

			// テーブルに表示できるだけの残りの数を計算
			int num = DISP_TARGET_MAX - _dispTargets.Count;

			int dataCount = _targetAll.Count;
			if (num > dataCount) {
				num = dataCount;
			}

			// テーブルに表示できるだけの残りの数だけ、敵リストからピックアップして追加する
			int count = 0;
			foreach (ResVersusList.VersusTarget target in _targetAll) {
				if (count < num) {
					_dispTargets.Add(target);
				}
				else {
					break;
				}
				++count;
			}
		}

		/// <summary>
		/// 対戦相手リストのオブジェクトをシャッフルする
		/// </summary>
		void TargetsShuffle() {
			// Swaps each position with a random one from the whole list, so _targetAll itself is
			// reordered in place.
			for (int i=0; i<_targetAll.Count; ++i) {
				int j = UnityEngine.Random.Range(0, _targetAll.Count);
				ResVersusList.VersusTarget item = _targetAll[i];
				_targetAll[i] = _targetAll[j];
				_targetAll[j] = item;
			}
		}


		/// <summary>
		/// 対戦相手リストを表示する
		/// </summary>
		/// <param name='flag'>true = 表示, false = 非表示</param>
		public void SetActiveList(bool flag) {
			_root.SetActive(flag);
		}

		/// <summary>
		/// 対戦相手リストのプレイヤーボックスをクリックした時のイベント
		/// </summary>
		/// <param name='obj'>クリックされたプレイヤーボックス</param>
		void OnPlayerBox(GameObject obj) {
			int count = 0;
			bool isFound = false;
			// リストから、クリックされたオブジェクトがどいつかを特定（つまりリストのインデックスを知る）
			foreach (GameObject box in _pool) {
				if (obj == box) {
					isFound = true;
					break;
				}
				++count;
			}

			if (isFound) {
				ResVersusList.VersusTarget target = _dispTargets[count];
				_vs.OnButtonPlayerBox(target, obj);
			}
			else {
				// 通常ありえないはず
				DebugTool.Log("Notice! Something Strange!");
				return;
			}
		}

		void SetMessage(GameObject box) {
			UIButtonMessage uiMessage = box.GetComponent<UIButtonMessage>();
			if (uiMessage == null) {
				uiMessage = box.AddComponent<UIButtonMessage>();
			}
			// Each box sends its click to OnPlayerBox on this object, passing the box object
			// itself as the argument.
			uiMessage.target = gameObject; // gameObject:"ListAnim/ScrollList/UITable(PvP)"
			uiMessage.functionName = "OnPlayerBox";
		}
	}
}
