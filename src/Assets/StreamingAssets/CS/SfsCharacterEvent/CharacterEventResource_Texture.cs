/*
 * Holds loaded textures as resources, each tagged with an owner and keyed by asset path.
 * SetResource takes the texture from the holder by the resource's path and appends the resource.
 * Clear removes every resource with a given tag, walking backwards so removals do not skip
 * entries. The getters expose the live list, an entry by index and the count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SfsCharacterEvent
{
	public class CharacterEventResource_Texture
	{
		public class Resource
		{
			public string			Tag;
			public string			Path;
			public Texture2D		Binary;

			public Resource( string tag, string path )
			{
				Tag		= tag;
				Path	= path;
			}
			public void SetBinary( Texture2D binary )
			{
				Binary = binary;
			}
		}


		private List<Resource>	_Resource;


		public CharacterEventResource_Texture()
		{
			_Resource			= new List<Resource>();
		}


		// データ読み込みメソッド
		public void SetResource( AssetHolder assetHolder, Resource resource )
		{
			resource.SetBinary( assetHolder.GetTexture2D(  resource.Path ) );
			_Resource.Add( resource );
		}
		public void	Clear( string tag )
		{
			for( int i = _Resource.Count - 1; 0 <= i; i-- ){
				if( _Resource[i].Tag == tag ){
					_Resource.RemoveAt( i );
				}
			}
		}


		// リストで返す場合
		public List<Resource>	GetResource()
		{
			return _Resource;
		}


		// 指定インデックスのデータを返すメソッド
		public Resource	GetResource( int index )
		{
			return _Resource[index];
		}


		// データの数を返すメソッド
		public int	GetResourceCount()
		{
			return _Resource.Count;
		}
	}
}
