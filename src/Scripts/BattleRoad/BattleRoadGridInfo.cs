/*
 * Holds the data for one battle-road cell: its id, the id of the cell before it, its cost, its
 * reward and its position. From rewardType and rewardId it derives which reward category the cell
 * gives. BattleRoadGrid uses these category flags to build icon names and to work out the stat
 * amounts passed to the reward display.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api;

public class BattleRoadGridInfo
{
	//===========================================================================
	// プロパティ
	//===========================================================================
	public int id { get; set; }
	public int beforeId { get ; set ; }
	public int currencyId { get ; set; }
	public int currencyNum { get ; set ; }
	public int rewardType { get; set;}
	public long rewardId { get; set;}
	public int rewardNum { get; set;}
	public bool isGreat { get; set;}
	public Vector3 pos { get; set; }
	public bool isOpen { get; set ; }

	//===========================================================================
	// コンストラクタ
	//===========================================================================
	public BattleRoadGridInfo():this(0, 0, 5001, 1, 2, 2, 100, false, Vector3.zero, false)
	{
	}
	
	public BattleRoadGridInfo
	(
			int id
		,	int beforeId
		,	int currencyId
		, 	int currencyNum
		,	int rewardType
		,	long rewardId
		,	int rewardNum
		,	bool isGreat
		,	Vector3 pos
		,	bool isOpen
	)
	{
		this.id = id;
		this.beforeId = beforeId;
		this.currencyId = currencyId;
		this.currencyNum = currencyNum;
		this.rewardType = rewardType;
		this.rewardId = rewardId;
		this.rewardNum = rewardNum;
		this.isGreat = isGreat;
		this.pos = pos;
		this.isOpen = isOpen; 
	}

	//===========================================================================
	// メンバ
	//===========================================================================
	/// <summary>HP報酬か</summary>
	public bool isCardHp
	{
		// Card rewards use rewardType 3 and choose the stat by the last two decimal digits of
		// rewardId. For example, rewardId 204 leaves 4, so only isCardCri holds.
		get { return rewardType == 3  && rewardId % 100 == 1 ; }
	}

	/// <summary>ATK報酬か</summary>
	public bool isCardAtk
	{
		get { return rewardType == 3 && rewardId % 100 == 2 ; }
	}

	/// <summary>DEF報酬か</summary>
	public bool isCardDef
	{
		get { return rewardType == 3 && rewardId % 100 == 3 ; }
	}

	/// <summary>クリ報酬か</summary>
	public bool isCardCri
	{
		get { return rewardType == 3 && rewardId % 100 == 4 ; }
	}

	/// <summary>COST LIM報酬か</summary>
	public bool isCardCS
	{
		// The three suffixes 5, 6 and 7 all count as this one category.
		get { return rewardType == 3 && (rewardId % 100 == 5 || rewardId % 100 == 6 || rewardId % 100 == 7); }
	}

	/// <summary>必殺追加報酬か</summary>
	public bool isCardArtsAdd
	{
		get { return rewardType == 3 && rewardId % 100 == 8 ; }
	}

	/// <summary>箱アイコンか</summary>
	public bool isBox
	{
		// isCardArtsAdd is not part of this test, so suffix 8, like any rewardType other than 3,
		// counts as a box.
		get { return isCardHp == false && isCardAtk == false && isCardDef == false 
				  && isCardCri == false && isCardCS == false;}
	}
	
	//===========================================================================
	// メソッド
	//===========================================================================
	
	/// <summary>
	/// 報酬のテキストの取得
	/// </summary>
	public string GetRewardText()
	{
		return BattleRoad.GetRewardText(rewardType, rewardId, rewardNum);
	}
	
	/// <summary>
	/// アイコン名
	/// </summary>
	public string GetIconName(bool isOn)
	{
		//１：Chara-HP
		//２：Chara-ATK
		//３：Chara-DEF
		//４：Chara-CRI
		//５：Chara-C
		//６：Chara-S
		//７：CharaCS=REMOVE
		//８：必殺カードを強化
		string ret = "labo_icon_";
		// The box case is tested first, so the later branches are reached only by card rewards
		// with suffix 1 to 7. For example, suffix 3 with isOn false yields "labo_icon_def_off".
		if(isBox){
			ret += "get";
		} else if(isCardHp){
			ret += "chara_hp";
		} else if(isCardAtk){
			ret += "chara_atk";
		} else if(isCardDef){
			ret += "def";
		} else if(isCardCri){
			ret += "chara_cri";
		} else if(isCardCS){
			ret += "bc";
		}

		if(isOn == false){
			ret += "_off";
		}

		return ret;
	}
}
