/*
 * Runs one quest on top of the menu scene. Load pulls UI pieces, a character event scene and a
 * background in additively; Init takes the quest data and builds a lookup of character lines;
 * QuestStart enters PhasePlay. PhasePlay picks the next step from _Info.Round: a talk skit at the
 * start or end, the opening animation, a battle through LoadBattleScene, or the clear animation.
 * EndBattleScene copies the result back into _Info, then either advances Round and loops into
 * PhasePlay or plays game over, and both endings hand _Info to _Quest2.EndQuest. A separate path
 * shows the extra stage prompt and forwards the player's choice to _Quest2.
 */
using System.Collections.Generic;
using EvnoLix;
using UnityEngine;
using Sfs.Unity.Native.AudioToolkit;
using Sollavo.Lib.Web.Api.Quest;
using Sollavo.Lib.Battle;
using BraleTor.Csv;

namespace BraleTor
{
	public class QuestSceneTop : MonoBehaviour
	{
		/// <summary>
		/// Reads _Anime, which is set only in Init, so this must not be read before Init has run.
		/// </summary>
		public bool CharaEventLoading
		{
			get
			{
				return _Anime._CharaEventLoading;
			}
		}

		public GameObject BattleCount
		{
			get
			{
				return _BattleCount;
			}
		}

		public GameObject Bk
		{
			get
			{
				return _Bk;
			}
		}

		public GameObject GameOverAnim
		{
			get
			{
				return _GameOverAnim;
			}
		}

		public GameObject StageClear
		{
			get
			{
				return _StageClear;
			}
		}

		public GameObject StageStatus
		{
			get
			{
				return _StageStatus;
			}
		}

		public QuestInfo Info
		{
			get
			{
				return _Info;
			}
		}

		public CharacterEventSceneTop CharaEvent
		{
			get
			{
				return _CharaEventTop;
			}
		}

		/// <summary>
		/// Keyed by character id and then by word type; each list holds the lines that
		/// ConvertToDict split on "&lt;&gt;".
		/// </summary>
		public Dictionary<int, Dictionary<int, List<string>>> WordDict
		{
			get
			{
				return _WordDict;
			}
		}

		/// <summary>
		/// Each LoadLevelAdditiveAsync is awaited before its objects are looked up. The Quest scene
		/// only supplies UI: its menu pieces are moved under the existing Anchor(Menu), and then
		/// its root is destroyed.
		/// </summary>
		public System.Collections.IEnumerator Load(int bgId)
		{
			GameObject menu = main.Find("Anchor(Menu)", "UI Root (2D)");
			AsyncOperation async = Application.LoadLevelAdditiveAsync("Quest");
			yield return (object)async;
			GameObject SceneTop = Util.FindActive("Quest UI Root (2D)", true);
			GameObject AnchorMenu = Util.Find(SceneTop, "Anchor(Menu)", true);
			_BattleCount = Util.Find(AnchorMenu, "00_BattleCount", true);
			_Bk = Util.Find(AnchorMenu, "00_bk", true);
			_GameOverAnim = Util.Find(AnchorMenu, "00_GameOverAnim", true);
			_StageClear = Util.Find(AnchorMenu, "00_StageClear", true);
			_StageStatus = Util.Find(AnchorMenu, "00_StageStatus", true);
			_PanelChallengeCheck = Util.Find(AnchorMenu, "Panel(ChallengeCheck)", true);
			_PanelRaidEncount = Util.Find(AnchorMenu, "Panel(RaidEncount)", true);
			_PanelStageInfo = Util.Find(AnchorMenu, "Panel(StageInfo)", true);
			// Reparenting has to happen before the Destroy of SceneTop below, or these objects
			// would be destroyed along with it.
			_BattleCount.transform.parent = menu.transform;
			_Bk.transform.parent = menu.transform;
			_GameOverAnim.transform.parent = menu.transform;
			_StageClear.transform.parent = menu.transform;
			_StageStatus.transform.parent = menu.transform;
			_PanelChallengeCheck.transform.parent = menu.transform;
			_PanelRaidEncount.transform.parent = menu.transform;
			_PanelStageInfo.transform.parent = menu.transform;
			// The three panels stay hidden until the extra stage flow or the stage info popup
			// shows them.
			_PanelChallengeCheck.SetActive(false);
			_PanelRaidEncount.SetActive(false);
			_PanelStageInfo.SetActive(false);
			_StageInfoPopup = Util.AddComponentIfNotExist<StageInfoPopup>(base.gameObject);
			_StageInfoPopup.InitGameObject(_PanelStageInfo);
			// Only logs the names of the audio sources found under the scene root.
			AudioSource[] alist = SceneTop.GetComponentsInChildren<AudioSource>(true);
			int i;
			for (i = 0; i < alist.Length; i++)
			{
				AudioSource audio = alist[i];
				DebugTool.Log("find audio:" + audio.name);
			}
			Object.Destroy(SceneTop);
			async = Application.LoadLevelAdditiveAsync("CharacterEvent");
			yield return (object)async;
			// Waits one more frame after the load before looking up CharacterEventSceneTop.
			yield return (object)0;
			_CharaEventTop = Util.GetComponent<CharacterEventSceneTop>(Util.FindActive("CharacterEventSceneTop", true), true);
			async = Application.LoadLevelAdditiveAsync("Background");
			yield return (object)async;
			yield return (object)0;
			_BackgroundTop = Util.FindActive("BackgroundTop", true);
			Sollavo.Game.Background.Loader loader = new Sollavo.Game.Background.Loader();
			// bgId selects a background row in MasterDB, and its name becomes part of the texture
			// path: a background_name of X loads /Archive/Quest/Background/X.
			string bgname = MasterDB.GetBackgroundById(bgId).background_name;
			yield return StartCoroutine(loader.SetBackgroundTexture(_BackgroundTop, "/Archive/Quest/Background/" + bgname));
		}

