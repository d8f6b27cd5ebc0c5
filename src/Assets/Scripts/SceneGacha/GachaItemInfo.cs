/*
 * Plain holder for one gacha stand's display values: id, name, price, round, currency, open period
 * and text.
 */
using UnityEngine;
using System;

namespace SceneGacha
{
	public class GachaItemInfo
	{
		//=========================================================
		//変数
		//=========================================================
		public int		standID;
		public string	name;
		public int		price;
		public int		round;
		public int		currency_id;
		public DateTime begin;
		public DateTime end;
		public string	stand_text;
	}
}
