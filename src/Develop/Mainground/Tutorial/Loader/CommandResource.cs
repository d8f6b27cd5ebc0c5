/*
 * Loads the tutorial phase CSV and then the character CSV from the same directory, and turns one
 * phase into an ordered list of TutorialCommand objects. Loading indexes phase rows by id, runs
 * CommandCharaLoader.Loading as a nested coroutine on the given MonoBehaviour, records the largest
 * phase id and sets IsComplete. GetCommands reads that index and the character loader, so it
 * returns an empty list for every phase until loading is done.
 */
namespace SollaVan.Loader
{
	using SollaVan.Playing;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// チュートリアル用コマンドデータの定義ファイルを元に、各ゲームフレーム用のコマンドリストを提供する
	/// </summary>
	public class CommandResource
	{
		private const string RESOURSE_ROOT_PATH = "/Resources/Tutorial/Command/";
		/// <summary>
		/// Used when a root directory name is given, e.g. "X" gives "/Resources/Tutorial/X/CSV/";
		/// without one the fixed command directory is used.
		/// </summary>
		private const string FORMAT_BUNDLE_ROOT_PATH = "/Resources/Tutorial/{0}/CSV/";		
		private const string PhaseDataFile = "command_phase.csv";
		private const string CharaDataFile = "command_chara.csv";

		protected AssetHolder _AssetHolder;
		protected bool _IsLoading;
		protected bool _IsComplete;
		protected Dictionary<int, CommandDataPhase> _HashPhase;

		protected CommandCharaLoader _CommandCharaLoader;

		/// <summary>
		/// Largest phase_id, e.g. keys 1, 4, 2 give 4; 0 when the CSV has no rows.
		/// </summary>
		protected int _PhaseMaxId;

		public CommandResource()
		{
			_AssetHolder = null;
			_IsLoading = false;
			_IsComplete = false;
			_HashPhase = new Dictionary<int, CommandDataPhase>();

			_CommandCharaLoader = new CommandCharaLoader();
		}

		public bool IsComplete
		{
			get
			{
				return _IsComplete;
			}
		}

		public int PhaseMaxId
		{
			get
			{
				return _PhaseMaxId;
			}
		}

		public IEnumerator Loading(MonoBehaviour parent, string rootDirName = null)
		{
			DebugTool.Log("チュートリアルのコマンドデータ読み込み開始");
			if (_IsComplete)
				yield break;

			var loadDir = (rootDirName == null) ? RESOURSE_ROOT_PATH :
				string.Format(FORMAT_BUNDLE_ROOT_PATH, rootDirName);

			_IsLoading = true;
			AssetResource.Initialize();
			_AssetHolder = new AssetHolder(AssetResource.assetLoader);
			_AssetHolder.Clear();
			_AssetHolder.AddLoadAsset(loadDir + PhaseDataFile);
			_AssetHolder.StartLoadAsset(() =>
			{
				_IsLoading = false;
			});

			while (_IsLoading)
				yield return 0;

			// データから設定
			string csv = _AssetHolder.GetString(loadDir + PhaseDataFile);
			var table = CSVUtil.ToObject<CommandDataPhase>(csv);

			table.ForEach((row) =>
			{
				// Dictionary.Add throws on a repeated phase_id, ending the coroutine before
				// IsComplete is set.
				_HashPhase.Add(row.phase_id, row);
			});
			_AssetHolder.Clear();
			_AssetHolder = null;

			// キャラIDローダー設定
			yield return parent.StartCoroutine(_CommandCharaLoader.Loading(loadDir + CharaDataFile));

			_IsLoading = false;

			_PhaseMaxId = 0;
			foreach (int id in _HashPhase.Keys)
			{
				_PhaseMaxId = (_PhaseMaxId < id) ?  id : _PhaseMaxId;
			}

			_IsComplete = true;
			DebugTool.Log("チュートリアルのコマンドデータ読み込み終了");
		}

		public List<TutorialCommand> GetCommands(int phaseId)
		{
			var ret = new List<TutorialCommand>();
			
			CommandDataPhase infoPhase = null;
			_HashPhase.TryGetValue(phaseId, out infoPhase);

			// A known phase always yields a sprite command, with index 9999 when is_image is not
			// above zero, followed by a chara-stand command; the rest are optional.
			if (infoPhase == null)
				return ret;

			// イメージ
			if (infoPhase.is_image > 0)
				ret.Add(new TutorialCommandSprite(infoPhase.image_id));
			else
				ret.Add(new TutorialCommandSprite(9999));

			// キャラ登場
			ret.Add(new TutorialCommandCharaStand(infoPhase.is_chara > 0));

			//TutorialMain内部の動作指定
			switch (infoPhase.option_id)
			{
				// option_id 1, 2 and 3 add deck-select, quest and home commands carrying
				// option_value; any other value adds none.
				case 1:
					ret.Add(new TutorialCommandDeckSelect(infoPhase.option_value));
					break;

				case 2:
					ret.Add(new TutorialCommandQuest(infoPhase.option_value));
					break;

				case 3:
					ret.Add(new TutorialCommandHome(infoPhase.option_value));
					break;
			}

			// キャラミニイベント
			var miniCharaEventList = _CommandCharaLoader.GetMiniCharaEvent(phaseId);
			if (miniCharaEventList != null)
				ret.Add(new TutorialCommandCharacterMiniEvent(miniCharaEventList));

			// ダミータッチ
			if (infoPhase.is_touch > 0)
			{
				// The size vector is built from x and y only, so its z is 0.
				ret.Add(new TutorialCommandTouch(
						new Vector3(infoPhase.touch_hand_x, infoPhase.touch_hand_y, infoPhase.touch_hand_z),
						new Vector3(infoPhase.touch_center_x, infoPhase.touch_center_y, infoPhase.touch_center_z),
						new Vector3(infoPhase.touch_size_x, infoPhase.touch_size_y)
				));
			}

			return ret;
		}
	}
}
