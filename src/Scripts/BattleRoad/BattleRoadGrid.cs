/*
 * Drives one cell of the battle-road map. BattleRoadMap creates the cell and calls Init with its
 * BattleRoadGridInfo, its open state and the map object, and the cell then places itself and sets
 * its icons from that info. A tap reaches OnSelectGrid, which either asks the root screen to
 * confirm opening or shows the result for a cell that is already open. Confirmation runs coOpen:
 * it unlocks the cell on the server, refreshes user data, fills the gauge, plays the clear
 * animation, marks the cell open and hands the reward amounts to the root screen. The map's
 * isOpenAnim flag is shared by all cells and blocks taps while an opening plays.
 */
using UnityEngine;
using System.Collections;
using Sollavo.Lib.Web.Api;

public class BattleRoadGrid : MonoBehaviour
{
	//===========================================================================
	// 変数
	//===========================================================================
	GameObject target;

	/// <summary>
	/// Child named "ClearAnim"; Init hides it and it is shown only while the opening animation
	/// plays.
	/// </summary>
	GameObject ClearObj;
	/// <summary>
	/// Child named "Light"; Init shows it only when the cell is already open.
	/// </summary>
	GameObject Flush;

	/// <summary>
	/// Set by Init and read by most methods, so Init must run before Open, SetImage or coOpen.
	/// </summary>
	BattleRoadGridInfo gridInfo;
	GameObject mapObj;

	//===========================================================================
	// プロパティ
	//===========================================================================
	/// <summary>MapBattleRoadコンポーネント</summary>
	BattleRoadMap map
	{
		// Looks up BattleRoadMap on mapObj on every access, and returns null until Init has set
		// mapObj.
		get
		{
			if(mapObj != null){
				return mapObj.GetComponent<BattleRoadMap>();
			}
			return null;
		}
	}

	/// <summary>開放済みかどうか</summary>
	public bool isOpen
	{
		// Set by Init, then switched to true when the opening fade ends, either here or by the
		// map's open-all routine. Neighbouring cells read it to decide whether they may be opened.
		get;
		set;
	}

