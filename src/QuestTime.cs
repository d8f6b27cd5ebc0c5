/*
 * Shows the time left until QuestEnd in the area subtitle label, refreshing it every 1800 frames,
 * and switches itself off once QuestEnd has passed.
 */
using UnityEngine;

namespace BraleTor
{
	public class QuestTime : MonoBehaviour
	{
		private void Start()
		{
			Count = 0;
		}

		/// <summary>
		/// At 60 frames a second, 1800 frames is 30 seconds between refreshes.
		/// </summary>
		private void Update()
		{
			int count;
			Count = (count = Count + 1);
			if (count >= UpdateTeam)
			{
				updateStatus();
				Count = 0;
			}
		}

		public void updateStatus()
		{
			System.DateTime now = System.DateTime.Now;
			string mes = string.Empty;
			// The format is chosen by the largest nonzero unit. The label is hidden when 1000 or
			// more days remain, and disabling the component stops Update from running.
			if (QuestEnd > now)
			{
				System.TimeSpan diff = QuestEnd - now;
				if (0 < diff.Days)
				{
					mes = string.Format(MasterDB.GetMessageTimeByCode("DAY"), diff.Days, diff.Hours, diff.Minutes, diff.Seconds);
				}
				else if (0 < diff.Hours)
				{
					mes = string.Format(MasterDB.GetMessageTimeByCode("HOUR"), diff.Days, diff.Hours, diff.Minutes, diff.Seconds);
				}
				else
				{
					mes = string.Format(MasterDB.GetMessageTimeByCode("MINUTE"), diff.Days, diff.Hours, diff.Minutes, diff.Seconds);
				}
				main.SetLabelText("01_Label_AreaSubTitle", mes, base.gameObject);
				Util.Find(base.gameObject, "01_Label_AreaSubTitle", true).SetActive(1000 > diff.Days);
			}
			else
			{
				base.enabled = false;
			}
		}

		private const int UpdateTeam = 1800;

		public System.DateTime QuestEnd;

		private int Count;
	}
}
