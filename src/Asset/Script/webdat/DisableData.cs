/*
 * Keeps one shared list of disable windows keyed by work id. Init replaces it with an empty
 * instance, and until rows are added again GetEnabled reports every feature as enabled.
 */
using System;
using System.Collections.Generic;

// サーバーが止めている機能の一覧 (WebFunc.GetDisableListA → WebUtil.GetDisableList で入る)
public class DisableData
{
	// 止められる機能 (disable_list の work_id)
	public enum DisableID
	{
		Tutorial = 1,
		InvitationCode = 2,
		SerialCode = 3,
	}

	public class Info
	{
		public int Work_id;
		public DateTime Disable_begin;
		public DateTime Disable_end;
	}

	public static DisableData data = new DisableData();

	public List<Info> info = new List<Info>();

	public static void Init()
	{
		data = new DisableData();
	}

	// 機能が使えるか (止める期間中でなければ使える)
	public static bool GetEnabled(DisableID id)
	{
		DateTime now = DateTime.Now;
		foreach (Info row in data.info)
		{
			// Both ends are inclusive and compared against the local clock; one matching row is
			// enough to report the feature as off.
			if (row.Work_id == (int)id && row.Disable_begin <= now && now <= row.Disable_end)
			{
				return false;
			}
		}
		return true;
	}
}
