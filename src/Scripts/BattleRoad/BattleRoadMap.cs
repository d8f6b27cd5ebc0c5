/*
 * Builds the battle-road map from a list of BattleRoadGridInfo, keeps the cell and line objects in
 * dictionaries keyed by cell id, and runs the open-all flow. SetInfo clones the "GridBase" and
 * "LineBase" templates, initialises each BattleRoadGrid and joins each cell to its predecessor
 * with a BattleRoadLine. Every frame, Update works out a flashing alpha and passes it to each
 * cell, which lights up only if it is ready to open. The two open-all buttons confirm through the
 * root BattleRoad screen, then run coOpen, which unlocks cells on the server and animates every
 * cell id in the response. The public isOpenAnim flag is shared with the cells and blocks taps
 * while any opening plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api;

public class BattleRoadMap : MonoBehaviour 
{
	//===========================================================================
	// 定数
	//===========================================================================
	/// <summary>フラッシュの状態Forward</summary>
	const float FlushForward = 0.5f;
	/// <summary>フラッシュの状態Back</summary>
	const float FlushBack = 1f;
	/// <summary>フラッシュの透過率Max</summary>
	const float FlushMax = 0.6f;
	/// <summary>フラッシュの透過率Min</summary>
	const float FlushMin = 0;
	//===========================================================================
	// プロパティ
	//===========================================================================
	public Dictionary<int, GameObject> GridObjList { get; private set;}
	/// <summary>
	/// Keyed by the id of the cell a line leads into, so each cell finds its incoming line by its
	/// own id.
	/// </summary>
	public Dictionary<int, GameObject> LineObjList { get; private set;}
	public Dictionary<int, BattleRoadGridInfo> GridInfoList { get; private set; }

	/// <summary>
	/// Assigned in SetInfo; the button handlers and coOpen use it, so SetInfo must run before them.
	/// </summary>
	public BattleRoad RootBattleRoad { get; private set; }

	//===========================================================================
	// 変数
	//===========================================================================
	// 開放アニメーション中かどうか
	public bool isOpenAnim = false;
	// 初期化実行済みかどうか
	bool isInit = false;


	//=============
	//開放パネルフラッシュ状態
	bool flushMove = true;
	/// <summary>
	/// Seconds elapsed in the current flash phase; reset to 0 at each phase change.
	/// </summary>
	float time = 0;

	/// <summary>
	/// Seconds a line slider takes to fill during an opening; BattleRoadGrid reads it as well.
	/// </summary>
	public float gaugeTime = 0.2f;

	/// <summary>
	/// Seconds the off sprite stays opaque before an opened cell switches to its on look and is
	/// marked open.
	/// </summary>
	public float gridTime = 1f;

	//===========================================================================
	// 基本処理
	//===========================================================================
	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		Init();
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Init()
	{
		if(isInit){return;}
		GridObjList = new Dictionary<int, GameObject>();
		LineObjList = new Dictionary<int, GameObject>();
		isOpenAnim = false;
		flushMove = true;
		time = 0;

		isInit = true;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{

		time += Time.deltaTime;
		float val = 0f;
		float lerp = 0;

		// The alpha rises from FlushMin to FlushMax over FlushForward seconds, falls back over
		// FlushBack seconds, and repeats. For example, 0.25 s into the rising phase gives lerp 0.5
		// and val 0.3, as does 0.5 s into the falling phase. Time is clamped to the phase length,
		// so a long frame cannot overshoot.
		if(flushMove){

			if(time > FlushForward){time = FlushForward;}
			lerp = time / FlushForward;
			val = Mathf.Lerp(FlushMin, FlushMax, lerp);
			if(time >= FlushForward){
				flushMove = !flushMove;
				time = 0f;
			}
		} else {
			if(time > FlushBack){time = FlushBack;}
			lerp = time / FlushBack;

			val = Mathf.Lerp(FlushMax, FlushMin, lerp);

			if(time >= FlushBack){
				flushMove = !flushMove;
				time = 0f;
			}
		}

		//対象の灯りを明滅
		foreach(GameObject grid in GridObjList.Values){
			// Each cell decides in ChangeOpenAlpga whether to show its light.
			BattleRoadGrid bg = grid.GetComponent<BattleRoadGrid>();
			bg.ChangeOpenAlpga(val);
		}

	}

	/// <summary>
	/// 情報のセットアップ
	/// </summary>
	public void SetInfo(BattleRoad root, List<BattleRoadGridInfo> gridList)
	{
		// Called here too in case SetInfo runs before Start.
		Init();
		this.RootBattleRoad = root;

		//マップ上のオブジェクトを削除
		if(GridObjList != null){
			foreach(GameObject obj in GridObjList.Values){
				obj.SetActive(false);
				Destroy(obj);
			}
		}

		//マップ上のオブジェクトを削除
		if(LineObjList != null){
			foreach(GameObject obj in LineObjList.Values){
				obj.SetActive(false);
				Destroy(obj);
			}
		}

		GridObjList = new Dictionary<int, GameObject>();
		LineObjList = new Dictionary<int, GameObject>();

		GridInfoList = new Dictionary<int, BattleRoadGridInfo>();

		GameObject gridBase = Util.Find(gameObject, "GridBase", true);
		GameObject lineBase = Util.Find(gameObject, "LineBase", true);

		foreach(BattleRoadGridInfo info in gridList){

			//生成
			GameObject copyGrid = Instantiate(gridBase) as GameObject;
			// Ids are zero-padded to two digits, so id 7 becomes "Grid07". A duplicate id in
			// gridList makes Dictionary.Add throw.
			copyGrid.name = string.Format("Grid{0:00}",info.id);
			copyGrid.transform.parent = gridBase.transform.parent;
			copyGrid.transform.localScale = Vector3.one;
			copyGrid.SetActive(true);

			GridObjList.Add(info.id, copyGrid);

			BattleRoadGrid brg = copyGrid.GetComponent<BattleRoadGrid>();
			if(brg == null){
				brg = copyGrid.AddComponent<BattleRoadGrid>();
			}
			// Passes this map object so the cell can reach the dictionaries and the shared flag.
			brg.Init(info, info.isOpen, gameObject);
			
			UIButtonMessage uiMes = copyGrid.GetComponent<UIButtonMessage>();
			if(uiMes == null){
				uiMes = copyGrid.AddComponent<UIButtonMessage>();
			}
			 
			// A tap calls OnSelectGrid on the cell itself.
			uiMes.target = copyGrid;
			uiMes.functionName = "OnSelectGrid";

			GameObject beforeGridObj = null;

			// A beforeId of 0 joins the cell to the "BaseStart" object. Otherwise the predecessor
			// is found only if it came earlier in gridList; if it is not found, no line is made
			// for this cell.
			if(info.beforeId == 0){
				beforeGridObj = Util.Find(gameObject, "BaseStart", false);
			} else {
				GridObjList.TryGetValue(info.beforeId, out beforeGridObj);
			}

			if(beforeGridObj != null)
			{
				GameObject copyLine = Instantiate(lineBase) as GameObject;
				copyLine.name = string.Format("Line{0:00}",info.id);
				copyLine.transform.parent = lineBase.transform.parent;
				copyLine.transform.localScale = Vector3.one;
				copyLine.SetActive(true);
			
				LineObjList.Add(info.id, copyLine);
				//開放状態
				UISlider slider = copyLine.GetComponent<UISlider>();
				// The slider is full for cells that are already open and empty for closed ones.
				slider.sliderValue = (info.isOpen)?1f:0f;

				BattleRoadLine brl = copyLine.GetComponent<BattleRoadLine>();
				if(brl == null){
					brl = copyLine.AddComponent<BattleRoadLine>();
				}


				brl.SetObj(beforeGridObj, copyGrid);
			}

			GridInfoList.Add(info.id, info);
		}

		// Both templates are hidden after cloning, so only the copies show.
		gridBase.SetActive(false);
		lineBase.SetActive(false);

		isOpenAnim = false;
	}

	/// <summary>
	/// 全開放ボタン GEMボタンの対策
	/// </summary>
	void OnButtonGridAllOpen()
	{
		// Both open-all handlers ignore taps while an opening runs or a popup is shown. The flag
		// passed on says whether gems pay for the opening.
		if(isOpenAnim){return;}
		if(RootBattleRoad.isShowPopup) return;

		RootBattleRoad.ShowMapOpenConfirm(() => OnGridOpen(false), false);
	}

	/// <summary>
	/// 全開放ボタン
	/// </summary>
	void OnButtonGridAllOpenByGem()
	{
		if(isOpenAnim){return;}
		if(RootBattleRoad.isShowPopup) return;

		RootBattleRoad.ShowMapOpenConfirm(() => OnGridOpen(true), true);
	}

	/// <summary>
	/// グリッド開放
	/// </summary>
	void OnGridOpen(bool useGem)
	{
		StartCoroutine(coOpen(useGem));
	}

	/// <summary>
	/// 全開放ボタン押下時の処理
	/// </summary>
	IEnumerator coOpen(bool useGem)
	{
		// Errors are handled as in the single-cell unlock: a failed open-all shows the code's
		// error dialog, a failed refresh shows the forced return-to-title dialog, and both end
		// before any animation.
		WebUtil.SetWaitPanel(true);
		Sollavo.Lib.Web.Api.BattleRoad.Request.BattleRoadMapAllOpen(RootBattleRoad.selectMapId, useGem);
		while(WebUtil.WaitCheck()){
			yield return 0;
		}
		int ret = WebUtil.ResponseData(Sollavo.Lib.Web.Api.BattleRoad.Response.GetBattleRoadMapAllOpen);
		if(ret != 0){
			WebUtil.SetWaitPanel(false);

			main.SetErrorDialog(ret);
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}

		// ユーザーデータ取得
		// 所持変動通貨情報一覧、ブッチャードランボーナス情報一覧
		Sollavo.Lib.Web.Api.User.Request.GetUserData(new Sollavo.Lib.Web.Api.User.Data.Type[]{
			Sollavo.Lib.Web.Api.User.Data.Type.CurrencyList,
			Sollavo.Lib.Web.Api.User.Data.Type.BattleRoadBonusList
		});
		while(WebUtil.WaitCheck()){
			yield return 0;
		}
		int code = WebUtil.ResponseData(Sollavo.Lib.Web.Api.User.Response.GetUserData);
		if(code != 0){
			WebUtil.SetWaitPanel(false);
			main.SetForseMoveToTitleDialog();
			while(main.ErrorDialogState){
				yield return 0;
			}
			yield break;
		}
		main.StatusUpdate();
		WebUtil.SetWaitPanel(false);


		isOpenAnim = true;


		//ラインをを開放
		float time = 0;

		bool isFirst = true;

		while(true){
			time += Time.deltaTime;
			float val = time / gaugeTime;
			if(float.IsNaN(val)){
				val = 0f;
			} else if(float.IsInfinity(val)){
				val = 1f;
			}
			val = val > 1f ? 1f : val < 0f ? 0f : val;


			// All cell ids listed in the open-all response fill their lines together, and the
			// sound plays only once, on the first frame that has any id.
			foreach(int id in Sollavo.Lib.Web.Api.BattleRoad.Response.openGridIdList){

				if(isFirst){
					AudioToolkitRequest.PlaySE("se_labo_release");
					isFirst = false;
				}

				//対象の開放演出を開始
				GameObject road = null;
				if(LineObjList.TryGetValue(id, out road)){ 
					UISlider slider = Util.GetComponentInChildren<UISlider>(road);
					slider.sliderValue = val;
				}
			}

			if(time >= gaugeTime){break;}

			yield return 0;
		}


		// Keeps the first clear-animation object found, so the wait after this loop has one
		// animation to watch.
		GameObject viewClearObj = null;
		time = 0;
		while(true){
			time += Time.deltaTime;
			float alpha = (time >= gridTime)?0f:1f;
			Color col = new Color(1f, 1f, 1f, alpha);

			foreach(int id in Sollavo.Lib.Web.Api.BattleRoad.Response.openGridIdList){

				//対象の開放オブジェクトをON
				GameObject grid = null;
				if(GridObjList.TryGetValue(id, out grid)){


					//クリアアニメ
					GameObject ClearObj = Util.Find(grid, "ClearAnim", true);
					ClearObj.SetActive(true);
					ClearObj.animation.Play();

					if(viewClearObj == null){
						viewClearObj = ClearObj;
					}

					//開放パネルを明滅
					GameObject target = Util.Find(grid, "BOX", false);
					GameObject btnOff = target.gameObject.gameObject.transform.FindChild("Off").gameObject;
					UISprite offSprite = btnOff.GetComponent<UISprite>();
					offSprite.color = col;

					// Cells are marked open on the frame the opaque phase ends, the same frame
					// their off sprite turns transparent.
					if(time >= gridTime){
						BattleRoadGrid brg = grid.GetComponent<BattleRoadGrid>();
						brg.isOpen = true;
					}

				}
			}

			if(time >= gridTime){break;}

			yield return 0;
		}
		//終了
		while(viewClearObj != null && viewClearObj.animation.isPlaying){
			yield return 0;
		}

		foreach(int id in Sollavo.Lib.Web.Api.BattleRoad.Response.openGridIdList){

			//対象の開放オブジェクトをON
			GameObject grid = null;
			if(GridObjList.TryGetValue(id, out grid)){


				//クリアアニメ
				GameObject ClearObj = Util.Find(grid, "ClearAnim", true);
				ClearObj.SetActive(false);

			}
		}



		//増加カードパラメータの受け渡し
		int addHp = 0;
		int addAtk = 0;
		int addDef = 0;
		int addCri = 0;
		// Rewards are summed over all opened cells; for example, two HP cells with rewardNum 100
		// and 50 give addHp 150. Ids missing from GridInfoList add nothing.
		foreach(int id in Sollavo.Lib.Web.Api.BattleRoad.Response.openGridIdList){
			if(GridInfoList.ContainsKey(id)){
				BattleRoadGridInfo info = GridInfoList[id];
				addHp += (info.isCardHp)?info.rewardNum:0;
				addAtk += (info.isCardAtk)?info.rewardNum:0;
				addDef += (info.isCardDef)?info.rewardNum:0;
				addCri += (info.isCardCri)?info.rewardNum:0;
			}
		}


		yield return StartCoroutine(RootBattleRoad.coMapOpenReward(addHp, addAtk, addDef, addCri));

		// The completion display runs only after the reward display has finished.
		if(Sollavo.Lib.Web.Api.BattleRoad.Response.isComplete){
			yield return StartCoroutine(RootBattleRoad.coShowCompleteAnimation());

			RootBattleRoad.ShowCompletePanel();
		}
		
		// Cleared last, so new taps are accepted only after every display has ended.
		isOpenAnim = false;

	}
}
