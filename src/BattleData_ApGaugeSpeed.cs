/*
 * Holds gauge timing rows from a CSV asset, keyed by each row's ApCount, so GetData(index) looks
 * up by AP count rather than by position.
 */
using System.Collections.Generic;

namespace MelbeRex
{
public class BattleData_ApGaugeSpeed
{
	public static readonly int AP_PRE = 100;
	public static readonly int AP_AFTER = 200;
	private Dictionary<int,Data> _Data;

	public class Data
	{
		public int ApCount;
		public float Second;
	}

	public BattleData_ApGaugeSpeed()
	{
		_Data = new Dictionary<int,Data>();
	}

	public void SetData( string path, AssetHolder assetHolder )
	{
		List<Data> dataList = DefCSVUtil.ToObject<Data>( assetHolder.GetString( path ), path );
		foreach ( Data data in dataList ) {
			// A repeated ApCount makes Add throw, so each AP count may appear only once in the
			// file.
			this._Data.Add( data.ApCount, data );
		}
	}

	public Dictionary<int,Data> GetData()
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
