/*
 * Client side of the BattleRoad server calls. Plain classes mirror the JSON records, Request posts
 * each call's form parameters through Base.CommonRequest, and Response turns reply text into
 * static lookups. Each Response parser takes the JSON string and returns the result code, which
 * matches Base.CommonReceive(Func<string,int>). A positive code is logged and returned with the
 * stored data left untouched; otherwise the matching static collection is rebuilt from the reply.
 * Some state is shared: both grid parsers write gridList, and both the unlock and open-all parsers
 * write isComplete.
 */
using UnityEngine;
using Sollavo.Lib.Web.Api;
using System;

using System.Collections.Generic;
using LitJson;
using Sollavo.Lib.Web.Api.BattleRoad;

namespace Sollavo.Lib.Web.Api.BattleRoad
{
	public class CharacterProgress
	{
		public int		character_type;
		public int		hp_clear;
		public int		atk_clear;
		public int		def_clear;
		public int		fighter_rank;
		public int		max_rank;
		public bool		is_lock;
	}

	public class MapInfo
	{
		public int		map_id;
		public string	map_title;
		public int		road_type;
		public int		map_no;
		public int		open_count;
		public int		max_count;
		public bool		is_lock;
		/// <summary>
		/// Currency requirements of the map; DependItem.ToString renders each one.
		/// </summary>
		public List< DependItem> depend_item;
		public int		reward_type;
		public long		reward_id;
		public int		reward_num;
	}

	public class GridInfo
	{
		public long		grid_id;
		public int		grid_no;
		public int		before_grid_no;
		public bool		is_open;
		public int		pos_x;
		public int		pos_y;
		public int		currency_id;
		public int		currency_num;
		public int		reward_type;
		public long		reward_id;
		public int		reward_num;
		public bool		is_great;
	}

	public class DependItem
	{
		public int		currency_id;
		public int		amount;

		/// <summary>
		/// Returns the currency name, an x and the amount, so an amount of 5 ends in x5. It returns
		/// an empty string when MasterDB has no currency with that id.
		/// </summary>
		public string ToString()
		{
			string retStr = string.Empty;
			
			MasterDB.Currency dat = MasterDB.GetCurrencyById(currency_id);
			if(dat != null)
			{
				retStr += dat.currency_name;
				retStr += "x";
				retStr += amount.ToString();
			}
			
			return retStr;
		}
	}

	public class RewardInfo
	{
		public int		reward_type;
		public long		reward_id;
		public int		reward_num;
	}

	public class CharacterUpgrade
	{
		public int		character_type;
		public int		HpBonus;
		public int		AtkBonus;
		public int		DefBonus;
		public int		CriBonus;
		public int		CsLevel1;
		public int		CsLevel2;
		public int		CsLevel3;
		public int		ArtsAdd;
		public bool		is_new;
	}

	public class MapCompleteBonus
	{
		public int		map_id;
		public int		character_type;
		public int		road_type;
		public int		map_no;
		public int		reward_type;
		public long		reward_id;
		public int		reward_num;
		public List<DependItem>	depend_item_list;
		public bool		is_complete;
	}

/// <summary>
/// Each method posts to a fixed server path with CommonRequest's default active flag of true.
/// </summary>
public class Request : Base
{
	public static void BattleRoadCharacter ()
	{
		string uri = "/BattleRoad/Character";
		string param = string.Empty;
		CommonRequest (uri, param);
	}

	public static void BattleRoadMap (int characterType)
	{
		string uri = "/BattleRoad/Map";
		string param = "character_type=" + characterType;
		CommonRequest (uri, param);
	}

	public static void BattleRoadMapDepend (int mapId)
	{
		string uri = "/BattleRoad/MapDepend";
		string param = "map_id=" + mapId;
		CommonRequest (uri, param);
	}

	public static void BattleRoadGrid (int map_id)
	{
		string uri = "/BattleRoad/Grid";
		string param = "map_id=" + map_id;
		CommonRequest (uri, param);
	}

	public static void BattleRoadGridUnlock (int map_id, int grid_id)
	{
		string uri = "/BattleRoad/GridUnlock";
		// Builds a form string such as map_id=3&grid_id=12.
		string param = "map_id=" + map_id + "&grid_id=" + grid_id;
		CommonRequest (uri, param);
	}

	public static void BattleRoadMapAllOpen (int map_id, bool use_gem)
	{
		string uri = "/BattleRoad/MapAllOpen";
		string param = "map_id=" + map_id;
		// The flag is sent as 1 or 0.
		param += "&map_open_by_gem=" + (use_gem ? 1 : 0);
		CommonRequest (uri, param);
	}

	public static void BattleRoadCompleteBonusList ()
	{
		string uri = "/BattleRoad/CompleteBonusList";
		string param = string.Empty;
		CommonRequest (uri, param);
	}