		/// <summary>
		/// Resets the per-quest state and creates a new QuestAnime. It then yields each frame while
		/// the character event is loading, so a caller waiting on this coroutine resumes with the
		/// event ready.
		/// </summary>
		public System.Collections.IEnumerator Init(QuestInfo Info, Quest2 quest2)
		{
			_Info = Info;
			_Quest2 = quest2;
			_WordDict = ConvertToDict(Info.Words);
			_IsBattle = false;
			_Anime = new QuestAnime(this, Info);
			while (_Anime._CharaEventLoading)
			{
				yield return (object)0;
			}
		}

		/// <summary>
		/// Hides the five objects exposed by properties and leaves the three panels as they are.
		/// </summary>
		public void Hide()
		{
			_BattleCount.SetActive(false);
			_Bk.SetActive(false);
			_GameOverAnim.SetActive(false);
			_StageClear.SetActive(false);
			_StageStatus.SetActive(false);
		}

		/// <summary>
		/// StartCoroutine runs CharacterEventDestroy up to its first yield at once, so EndAnimation
		/// is called on _CharaEventTop before the field is cleared below. Unity defers
		/// Object.Destroy to the end of the frame.
		/// </summary>
		public void Destroy()
		{
			StartCoroutine(CharacterEventDestroy());
			Object.Destroy(_BattleCount);
			Object.Destroy(_Bk);
			Object.Destroy(_GameOverAnim);
			Object.Destroy(_StageClear);
			Object.Destroy(_StageStatus);
			Object.Destroy(_PanelChallengeCheck);
			Object.Destroy(_PanelRaidEncount);
			Object.Destroy(_PanelStageInfo);
			Object.Destroy(_CharaEventTop.gameObject);
			Object.Destroy(_BackgroundTop);
			_BattleCount = null;
			_Bk = null;
			_GameOverAnim = null;
			_StageClear = null;
			_StageStatus = null;
			_CharaEventTop = null;
			_BackgroundTop = null;
		}

