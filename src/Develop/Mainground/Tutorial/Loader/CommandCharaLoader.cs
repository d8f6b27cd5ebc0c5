/*
 * Reads one CSV of character command rows through an AssetHolder, groups them by phase_id in file
 * order, and later turns one phase's rows into the request list for a character mini event.
 * Loading has to finish before GetMiniCharaEvent finds any phase; CommandResource runs it as a
 * nested coroutine after its own CSV.
 */
namespace SollaVan.Loader
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class CommandCharaLoader
	{
		protected AssetHolder _AssetHolder;
		/// <summary>
		/// Set before loading starts and cleared by the StartLoadAsset callback; Loading polls it
		/// each frame.
		/// </summary>
		protected bool _IsLoading;
		protected bool _IsComplete;

		/// <summary>
		/// Each list keeps rows in CSV order, e.g. rows for phases 3, 5, 3 give {3: [first, third],
		/// 5: [second]}.
		/// </summary>
		protected Dictionary<int, List<CommandDataChara>> _HashCharaCmd;

		public CommandCharaLoader()
		{
			_IsLoading = false;
			_IsComplete = false;
			_HashCharaCmd = new Dictionary<int, List<CommandDataChara>>();
			_AssetHolder = null;
		}

		public bool IsComplete
		{
			get
			{
				return _IsComplete;
			}
		}

		public IEnumerator Loading(string filePath)
		{
			DebugTool.Log("チュートリアルのコマンドデータ読み込み開始");
			// After a completed load a further call only logs and returns, so the file path it
			// gets is ignored.
			if (_IsComplete)
				yield break;

			_IsLoading = true;
			AssetResource.Initialize();
			_AssetHolder = new AssetHolder(AssetResource.assetLoader);
			_AssetHolder.AddLoadAsset(filePath);
			_AssetHolder.StartLoadAsset(() =>
			{
				_IsLoading = false;
			});

			while (_IsLoading)
				yield return 0;

			// データから設定
			string csv = _AssetHolder.GetString(filePath);
			var table = CSVUtil.ToObject<CommandDataChara>(csv);

			table.ForEach((row) =>
			{
				List<CommandDataChara> list;
				if (_HashCharaCmd.ContainsKey(row.phase_id))
					_HashCharaCmd.TryGetValue(row.phase_id, out list);
				else
				{
					list = new List<CommandDataChara>();
					_HashCharaCmd.Add(row.phase_id, list);
				}

				list.Add(row);
			});
			_AssetHolder.Clear();
			_AssetHolder = null;
			_IsComplete = true;
			DebugTool.Log("チュートリアルのコマンドデータ読み込み終了");
		}

		/// <summary>
		/// PhaseIDによるキャラミニイベントをListで返す
		/// </summary>
		/// <returns>The mini chara event.</returns>
		/// <param name="phaseId">Phase identifier.</param>
		public List<CharacterMiniEventRequest> GetMiniCharaEvent(int phaseId)
		{
			// An unknown phase returns null rather than an empty list; CommandResource checks for
			// null.
			List<CharacterMiniEventRequest> ret = null;
			List<CommandDataChara> infoList = null;
			_HashCharaCmd.TryGetValue(phaseId, out infoList);

			if (infoList != null)
			{
				ret = new List<CharacterMiniEventRequest>();

				List<string> loopMessageString = null;
				foreach (var info in infoList)
				{
					// Types are matched as single values, so a summed type such as 6 matches no
					// case and adds nothing.
					switch ((CommandDataChara.TYPE)info.type)
					{
						case CommandDataChara.TYPE.OUT:
							//現在は削除されてます
							break;
						case CommandDataChara.TYPE.IN:
							//現在は削除されてます
							break;
						// Slots 0 and 1 are both cleared, then the row's character is put into its
						// slot and shown with one message.
						case CommandDataChara.TYPE.TALK:
							ret.Add(new CharacterMiniEventRequestCharacterOutInstant(0));
							ret.Add(new CharacterMiniEventRequestCharacterOutInstant(1));
							ret.Add(new CharacterMiniEventRequestCharacterInInstant((CharacterID)info.chara_id, info.slot));
							ret.Add(new CharacterMiniEventRequestMessage(GetCharaNameByMasterDB(info.chara_id), MessageHook(info.message)));
							break;
						case CommandDataChara.TYPE.LOOP_TALK:
							if(loopMessageString == null)
							{
								loopMessageString = new List<string>();
							}
							loopMessageString.Add(MessageHook(info.message));
							break;
						// Emits the TALK sequence for the end row's character and slot with every
						// collected line plus its own, e.g. LOOP_TALK "a", LOOP_TALK "b",
						// LOOP_TALK_END "c" give one message "a", "b", "c"; an end with nothing
						// collected adds nothing, and lines never closed by an end are dropped.
						case CommandDataChara.TYPE.LOOP_TALK_END:
							if(loopMessageString != null)
							{
								ret.Add(new CharacterMiniEventRequestCharacterOutInstant(0));
								ret.Add(new CharacterMiniEventRequestCharacterOutInstant(1));
								ret.Add(new CharacterMiniEventRequestCharacterInInstant((CharacterID)info.chara_id, info.slot));
								loopMessageString.Add(MessageHook(info.message));
								ret.Add(new CharacterMiniEventRequestMessage(GetCharaNameByMasterDB(info.chara_id), loopMessageString));
								loopMessageString = null;
							}
							break;
					}
				}
			}

			return ret;
		}

		private string GetCharaNameByMasterDB(int charaId)
		{
			var charaInfo = MasterDB.GetCharacterById(charaId);
			string name = string.Empty;

			if (charaInfo != null)
			{
				name = charaInfo.character_name;
			}

			return name;
		}

		/// <summary>
		/// The message is a format string whose {0} becomes the player's user name; any higher
		/// placeholder makes string.Format throw.
		/// </summary>
		private string MessageHook(string message)
		{
			return string.Format(message, UserData.userData.info.user_name);
		}
	}
}
