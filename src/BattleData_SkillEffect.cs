/*
 * Loads skill effect rows, the battle effect layout without the color fields, from a CSV asset
 * into a list that the getters read by position.
 */
using System.Collections.Generic;

namespace MelbeRex
{
public class BattleData_SkillEffect
{

	public class Data
	{
		public string EffectID;
		public string EffectLabel;
		public string AudioLabel;
		public int EmitCount;
		public float PositionX;
		public float PositionY;
		public float Scale;
		public float NoiseRadius;
		public float StartTime;
		public float EmitDelay;
		public bool Loop;
		public float LoopEndTime;
	}

	private List<Data> _Data;

	public BattleData_SkillEffect()
	{
		this._Data = new List<Data>();
	}

	public void SetData( string path, AssetHolder assetHolder )
	{
		List<Data> dataList = DefCSVUtil.ToObject<Data>( assetHolder.GetString( path ), path);
		// Rows are appended, so repeated loads grow the list rather than replacing it.
		this._Data.AddRange( dataList );
	}

	public List<Data> GetData()
	{
		return this._Data;
	}

	public Data GetData( int index )
	{
		// An index outside the loaded rows throws.
		return this._Data[index];
	}

	public int GetDataCount()
	{
		return this._Data.Count;
	}
}
}
