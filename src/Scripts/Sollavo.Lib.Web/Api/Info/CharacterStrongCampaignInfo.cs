/*
 * One entry of the list that StrongCampaign.Receive reads into its Response.
 */
using System;

namespace Sollavo.Lib.Web.Api.Info
{
	public class CharacterStrongCampaignInfo
	{
		public int id;
		public DateTime begin;
		public DateTime end;
		public int charaId;
		public int type;
		public int rate;
		public string txt;
		public int questType;
	}
}
