/*
 * Turns character CSV rows into Data entries whose demo names and hit counts sit in two parallel
 * 13-slot lists, one slot per action, so callers can pick an action by number instead of by column
 * name. SetData appends one Data per row in file order.
 */
using System.Collections.Generic;

namespace MelbeRex
{
public class BattleData_Character
{
	public class Row
	{
		public string	CharacterID;
		public string	DemoBaseAtk1;
		public string	DemoBaseAtk2;
		public string	DemoSpAtk1;
		public string	DemoSpAtk2;
		public string	DemoSpAtk3;
		public string	DemoSpAtk4;
		public string	DemoSpAtk5;
		public string	DemoSpAtk6;
		public string	DemoSkill1;
		public string	DemoSkill2;
		public string	DemoSkill3;
		public string	DemoStun;
		public string	DemoKo;
		public int	BaseAtk1Hit;
		public int	BaseAtk2Hit;
		public int	SpAtk1Hit;
		public int	SpAtk2Hit;
		public int	SpAtk3Hit;
		public int	SpAtk4Hit;
		public int	SpAtk5Hit;
		public int	SpAtk6Hit;
	}

	public class Data
	{
		public string CharacterID;
		public List<string> DemoList;
		public List<int> DemoHitList;
		public string SpMessage;
		
		public Data( Row row )
		{
			this.CharacterID = row.CharacterID;
			DemoList = new List<string>();
			DemoHitList = new List<int>();
			// Both lists are filled to 13 entries first so that the indexed writes below stay in
			// range.
			for ( var i = 0; i < 13; i++ ) {
				this.DemoList.Add( null );
				this.DemoHitList.Add( 0 );
			}
			// Slot order: 0-1 base attacks, 2-7 special attacks 1 to 6, 8-10 skills 1 to 3, 11
			// stun, 12 KO; DemoHitList uses the same slots.
			this.DemoList[0] = row.DemoBaseAtk1;
			this.DemoList[1] = row.DemoBaseAtk2;
			this.DemoList[2] = row.DemoSpAtk1;
			this.DemoList[3] = row.DemoSpAtk2;
			this.DemoList[4] = row.DemoSpAtk3;
			this.DemoList[5] = row.DemoSpAtk4;
			this.DemoList[6] = row.DemoSpAtk5;
			this.DemoList[7] = row.DemoSpAtk6;
			this.DemoList[8] = row.DemoSkill1;
			this.DemoList[9] = row.DemoSkill2;
			this.DemoList[10] = row.DemoSkill3;
			this.DemoList[11] = row.DemoStun;
			this.DemoList[12] = row.DemoKo;
			this.DemoHitList[0] = row.BaseAtk1Hit;
			this.DemoHitList[1] = row.BaseAtk2Hit;
			this.DemoHitList[2] = row.SpAtk1Hit;
			this.DemoHitList[3] = row.SpAtk2Hit;
			this.DemoHitList[4] = row.SpAtk3Hit;
			this.DemoHitList[5] = row.SpAtk4Hit;
			this.DemoHitList[6] = row.SpAtk5Hit;
			this.DemoHitList[7] = row.SpAtk6Hit;
			// Skill hit counts are fixed here rather than read from the row: skills 1 and 2 hit
			// once, skill 3 twice, and the stun and KO slots get 0.
			this.DemoHitList[8] = 1;
			this.DemoHitList[9] = 1;
			this.DemoHitList[10] = 2;
			this.DemoHitList[11] = 0;
			this.DemoHitList[12] = 0;
		}
	}

	private List<Data> _Data;

	public BattleData_Character()
	{
		this._Data = new List<Data>();
	}

	public void SetData( string path, AssetHolder assetHolder )
	{
		List<Row> dataList = DefCSVUtil.ToObject<Row>( assetHolder.GetString( path ), path );
		foreach ( Row row in dataList ) {
			this._Data.Add( new Data( row ) );	
		}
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
