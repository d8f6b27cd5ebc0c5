/*
 * Runs a scripted tutorial as a queue of commands grouped into numbered phases. The Initialize
 * coroutine sets up the HUD parts, loads the dummy sprites and the command resource, additively
 * loads the CharacterMiniEvent scene, fills the deck-select panel and queues phase 0. Update waits
 * until the mini event reports ready. From then on, each frame starts the head command once and
 * removes it when it is marked ended. A command ends at once, on a touch callback, or on the
 * mini-event callback. When the queue empties, a pending CommandEndCallback runs; otherwise the
 * phase advances and its commands are appended. Quest commands hand control to a
 * QuestInstantTutorial and block phase shifts. Teardown restores the BGM and calls the end
 * callback.
 */
using Sollavo.Lib.Web.Api.Challenge;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BraleTor.Tutorial;
using SollaVan.Loader;



namespace SollaVan.Playing
{
    public class TutorialInstantMain : MonoBehaviour
    {
        #region Inner Types

        /// <summary>
        /// Indices into Panels, so the inspector list order must match: CHARA_STAND is element 0,
        /// DECK_SELECT element 1, and so on.
        /// </summary>
        private enum PANEL_LABEL
        {
            CHARA_STAND = 0,
            DECK_SELECT,
            NOW_LOADING,
            TOP_MENU,
            HOME,
            SIDE_MENU,
        };

        #endregion Inner Types

        #region Inspector

        public GameObject RootUi;

        /// <summary>
        /// Rebuilt by LoadDummySprite; the list index is what a SPRITE command's SpriteIndex
        /// selects.
        /// </summary>
        public List<GameObject> DummySprite;
        public List<UIPanel> Panels;

        public TutorialHudTouchRegion TouchRegion;
        public TutorialHudAppealRegion AppealRegion;
        public TutorialHudHandIcon HandIcon;

        public GameObject DummySpritePrefab;
        public List<string> DummySpriteFiles;
        public string DummySpritePath;
        public GameObject DummySpriteRoot;
        /// <summary>
        /// Applied as the localScale of each created dummy sprite.
        /// </summary>
        public Vector3 DummySpriteSize;

        #endregion Inspector

        #region Member Variables

        private bool _IsInitialized;
        private CharacterMiniEventSceneTop _CharacterMiniEvent;

        /// <summary>
        /// FIFO queue whose element 0 is the command in progress.
        /// </summary>
        private List<TutorialCommand> _Commands;
        private CommandResource _CommandResourceLoader;
        private int _PhaseId;
        /// <summary>
        /// Set by ShiftPhase and copied into _PhaseId by Update, which then appends that phase's
        /// commands.
        /// </summary>
        private int _NextPhaseId;

        #endregion Member Variables

        #region Properties

        public bool IsTutorialEnd
        {
            // For example, with PhaseMaxId 5 this becomes true once phase 5's queue drains and the
            // phase shifts to 6. Update reads it only after initialization, when the loader
            // exists.
            get { return (_PhaseId > _CommandResourceLoader.PhaseMaxId); }
        }

        private TutorialCommand _CurrentCommand
        {
            get
            {
                // An empty queue yields null, which _ProcessCommand treats as nothing to do.
                if (_Commands.Count == 0)
                {
                    return null;
                }
                return _Commands [0];
            }
        }
        #endregion Properties

        #region Unity

        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {
            // _IsInitialized is set by the mini event's ready callback, so command processing
            // waits for that scene.
            if (!_IsInitialized)
            {
                return;
            }
            if (IsTutorialEnd)//終了したら消滅
            {
                // Destroy clears _IsInitialized, so later frames return above instead of starting
                // teardown again.
                Destroy();
                return;
            }

            _UpdatePhase();
            // A shift made inside _UpdatePhase is applied in the same frame, and the new phase's
            // commands join the queue right away.
            if (_PhaseId != _NextPhaseId)
            {
                _PhaseId = _NextPhaseId;
                _Commands.AddRange(_CommandResourceLoader.GetCommands(_PhaseId));
            }
        }

        #endregion Unity

        #region TutorialMain
        /// <summary>
        /// One-shot hook: when the queue next drains, it runs instead of a phase shift, then is
        /// cleared.
        /// </summary>
        public System.Action CommandEndCallback;
        public void SetNowLodingPanel(bool active)
        {
            Panels [(int)PANEL_LABEL.NOW_LOADING].gameObject.SetActive(active);
        }

        private System.Action _TutorialEndCallBack;
        private string _LoadDirName;

