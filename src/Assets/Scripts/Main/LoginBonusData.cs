/*
 * Keeps login bonus master data in two static dictionaries parsed from CSV text: sheets keyed by
 * sheet_id and display rewards keyed by login_reward_id. Each load replaces its dictionary, and
 * Release clears both to null.
 */
using System.Collections.Generic;

/// <summary>
/// ログインボーナスのマスターデータクラス
/// </summary>
public class LoginBonusData {

	// ログインシートリスト
	public static Dictionary<int, Sheet> login_sheet_list = null;

	// アイテム取得表示用リスト
	public static Dictionary<long, Reward> login_reward_list = null;


	/// <summary>
	/// 終了処理
	/// </summary>
	public static void	Release(){
		login_sheet_list = null;
		login_reward_list = null;
	}

	/// <summary>
	/// Csvからログインシートリスト取得
	/// </summary>
	public static	Dictionary<int, Sheet>	loadLoginSheet(string csv)	{
		login_sheet_list = new Dictionary<int, Sheet >();
		DebugTool.Log( "loadLoginSheet:" );
		DebugTool.Log(csv);

		List<Sheet> info_list = CSVUtil.ToObject<Sheet>( csv );
		foreach( Sheet s in info_list ) {
			// Dictionary.Add throws ArgumentException on a repeated sheet_id, so each id may
			// appear only once in the CSV.
			login_sheet_list.Add(s.sheet_id, s);
		}
		return	login_sheet_list;
	}
	
	/// <summary>
	/// Csvから表示取得リスト取得
	/// </summary>
	public static	Dictionary<long, Reward >	loadLoginReward(string csv)	{
		login_reward_list = new Dictionary<long, Reward >();
		DebugTool.Log( "loadLoginSheet:" );
		DebugTool.Log(csv);
		
		List<Reward> info_list = CSVUtil.ToObject<Reward>( csv );
		foreach( Reward r in info_list ) {
			// The int id widens to the long key; a repeated id throws as in loadLoginSheet.
			login_reward_list.Add(r.login_reward_id, r);
		}
		return	login_reward_list;
	}

	/// <summary>
	/// ログインシート情報の所得を行う
	/// 条件 : シート情報が存在しているか
	/// </summary>
	public static bool	SheetCheck(int sheet_id) {
		Sheet s;

		// loadLoginSheet must run first: before it, or after Release, the dictionary is null and
		// this call throws.
		return	login_sheet_list.TryGetValue(sheet_id, out s);
	}

	/// <summary>
	/// ログインシート情報のクラス
	/// </summary>
	public class	Sheet {
		public	int	sheet_id;			// シートID
		public	long	mon_reward_id;	// 曜日別報酬ID
		public	long	tue_reward_id;	
		public	long	wed_reward_id;	
		public	long	thu_reward_id;	
		public	long	fri_reward_id;	
		public	long	sat_reward_id;	
		public	long	sun_reward_id;	
		public	List<int>	reward_list;	//表示順のリスト
		public	int	next_sheet_id;		//次のログイーボーナスのシートID
	}

	/// <summary>
	///  ログインボーナスの表示用情報クラス
	/// </summary>
	public class	Reward {
		public	int	login_reward_id;	// ログイン報酬ID
		public	int	reward_type;		// 報酬種別
		public	long	reward_value;	// アイテム値(ID)
		public	int		reward_num;		// 数量
	}

	public	enum	Week {
		/// <summary>
		/// Starts at 1, so MON through SUN map to 1 to 7.
		/// </summary>
		MON	= 1,
		TUE,
		WED,
		THU,
		FRI,
		SAT,
		SUN
	}
}