		/// <summary>
		/// Does nothing while the character event is still loading. Otherwise it yields until
		/// EndAnimation reports completion through its callback.
		/// </summary>
		private System.Collections.IEnumerator CharacterEventDestroy()
		{
			if (!_Anime._CharaEventLoading)
			{
				bool isDeleting = true;
				_CharaEventTop.EndAnimation(delegate
				{
					isDeleting = false;
				});
				while (isDeleting)
				{
					yield return (object)0;
				}
			}
		}

		/// <summary>
		/// QuestStart and TalkEnd both restart PhasePlay, which derives every choice from _Info, so
		/// one entry point serves a fresh start and a resume after a talk.
		/// </summary>
		public void QuestStart()
		{
			StartCoroutine(PhasePlay());
		}

		public void TalkEnd()
		{
			StartCoroutine(PhasePlay());
		}

		/// <summary>
		/// Returns null once Round has passed the last phase, which PhasePlay treats as the quest
		/// being cleared. With 3 phases, Rounds 0 to 2 return a phase and Round 3 returns null.
		/// </summary>
		public PhaseInfo NowPhase()
		{
			if (_Info.Round < _Info.BattlePhases.Count)
			{
				return _Info.BattlePhases[_Info.Round];
			}
			return null;
		}

		/// <summary>
		/// Used at Round 0 to take the leader shown in the opening animation from the enemy of the
		/// final phase.
		/// </summary>
		public PhaseInfo LastPhase()
		{
			return _Info.BattlePhases[_Info.BattlePhases.Count - 1];
		}

		/// <summary>
		/// Returns a new list, so callers may change it without touching _WordDict. The list is
		/// never empty: with no lines for that charaId and type it holds a single empty string.
		/// </summary>
		public List<string> GetWord(int charaId, int type)
		{
			List<string> lst = new List<string>();
			if (_WordDict.ContainsKey(charaId))
			{
				Dictionary<int, List<string>> value;
				_WordDict.TryGetValue(charaId, out value);
				if (value.ContainsKey(type))
				{
					List<string> word;
					value.TryGetValue(type, out word);
					lst.AddRange(word);
				}
			}
			if (lst.Count < 1)
			{
				lst.Add(string.Empty);
			}
			return lst;
		}

