/*
 * A static store for battle assets with two lifetimes: tuning tables that Initialize loads once
 * and keeps, and per-battle LWF demos and textures that ClearPartial drops. Data loading finishes
 * in an AssetHolder callback, so IsInitialized and IsLoading must be checked before the getters,
 * which dereference the tables directly. Textures are keyed by path in _Textures: Mark methods
 * only add entries, and each Load call puts every entry without a holder into one new AssetHolder.
 * Registration happens either in that batch's callback or in limited counts through
 * RegisterLoadedTexture. Demo LWFs follow the same mark-then-load order through LWF's
 * ResourceCache.
 */
using System.Collections.Generic;
using UnityEngine;
using DecodeUtil;
using MelbeRex.Data;

namespace MelbeRex
{
	// バトルのデータを読んで持つ
	// Initialize で /Archive/Battle/ の調整データ (BattleData_*.csv) を読み、キャラクターのデモ LWF と
	// テクスチャ (ステージ・カード・キャラクター画像) は Mark～ で印を付けてから Load～ でまとめて読む
	public static class BattleLoader
	{
		private const string DATA_DIRECTORY = "/Archive/Battle/";
		private const string LWF_DIRECTORY = "/Archive/Battle/Lwf/";
		private const string FACE_DIRECTORY = "/Archive/CharacterEvent/Face/";
		private const string SMALL_CARD_DIRECTORY = "/Archive/Battle/Card/Small/";
		private const string LONG_CARD_DIRECTORY = "/Archive/Battle/Card/Long/";
		/// <summary>
		/// Frame count for non-demo LWFs; demo LWFs instead use a count derived from the attacker's
		/// hit value.
		/// </summary>
		private const int NORMAL_LWF_FRAMES = 30;

		/// <summary>
		/// Holds the raw CSV assets only until _OnLoadData parses them, then is cleared.
		/// </summary>
		private static AssetHolder _DataHolder;
		private static BattleData_Common _Common;
		private static BattleData_ApCost _ApCost;
		private static BattleData_ApGaugeSpeed _ApGaugeSpeed;
		private static BattleData_BattleEffect _BattleEffect;
		private static BattleData_Lwf _Lwf;
		private static BattleData_Stage _Stage;
		/// <summary>
		/// Keyed by the parsed enum; rows whose CharacterID text does not parse are logged and left
		/// out, so lookups for them hit the fallbacks below.
		/// </summary>
		private static Dictionary<CharacterID, BattleData_Character.Data> _Characters;

		/// <summary>
		/// Marks accumulate until ClearPartial; _LoadedLwfDemos stops LoadLwfDemo from loading the
		/// same character twice in one battle.
		/// </summary>
		private static List<CharacterID> _MarkedLwfDemos = new List<CharacterID>();
		private static List<CharacterID> _LoadedLwfDemos = new List<CharacterID>();
		/// <summary>
		/// One entry per path; Owner lets ClearTexture drop one character's demo textures.
		/// </summary>
		private static Dictionary<string, BattleTexture> _Textures = new Dictionary<string, BattleTexture>();
		/// <summary>
		/// Every batch holder created since the last ClearPartial, kept so IsLoading can see
		/// pending ones and ClearPartial can release them.
		/// </summary>
		private static List<AssetHolder> _TextureHolders = new List<AssetHolder>();
		private static Camera _LwfCamera;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoading
		{
			get
			{
				if (_DataHolder != null && _DataHolder.nowLoading)
				{
					return true;
				}
				// A single unfinished texture batch is enough to keep this true.
				return _TextureHolders.Exists(holder => holder.nowLoading);
			}
		}

		// 調整データの読み込みを始める (読み終わると IsInitialized)。読み込み中・読み込み済みなら何もしない
		public static void Initialize()
		{
			// The nowLoading check stops a second call from starting a duplicate load before the
			// callback sets IsInitialized.
			if (IsInitialized || (_DataHolder != null && _DataHolder.nowLoading))
			{
				return;
			}
			AssetResource.Initialize();
			_DataHolder = new AssetHolder(AssetResource.assetLoader);
			_DataHolder.AddLoadAsset(DATA_DIRECTORY);
			_DataHolder.StartLoadAsset(_OnLoadData);
		}