        /// <summary>
        /// The order matters: the HUD parts are hidden first, the command resource must finish
        /// loading before GetCommands, and the loading panel stays up until phase 0 is queued. The
        /// callback runs at final teardown. data and rootDirName are optional.
        /// </summary>
        public IEnumerator Initialize(System.Action callback, TutorialDeckSelectData data = null, string rootDirName = null)
        {
            _TutorialEndCallBack = callback;
            _LoadDirName = rootDirName;
            // Saved so DestroyOutQuest can restore this BGM at the end.
            _CurrentBgmInfo = AudioToolkitRequest.GetCurrentBgmInfo();

            TouchRegion.Setup();
            AppealRegion.Setup();
            HandIcon.Setup();

            RootUi.SetActive(true);
            // Parent of the dummy sprites; StartQuest hides it and EndQuest shows it again.
            _DummySpriteTop = Util.Find(this.gameObject, "Panel (DummySprite)");

            SetNowLodingPanel(true);

            _PhaseId = 0;
            _CanPhaseShift = true;
            yield return StartCoroutine(LoadDummySprite());

            _Commands = new List<TutorialCommand>();

            _CommandResourceLoader = new CommandResource();
            yield return StartCoroutine(_CommandResourceLoader.Loading(this, rootDirName));

            // The additive load keeps the current scene, and yielding the AsyncOperation waits
            // until the scene is ready before its top object is looked up.
            AsyncOperation ao = Application.LoadLevelAdditiveAsync("CharacterMiniEvent");
            yield return ao;
            _CharacterMiniEvent = Util.GetComponent<CharacterMiniEventSceneTop> (Util.FindActive ("CharacterMiniEventSceneTop"));
            _CharacterMiniEvent.ReadyAnimation(new CharacterMiniEventInfo(), _OnReadyCharacterMiniEvent);

            // Without data, the deck-select panel keeps whatever labels it already has.
            if (data != null)
            {
                InitDeckSelectPanel(data);
            }

            _Commands.AddRange(_CommandResourceLoader.GetCommands(_PhaseId));
            // The main 2D UI root stays hidden during the tutorial; the setupper's end callback
            // turns it back on.
            main.objectUIRoot2D.SetActive(false);
            SetNowLodingPanel(false);
        }

        /// <summary>
        /// Removes earlier sprites under DummySpriteRoot, loads the textures, then creates one
        /// hidden UITexture object per texture. The n-th texture is paired with the n-th name in
        /// DummySpriteFiles.
        /// </summary>
        private IEnumerator LoadDummySprite()
        {
            //ダミースプライトの読み込み!
            _DummySpriteLoader = new DummySpriteLoader();
            
            foreach (Transform t in DummySpriteRoot.transform)
            {
                Util.Destroy(t.gameObject);
            }

            yield return StartCoroutine(_DummySpriteLoader.Loading(DummySpritePath, DummySpriteFiles));

            
            var texList = _DummySpriteLoader.GetDummySpriteList(DummySpriteFiles);

            //ダミースプライトリストを作る!
            DummySprite = new List<GameObject>();

            var listIndex = 0;
            foreach (var tex in texList)
            {
                var filename = DummySpriteFiles[listIndex];
                CreateDummySprite(filename, tex);
                listIndex++;
            }
            
        }

        private DummySpriteLoader _DummySpriteLoader;

        /// <summary>
        /// The object is created hidden under DummySpriteRoot at the local origin; a SPRITE command
        /// later shows it.
        /// </summary>
        private void CreateDummySprite(string objectName, Texture2D tex)
        {
            //ダミースプライトを作成!
            var uiObj = Util.Instantiate<GameObject>(DummySpritePrefab);
            uiObj.SetActive(false);
            uiObj.transform.parent = DummySpriteRoot.transform;
            uiObj.transform.localPosition = Vector3.zero;
            uiObj.transform.localScale = Vector3.one;
            uiObj.name = objectName;
            Util.GetComponent<UITexture>(uiObj).mainTexture = tex;
            // This replaces the unit scale set above with DummySpriteSize as the final size.
            uiObj.transform.localScale = new Vector3(DummySpriteSize.x, DummySpriteSize.y, DummySpriteSize.z);
            DummySprite.Add(uiObj);
        }

        private void _OnReadyCharacterMiniEvent()
        {
            _IsInitialized = true;
        }

