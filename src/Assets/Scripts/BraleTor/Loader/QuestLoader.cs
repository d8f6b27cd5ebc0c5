/*
 * Loads three quest CSV tables through an AssetHolder inside a coroutine and keeps them as
 * int-keyed dictionaries on a lazily created singleton. Loading has to run to completion before
 * the getters return anything. Until _State is COMPLETE, each getter returns null without touching
 * its dictionary. Loading registers the three paths and waits frame by frame for the holder's
 * completion callback. It then parses each CSV into rows, indexes them by character_id or
 * frame_type, and releases the holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BraleTor.Csv;

namespace BraleTor.Loader {
	/**
	 * お題 - CSVのロードクラス.
	 */
	public class QuestLoader {
		// データベースの基準ディレクトリ
		private const string QuestDir = "/Archive/Quest/Data/";

		// クエスト用キャラクター
		private const string FileQuestCharacterImage = "data_character_image.csv";
		// エリア一覧のフレーム
		private const string FileQuestAreaListFrame = "data_area_frame.csv";
		// ステージ一覧のフレーム
		private const string FileQuestStageListFrame = "data_stage_frame.csv";

		// ロード実行状態
		protected enum STATE {
			NONE = 1,	// 初期状態
			LOADING,	// ロード中
			COMPLETE,	// ロード完了
			FAILED		// ロード失敗
		};
		/// <summary>
		/// Loading sets this to LOADING at its start and COMPLETE at its end, and IsComplete gates
		/// every getter on it.
		/// </summary>
		protected STATE _State;

		// クエストで使用するキャラクター情報のハッシュ
		protected Dictionary<int, QuestCharacterImageData> _HashQuestCharacterImage;
		// エリアリスト表示用のフレームのハッシュ
		protected Dictionary<int, QuestListFrameData> _HashQuestListFrame;
		// ステージリスト表示用のフレームのハッシュ
		protected Dictionary<int, QuestListFrameData> _HashQuestAreaListFrame;

		/// <summary>
		/// Created on the first GetInstance call and reused by every later call.
		/// </summary>
		private static QuestLoader _Instance = null;

		/**
		 * コンストラクタ.
		 */
		private QuestLoader()
		{
			AssetResource.Initialize( null );

			this._State = STATE.NONE;
			_HashQuestCharacterImage = null;
			_HashQuestListFrame = null;
			_HashQuestAreaListFrame = null;
		}

		/**
		 * インスタンスを返す
		 */
		public static QuestLoader GetInstance()
		{
			if ( _Instance == null ) {
				_Instance = new QuestLoader();
			}

			return _Instance;
		}

		public bool IsComplete
		{
			get {
				return ( this._State == STATE.COMPLETE );
			}
		}

		/**
		 * クエストで使用するキャラクター情報を返す.
		 */
		public QuestCharacterImageData GetQuestCharacterImage( int characterId )
		{
			QuestCharacterImageData ret = null;

			if ( IsComplete ) {
				// Also returns null when the id is absent from the table.
				_HashQuestCharacterImage.TryGetValue( characterId, out ret );
			}

			return ret;
		}

		/**
		 * エリアリスト表示用のフレームを返す.
		 */
		public QuestListFrameData GetQuestListFrame( int frameType )
		{
			QuestListFrameData ret = null;

			if ( IsComplete ) {
				// The rows in this table come from data_area_frame.csv.
				_HashQuestListFrame.TryGetValue( frameType, out ret );
			}

			return ret;
		}

		/**
		 * ステージリスト表示用のフレームを返す.
		 */
		public QuestListFrameData GetQuestAreaListFrame( int frameType )
		{
			QuestListFrameData ret = null;

			if ( IsComplete ) {
				// The rows in this table come from data_stage_frame.csv.
				_HashQuestAreaListFrame.TryGetValue( frameType, out ret );
			}

			return ret;
		}

		/**
		 * データベースをロードするコルーチン.
		 */
		public IEnumerator Loading( bool isForce=false )
		{
			// A finished load is reused unless isForce is true. With isForce the tables are
			// rebuilt, and the getters return null while the state is LOADING.
			if ( IsComplete && ! isForce ) {
				yield break;
			}

			AssetResource.Initialize( null );

			this._State = STATE.LOADING;

			// ロードをアウトソーシングするのでそのコンテナを作成
			AssetHolder assetHolder = new AssetHolder( AssetResource.assetLoader );

			string pathQuestCharacter		= QuestDir + FileQuestCharacterImage;
			string pathQuestListFrameArea	= QuestDir + FileQuestAreaListFrame;
			string pathQuestListFrameStage	= QuestDir + FileQuestStageListFrame;

			assetHolder.AddLoadAsset( pathQuestCharacter );
			assetHolder.AddLoadAsset( pathQuestListFrameArea );
			assetHolder.AddLoadAsset( pathQuestListFrameStage );

			bool loading = true;
			// The callback runs when the holder has finished all queued assets, and the loop below
			// polls the captured flag once per frame.
			assetHolder.StartLoadAsset(
				delegate() {
					loading = false;
				}
			);

			while( loading ) {
				yield return 0;
			}

			// CSVから構築
			_HashQuestCharacterImage = new Dictionary<int, QuestCharacterImageData>();
			string csv = assetHolder.GetString( pathQuestCharacter );
			// A null string leaves the table empty, so its lookups return null while the load
			// still ends as COMPLETE.
			if ( csv != null ) {
				List<QuestCharacterImageData> table
					= CSVUtil.ToObject<QuestCharacterImageData>( csv );

				table.ForEach(
					delegate( QuestCharacterImageData row ) {
						// Dictionary.Add throws on a repeated character_id, which ends the
						// coroutine before _State becomes COMPLETE; the two frame tables behave
						// the same on a repeated frame_type.
						_HashQuestCharacterImage.Add( row.character_id, row );
					}
				);
			}

			// CSVから構築
			_HashQuestListFrame = new Dictionary<int, QuestListFrameData>();
			csv = assetHolder.GetString( pathQuestListFrameArea );
			if ( csv != null ) {
				List<QuestListFrameData> table
					= CSVUtil.ToObject<QuestListFrameData>( csv );

				table.ForEach(
					delegate( QuestListFrameData row ) {
						_HashQuestListFrame.Add( row.frame_type, row );
					}
				);
			}

			// CSVから構築
			_HashQuestAreaListFrame = new Dictionary<int, QuestListFrameData>();
			csv = assetHolder.GetString( pathQuestListFrameStage );
			if ( csv != null ) {
				List<QuestListFrameData> table
					= CSVUtil.ToObject<QuestListFrameData>( csv );

				table.ForEach(
					delegate( QuestListFrameData row ) {
						_HashQuestAreaListFrame.Add( row.frame_type, row );
					}
				);
			}

			// The raw strings are no longer needed once the dictionaries hold the parsed rows.
			assetHolder.Clear();
			assetHolder = null;

			this._State = STATE.COMPLETE;
		}
	}
}