	public static void BattleRoadBonus(int user_id = 0)
	{
		string uri = "/BattleRoad/Bonus";
		string param = string.Empty;
		// A user_id of zero or below sends no parameter at all.
		if(user_id > 0){
			param += "user_id=" + user_id;
		}
		CommonRequest (uri, param);
	}
}

public class Response : Base
{
	#region BattleRoadCharacter

	/// <summary>
	/// Filled by JsonUtil. Deriving from LitJson's JsonData supplies the ToJson that the parser
	/// uses for logging.
	/// </summary>
	public class CharacterRes : JsonData
	{
		public DateTime						datetime;
		public string						result;
		public int							code;
		public string						client_version;
		public string						resource_version;
		public List<CharacterProgress>	progress_list;
	}
	
	/// <summary>
	/// Keyed by character_type. It stays null until the first successful reply and is replaced by a
	/// new dictionary on each one.
	/// </summary>
	public static Dictionary<int,CharacterProgress>	characterProgressList;

	public static int GetBattleRoadCharacter (string json)
	{
		DebugTool.Log (json);
		CharacterRes res = JsonUtil.ToObject<CharacterRes> (json);
		DebugTool.Log (res.ToJson ());

		// 正常に受理されたかをチェック
		if (res.code > 0) {
			// A positive code means the server refused the call. It is returned before the
			// collection is touched, so data from the previous successful reply stays in place.
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		characterProgressList = new Dictionary<int, CharacterProgress>();
		foreach (CharacterProgress dat in res.progress_list) {
			// Dictionary.Add throws on a repeated key, so each character_type must appear only
			// once in progress_list.
			characterProgressList.Add(dat.character_type, dat);
		}

		return res.code;
	}
	#endregion




	#region BattleRoadMap

	public class MapRes : JsonData
	{
		public DateTime					datetime;
		public string					result;
		public int						code;
		public string					client_version;
		public string					resource_version;
		public List<MapInfo    >		map_list;
	}

	/// <summary>
	/// Keyed by map_id and rebuilt on each successful reply; a repeated map_id makes Add throw.
	/// </summary>
	public static Dictionary<int,MapInfo> mapList;

	public static int GetBattleRoadMap (string json)
	{
		DebugTool.Log (json);
		MapRes res = JsonUtil.ToObject<MapRes> (json);
		DebugTool.Log (res.ToJson ());

		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		mapList = new Dictionary<int, MapInfo>();
		foreach (MapInfo dat in res.map_list) {
			mapList.Add(dat.map_id, dat);
		}

		return res.code;
	}
	#endregion




	#region BattleRoadGrid

	public class GridRes : JsonData
	{
		public DateTime						datetime;
		public string						result;
		public int							code;
		public string						client_version;
		public string						resource_version;
		public List<GridInfo	>			grid_list;
		public int							complete_reward_type;
		public long							complete_reward_id;
		public int							complete_reward_num;
	}

	/// <summary>
	/// Keyed by grid_id. GetBattleRoadGridUnlock replaces it with only the grids that its reply
	/// lists.
	/// </summary>
	public static Dictionary<long,GridInfo> gridList;
	/// <summary>
	/// Reward for completing the map, copied from the three complete_reward fields of the grid
	/// reply.
	/// </summary>
	public static RewardInfo completeRewardInfo;

	public static int GetBattleRoadGrid (string json)
	{
		DebugTool.Log (json);
		GridRes res = JsonUtil.ToObject<GridRes> (json);
		DebugTool.Log (res.ToJson ());

		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		gridList = new Dictionary<long, GridInfo>();
		foreach (GridInfo dat in res.grid_list) {
			gridList.Add (dat.grid_id, dat);
		}
		// A new object is created each time, so a reference taken earlier keeps the previous map's
		// reward.
		completeRewardInfo = new RewardInfo ();
		completeRewardInfo.reward_type = res.complete_reward_type;
		completeRewardInfo.reward_id = res.complete_reward_id;
		completeRewardInfo.reward_num = res.complete_reward_num;

		return res.code;
	}
	#endregion




	#region BattleRoadGridUnlock

	public class GridUnlockRes : JsonData
	{
		public DateTime						datetime;
		public string						result;
		public int							code;
		public string						client_version;
		public string						resource_version;
		public List<GridInfo	>			grid_list;
		public bool							is_complete;
	}

	/// <summary>
	/// Written by both GetBattleRoadGridUnlock and GetBattleRoadMapAllOpen; it holds the value from
	/// whichever succeeded last.
	/// </summary>
	public static bool isComplete;

	public static int GetBattleRoadGridUnlock (string json)
	{
		DebugTool.Log (json);
		GridUnlockRes res = JsonUtil.ToObject<GridUnlockRes> (json);
		DebugTool.Log (res.ToJson ());

		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		gridList = new Dictionary<long, GridInfo>();
		foreach (GridInfo dat in res.grid_list) {
			gridList.Add (dat.grid_id, dat);
		}
		isComplete = res.is_complete;

		return res.code;
	}
	#endregion




	#region BattleRoadMapAllOpen

	public class MapAllOpenRes : JsonData
	{
		public DateTime						datetime;
		public string						result;
		public int							code;
		public string						client_version;
		public string						resource_version;
		public List<int>					open_id_list;
		public bool							is_complete;
	}
	
	/// <summary>
	/// Ids of the grids the open-all call reported, copied from open_id_list in reply order.
	/// </summary>
	public static List<int> openGridIdList;
	
	public static int GetBattleRoadMapAllOpen (string json)
	{
		DebugTool.Log (json);
		MapAllOpenRes res = JsonUtil.ToObject<MapAllOpenRes> (json);
		DebugTool.Log (res.ToJson ());
		
		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		openGridIdList = new List<int>();
		foreach (int dat in res.open_id_list) {
			openGridIdList.Add (dat);
		}
		// This reply's is_complete overwrites any value left by a grid unlock.
		isComplete = res.is_complete;
		return res.code;
	}
	#endregion




	#region BattleRoadBonus

	public class BonusRes : JsonData
	{
		public DateTime						datetime;
		public string						result;
		public int							code;
		public string						client_version;
		public string						resource_version;
		public List< CharacterUpgrade>		chara_bonus_list;
	}
	
	/// <summary>
	/// Both start as empty dictionaries, so they can be read before any bonus reply. Each parser
	/// below replaces only its own dictionary.
	/// </summary>
	public static Dictionary<int,CharacterUpgrade> myCharaBonusList = new Dictionary<int, CharacterUpgrade>();
	public static Dictionary<int,CharacterUpgrade> otherCharaBonusList = new Dictionary<int, CharacterUpgrade>();
	
	public static int GetMyBattleRoadBonus (string json)
	{
		DebugTool.Log (json);
		BonusRes res = JsonUtil.ToObject<BonusRes> (json);
		DebugTool.Log (res.ToJson ());
		
		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		myCharaBonusList = new Dictionary<int, CharacterUpgrade>();
		foreach (CharacterUpgrade dat in res.chara_bonus_list) {
			myCharaBonusList.Add (dat.character_type, dat);
		}

		return res.code;
	}

	/// <summary>
	/// Parses exactly as GetMyBattleRoadBonus does; only the target dictionary differs.
	/// </summary>
	public static int GetOtherBattleRoadBonus (string json)
	{
		DebugTool.Log (json);
		BonusRes res = JsonUtil.ToObject<BonusRes> (json);
		DebugTool.Log (res.ToJson ());
		
		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// ここから、取得したデータを参照できます。
		otherCharaBonusList = new Dictionary<int, CharacterUpgrade>();
		foreach (CharacterUpgrade dat in res.chara_bonus_list) {
			otherCharaBonusList.Add (dat.character_type, dat);
		}
		
		return res.code;
	}

	#endregion

	#region BattleRoadCompleteBonusList
	
	public class CompleteBonusRes : JsonData
	{
		public DateTime						datetime;
		public string						result;
		public int							code;
		public string						client_version;
		public string						resource_version;
		public List< MapCompleteBonus>		map_list;
	}
	
	public static int GetCompleteBonusList (string json)
	{
		DebugTool.Log (json);
		CompleteBonusRes res = JsonUtil.ToObject<CompleteBonusRes> (json);
		DebugTool.Log (res.ToJson ());
		
		// 正常に受理されたかをチェック
		if (res.code > 0) {
			string err = WebFunc.GetError (res.code);
			DebugTool.Log (string.Format ("code:{0} error:{1}", res.code, err));
			return res.code;
		}
		// Unlike the other parsers, this one clears and refills the same dictionary, so references
		// held elsewhere see the new contents.
		if(completeBonusList == null){
			completeBonusList = new Dictionary<int, List<MapCompleteBonus>>();
		}else{
			completeBonusList.Clear();
		}
		foreach (MapCompleteBonus dat in res.map_list) {
			List<MapCompleteBonus> list = null;
			// Groups entries by character_type. Entries a and b of type 1 and entry c of type 2
			// end up as {1: [a, b], 2: [c]}.
			if(completeBonusList.TryGetValue(dat.character_type, out list) == false){
				list = new List<MapCompleteBonus>();
			}
			list.Add(dat);
			// Writing the list back matters only for a newly created list; for an existing one it
			// stores the same instance again.
			completeBonusList[dat.character_type] = list;
		}
		
		return res.code;
	}

	/// <summary>
	/// Null until the first successful GetCompleteBonusList; after that, the same instance is
	/// reused.
	/// </summary>
	public static Dictionary<int,List<MapCompleteBonus>> completeBonusList;
	#endregion
}
}