        /// <summary>
        /// If a quest is running, its teardown finishes first and the common teardown runs in its
        /// completion callback; otherwise the common teardown runs directly.
        /// </summary>
        public void Destroy()
        {
            _IsInitialized = false;
            if (_QuestInstantTutorial != null)
            {
                _QuestInstantTutorial.InstantDestroy(() =>
                {
                    DestroyOutQuest();
                });
            }
            else
            {
                DestroyOutQuest();
            }
        }

        /// <summary>
        /// Work waits for the mini event's end animation. Then it restores the saved BGM, calls the
        /// end callback, destroys both objects and clears the loaded sprite textures.
        /// </summary>
        private void DestroyOutQuest()
        {
            _CharacterMiniEvent.EndAnimation(() =>
            {
                AudioToolkitRequest.PlayBGM(_CurrentBgmInfo.ID, false);
                _TutorialEndCallBack();
                Util.Destroy(_CharacterMiniEvent.gameObject);
                Util.Destroy(gameObject);
				if (_DummySpriteLoader != null)
				{
					 _DummySpriteLoader.Clear();
				}
            });
        }
        /// <summary>
        /// Fills the three team slots from data indices 0 to 2 and sums all nine HP, ATK and DEF
        /// values into allTeamHp. That total picks the rank sprite. For example, three teams at
        /// 1000/500/300 sum to 5400, and a rank_id of 3 shows "Teamrank03".
        /// </summary>
        private void InitDeckSelectPanel(TutorialDeckSelectData data)
        {
            // Index 1 is PANEL_LABEL.DECK_SELECT.
            var panelIndex = 1;
            if (panelIndex >= Panels.Count)
            {
                DebugTool.LogError("error");
                return;
            }
            var deckSelectPanelObj = Panels[panelIndex].gameObject;

            var teamObj = Util.Find(deckSelectPanelObj, "Window/DeckList/Offset/Deck");
            var allTeamHp = 0;
            for (int i = 0; i < 3; i++)
            {
                // i+1 with format 00 gives the child names Team01, Team02 and Team03.
                var obj = Util.Find(teamObj, string.Format("Team{0:00}", i + 1));
                Util.FindAndGetComponent<UILabel>(obj, "NumHP").text = data.Hps[i].ToString();
                Util.FindAndGetComponent<UILabel>(obj, "NumATK").text = data.Attacks[i].ToString();
                Util.FindAndGetComponent<UILabel>(obj, "NumDEF").text = data.Defences[i].ToString();
                allTeamHp += data.Hps[i];
                allTeamHp += data.Attacks[i];
                allTeamHp += data.Defences[i];
                var cardInfo = MasterDBUtil.MakeCardInfo(data.CardIds[i], 1, 1);
                var cardFace = Util.FindAndGetComponent<CardFace>(obj, "CardFace");
                cardFace.cardInfo = cardInfo;
                cardFace.autoResourceControl = true;
                cardFace.LoadCard(() => { }, null);
                cardFace.gameObject.SetActive(true);

                //カードの人物絵表示
                var uiPanel = cardFace.GetComponent<UIPanel>();
                // Removing the card face's own UIPanel leaves its widgets to be drawn by an
                // enclosing panel.
                if (uiPanel != null)
                {
                    GameObject.Destroy(uiPanel);
                }
                var mascot = Util.FindAndAddComponentIfNotExist<MascotCharaController>(obj, "CharaStand");
                mascot.SetAtlas(cardInfo);
                // The type label comes from a chain: card, then character, then character type,
                // then the message key CHARA_TYPE_{chara_type}.
                var characterInfo = MasterDB.GetCharacterById((int)cardInfo.characterID);
                var characterTypeInfo = MasterDB.GetCharacterTypeById(characterInfo.character_type);
                Util.FindAndGetComponent<UILabel>(obj, "Type").text = MasterMessage.GetMessage(MasterMessage.Situation.CardInfo, string.Format("CHARA_TYPE_{0}", characterTypeInfo.chara_type));
            }

            var userBattleRank = MasterDB.GetUserBattleRank(allTeamHp);

            Util.FindAndGetComponent<UISprite>(deckSelectPanelObj, "Window/Frame/TeamRank/Teamrank").spriteName = string.Format("Teamrank{0:00}", userBattleRank.rank_id);
        }

        /// <summary>
        /// A phase can advance only when the queue is empty, no CommandEndCallback is pending and
        /// no quest has blocked shifting.
        /// </summary>
        private void _UpdatePhase()
        {
            _ProcessCommand();

            if (_Commands.Count == 0)//コマンドが進行されたら新しいphase
            {
                if (CommandEndCallback == null)//コマンドの終了チェック
                {
                    if(_CanPhaseShift)
                    {
                        ShiftPhase();
                    }
                }
                else
                {
                    CommandEndCallback();
                    CommandEndCallback = null;
                }
            }
        }

