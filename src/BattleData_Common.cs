/*
 * Loads battle tuning values (element, critical, damage and heal modifiers) from a CSV asset into
 * a list of rows that the getters read by position.
 */
using System.Collections.Generic;

namespace MelbeRex
{
public class BattleData_Common
{

	public class Data
	{
		public float ModAdvElemAtk;
		public float ModDisadvElemAtk;
		public float ModAdvElemDef;
		public float ModDisadvElemDef;
		public float ModCritAtk;
		public float RateMinDmg;
		public float RateDmgOffset;
		public float RateDmgAtkDef;
		public float RateDmgDefAtk;
		public float RateHeal;
		public float RateVsDamageHeal;
	}

	private List<Data> _Data;

	public BattleData_Common()
	{
		this._Data = new List<Data>();
	}

	public void SetData( string path, AssetHolder assetHolder )
	{
		List<Data> dataList = DefCSVUtil.ToObject<Data>( assetHolder.GetString( path ), path );
		// Appends rather than replaces, so loading twice keeps the earlier rows ahead of the new
		// ones.
		this._Data.AddRange( dataList );
	}

	public List<Data> GetData()
	{
		return this._Data;
	}

	public Data GetData( int index )
	{
		return this._Data[index];
	}

	public int GetDataCount()
	{
		return this._Data.Count;
	}
}
}