		/// <summary>
		/// Re-entered after each skit and each won battle. Every branch ends with yield break after
		/// handing control to a callback that either calls back in or ends the quest.
		/// </summary>
		private System.Collections.IEnumerator PhasePlay()
		{
			PhaseInfo phase = NowPhase();
			DebugTool.Log(string.Format("Phase Number: {0}", (phase == null) ? 0 : phase.Number));
			_BackgroundTop.SetActive(true);
			if (_Info.Round == 0)
			{
				// PlayedTalkStart is set before the skit starts, so the re-entry from the skit
				// callback goes straight to the opening. An Opt value of 0 or less means no event.
				// If none of the three is set, the flag is still set and the opening plays in this
				// same call.
				if (!_Info.PlayedTalkStart)
				{
					_Info.PlayedTalkStart = true;
					if (_Info.TalkPhaseStart != null)
					{
						List<int> eventList = new List<int>();
						if (_Info.TalkPhaseStart.Opt1 > 0)
						{
							eventList.Add(_Info.TalkPhaseStart.Opt1);
						}
						if (_Info.TalkPhaseStart.Opt2 > 0)
						{
							eventList.Add(_Info.TalkPhaseStart.Opt2);
						}
						if (_Info.TalkPhaseStart.Opt3 > 0)
						{
							eventList.Add(_Info.TalkPhaseStart.Opt3);
						}
						if (eventList.Count > 0)
						{
							QuestSkit.SkitPlay(eventList, delegate
							{
								StartCoroutine(PhasePlay());
							});
							yield break;
						}
					}
				}
				// At Round 0 the first battle goes through the opening animation, which calls
				// LoadBattleScene when it finishes, instead of taking the direct path at the end.
				if (_Info.PlayedTalkStart)
				{
					QuestEnemyData enemy = MasterDBQuestEnemy.GetEnemyDataById(phase.Opt1);
					QuestEnemyData talkenemy = MasterDBQuestEnemy.GetEnemyDataById(LastPhase().Opt1);
					_BattleInfo = Sollavo.Lib.Battle.Util.MakeBattleInfo(_Info.QuestId, enemy, _Info.BattleResult, phase.Opt2, phase.Opt3, phase.OptStr, _Info.boostHp, _Info.boostAp, _Info.boostSc, _Info.usedBoostHp);
					Deck enemyDeck = Sollavo.Lib.Battle.Util.GetEnemyDeckFromMember(talkenemy);
					CardInfo card = enemyDeck.GetLeaderCardInfo();
					AudioToolkitRequest.PlayBGM(_Info.QuestBgmId, false);
					StartCoroutine(_Anime.PlayStart(enemy, GetDropRewardTopOne(phase), card.characterID, GetEnemyWords((int)card.characterID, talkenemy.qe_encounter_message), delegate
					{
						StartCoroutine(LoadBattleScene());
					}));
					yield break;
				}
			}
			// Past the last phase the order is: the optional end skit, then the clear animation,
			// then EndQuest. PlayedTalkEnd guards re-entry in the same way PlayedTalkStart does.
			if (phase == null)
			{
				if (!_Info.PlayedTalkEnd)
				{
					_Info.PlayedTalkEnd = true;
					if (_Info.TalkPhaseEnd != null)
					{
						List<int> eventList = new List<int>();
						if (_Info.TalkPhaseEnd.Opt1 > 0)
						{
							eventList.Add(_Info.TalkPhaseEnd.Opt1);
						}
						if (_Info.TalkPhaseEnd.Opt2 > 0)
						{
							eventList.Add(_Info.TalkPhaseEnd.Opt2);
						}
						if (_Info.TalkPhaseEnd.Opt3 > 0)
						{
							eventList.Add(_Info.TalkPhaseEnd.Opt3);
						}
						if (eventList.Count > 0)
						{
							QuestSkit.SkitPlay(eventList, delegate
							{
								StartCoroutine(PhasePlay());
							});
							yield break;
						}
					}
				}
				AudioToolkitRequest.PlayBGM(_Info.QuestBgmId, false);
				StartCoroutine(_Anime.PlayClear(delegate
				{
					_Quest2.EndQuest(_Info);
				}));
				yield break;
			}
			// Rounds after the first go straight into battle. The background stays hidden until
			// the battle scene is ready.
			_BackgroundTop.SetActive(false);
			QuestEnemyData enemy2 = MasterDBQuestEnemy.GetEnemyDataById(phase.Opt1);
			_BattleInfo = Sollavo.Lib.Battle.Util.MakeBattleInfo(_Info.QuestId, enemy2, _Info.BattleResult, phase.Opt2, phase.Opt3, phase.OptStr, _Info.boostHp, _Info.boostAp, _Info.boostSc, _Info.usedBoostHp);
			CardInfo card2 = null;
			int i = Deck.DECK_ROW_MAX;
			while (i > 0)
			{
				CardInfo targetCard = _BattleInfo.Users[1].Deck.GetDeckCardInfo(i, 1).cardInfo;
				if (targetCard != null)
				{
					card2 = targetCard;
					break;
				}
				i--;
			}
			StartCoroutine(LoadBattleScene());
		}

		/// <summary>
		/// A non-empty enemy message is split on "&lt;&gt;" with empty pieces dropped, so
		/// "Hi&lt;&gt;&lt;&gt;Go" gives Hi and Go. Without a message, the character's type 2 lines
		/// are used. Unlike ConvertToDict, no line break replacement happens here.
		/// </summary>
		private List<string> GetEnemyWords(int enemyCharaId, string enemyMsg)
		{
			List<string> retList = null;
			if (enemyMsg.Length > 0)
			{
				retList = new List<string>();
				string[] wordArray = new string[1] { "<>" };
				string[] words = enemyMsg.Split(wordArray, System.StringSplitOptions.RemoveEmptyEntries);
				string[] array = words;
				foreach (string word in array)
				{
					retList.Add(word);
				}
			}
			else
			{
				retList = GetWord(enemyCharaId, 2);
			}
			return retList;
		}