		private static void _OnLoadData()
		{
			_Common = new BattleData_Common();
			_Common.SetData(DATA_DIRECTORY + "BattleData_Common.csv", _DataHolder);
			_ApCost = new BattleData_ApCost();
			_ApCost.SetData(DATA_DIRECTORY + "BattleData_ApCost.csv", _DataHolder);
			_ApGaugeSpeed = new BattleData_ApGaugeSpeed();
			_ApGaugeSpeed.SetData(DATA_DIRECTORY + "BattleData_ApGaugeSpeed.csv", _DataHolder);
			_BattleEffect = new BattleData_BattleEffect();
			_BattleEffect.SetData(DATA_DIRECTORY + "BattleData_BattleEffect.csv", _DataHolder);
			_Lwf = new BattleData_Lwf();
			_Lwf.SetData(DATA_DIRECTORY + "BattleData_Lwf.csv", _DataHolder);
			_Stage = new BattleData_Stage();
			_Stage.SetData(DATA_DIRECTORY + "BattleData_Stage.csv", _DataHolder);
			BattleData_Character character = new BattleData_Character();
			character.SetData(DATA_DIRECTORY + "BattleData_Character.csv", _DataHolder);
			_Characters = new Dictionary<CharacterID, BattleData_Character.Data>();
			// Rows with the same id overwrite earlier ones, so the last row wins.
			foreach (BattleData_Character.Data data in character.GetData())
			{
				CharacterID id;
				if (System.Enum.TryParse(data.CharacterID, out id))
				{
					_Characters[id] = data;
				}
				else
				{
					DebugTool.LogError("BattleData_Character: 不明なキャラクター " + data.CharacterID);
				}
			}
			// From here on only the parsed tables are used; the raw holder is cleared before
			// IsInitialized is set.
			_DataHolder.Clear();
			IsInitialized = true;
		}

		// バトル1回分 (デモ LWF とテクスチャ) を捨てる。調整データは残す
		public static void ClearPartial()
		{
			// Afterwards _GetTexture returns null for every path until paths are marked and loaded
			// again.
			foreach (AssetHolder holder in _TextureHolders)
			{
				holder.Clear();
			}
			_TextureHolders.Clear();
			_Textures.Clear();
			_MarkedLwfDemos.Clear();
			_LoadedLwfDemos.Clear();
		}

		public static BattleData_Common.Data GetBattleCommonData()
		{
			// Only the first row of the common table is read.
			return _Common.GetData(0);
		}

		// キャラクター毎のAPコスト (並びはランダム)
		public static List<int> GetApCostList(bool isTag)
		{
			return _ApCost.GetRandomApList(isTag);
		}

		// APゲージの演出の待ち秒数 (AP数毎, AP_PRE/AP_AFTER は前後の間)
		public static float GetApGuageSpeed(int ap_count)
		{
			BattleData_ApGaugeSpeed.Data data;
			// AP counts without a row give 0 seconds, so there is no wait.
			if (_ApGaugeSpeed.GetData().TryGetValue(ap_count, out data))
			{
				return data.Second;
			}
			return 0f;
		}

		public static BattleData_BattleEffect.Data GetBattleEffectData(int id)
		{
			// EffectID is compared as text, so id 5 matches "5" but not "05".
			return _BattleEffect.GetData().Find(data => data.EffectID == id.ToString());
		}

		public static BattleData_Stage.Data GetStageData(int stage_id)
		{
			return _Stage.GetData().Find(data => data.StageID == stage_id);
		}

		public static void SetLwfCamera(Camera camera)
		{
			_LwfCamera = camera;
		}

		// ---- デモ LWF ----

		public static int GetLwfDemoHit(CharacterID character_id, DEMO_LABEL label)
		{
			BattleData_Character.Data data;
			if (!_Characters.TryGetValue(character_id, out data))
			{
				return 0;
			}
			// The label indexes DemoHitList directly; unknown characters give 0 hits.
			return data.DemoHitList[(int)label];
		}

		public static void MarkLwfDemo(CharacterID character_id)
		{
			// Duplicate marks are ignored, so marking per card is harmless.
			if (!_MarkedLwfDemos.Contains(character_id))
			{
				_MarkedLwfDemos.Add(character_id);
			}
		}

		// 印を付けたキャラクターの攻撃側・エフェクトのデモを読む
		public static void LoadLwfDemo()
		{
			foreach (CharacterID id in _MarkedLwfDemos)
			{
				// Characters loaded earlier in this battle are skipped until ClearPartial resets
				// the list.
				if (_LoadedLwfDemos.Contains(id))
				{
					continue;
				}
				// Each label gets its ATK and EFF demo; DMG variants depend on the defender and
				// are loaded only when AttachLwfDemo asks for them.
				for (int label = 0; label < (int)DEMO_LABEL.MAX; label++)
				{
					_LoadLwfDemoData(id, id, (DEMO_LABEL)label, DEMO_TYPE.ATK);
					_LoadLwfDemoData(id, id, (DEMO_LABEL)label, DEMO_TYPE.EFF);
				}
				_LoadedLwfDemos.Add(id);
			}
		}