	//===========================================================================
	// 基本処理
	//===========================================================================

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{

	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// 情報のセット
	/// </summary>
	public void Init(BattleRoadGridInfo info, bool isOpen, GameObject mapObj)
	{
		this.gridInfo = info;
		this.isOpen = isOpen;
		this.mapObj = mapObj;
		
		//座標
		transform.localPosition = info.pos;

		ClearObj = Util.Find(gameObject, "ClearAnim", true);
		ClearObj.SetActive(false);

		Flush = Util.Find(gameObject, "Light", true);
		Flush.SetActive(isOpen);
		
		SetImage();
	}

	/// <summary>
	/// 開放
	/// </summary>
	public void Open()
	{
		// A cell whose predecessor is in GridObjList but lacks this component or is still closed
		// cannot be opened. A beforeId of 0, or an id that is not in the list, leaves isAble true.
		// The verdict and OnGridOpen are passed to the root screen, which chooses the dialog.
		bool isAble = true;
		
		GameObject beforeGridObj = null;
		if(gridInfo.beforeId > 0 && map.GridObjList.TryGetValue(gridInfo.beforeId, out beforeGridObj)){
			
			BattleRoadGrid brg = beforeGridObj.GetComponent<BattleRoadGrid>();
			if(brg == null || brg.isOpen == false){
				isAble = false;
			}
		}

		map.RootBattleRoad.ShowGridOpen(isAble, gridInfo, OnGridOpen);

	}

	/// <summary>
	/// グリッド開放
	/// </summary>
	void OnGridOpen()
	{
		StartCoroutine(coOpen());
	}

	/// <summary>
	/// 開放
	/// </summary>
	IEnumerator coOpen()
	{

		// The wait panel stays up through both requests and is lowered on every exit path before a
		// dialog or the animation starts.
		WebUtil.SetWaitPanel(true);
		Sollavo.Lib.Web.Api.BattleRoad.Request.BattleRoadGridUnlock(map.RootBattleRoad.selectMapId, gridInfo.id);
		while(WebUtil.WaitCheck()){
			yield return 0;
		}
		int ret = WebUtil.ResponseData(Sollavo.Lib.Web.Api.BattleRoad.Response.GetBattleRoadGridUnlock);
		// A failed unlock shows the error dialog for the returned code and ends before any state
		// changes.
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
		// When the unlock works but the refresh fails, the forced return-to-title dialog is shown
		// instead of the code-specific one.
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
		
		// Raised only after both requests succeed, so taps are blocked for the animation but not
		// for the network wait.
		map.isOpenAnim = true;

		int id = gridInfo.id;
		AudioToolkitRequest.PlaySE("se_labo_release");

		GameObject road = null;
		// The line leading into this cell is stored under this cell's id; if there is none, the
		// gauge step is skipped.
		if(map.LineObjList.TryGetValue(id, out road)){ 
			UISlider slider = Util.GetComponentInChildren<UISlider>(road);

			// val = time / gaugeTime, clamped to 0..1. NaN (0/0 when gaugeTime is 0) becomes 0 and
			// infinity becomes 1. With gaugeTime 0.2 and 0.1 s elapsed, the slider sits at 0.5.
			float time = 0;
			while(true){
				time += Time.deltaTime;
				float val = time / map.gaugeTime;
				if(float.IsNaN(val)){
					val = 0f;
				} else if(float.IsInfinity(val)){
					val = 1f;
				}
				val = val > 1f ? 1f : val < 0f ? 0f : val;
				slider.sliderValue = val;

				if(time >= map.gaugeTime){break;}
				yield return 0;
			}
		}

		ClearObj.SetActive(true);
		ClearObj.animation.Play();

		if(target != null){

			GameObject btnOff = target.gameObject.gameObject.transform.FindChild("Off").gameObject;

			UISprite offSprite = btnOff.GetComponent<UISprite>();

			float time = 0;
			while(true){
				time += Time.deltaTime;
				// The off sprite stays opaque until gridTime has passed, then turns transparent in
				// one step, and the cell is marked open.
				float alpha = (time >= map.gridTime)?0f:1f;
				Color col = new Color(1f, 1f, 1f, alpha);
				offSprite.color = col;

				if(time >= map.gridTime){
					this.isOpen = true;
					break;
				}
				yield return 0;
			}
		}

		//演出待ち
		while(ClearObj.animation.isPlaying){
			yield return 0;
		}
		ClearObj.SetActive(false);

		// 報酬演出
		int addHp = (gridInfo.isCardHp)?gridInfo.rewardNum:0;
		int addAtk = (gridInfo.isCardAtk)?gridInfo.rewardNum:0;
		int addDef = (gridInfo.isCardDef)?gridInfo.rewardNum:0;
		int addCri = (gridInfo.isCardCri)?gridInfo.rewardNum:0;
		yield return StartCoroutine(map.RootBattleRoad.coMapOpenReward(addHp, addAtk, addDef, addCri));

		// 全マスがすでに開放済みの場合の報酬演出
		if(Sollavo.Lib.Web.Api.BattleRoad.Response.isComplete)
		{
			yield return StartCoroutine(map.RootBattleRoad.coShowCompleteAnimation());

			map.RootBattleRoad.ShowCompletePanel();
		}

		// Cleared last, after the reward and completion coroutines have finished.
		map.isOpenAnim = false;
	}

	/// <summary>
	/// アイコンのセット
	/// </summary>
	void SetImage()
	{
		// The BOX child holds the "On" and "Off" sprites, and both stay active. The off sprite's
		// alpha is 0 for open cells and 1 for closed ones, and coOpen later switches it to 0.
		target = Util.Find(gameObject, "BOX", false);
		GameObject btnOn = target.gameObject.gameObject.transform.FindChild("On").gameObject;
		GameObject btnOff = target.gameObject.gameObject.transform.FindChild("Off").gameObject;
		btnOn.SetActive(true);
		btnOff.SetActive(true);

		UISprite onSprite = btnOn.GetComponent<UISprite>();
		onSprite.spriteName = gridInfo.GetIconName(true);

		UISprite offSprite = btnOff.GetComponent<UISprite>();
		offSprite.spriteName = gridInfo.GetIconName(false);
		Color alphaControll = new Color(1f, 1f, 1f, ((isOpen)? 0f : 1f));
		offSprite.color = alphaControll;
		GameObject shining = Util.Find(gameObject, "Shining" , true);
		GameObject frameGold = Util.Find(gameObject, "FrameGold" , true);
		// The shine and the gold frame appear only on isGreat cells.
		shining.SetActive(gridInfo.isGreat);
		frameGold.SetActive(gridInfo.isGreat);
	}
		 
	/// <summary>
	/// グリッド押下
	/// </summary>
	void OnSelectGrid()
	{
		// Called by name through the UIButtonMessage that the map attaches. Ignored while any
		// opening animation runs on the map.
		if(map.isOpenAnim == false){

			if(isOpen == false){
				Open();
			} else {

				map.RootBattleRoad.ShowGridOpenResult(gridInfo);
			}
		}
	}

	/// <summary>
	/// 透過度の変更
	/// </summary>
	public void ChangeOpenAlpga(float alpha)
	{
		// Called every frame by the map with the flashing alpha. The light shows only on a closed
		// cell whose predecessor is open, or whose beforeId is 0, or whose predecessor is not in
		// GridObjList; every other cell has its light hidden.
		GameObject flush = Util.Find(gameObject, "Light", false);
		if(flush==null){return;}

		bool isSet = (isOpen == false);
		if(isSet){
			GameObject beforeGridObj = null;
			if(gridInfo.beforeId > 0 && map.GridObjList.TryGetValue(gridInfo.beforeId, out beforeGridObj)){
				
				BattleRoadGrid brg = beforeGridObj.GetComponent<BattleRoadGrid>();
				if(brg == null || brg.isOpen == false){
					isSet = false;
				}
			}
		}

		if(isSet == false){
			flush.SetActive(false);
			return;
		} else {
			flush.SetActive(true);
			//灯りを明滅
			UISprite flushSprite = flush.GetComponent<UISprite>();
			Color col = new Color(1f, 1f, 1f, alpha);
			flushSprite.color = col;
		}
	}
}