		/// <summary>
		/// Advances to the next phase and saves _Info, so a saved quest resumes at the phase after
		/// the won battle.
		/// </summary>
		private void SeedRound()
		{
			_Info.Round++;
			_Quest2.QuestInfoSave(_Info);
		}

		/// <summary>
		/// Groups words by charaId and then by type, creating the inner dictionary and list on
		/// first use. Entries that repeat a pair append to the same list: for charaId 5 and type 2,
		/// "A&lt;&gt;B" followed by "C" gives [A, B, C].
		/// </summary>
		private Dictionary<int, Dictionary<int, List<string>>> ConvertToDict(List<Sollavo.Lib.Web.Api.Versus.CharacterWord> Words)
		{
			Dictionary<int, Dictionary<int, List<string>>> Dict = new Dictionary<int, Dictionary<int, List<string>>>();
			foreach (Sollavo.Lib.Web.Api.Versus.CharacterWord word in Words)
			{
				Dictionary<int, List<string>> DictCharaId;
				if (Dict.ContainsKey(word.charaId))
				{
					Dict.TryGetValue(word.charaId, out DictCharaId);
				}
				else
				{
					DictCharaId = new Dictionary<int, List<string>>();
					Dict.Add(word.charaId, DictCharaId);
				}
				List<string> lstType;
				if (DictCharaId.ContainsKey(word.type))
				{
					DictCharaId.TryGetValue(word.type, out lstType);
				}
				else
				{
					lstType = new List<string>();
					DictCharaId.Add(word.type, lstType);
				}
				// The C# literal is two backslashes followed by n, so text holding those three
				// characters gets a real line break before the split.
				string pat = word.word.Replace("\\\\n", "\n");
				string[] delimiter = new string[1] { "<>" };
				string[] words = pat.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
				string[] array = words;
				foreach (string wordstr in array)
				{
					lstType.Add(wordstr);
				}
			}
			return Dict;
		}

		/// <summary>
		/// Returns the first reward in enumeration order, or null when the phase has no rewards.
		/// </summary>
		private RewardInfo GetDropRewardTopOne(PhaseInfo phase)
		{
			RewardInfo retInfo = null;
			foreach (RewardInfo info in phase.Rewards)
			{
				retInfo = info;
				break;
			}
			return retInfo;
		}

		/// <summary>
		/// The order matters here. The character event is torn down first, the Battle scene loads
		/// only after _CharaEventLoading is false again, and the battle parameters are filled only
		/// once that scene exists.
		/// </summary>
		private System.Collections.IEnumerator LoadBattleScene()
		{
			main.SetNowLodingPanel(true);
			Hide();
			// Set to true here so the wait loop below blocks until the end animation's callback
			// has cleared the character event and called Ready.
			_Anime._CharaEventLoading = true;
			_CharaEventTop.EndAnimation(delegate
			{
				GameObject destroyObject = Util.FindActive("CharacterEventManagerMain(Clone)", true);
				foreach (Transform child in destroyObject.transform)
				{
					Object.Destroy(child.gameObject);
				}
				_CharaEventTop.Clear();
				_Anime.Ready();
			});
			while (_Anime._CharaEventLoading)
			{
				yield return (object)0;
			}
			AsyncOperation async = Application.LoadLevelAdditiveAsync("Battle");
			yield return (object)async;
			yield return (object)0;
			_Quest2.QuestInfoReset();
			_BattleInfo.Parameter.AreaPhase = _Quest2._SelectArea.area_phase;
			// Round counts from 0 and CurrentRound from 1, so Round 0 gives CurrentRound 1.
			_BattleInfo.Parameter.CurrentRound = Info.Round + 1;
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2", true), true);
			// The menu UI and the touch effect camera are switched off only once the battle is
			// ready; EndBattleScene switches them back on.
			top.ReadyAnimation(_BattleInfo, delegate
			{
				main.SetNowLodingPanel(false);
				main.objectUIRoot2D.SetActive(false);
				main.objectTouchEffectCamera.SetActive(false);
				AudioToolkitRequest.StopAll(0.1f);
				_BackgroundTop.SetActive(true);
				top.StartAnimation(delegate
				{
					EndBattleScene();
				});
				_IsBattle = true;
			});
		}

