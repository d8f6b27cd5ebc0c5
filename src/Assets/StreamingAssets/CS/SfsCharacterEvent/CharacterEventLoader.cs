/*
 * Static loader for skit assets. Initialize is guarded against repeats; it creates the holders and
 * starts loading the common CSV, and its completion callback sets IsInitialized and parses the
 * table. MarkTextureFromCharacter queues portrait textures per character, registering the left and
 * right images and their masks with the character's id name as tag. LoadTexture then starts every
 * holder, and each completion moves finished entries into the texture resource list, where
 * GetTexture looks them up by path. Clear releases the holders and resets the flags so Initialize
 * can run again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SfsCharacterEvent
{
	// テクスチャ等の読み込み管理を行うクラス
	public static class CharacterEventLoader
	{
		private static readonly string ROOT_PATH	= "/Archive/CharacterEvent/";			// スキット素材のパス

		private static readonly string COMMON_FILENAME			= "table_common.csv";		// 特に


		// アセットの読み込みをリクエストしてるかどうか
		private static bool				_IsInitializeRequested;

		// すべてのロードが終わって初期化が終わっているか
		private static bool				_IsInitialized;

		// データの保持
		private static AssetHolder		_AssetHolderData;
		private static CharacterEventData_Common	_DataCommon;

		// テクスチャの保持
		private static Dictionary<string, AssetHolder>	_AssetHolderResourceTextures;
		private static CharacterEventResource_Texture		_ResourceTexture;
		private static List<CharacterEventResource_Texture.Resource> _LoadingTextureList;


		// 初期化されたかどうかを返す(各種機能を触るのはこの後)
		public static bool IsInitialized
		{
			get{ return _IsInitialized; }
		}

		// ファイルロード
		public static bool IsLoading
		{
			// Reads the data holder without a null check, so Initialize must have run first.
			get{
				// ベースファイルのロード中か
				if( _AssetHolderData.nowLoading ){
					return true;
				}
				
				// テクスチャ
				foreach( KeyValuePair<string, AssetHolder> pair in _AssetHolderResourceTextures ){
					if( pair.Value.nowLoading ){
						return true;
					}
				}

				return false;
			}
		}


		///////////////////////////////////////////////////////////////////////////


		// 初期化、読み込みリクエスト
		public static void	Initialize()
		{
			// 二度投げ防止
			if( _IsInitializeRequested ){ return; }
			// The flag is set before any work, so a repeat call returns at once.
			_IsInitializeRequested = true;

			// 必ず読み込むものから、読み込みリクエストを送る
			_AssetHolderData			= new AssetHolder( AssetResource.assetLoader );
			_AssetHolderResourceTextures		= new Dictionary<string, AssetHolder>();

			_DataCommon					= new CharacterEventData_Common();
			_ResourceTexture				= new CharacterEventResource_Texture();
			_LoadingTextureList				= new List<CharacterEventResource_Texture.Resource>();
			
			//読み込むファイルの登録
			_AssetHolderData.AddLoadAsset( ROOT_PATH + COMMON_FILENAME );

			// _OnEndInitialize runs when this holder finishes loading.
			_AssetHolderData.StartLoadAsset( _OnEndInitialize );
		}

		// Initializeの捌き？
		private static void	_OnEndInitialize()
		{
			_IsInitialized			= true;

			//読み込んだデータを格納
			_DataCommon.SetData( ROOT_PATH + COMMON_FILENAME, _AssetHolderData );
		}


		// 解放
		public static void Clear()
		{
			if( _AssetHolderData != null ){
				_AssetHolderData.Clear();
			}

			// テクスチャ開放
			if( _AssetHolderResourceTextures != null ){
				foreach( KeyValuePair<string, AssetHolder> pair in _AssetHolderResourceTextures ){
					pair.Value.Clear();
				}
				// Every holder is cleared first, then the dictionary is replaced with an empty
				// one.
				_AssetHolderResourceTextures = new Dictionary<string, AssetHolder>();
			}

			// データ開放（なくてもいいかもだけどね）
			_DataCommon	= null;

			// 関連データ破棄
			_ResourceTexture	= null;
			// From here on the texture calls need Initialize again, since these lists are null.
			_LoadingTextureList	= null;

			// リソースアンロードを投げておく
			Resources.UnloadUnusedAssets();

			// 初期化フラグを折る
			_IsInitializeRequested	= false;
			// Both flags drop, so IsInitialized reads false and Initialize is allowed again.
			_IsInitialized			= false;
		}


		// 指定キャラクタのテクスチャを登録
		public static void	MarkTextureFromCharacter( CharacterID character_id )
		{
			character_id		= _SafeCharacter( character_id );
			
			// テクスチャの登録
			string	path		= CharacterPath( character_id, 0 );
			// All four paths share one tag, so one holder loads them and ClearTexture drops them
			// together. For example, SF4_KEN at slot 0 gives "/Archive/CharacterEvent/Face/KEN_L"
			// plus its mask path.
			_MarkTexture( character_id.ToString(), path );
			_MarkTexture( character_id.ToString(), path + CharacterEventDefine.MASK_TEXTURE_TAG );
			
			path		= CharacterPath( character_id, 1 );
			_MarkTexture( character_id.ToString(), path );
			_MarkTexture( character_id.ToString(), path + CharacterEventDefine.MASK_TEXTURE_TAG );
		}
		private static void	_MarkTexture( string tag, string path )
		{
			bool	already	= false;
			// Both pending and loaded entries are searched, so a path already queued or loaded is
			// not added twice, e.g. when two requests name the same character.
			List<CharacterEventResource_Texture.Resource> search_list = new List<CharacterEventResource_Texture.Resource>();
			search_list.AddRange( _LoadingTextureList );
			search_list.AddRange( _ResourceTexture.GetResource() );
			foreach( var r in search_list ){
				if( r.Path == path ){
					already	= true;
					break;
				}
			}
			if( !already ){
				// バンドル保持をロードがない管理用で生成
				if( !_AssetHolderResourceTextures.ContainsKey( tag ) ){
					_AssetHolderResourceTextures.Add( tag, new AssetHolder( AssetResource.assetLoader ) );
				}

				AssetHolder asset_holder = _AssetHolderResourceTextures[tag];
				_LoadingTextureList.Add( new CharacterEventResource_Texture.Resource( tag, path ) );
				asset_holder.AddLoadAsset( path );
			}
		}


		// テクスチャの実ロード
		public static void	LoadTexture()
		{
			//読み込むファイルの登録
			foreach (KeyValuePair<string, AssetHolder> pair in _AssetHolderResourceTextures) {
				// Each holder gets the same callback, and every completion scans the whole pending
				// list.
				pair.Value.StartLoadAsset( _OnEndLoadTexture );
			}
		}

		// ロード完了後の処理
		private static void	_OnEndLoadTexture()
		{
			// リクエストの後ろから検索
			for( int i = _LoadingTextureList.Count - 1; 0 <= i; i-- ){
				CharacterEventResource_Texture.Resource r = _LoadingTextureList[i];
				if( !_AssetHolderResourceTextures[r.Tag].nowLoading ){
					_ResourceTexture.SetResource( _AssetHolderResourceTextures[r.Tag], r );
					_LoadingTextureList.RemoveAt( i );
				}
			}
		}


		// 指定キャラクタのテクスチャを開放
		public static void	ClearTexture( CharacterID character_id )
		{
			character_id		= _SafeCharacter( character_id );
			
			// テクスチャの解放
			string tag			= character_id.ToString();
			_ResourceTexture.Clear( tag );
			// Indexes the dictionary directly, so the character must have been marked. An unmarked
			// one throws KeyNotFoundException.
			_AssetHolderResourceTextures[tag].Clear();
			_AssetHolderResourceTextures.Remove( tag );
		}


		// 指定キャラクタのテクスチャを
		public static List<Texture2D>	GetTexture( CharacterID character_id, int slot_id )
		{
			character_id		= _SafeCharacter( character_id );

			// When both are found, the result holds the colour texture at index 0 and the mask at
			// index 1.
			string path			= CharacterPath( character_id, slot_id );

			List<Texture2D>	return_list	= new List<Texture2D>();
			// テクスチャ
			foreach( var r in _ResourceTexture.GetResource() ){
				if( r.Path == path ){
					return_list.Add( r.Binary );
					break;
				}
			}
			foreach( var r in _ResourceTexture.GetResource() ){
				if( r.Path == path + CharacterEventDefine.MASK_TEXTURE_TAG ){
					return_list.Add( r.Binary );
					break;
				}
			}
			// If either texture is missing the list is shorter. The assert reports it, and the
			// list is still returned.
			DebugTool.Assert( return_list.Count == 2, "No Texture Found" );
			return return_list;
		}

		// 全部のテクスチャを返す系
		public static List<Texture2D>	GetAllTexture()
		{
			List<Texture2D>	return_list	= new List<Texture2D>();
			foreach( var r in _ResourceTexture.GetResource() ){
				return_list.Add( r.Binary );
			}
			return return_list;
		}
		
		
		// キャラクタのパスを設定
		public static string CharacterPath( CharacterType type, int slot_id )
		{
			// This overload uses the full type name. A slot other than 0 or 1 gets no suffix.
			string path = ROOT_PATH + string.Format( "Face/{0}", type.ToString() );
			if( slot_id == 0 ){
				path += "_L";
			}
			else if( slot_id == 1 ){
				path += "_R";
			}
			return path;
		}
		
		// キャラクタのパスを設定
		public static string CharacterPath( CharacterID id, int slot_id )
		{
			// Substring(4) drops the first four characters of the id name, e.g. SF4_KEN gives KEN.
			// A name shorter than four characters throws ArgumentOutOfRangeException.
			string path = ROOT_PATH + string.Format( "Face/{0}", id.ToString().Substring(4) );
			if( slot_id == 0 ){
				path += "_L";
			}
			else if( slot_id == 1 ){
				path += "_R";
			}
			return path;
		}


		// 一部キャラのIDのコンバートをするかどうか
		public static CharacterID	_SafeCharacter( CharacterID id )
		{
			// Returns the id unchanged. Every texture call passes its id through here first.
			return id;
		}
	}
}
