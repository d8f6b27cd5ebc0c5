/*
 * Holds one reward; Type and Id hold integer text that the menu parses.
 */
using System;

namespace Weldaren.Data
{
	/// <summary>
	/// アチーブメント達成報酬情報
	/// </summary>
	public class WeldarenRewardInfo
	{
		public string Type;
		public string Id;
		public int Amount;
	}
}