		/// <summary>
		/// Runs from the battle's end callback. It tears down the battle scene and copies the
		/// result, the record and the HP boost use into _Info. It then refreshes the condition
		/// results and branches on win or loss.
		/// </summary>
		private void EndBattleScene()
		{
			BattleSceneTop2 top = Util.GetComponent<BattleSceneTop2>(Util.FindActive("BattleSceneTop2", true), true);
			top.Clear();
			Object.Destroy(top.gameObject);
			main.objectUIRoot2D.SetActive(true);
			main.objectTouchEffectCamera.SetActive(true);
			_Info.BattleResult = _BattleInfo.Result;
			_Info.BattleRecords.Add(_BattleInfo.Record);
			_Info.usedBoostHp = _BattleInfo.Parameter.IsUsedBoostHp;
			MelbeRex.BattleInfoCondition.init(_Info.QuestId, _Info.AreaNumber);
			Dictionary<string, bool> lst = MelbeRex.BattleInfoCondition.result;
			// A null result leaves the previous resultCondtion in place.
			if (null != lst)
			{
				_Info.resultCondtion = lst;
			}
			AudioToolkitRequest.StopBGM(0f);
			_IsBattle = false;
			if (_Info.BattleResult.ResultType == BATTLE_RESULT_TYPE.WIN)
			{
				SeedRound();
				StartCoroutine(PhasePlay());
			}
			else
			{
				StartCoroutine(_Anime.PlayGameOver(delegate
				{
					_Quest2.EndQuest(_Info);
				}));
			}
		}

		/// <summary>
		/// Stores the arguments for OnButtonStageInfo and OnButtonTry, which run later from the
		/// panel's buttons.
		/// </summary>
		public void ShowExtraStageConfirm(QuestData questData, QuestAreaData questAreaData, long esId, int esType, string questKey)
		{
			_ExtraQuestData = questData;
			_ExtraQuestAreaData = questAreaData;
			_EsId = esId;
			_EsType = esType;
			_QuestKey = questKey;
			StartCoroutine(CoShowExtraStageConfirm());
		}