        private void ShiftPhase()
        {
            // Based on _PhaseId, so repeated calls before Update applies the shift still target
            // the same next phase.
            _NextPhaseId = _PhaseId + 1;
        }

        /// <summary>
        /// Starts the head command once, when it is not yet initialized. Instant commands set IsEnd
        /// and are removed in the same call. TOUCH and CHARACTER_MINI_EVENT set IsInitialized and
        /// wait for a callback. DUMMY_TOUCH sets neither, so it is re-polled each frame until the
        /// mouse button goes down. At most one command is removed per frame.
        /// </summary>
        private void _ProcessCommand()
        {
            if (_CurrentCommand == null)
            {
                return;
            }

            if (!_CurrentCommand.IsInitialized)
            {
                switch (_CurrentCommand.Type)
                {
                    case TutorialCommandType.SPRITE://ダミースプライトの表示
                        // Shows only the sprite at SpriteIndex; an index outside the list hides
                        // them all.
                        for (var i = 0; i < DummySprite.Count; i++)
                        {
                            if (i == _CurrentCommand.SpriteIndex)
                            {
                                DummySprite[i].gameObject.SetActive(true);
                            }
                            else
                            {
                                DummySprite[i].gameObject.SetActive(false);
                            }
                        }
                        _CurrentCommand.IsEnd = true;
                        break;
                    case TutorialCommandType.CHARA_STAND://キャラパネルの表示
                        Panels[(int)PANEL_LABEL.CHARA_STAND].gameObject.SetActive(_CurrentCommand.CharaStandActive);
                        _CurrentCommand.IsEnd = true;
                        break;

                    case TutorialCommandType.TOUCH://タッチ領域の表示
                        HandIcon.Call(_CurrentCommand.HandPosition);
                        // _OnTouch ends this command when the region is pressed.
                        TouchRegion.Call(_CurrentCommand.TouchRegionCenter, _CurrentCommand.TouchRegionSize, _OnTouch);
                        AudioToolkitRequest.PlaySE("se_ttl_04");
                        _CurrentCommand.IsInitialized = true;
                        break;

                    case TutorialCommandType.CHARACTER_MINI_EVENT://キャラミニイベントの表示
                        _CharacterMiniEvent.StartAnimation(_CurrentCommand.CharacterMiniEventList, _OnEndCharacterMiniEvent);
                        _CurrentCommand.IsInitialized = true;
                        break;
					case TutorialCommandType.DUMMY_TOUCH:
                        if (Input.GetMouseButtonDown(0))
                        {
                            _CurrentCommand.IsEnd = true;
                        }
						break;
                    case TutorialCommandType.DELETE_HOOK_TOUCH_SCREEN:
                        _CurrentCommand.IsEnd = true;
                        break;
                    case TutorialCommandType.DECK_SELECT:
                        // An OptionValue above 0 shows the panel; 0 or less hides it.
                        Panels[(int)PANEL_LABEL.DECK_SELECT].gameObject.SetActive(_CurrentCommand.OptionValue > 0);
                        _CurrentCommand.IsEnd = true;
                        break;
                    case TutorialCommandType.Quest:
                        StartQuest(_CurrentCommand.OptionValue);
                        _CurrentCommand.IsEnd = true;
                        break;
                    case TutorialCommandType.HOME:
                        // Value 1 shows the home, side and top menus with a fixed card on the home
                        // panel; any other value hides all three.
                        if (_CurrentCommand.OptionValue == 1)
                        {
                            SetHomeCard(101001012);
                            Panels[(int)PANEL_LABEL.HOME].gameObject.SetActive(true);
                            Panels[(int)PANEL_LABEL.SIDE_MENU].gameObject.SetActive(true);
                            Panels[(int)PANEL_LABEL.TOP_MENU].gameObject.SetActive(true);
                        }
                        else
                        {
                            Panels[(int)PANEL_LABEL.HOME].gameObject.SetActive(false);
                            Panels[(int)PANEL_LABEL.SIDE_MENU].gameObject.SetActive(false);
                            Panels[(int)PANEL_LABEL.TOP_MENU].gameObject.SetActive(false);
                        }
                        _CurrentCommand.IsEnd = true;
                        break;
                }
            }

            // Removal lets the next command start on the following frame.
            if (_CurrentCommand.IsEnd)//コマンドが終了したら
            {
                _Commands.RemoveAt(0);
            }
        }

