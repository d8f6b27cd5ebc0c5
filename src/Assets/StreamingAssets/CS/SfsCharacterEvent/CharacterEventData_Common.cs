/*
 * Keeps rows of common timing data parsed from a CSV asset. SetData appends the parsed rows on
 * every call, so loading twice doubles the list. The getters expose the live list, a row by index
 * and the count.
 */
using System.Collections.Generic;

namespace SfsCharacterEvent
{
	// 時間設定用の共通データ
	public class CharacterEventData_Common
	{
		// 以下、データ格納クラス

		public class Data
		{
			public float		Speed;			// スピードチューニング
		}


		private List<Data>	_Data;


		public CharacterEventData_Common()
		{
			_Data			= new List<Data>();
		}


		// データ読み込みメソッド
		public void SetData( string path, AssetHolder assetHolder )
		{
			List<Data> data			= DefCSVUtil.ToObject<Data>( assetHolder.GetString( path ), path );
			_Data.AddRange( data );
		}


		// リストで返す場合
		public List<Data>	GetData()
		{
			return _Data;
		}


		// 指定インデックスのデータを返すメソッド
		public Data	GetData( int index )
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			return _Data[index];
		}


		// データの数を返すメソッド
		public int	GetDataCount()
		{
			return _Data.Count;
		}
	}
}
