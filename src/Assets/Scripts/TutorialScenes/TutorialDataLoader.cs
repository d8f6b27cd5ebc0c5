/*
 * Loads the quest tutorial tables. The main CSV is read through an AssetHolder and parsed into
 * rows keyed by id, then the command CSV is handed to a CommandCharaLoader that runs on the
 * caller's coroutines. Once loading completes, GetMainData and GetMiniCharaCommand answer lookups
 * and return null when a row or phase is absent.
 */
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using SollaVan.Loader;
using SollaVan.Playing;

namespace BraleTor.Tutorial {
	public class TutorialDataLoader
	{
		private const string RESOURSE_ROOT_PATH = @"/Resources/Tutorial/Quest/";
		private const string FORMAT_BUNDLE_ROOT_PATH = @"/Resources/Tutorial/{0}/CSV/";

		private const string MAIN_DATA_FILE_NAME = @"quest_main.csv";
		private const string CMD_DATA_FILE_NAME = @"quest_command.csv";
		

		protected AssetHolder _AssetHolder;

		protected bool _IsLoading;
		protected bool _IsComplete ;

		protected Dictionary<int, MainData> _HashMainData;

		protected CommandCharaLoader _CommandCharaLoader;

		public TutorialDataLoader()
		{
			_AssetHolder = null;

			_IsLoading = false;
			_IsComplete = false;
			
			_HashMainData = new Dictionary<int, MainData>();
			
			_CommandCharaLoader = new CommandCharaLoader();
		}

		public bool IsComplete { get { return _IsComplete; }}

		/// <summary>
		/// With no rootDirName the files come from the fixed Quest folder. For example, rootDirName
		/// "Quest" turns the main table path into /Resources/Tutorial/Quest/CSV/quest_main.csv. A
		/// second call after completion returns at once.
		/// </summary>
		public IEnumerator Loading(MonoBehaviour parent, string rootDirName = null)
		{
			DebugTool.Log("チュートリアルのコマンドデータ読み込み開始");

			if(_IsComplete) {
				yield break;
			}

			string loadDir = null;
			if(rootDirName == null) {
				loadDir = RESOURSE_ROOT_PATH;
			} else {
				loadDir = string.Format(FORMAT_BUNDLE_ROOT_PATH, rootDirName);
			}

			_IsLoading = true;

			AssetResource.Initialize();
			_AssetHolder = new AssetHolder( AssetResource.assetLoader );

			_AssetHolder.AddLoadAsset(loadDir + MAIN_DATA_FILE_NAME);

			bool assetLoading = true;
			_AssetHolder.StartLoadAsset( () => { assetLoading = false; } );
			// Polls each frame until the StartLoadAsset callback clears the flag.
			while(assetLoading) {
				yield return 0;
			}

			string csv = _AssetHolder.GetString(loadDir + MAIN_DATA_FILE_NAME);
			List<MainData> table = CSVUtil.ToObject<MainData>(csv);
			table.ForEach( (MainData row) => {
				// Dictionary.Add throws if two rows share an id.
				_HashMainData.Add(row.id, row);
			} );

			//ロードした情報を保持していると最終的なメモリが増加してしまうので削除
			_AssetHolder.Clear();
			_AssetHolder = null;
	
			// The command file loads through the caller because this class is not a MonoBehaviour
			// and cannot start coroutines itself.
			yield return parent.StartCoroutine(_CommandCharaLoader.Loading(loadDir + CMD_DATA_FILE_NAME));


			_IsLoading = false;
			_IsComplete = true;
			DebugTool.Log("チュートリアルのコマンドデータ読み込み終了");
			yield break;
		}

		public TutorialCommandCharacterMiniEvent GetMiniCharaCommand(int phaseId)
		{
			List<CharacterMiniEventRequest> miniCharaRequest = _CommandCharaLoader.GetMiniCharaEvent(phaseId);
			if(miniCharaRequest != null) {
				return new TutorialCommandCharacterMiniEvent(miniCharaRequest);
			}
			return null;
		}

		public MainData GetMainData(int id) 
		{
			MainData m = null;
			_HashMainData.TryGetValue(id, out m);
			
			return m;
		}
	}
}
