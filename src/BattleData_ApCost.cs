/*
 * Splits AP cost rows from a CSV asset into a normal table (mode 1) and a tag table (mode 2), then
 * draws a weighted-random AP list from one of them. SetData must run first; GetRandomApList picks
 * a row by ratio, parses its apList JSON and shuffles it.
 */
using System;
using System.Collections.Generic;

namespace MelbeRex
{
public class BattleData_ApCost
{
	private Dictionary<int,Data> _DataNormal;
	private Dictionary<int,Data> _DataTag;

	public class Data
	{
		public int mode;
		public string apList;
		public int ratio;
	}

	public BattleData_ApCost()
	{
		_DataNormal = new Dictionary<int,Data>();
		_DataTag = new Dictionary<int,Data>();
	}

	public void SetData( string path, AssetHolder assetHolder )
	{
		List<Data> dataList = DefCSVUtil.ToObject<Data>( assetHolder.GetString( path ), path );
		int countNormal = 0;
		int countTag = 0;
		foreach ( Data data in dataList ) {
			// Keys count from 0 separately in each table, in file order; rows of any other mode
			// are dropped.
			if ( data.mode == 1 ) {
				this._DataNormal.Add( countNormal, data );
				countNormal++;
			} else if ( data.mode == 2 ) {
				this._DataTag.Add( countTag, data );
				countTag++;
			}
		}
	}

	public Dictionary<int,Data> GetData( bool isTag )
	{
		Dictionary<int,Data> data = null;
		if ( isTag ) {
			data = this._DataTag;
		} else {
			data = this._DataNormal;
		}
		return data;
	}

	public Data GetData( bool isTag, int index )
	{
		Dictionary<int,Data> data = GetData( isTag );
		return data[index];
	}

	public int GetDataCount( bool isTag )
	{
		Dictionary<int,Data> data = GetData( isTag );
		return data.Count;
	}

	public List<int> GetRandomApList( bool isTag )
	{
		List<int> apList = new List<int>(){1,1,1};
		Dictionary<int,Data> data = GetData( isTag );
		int oneRatio = 0;
		foreach ( Data d in data.Values )
		{
			oneRatio += d.ratio;
		}

		int randomRatio = BattleRandom.Range( 0, oneRatio );
		int randomIndex = -1;
		oneRatio = 0;
		foreach ( KeyValuePair<int,Data> d in data )
		{
			oneRatio += d.Value.ratio;
			// Cumulative pick: with ratios 3, 5, 2 and a draw of 4, the running sums are 3 then 8,
			// so key 1 wins. If no sum exceeds the draw, the default {1,1,1} is kept.
			if ( randomRatio < oneRatio )
			{
				randomIndex = d.Key;
				break;
			}
		}
		if ( randomIndex >= 0 )
		{
			apList = JsonUtil.ToObject<List<int>>( data[randomIndex].apList );
		}
		DebugTool.Log( "score:" + randomIndex );
		
		// シャッフル
		int n = apList.Count;
		// Fisher-Yates shuffle: the AP values keep their counts but lose their file order.
		while ( n > 1 )
		{
			n--;
			int k = BattleRandom.Range( 0, n + 1 );
			int val = apList[k];
			apList[k] = apList[n];
			apList[n] = val;
		}
		
		return apList;
	}

}
}
