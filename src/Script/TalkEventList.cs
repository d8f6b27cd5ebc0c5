/*
 * Keeps a shared static list of talk events parsed from CSV and decides which of them should be
 * displayed. Initialize rebuilds the list and sets each disp_flag by comparing the event's version
 * with the version last saved in PlayerPrefs. ReadTalkEvent saves the current version and clears
 * the flag. The lookup methods are instance members, but they all read the static data list.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
///	会話イベント一覧取得クラス
///</summary>
public class TalkEventList : MonoBehaviour {
	public class EventListData{
		public int event_id;
		public string event_name;
		public string file_name;
		public int version;
		public int version_up_disp;
		public bool disp_flag;
	}

	public enum listType{
		Non,
		Tutorial
	}

	public List<EventListData> event_list;
	public static TalkEventList data = null;
	private const string TALK_EVENT_DISP = "TalkEventDisp";

	/// <summary>
	/// The static instance is reused and its list emptied, so each call replaces the previous CSV's
	/// events rather than appending to them.
	/// </summary>
	public static void Initialize(string csv){
		if (data == null) {
			data = new TalkEventList ();
		}
		
		if (data.event_list == null) {
			data.event_list = new List<EventListData>();				
		}else{
			data.event_list.Clear();
		}
		
		List<EventListData> event_list = CSVUtil.ToObject<EventListData>(csv);

		DebugTool.Log (">>> loop.start"+csv);
		int ver;

		foreach(EventListData eventData in event_list){
			DebugTool.Log(eventData.event_name);
			// A stored 0 means the event was never read. Mode 0 shows only unread events. Mode 1
			// shows an event whose stored version is older, so stored 2 with version 3 is shown.
			// Mode 2 always shows, and any other mode hides.
			ver = PlayerPrefsManager.GetInt (getTalkEventDispString (eventData.event_id), 0);
			if(eventData.version_up_disp == 0){

				if(ver == 0){
					eventData.disp_flag = true;
				}
			}else if(eventData.version_up_disp == 1){
				if(ver < eventData.version){
					eventData.disp_flag = true;
				}
			}else if(eventData.version_up_disp == 2){
				eventData.disp_flag = true;
			}else{
				eventData.disp_flag = false;
			}

			data.event_list.Add (eventData);
		}

		foreach(EventListData item in data.event_list){
			string eventstr = "TalkEventList.data.event_list\n";
			eventstr = eventstr + "event_id :" + item.event_id + "\n";
			eventstr = eventstr + "file_name :" + item.file_name + "\n";
			eventstr = eventstr + "version :" + item.version + "\n";
			eventstr = eventstr + "disp_flag :" + item.disp_flag + "\n";
			DebugTool.Log( eventstr );
		}
		DebugTool.Log (">>> loop.end");
	}
	
	//イベントＩＤから配列番号を取得
	public int getEventListId(int event_id){
		// Linear scan: with a duplicate event_id the first index wins, and -1 means the ID is
		// absent.
		for (int i = 0; i < data.event_list.Count; i++) {
			if(data.event_list[i].event_id == event_id){
				return i;
			}
		}
		return -1;
	}

	//イベントIDからデータを取得
	public EventListData getEventListData(int event_id){
		int id = getEventListId (event_id);
		if (id < 0) {
			return null;
		}
		return data.event_list [id];
	}

	//イベントIDのデータが存在するか
	public bool ListIdEnabled(int event_id){
		EventListData eve = getEventListData (event_id);
		if (eve == null) {
			return false;
		}
		
		return true;
	}
	
	//イベントIDからファイル名の取得
	public string getEventFileName(int event_id){
		EventListData eve = getEventListData (event_id);
		if (eve == null) {
			return string.Empty;
		}
		
		return eve.file_name;
	}

	// イベントIDからディスプフラグの取得
	public bool getEventDispFlag(int event_id){
		EventListData eve = getEventListData (event_id);
		if (eve == null) {
			return false;
		}
		
		return eve.disp_flag;
	}

	// イベントIDのイベントを既読にしてセーブデータに保存
	public void ReadTalkEvent(int event_id){
		EventListData eve = getEventListData (event_id);
		if (eve == null) {
			return;
		}
		eve.disp_flag = false;
		
		// After this save, mode 1 stays hidden until a newer version arrives. A version of 0 saves
		// 0, which mode 0 still reads as unread.
		PlayerPrefsManager.SetInt (getTalkEventDispString(eve.event_id), eve.version);
	}




	/// <summary>
	/// Zeroes the saved keys for event IDs 1 through 9 only.
	/// </summary>
	public static void resetDispFlag(){
		int j;
		for(int i = 1;i < 10; i++){
			j = PlayerPrefsManager.GetInt (getTalkEventDispString (i), 0);

			if(j != 0){
				PlayerPrefsManager.SetInt (getTalkEventDispString (i), 0);
			}
		}
	}

	public static string getTalkEventDispString(int event_id){
		// "D2" pads to at least two digits, so event 7 gives "TalkEventDisp07" and event 123 gives
		// "TalkEventDisp123".
		return TALK_EVENT_DISP + event_id.ToString ("D2");
	}
}
