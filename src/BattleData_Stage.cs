/*
 * Loads stage rows (ID, PVP flag, BGM ID, image path) from a CSV asset; GetData(index) reads by
 * list position, so it is not a lookup by StageID.
 */
using System.Collections.Generic;

namespace MelbeRex
{
public class BattleData_Stage
{

	public class Data
	{
		public int StageID;
		public bool UsePVP;
		public string BgmID;
		public string ImagePath;
	}

	private List<Data> _Data;

	public BattleData_Stage()
	{
		this._Data = new List<Data>();
	}

	public void SetData( string path, AssetHolder assetHolder )
	{
		List<Data> dataList = DefCSVUtil.ToObject<Data>( assetHolder.GetString( path ), path );
		// Each call appends to the rows already loaded.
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