        /// <summary>
        /// The touch command is still at the head of the queue, because processing does not move
        /// past it until it ends. Ending it here lets the next frame remove it.
        /// </summary>
        private void _OnTouch()
        {
            AudioToolkitRequest.PlaySE("se_tap_01");
            _CurrentCommand.IsEnd = true;
            HandIcon.Reset();
            AppealRegion.Reset();
            TouchRegion.Reset();
        }

        private void _OnEndCharacterMiniEvent()
        {
            _CurrentCommand.IsEnd = true;
        }

        /// <summary>
        /// Appended after the queued commands; _Commands exists only once Initialize has run.
        /// </summary>
        public void CommandAdd(TutorialCommand cmd)
        {
            _Commands.Add(cmd);
        }
        #endregion TutorialMain

        private void SetHomeCard(long cardId)
        {
            GameObject obj = Panels[(int)PANEL_LABEL.HOME].gameObject;
            GameObject TemplateCard = Util.Find(obj,"Card/card_offset/Card1/CardFace");
            // Fills the home panel's template card face with the given card.
            main.SetCardFaceDirect( TemplateCard, MasterDBUtil.MakeCardInfo( cardId,1,1,false,true));
        }

        /// <summary>
        /// False while a quest runs, which holds the phase until EndQuest sets it back.
        /// </summary>
        private bool _CanPhaseShift;
        /// <summary>
        /// Parameter 1 starts the character-type quest and 2 the card-type quest. Each is told to
        /// end the tutorial with its challenge course. Parameter 3 tears down directly, and other
        /// values only log. The dummy sprites are hidden in every case.
        /// </summary>
        private void StartQuest(int parameter)
        {
            _CanPhaseShift = false;
            switch (parameter)
            {
                case 1:
                    var chara = new GameObject("QuestInstantObject");
                    var charaObject = Util.AddComponentIfNotExist<ITCharatype>(chara);
                    _QuestInstantTutorial = charaObject;
                    charaObject.Run(this,_LoadDirName, EndQuestAndTutorialEndCharaType);
                    break;
                case 2:
                    var card = new GameObject("QuestInstantObject");
                    var cardObject = Util.AddComponentIfNotExist<ITCardtype>(card);
                    _QuestInstantTutorial = cardObject;
                    cardObject.Run(this,_LoadDirName, EndQuestAndTutorialEndCardType);
                    break;
                case 3:
                    DestroyOutQuest();
                    break;
                default:
                    DebugTool.LogError("フェーズコマンドの情報に誤りがあるようです．確認が必要です．");
                    break;
            }
            _DummySpriteTop.SetActive(false);
        }

        private void EndQuest()
        {   
            // After the quest object is gone, the leftover commands are dropped, the sprites come
            // back and phase shifting resumes.
            _QuestInstantTutorial.InstantDestroy(() =>
            {
                _Commands.Clear();
                _DummySpriteTop.SetActive(true);
                _CanPhaseShift = true;
                _QuestInstantTutorial = null;
            });
        }

        private void EndQuestAndTutorialEndCharaType()
        {
            // Challenge course 2 goes with the character-type quest; the card-type one below uses
            // 3.
            StartCoroutine(EndTutorial(2));
        }

        private void EndQuestAndTutorialEndCardType()
        {
            StartCoroutine(EndTutorial(3));
        }

        /// <summary>
        /// Sends the challenge-achieve request and polls each frame while WebUtil.WaitCheck reports
        /// waiting. A nonzero response is only logged. Teardown then goes ahead either way: the
        /// quest object first, then Destroy.
        /// </summary>
        private IEnumerator EndTutorial(int challengeCourseId)
        {
            Request.ChallengeChallengeAchieve(challengeCourseId);
            while(WebUtil.WaitCheck())
            {
                yield return 0;
            }
            if (WebUtil.ResponseData(WebUtil.GetComData) != 0)
            {
                DebugTool.LogError("Error!");
            }
            _QuestInstantTutorial.InstantDestroy(()=>
            {
                Destroy();
            });          
        }

        /// <summary>
        /// Set by StartQuest; Destroy uses it to decide whether a quest must be torn down first.
        /// </summary>
        private QuestInstantTutorial _QuestInstantTutorial;
        private GameObject _DummySpriteTop;
        private AudioToolkitBgmInfo _CurrentBgmInfo;

    }
}