		// obj にデモの LWF を付けて、そのルートのムービーを返す (再生は obj がアクティブな間)
		// 攻撃の当たりは攻撃側 (ATK) のデモにだけ "hit" として入る
		public static LWF.Movie AttachLwfDemo(GameObject obj, CharacterID attack_character_id, CharacterID character_id, DEMO_LABEL label, DEMO_TYPE type)
		{
			// Loads the data first so the cache holds the path, then attaches with a frame count
			// from the attacker's hit value.
			string path = _LoadLwfDemoData(attack_character_id, character_id, label, type);
			return _AttachLwf(obj, path, LwfDemoDecoder.FrameCount(GetLwfDemoHit(attack_character_id, label)));
		}

		public static LWF.Movie AttachLwfNormal(GameObject obj, BATTLE_LWF_ID id)
		{
			BattleData_Lwf.Data data = _Lwf.GetData().Find(d => d.LwfID == (int)id);
			return _AttachLwf(obj, data.LwfPath, NORMAL_LWF_FRAMES);
		}

		private static LWF.Movie _AttachLwf(GameObject obj, string path, int frames)
		{
			// Reuses an LWFObject already on obj, so repeated attaches load into the same
			// component.
			LWFObject lwf_object = obj.GetComponent<LWFObject>();
			if (lwf_object == null)
			{
				lwf_object = obj.AddComponent<LWFObject>();
			}
			return lwf_object.Load(path, frames).rootMovie;
		}

		private static string _LoadLwfDemoData(CharacterID attack_character_id, CharacterID character_id, DEMO_LABEL label, DEMO_TYPE type)
		{
			// The path is the directory plus the demo name plus "_" and the lower-case type; for
			// DMG the lower-case defender id is appended as well, so name N with DMG against
			// defender D gives N_dmg_d.
			string path = LWF_DIRECTORY + _GetDemoName(attack_character_id, label) + "_" + type.ToString().ToLower();
			if (type == DEMO_TYPE.DMG)
			{
				path += "_" + character_id.ToString().ToLower();
			}
			int hit = GetLwfDemoHit(attack_character_id, label);
			LWF.Data data = LWF.UnityRenderer.ResourceCache.SharedInstance().LoadLWFData(path, LwfDemoDecoder.FrameCount(hit));
			if (type == DEMO_TYPE.ATK)
			{
				// Only ATK data is decoded with the hit count; that count comes from the attacker
				// even for DMG or EFF demos.
				LwfDemoDecoder.Decode(data, hit);
			}
			return path;
		}

		private static string _GetDemoName(CharacterID character_id, DEMO_LABEL label)
		{
			BattleData_Character.Data data;
			// A missing character or an empty entry is logged and falls back to the lower-case id
			// and label, for example "x/y" for CharacterID X and label Y.
			if (_Characters.TryGetValue(character_id, out data) && !string.IsNullOrEmpty(data.DemoList[(int)label]))
			{
				return data.DemoList[(int)label];
			}
			DebugTool.LogError("デモが無い " + character_id + " : " + label);
			return character_id.ToString().ToLower() + "/" + label.ToString().ToLower();
		}

		// ---- テクスチャ ----

		public static void MarkTextureFromStage(int stage_id)
		{
			// Marked with owner None, so only ClearTexture(CharacterID.None) would remove it
			// before ClearPartial.
			_MarkTexture(GetStageData(stage_id).ImagePath, CharacterID.None);
		}

		public static void MarkTextureFromCardSmallCard(CardInfo card)
		{
			_MarkTexture(SMALL_CARD_DIRECTORY + card.cardID, CharacterID.None);
		}

		public static void MarkCharacterEventTextureFromCharacter(CharacterType character_type, int player_index)
		{
			// Marks both the face image and its _mask texture.
			foreach (string path in _FacePaths(character_type.ToString(), player_index))
			{
				_MarkTexture(path, CharacterID.None);
			}
		}

		// リーダーとして出るキャラクターのデモのテクスチャ
		public static void MarkTextureFromLwfDemoAsLeader(CharacterID character_id)
		{
			for (int label = 0; label < (int)DEMO_LABEL.MAX; label++)
			{
				// Owned by the character, so ClearTexture(character_id) can drop these paths
				// later; the path is the bare demo name with no type suffix.
				_MarkTexture(LWF_DIRECTORY + _GetDemoName(character_id, (DEMO_LABEL)label), character_id);
			}
		}

		// 印の付いたテクスチャを読み、読めたものから使えるようにする
		public static void LoadTexture()
		{
			_LoadMarkedTexture(false);
		}

