using System;

namespace Sollavo.Lib.Web.Api.Quest.Special
{
	/// <summary>
	/// 特設クエストの開催情報
	/// </summary>
	public class SpecialQuestData
	{
		public int		sId;		// 特設ID
		public int		qId;		// クエストID
		public int		day;		// 開催曜日 (1: 日曜 … 7: 土曜, 0: 曜日でなく期間で開催)
		public DateTime	begin;		// 開催期間 (day > 0 の時は時刻だけを見る)
		public DateTime	end;
	}
}
