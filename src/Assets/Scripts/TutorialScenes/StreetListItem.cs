/*
 * Holds the data for one street list entry: clear, perfect and new flags, display texts, quest and
 * special ids, and a Begin to End time window. The fields are public and carry no logic; numbers
 * default to 0 and strings to empty.
 */
using System;

namespace BraleTor {
	public class StreetListItem {

		public bool IsClear = false;

		public bool IsPerfect = false;

		public bool IsNew = false;

		/// <summary>クエストの種類(1:group 2:normal 3:arcade)</summary>
		public int Type = 0;

		public string Label = "";

		public int Number = 0;

		public string Title = "";

		public string SubTitle = "";

		public string EventText = "";

		public int FrameType = 0;

		public int ListCharacterId = 0;

		/// <summary>クエストID</summary>
		public int QuestId = 0;

		/// <summary>特別ストリートのID</summary>
		public int SpecialId = 0;

		/// <summary>日付経過まで（Typeが1の時）</summary>
		public int Day = 0;

		public DateTime End;

		public DateTime Begin;

		public bool IsNextDay = false;

		public bool IsNextTime = false;
	}
}