		// 印の付いたテクスチャを読む。使えるようにするのは RegisterLoadedTexture で少しずつ
		public static void LoadTextureWithManualRegister()
		{
			_LoadMarkedTexture(true);
		}

		// 読み終わったテクスチャを count 枚まで登録する。読み始めたものがすべて登録済みなら真
		public static bool RegisterLoadedTexture(int count)
		{
			// Entries not yet given to a batch are ignored. With 5 loaded and count 3, three are
			// registered and false is returned; a next call with 3 registers the other two and
			// returns true.
			bool done = true;
			foreach (BattleTexture texture in _Textures.Values)
			{
				if (texture.Holder == null || texture.IsRegistered)
				{
					continue;
				}
				if (texture.IsLoaded && 0 < count)
				{
					_RegisterTexture(texture);
					count--;
				}
				else
				{
					done = false;
				}
			}
			return done;
		}

		public static void ClearTexture(CharacterID character_id)
		{
			// Paths are collected first because removing from _Textures while enumerating its
			// Values would throw. Only the entries are forgotten; their holder stays until
			// ClearPartial.
			List<string> paths = new List<string>();
			foreach (BattleTexture texture in _Textures.Values)
			{
				if (texture.Owner == character_id)
				{
					paths.Add(texture.Path);
				}
			}
			paths.ForEach(path => _Textures.Remove(path));
		}

		public static Texture GetStageTexture(int stage_id)
		{
			return _GetTexture(GetStageData(stage_id).ImagePath);
		}

		public static Texture2D GetSmallCardTexture(CardInfo card)
		{
			return _GetTexture(SMALL_CARD_DIRECTORY + card.cardID);
		}

		public static Texture2D GetLongCardTexture(CardInfo card)
		{
			return _GetTexture(LONG_CARD_DIRECTORY + card.cardID);
		}

		// キャラクター画像 [0] とそのマスク [1] (player_index 0 は左向き、1 は右向き)
		public static List<Texture2D> GetCharacterEventTexture(CharacterType character_type, int player_index)
		{
			// Index 0 is the face and 1 the mask, following the order from _FacePaths.
			return _FacePaths(character_type.ToString(), player_index).ConvertAll(path => _GetTexture(path));
		}

		public static List<Texture2D> GetCharacterEventTexture(CharacterID character_id, int player_index)
		{
			return _FacePaths(character_id.ToString(), player_index).ConvertAll(path => _GetTexture(path));
		}

		private static List<string> _FacePaths(string character_name, int player_index)
		{
			// Any index other than 0 uses the _R suffix.
			string path = FACE_DIRECTORY + character_name + (player_index == 0 ? "_L" : "_R");
			return new List<string>() { path, path + "_mask" };
		}

		private static void _MarkTexture(string path, CharacterID owner)
		{
			// Re-marking a path keeps its first owner and its holder state.
			if (!_Textures.ContainsKey(path))
			{
				_Textures[path] = new BattleTexture(path, owner);
			}
		}

		private static void _LoadMarkedTexture(bool manual_register)
		{
			List<BattleTexture> textures = new List<BattleTexture>();
			foreach (BattleTexture texture in _Textures.Values)
			{
				// Only entries never assigned to a batch are taken, so repeated Load calls do not
				// reload textures.
				if (texture.Holder == null)
				{
					textures.Add(texture);
				}
			}
			// With nothing new, no empty holder is created or added to _TextureHolders.
			if (textures.Count == 0)
			{
				return;
			}
			AssetHolder holder = new AssetHolder(AssetResource.assetLoader);
			foreach (BattleTexture texture in textures)
			{
				texture.Holder = holder;
				// Each entry keeps its own batch's mode, so a later LoadTexture does not
				// auto-register entries from a manual batch.
				texture.ManualRegister = manual_register;
				holder.AddLoadAsset(texture.Path);
			}
			_TextureHolders.Add(holder);
			// The callback marks the whole batch loaded at once and registers only the auto-mode
			// entries right away.
			holder.StartLoadAsset(() =>
			{
				foreach (BattleTexture texture in textures)
				{
					texture.IsLoaded = true;
					if (!texture.ManualRegister)
					{
						_RegisterTexture(texture);
					}
				}
			});
		}

		private static void _RegisterTexture(BattleTexture texture)
		{
			// The texture comes from the entry's own batch holder, and whatever TryGetTexture2D
			// returns is stored as is.
			texture.Texture = texture.Holder.TryGetTexture2D(texture.Path);
			texture.IsRegistered = true;
		}

		private static Texture2D _GetTexture(string path)
		{
			BattleTexture texture;
			if (_Textures.TryGetValue(path, out texture))
			{
				return texture.Texture;
			}
			return null;
		}
	}
}