		private System.Collections.IEnumerator CoShowExtraStageConfirm()
		{
			yield return StartCoroutine(PlayExtraEncount());
			// The buttons are wired by method name, so renaming OnButtonBack, OnButtonStageInfo or
			// OnButtonTry would leave a button sending a message that no method receives.
			main.SetButtonMessage(Util.Find(_PanelChallengeCheck, "Button_Back/Background", true), "OnButtonBack", base.gameObject);
			main.SetButtonMessage(Util.Find(_PanelChallengeCheck, "Button_Info/Background", true), "OnButtonStageInfo", base.gameObject);
			main.SetButtonMessage(Util.Find(_PanelChallengeCheck, "Button_Ok/Background", true), "OnButtonTry", base.gameObject);
			Util.FindAndGetComponent<UILabel>(_PanelChallengeCheck, "Button_Back/label").text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "STAGE_NOT_TRY");
			Util.FindAndGetComponent<UILabel>(_PanelChallengeCheck, "Button_Info/label").text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "STAGE_INFO");
			Util.FindAndGetComponent<UILabel>(_PanelChallengeCheck, "Button_Ok/label").text = MasterMessage.GetMessage(MasterMessage.Situation.Button, "STAGE_TRY");
			Util.FindAndGetComponent<UILabel>(_PanelChallengeCheck, "Label").text = MasterMessage.GetMessage(MasterMessage.Situation.Quest, "EXTRA_STAGE_ANNOUNCE");
			_PanelChallengeCheck.SetActive(true);
		}

		/// <summary>
		/// Plays the encounter animation and a sound effect while the current BGM fades out. After
		/// 4 seconds the same BGM restarts, and its volume ramps from 0.5 to 1 over 2 seconds, for
		/// example 0.75 after one second. If the animation ends before 4 seconds, the BGM is
		/// restarted at the end instead.
		/// </summary>
		private System.Collections.IEnumerator PlayExtraEncount()
		{
			_PanelRaidEncount.SetActive(true);
			Animation challengerAnime = Util.GetComponent<Animation>(_PanelRaidEncount, true);
			string animeLabel = "RaidEncount";
			challengerAnime.Play(animeLabel);
			AudioToolkitRequest.PlaySE("se_rival_log01");
			AudioToolkitBgmInfo bgmInfo = AudioToolkitRequest.GetCurrentBgmInfo();
			AudioToolkitRequest.StopBGM(0.2f);
			float bgmStopTime = 4f;
			float playtime = 0f;
			bool isplaybgm = false;
			while (challengerAnime.IsPlaying(animeLabel))
			{
				if (isplaybgm)
				{
					// playtime stops growing at about 2, so the volume levels off near 1; it is
					// set to exactly 1 after the loop.
					AudioToolkitRequest.SfsSetBgmVolume(0.5f * playtime / 2f + 0.5f);
					if (playtime < 2f)
					{
						playtime += Time.deltaTime;
					}
				}
				if (0f < bgmStopTime)
				{
					bgmStopTime -= Time.deltaTime;
				}
				else if (!isplaybgm)
				{
					AudioToolkitRequest.PlayBGM(bgmInfo.ID, false, true);
					isplaybgm = true;
				}
				yield return (object)0;
			}
			if (isplaybgm)
			{
				AudioToolkitRequest.SfsSetBgmVolume(1f);
			}
			else
			{
				AudioToolkitRequest.PlayBGM(bgmInfo.ID, false, true);
			}
			_PanelRaidEncount.SetActive(false);
		}

		/// <summary>
		/// Choosing yes runs _Quest2.ExtraBack; choosing no just closes the dialog.
		/// </summary>
		public void OnButtonBack()
		{
			main.GeneralDialog2(MasterMessage.GetMessage(MasterMessage.Situation.Quest, "EXTRA_NO_TRY_POPUP_TITLE"), MasterMessage.GetMessage(MasterMessage.Situation.Quest, "EXTRA_NO_TRY_POPUP_MESSAGE"), MasterMessage.GetMessage(MasterMessage.Situation.Button, "YES"), MasterMessage.GetMessage(MasterMessage.Situation.Button, "NO"), delegate
			{
				_Quest2.ExtraBack();
			}, delegate
			{
			});
		}

		public void OnButtonStageInfo()
		{
			AreaListItem item = new AreaListItem(_ExtraQuestData, _ExtraQuestAreaData);
			_StageInfoPopup.Show(item);
		}

		public void OnButtonTry()
		{
			_Quest2.ExtraTry(_ExtraQuestData, _ExtraQuestAreaData, _EsId, _EsType, _QuestKey);
		}

		/// <summary>
		/// Passed to _Quest2 by QuestInfoSave and EndQuest. Round, the talk flags and the battle
		/// results are all written into it by this class.
		/// </summary>
		private QuestInfo _Info;

		protected GameObject _BattleCount;

		protected GameObject _Bk;

		protected GameObject _GameOverAnim;

		protected GameObject _StageClear;

		protected GameObject _StageStatus;

		protected GameObject _PanelChallengeCheck;

		protected GameObject _PanelRaidEncount;

		protected GameObject _PanelStageInfo;

		protected QuestAnime _Anime;

		protected CharacterEventSceneTop _CharaEventTop;

		protected GameObject _BackgroundTop;

		private Quest2 _Quest2;

		protected StageInfoPopup _StageInfoPopup;

		protected BattleInfo2 _BattleInfo;

		protected bool _IsBattle;

		protected Dictionary<int, Dictionary<int, List<string>>> _WordDict;

		/// <summary>
		/// Set by ShowExtraStageConfirm and read only by the extra stage button handlers.
		/// </summary>
		protected QuestData _ExtraQuestData;

		protected QuestAreaData _ExtraQuestAreaData;

		protected long _EsId;

		protected int _EsType;

		protected string _QuestKey;
	}
}
