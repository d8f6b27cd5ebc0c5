/*
 * Runs the main stage of a battle as a per-frame state machine. The caller invokes PhaseProcess
 * with a BattlePhaseManager and reads back HALT (stay in this phase) or FORWARD (advance).
 * Initialize must run first: it stores the battle data, camera and tag client, and hooks the
 * static BattleTurnNormal damage callbacks. MAIN_SETUP then builds the HUD, and the later phases
 * move through waves and rounds into a turn loop. That loop plays a swap presentation, fills AP,
 * updates the current BattleTurnNormal, handles super combos (SC), detects knockouts and picks the
 * next attacker into the BattleTurnManager queue. Most battle state lives in the static
 * BattleInfoInternal, where Players[0] drives the left HUD and bottom menu. Tag battles exchange
 * commands through TagNetworkClient, and tutorials run a reserved-step machine that freezes
 * Time.timeScale.
 */
namespace MelbeRex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using SollaVan.Playing;
    using MelbeRex.Tag;
    using MelbeRex.Tag.Cmd;

    /// <summary>
    /// The prefab and renderer fields are public and used as given. Every HUD field stays null
    /// until MAIN_SETUP runs _SetBattleHud, so code that can run earlier checks for null first.
    /// Initialize must be called before the first PhaseProcess, because the tag client and turn
    /// manager are only assigned there.
    /// </summary>
    public class BattleManagerMain : MonoBehaviour
    {/*
     メイン処理
     */

        public GameObject PrefabLwfDemoPlayer;
        /// <summary>
        /// Both LWF prefabs are passed to the BattleTurnFinish finish presentation. Only the demo
        /// prefab is also used for every BattleTurnNormal built in this class.
        /// </summary>
        public GameObject PrefabLwfNormalPlayer;
        /// <summary>
        /// Instantiated once in _SetBattleHud; all the BattleHud* components below are fetched from
        /// that single instance.
        /// </summary>
        public GameObject PrefabBattleHud;
        /// <summary>
        /// Switched on in the first frame of MAIN_SETUP and off again once the intro HUD stops
        /// being busy in MAIN_START.
        /// </summary>
        public Renderer BattleBgBlackoutRenderer;
        /// <summary>
        /// Gets the stage texture from BattleLoader using the stage ID. _SetAkebonoFinish hides it
        /// and re-shows it during an SC finish.
        /// </summary>
        public Renderer BattleBgStageRenderer;
        /// <summary>
        /// The blue, red, star, stun and character renderers are the SC backdrop. Side 0 uses blue
        /// and the L character renderer, and side 1 uses red and R. All nine are switched off
        /// together whenever an SC turn executes or ends.
        /// </summary>
        public Renderer BattleBgBlueRenderer;
        public Renderer BattleBgRedRenderer;
        /// <summary>
        /// Shown when a dequeued turn has IsSpPrepare set, which marks the stun-only turn inserted
        /// before a demoId &gt;= 3 super combo.
        /// </summary>
        public Renderer BattleBgStunRenderer;
        public Renderer BattleBgBlueStarSideRenderer;
        public Renderer BattleBgBlueStarUpRenderer;
        public Renderer BattleBgRedStarSideRenderer;
        public Renderer BattleBgRedStarUpRenderer;
        /// <summary>
        /// The L and R character renderers get a main texture and a mask texture from
        /// BattleLoader.GetCharacterEventTexture when a stun-prepare turn starts.
        /// </summary>
        public Renderer BattleBgCharaLRenderer;
        public Renderer BattleBgCharaRRenderer;
        /// <summary>
        /// Read-only view of _NeedNextWave. It is cleared at wave start and on retire or
        /// disconnect, and this class never sets it to true.
        /// </summary>
        public bool NeedNextWave { get { return this._NeedNextWave; } }
        /// <summary>
        /// Read-only view of _NeedNextRound. It becomes true when a round's setup finishes and
        /// false when _BattleFinish reports that one side is wiped out. It is set back to true in
        /// the recover phase.
        /// </summary>
        public bool NeedNextRound { get { return this._NeedNextRound; } }

        /*
        private データ定義
        */
        private BattleInfo2 _Info;
        /// <summary>
        /// Character IDs whose textures were requested by the last _RequestLoadTexture. The next
        /// request compares against this list to decide what to unload and what to load.
        /// </summary>
        private List<CharacterID> _LoadedCharacters;
        /// <summary>
        /// Handed to BattleLoader.SetLwfCamera in the first frame of MAIN_SETUP.
        /// </summary>
        private Camera _LwfCamera;

        private bool _IsLoading;

        //HUD情報
        private GameObject _BattleHud;

        //Turn情報
        private BattleTurnStart _StartTurn;
        /// <summary>
        /// The turn now being played, or null between turns. Many branches treat null as "the
        /// previous action has finished", so it must be nulled whenever a turn is destroyed or
        /// paused.
        /// </summary>
        private BattleTurnNormal _CurrentTurn;
        /// <summary>
        /// Queue of BattleInfoTurn entries. LastTurn is read for the flags and effects of the most
        /// recently started turn. Cleared on knockout, retire and Terminate.
        /// </summary>
        private BattleTurnManager _TurnManager;
        /// <summary>
        /// Created in the first frame of MAIN_FINISH and updated by the finish, recover and
        /// win/lose phases until IsEnd. It is then destroyed and set to null.
        /// </summary>
        private BattleTurnFinish _FinishTurn;
        /// <summary>
        /// Which side attacks this turn, 0 or 1. It is reset to 0 at each wave and flipped with
        /// (index + 1) % 2 during each turn swap except the first.
        /// </summary>
        private int _CurrentTurnPlayerIndex;
        /// <summary>
        /// True from the moment a stun-style SC (demoId &gt;= 3) is queued until its delayed
        /// execution. While true, further SC requests are not started.
        /// </summary>
        private bool _ScPrepare;
        /// <summary>
        /// Counts down from SC_EXEC_WAIT_TIME in scaled time. Reaching zero sets ScExec for
        /// whichever side is casting.
        /// </summary>
        private float _ScPrepareTimer;
        /// <summary>
        /// Set to a random value when side 1 commits an attack. While it is nonzero and side 1 is
        /// attacking, each frame rolls whether the enemy fires its SC.
        /// </summary>
        private float _EnemySkillCastTimer;
        /// <summary>
        /// Reported through NeedNextWave.
        /// </summary>
        private bool _NeedNextWave;
        /// <summary>
        /// Reported through NeedNextRound. _BattleMainFinishProcess uses it to tell a final KO
        /// (false) from a mid-battle knockout (true).
        /// </summary>
        private bool _NeedNextRound;
        /// <summary>
        /// Turn-swap stage: NONE, FIRST_WIPE_WAIT, WAIT_POPUP, SECOND_WIPE_WAIT,
        /// SECOND_WIPE_END_WAIT, then back to NONE. _ScExecCallback refuses SC presses while this
        /// is FIRST_WIPE_WAIT.
        /// </summary>
        private BattleTurnSwapStep _TurnSwapStep;

        //テクスチャプリロード情報
        private int _PreloadTextureSpeed;

        //BattleHud
        private BattleHudPause _HudPause;
        /// <summary>
        /// Each remaining HUD component is taken from the single instantiated HUD object with
        /// GetComponent, so it is null if the prefab lacks that component.
        /// </summary>
        private BattleHudIntro _HudIntro;
        private BattleHudBossWarning _HudBossWarning;
        /// <summary>
        /// The two player panels are the same component type, told apart by HudIdentifier "L" and
        /// "R" in _SetBattleHud.
        /// </summary>
        private BattleHudPlayer _HudPlayerL;
        private BattleHudPlayer _HudPlayerR;
        private BattleHudSpMessage _HudSpMessage;
        private BattleHudSkillIcon _HudBottomMenu;
        private BattleHudSkillEffect _HudSkillEffect;
        private BattleHudInfoBcSkillCast _HudInfoBcSkillCast;
        private BattleHudInfoFinishCharacter _HudInfoFinishCharacter;
        private BattleHudInfoPopupSkillName _HudInfoPopupSkillName;
        private BattleHudPostSkillTimeResume _HudPostSkillTimeResume;
        private BattleHudPostWipe _HudPostWipe;
        private BattleHudPopupRoundFight _HudInfoPopupRoundFight;
        private BattleHudPopupKo _HudInfoPopupKo;
        /// <summary>
        /// The player-turn and enemy-turn popups share a type and are told apart by HudIdentifier
        /// "PlayerTurn" and "EnemyTurn".
        /// </summary>
        private BattleHudPopupTurn _HudInfoPopupPlayerTurn;
        private BattleHudPopupTurn _HudInfoPopupEnemyTurn;
        private BattleHudPopupWinLose _HudInfoPopupWinLose;
        private BattleHudPopupConnection _HudInfoPopupConnection;
        private BattleHudInfoDamageCount _HudInfoPopupDamageCount;
        private BattleHudInfoTurnStartCard _HudInfoTurnStartCard;
        private BattleHudBoostItem _HudBoostItem;
        private BattleHudTagStamp _HudTagStamp;

        //Tag
        private TagNetworkClient _TagNetworkClient;

        //Tutorial
        private TutorialHudHandIcon _TutorialHandIcon;
        /// <summary>
        /// The tutorial HUD pieces are looked up by object name in _TutorialInitialize, and only
        /// when TutorialPattern is nonzero.
        /// </summary>
        private TutorialHudTouchRegion _TutorialTouchRegion;
        private TutorialHudAppealRegion _TutorialAppealRegion;
        /// <summary>
        /// Plays the message sequences built in _TutorialStartEvent and calls _TutorialOnEndEvent
        /// when a sequence finishes.
        /// </summary>
        private CharacterMiniEventSceneTop _TutorialCharacterMiniEvent;
        /// <summary>
        /// The tutorial step currently shown. A step is pending while this differs from
        /// _NextTutorialStep.
        /// </summary>
        private TUTORIAL_STEP _TutorialStep;
        /// <summary>
        /// The step most recently accepted by _TutorialReserve. It becomes _TutorialStep once
        /// _NextTutorialTimer runs out.
        /// </summary>
        private TUTORIAL_STEP _NextTutorialStep;
        /// <summary>
        /// Set when the player finishes the current step. It lets _TutorialReserve accept the step
        /// whose enum value is one higher.
        /// </summary>
        private bool _IsTutorialStepDone;
        /// <summary>
        /// Delay in scaled seconds before a reserved step is shown.
        /// </summary>
        private float _NextTutorialTimer;
        /// <summary>
        /// Applied to Time.timeScale by _UpdateBattleHud in tutorials. It is 0 while a step's
        /// message or touch prompt is up and 1 otherwise.
        /// </summary>
        private float _TutorialTimeScale;

        /*
        public and internal 関数定義
        */
        private void OnApplicationPause(bool pauseStatus)
        {
            // Unity calls this with true when the app loses focus. Only then is the HUD pause
            // forced on, and nothing here clears it on return, so the game stays paused until the
            // pause HUD changes IsPaused.
            if (pauseStatus)
            {
                // The HUD may not exist yet. Tag battles and tutorials are never auto-paused.
                if ((this._HudPause != null) && (!BattleInfoInternal.IsTagBattle) &&
                    (BattleInfoInternal.TutorialPattern == 0))
                {
                    this._HudPause.IsPaused = true;
                }
            }
        }

        //初期化
        public void Initialize(BattleInfo2 info, Camera lwf_camera, TagNetworkClient tagBattleClient = null)
        {
            //BattleInfo設定
            this._Info = info;

            //その他の変数初期化
            this._LwfCamera = lwf_camera;
            // Starting from an empty list makes the first _RequestLoadTexture treat every
            // character as new.
            this._LoadedCharacters = new List<CharacterID>();

            //Turn情報初期化
            this._TurnManager = new BattleTurnManager();

            //DamageコールバックのHookをかける
            BattleTurnNormal.SetFinalHitEventHandler(new BattleTurnNormal.FinalHitEventHandler(this._FinalHitCallback));
            // The handlers are static on BattleTurnNormal, so they apply to every turn instance
            // created afterwards and route hit events from all turns back to this object.
            BattleTurnNormal.SetSkillHitEventHandler(new BattleTurnNormal.SkillHitEventHandler(this._SkillHitCallback));
            // The buffer-change handler is hooked like the others, but _BufferChangeCallback has
            // an empty body.
            BattleTurnNormal.SetBufferChangeEventHandler(new BattleTurnNormal.BufferChangeEventHandler(this._BufferChangeCallback));

            //Tag用ネットワーククライアント保持
            this._TagNetworkClient = tagBattleClient;
            // Starting with the start-wait flag set makes the first tag-battle turn hold until a
            // START_TURN command arrives.
            this._TagNetworkClient.Info._OnlineTurnStartWait = true;
            // Nothing from the peer is selected yet.
            this._TagNetworkClient.Info._OnlineSelectCharacterIndex = BattleDefine.INVALID_ID;

            //Tutorialの初期化
            this._TutorialInitialize();
        }

        //終了処理
        public void Terminate()
        {
            //ターンの破棄
            if (this._CurrentTurn != null)
            {
                // Destroying before nulling releases the turn's presentation objects. Terminate
                // can then run safely more than once.
                this._CurrentTurn.Destroy();
                this._CurrentTurn = null;
            }

            //ターンマネージャの破棄
            if (this._TurnManager != null)
            {
                // Drops any queued turns, including paused ones waiting to resume.
                this._TurnManager.ClearTurn();
            }

            //UnityEngine.Time.timeScaleを1に戻しておく
            Time.timeScale = 1f;
        }

        //フェーズ毎処理
        public BattlePhaseSignal PhaseProcess(BattlePhaseManager phase)
        {
            // Runs every frame before the phase logic so the time scale and HUD bars are current.
            // It returns immediately until the HUD exists.
            this._UpdateBattleHud();
            // Advances any pending tutorial step; this returns at once outside tutorials.
            this._TutorialProcess();
            
            // Leaving the battle covers two cases: the pause HUD reports a retire, or a tag battle
            // has lost its connection. Either one short-circuits the battle phases.
            if (((this._HudPause != null) && (this._HudPause.IsRetired() == true)) ||
                (BattleInfoInternal.IsTagBattle == true &&
                this._TagNetworkClient.IsConnected == false))
            {
                // Clearing both flags stops the caller from looping into another round or wave.
                this._NeedNextRound = false;
                this._NeedNextWave = false;
                // For the in-battle phases listed below, the call returns FORWARD without running
                // that phase's handler. Turn objects are not updated and stay frozen. Phases not
                // listed here, such as MAIN_FINISH_RECOVER, still run their handlers.
                switch (phase.Phase)
                {
                    case BattlePhase.MAIN_WAVE:
                    case BattlePhase.MAIN_ROUND:
                    case BattlePhase.MAIN_ROUND_LOADWAIT:
                    case BattlePhase.MAIN_TURN:
                    case BattlePhase.MAIN_FINISH:
                    case BattlePhase.MAIN_FINISH_WINLOSE:
                        //戦闘離脱されているので次へ(Turn関連は一時停止され続ける)
                        return BattlePhaseSignal.FORWARD;

                    /*
                     * ↑までは戦闘中なのでなにもする必要がない。
                     * ↓からは戦闘終了で、結果画面に行く。
                     */

                    case BattlePhase.MAIN_TO_RESULT:
                        //タグ中の通信切断の場合は、切断の段階
                        if ((BattleInfoInternal.IsTagBattle == true) && (this._TagNetworkClient.IsConnected == false))
                        {
                            // A tag disconnect is recorded as its own result type so the result
                            // screen can tell it apart from a loss.
                            BattleInfoInternal.ResultType = BATTLE_RESULT_TYPE.BT_DISCONNECT;
                        }
                        else
                        {
                            //特別リターンをしているので敗北扱いをさせる
                            BattleInfoInternal.ResultType = BATTLE_RESULT_TYPE.LOSE;
                        }

                        //ターンマネージャの破棄
                        if (this._TurnManager != null)
                        {
                            // The same teardown as Terminate. The break below then falls into the
                            // main switch, whose MAIN_TO_RESULT case removes the stage, BGM and
                            // HUD on the first frame.
                            this._TurnManager.ClearTurn();
                        }

                        //ターンの破棄
                        if (this._CurrentTurn != null)
                        {
                            this._CurrentTurn.Destroy();
                            this._CurrentTurn = null;
                        }

                        //UnityEngine.Time.timeScaleを1に戻しておく
                        Time.timeScale = 1f;
                        // Leaves only this switch; execution continues into the phase dispatch
                        // below.
                        break;
                }
            }

            // Dispatches to the handler for the current phase. Phases with no case return FORWARD
            // from the end of the method.
            switch( phase.Phase )
            {/*
             Phaseからフェーズ毎処理を呼んで、その結果を返す
             */
                case BattlePhase.OPENING_TO_MAIN:
                    // No work in this phase; it advances at once.
                    break;
                case BattlePhase.MAIN_SETUP:
                    // phase.Count is 0 only on the first frame of a phase, so the setup runs once.
                    // Later frames of MAIN_SETUP just return FORWARD.
                    if (phase.Count == 0)
                    {
                        this.BattleBgBlackoutRenderer.gameObject.SetActive(true);
                        // The camera is registered before the HUD is built.
                        this._SetLwfCamera();
                        this._SetStageTexture();
                        this._SetIntroBgm();
                        this._SetBattleHud();
                    }
                    break;
                case BattlePhase.MAIN_START:
                    return this._BattleMainStartProcess(phase);
                case BattlePhase.MAIN_WAVE:
                    return this._BattleMainWaveProcess(phase);
                case BattlePhase.MAIN_ROUND:
                    return this._BattleMainRoundProcess(phase);
                case BattlePhase.MAIN_ROUND_LOADWAIT:
                    return this._BattleMainRoundLoadwaitProcess(phase);
                case BattlePhase.MAIN_TURN:
                    return this._BattleMainTurnProcess(phase);
                case BattlePhase.MAIN_FINISH:
                    return this._BattleMainFinishProcess(phase);
                case BattlePhase.MAIN_FINISH_RECOVER:
                    return this._BattleMainFinishRecoverProcess(phase);
                case BattlePhase.MAIN_FINISH_WINLOSE:
                    return this._BattleMainFinishWinLoseProcess(phase);
                case BattlePhase.MAIN_TO_RESULT:
                    // The teardown runs once, on the first frame of MAIN_TO_RESULT, whether the
                    // battle ended normally or by retire or disconnect.
                    if (phase.Count == 0)
                    {
                        this._DeleteStageTexture();
                        this._DeleteStageBgm();
                        this._DeleteBattleHud();
                    }
                    break;
            }

            // Default for phases that finished their work this frame.
            return BattlePhaseSignal.FORWARD;
        }

        //LwfCameraセット
        private void _SetLwfCamera()
        {
            // Passes the camera given to Initialize to BattleLoader.
            BattleLoader.SetLwfCamera(this._LwfCamera);
        }

        //背景テクスチャセット
        private void _SetStageTexture()
        {
            // BattleLoader looks up the texture by the stage ID from the BattleInfo2 parameters
            // given to Initialize.
            this.BattleBgStageRenderer.material.mainTexture = BattleLoader.GetStageTexture(this._Info.Parameter.StageID);
            this.BattleBgStageRenderer.gameObject.SetActive(true);

        }

        //背景テクスチャ削除
        private void _DeleteStageTexture()
        {
            // Hides the stage renderer; its material keeps the texture, so showing it again needs
            // no reload.
            this.BattleBgStageRenderer.gameObject.SetActive(false);
        }

        // 世明王背景
        private void _SetAkebonoFinish(bool active)
        {
            // Swaps the normal stage background for the child object named "AkebonoFlash_top", and
            // back when active is false. FindChild returns null when no child has that name, so
            // the child must exist under this object.
            if (active == true)
            {
                this._DeleteStageTexture();
                this.transform.FindChild("AkebonoFlash_top").gameObject.SetActive(true);
            }
            else
            {
                this._SetStageTexture();
                this.transform.FindChild("AkebonoFlash_top").gameObject.SetActive(false);
            }
        }

        //イントロBGMセット
        private void _SetIntroBgm()
        {
            // Intro music is started through the SE path with a fixed ID. The stage BGM replaces
            // it later in the wave phase.
            AudioToolkitRequest.PlayBGMasSE("mm_30");
        }

        //ステージBGMセット
        private void _SetStageBgm()
        {
            // The stage's BGM ID is looked up even when tutorial pattern 1 overrides it with a
            // fixed track.
            string bgm = BattleLoader.GetStageData(this._Info.Parameter.StageID).BgmID;
            // Pattern 1 uses a fixed BGM ID instead of the stage's.
            if (BattleInfoInternal.TutorialPattern == 1)
            {
                //タイプチュートリアルのときは固定
                AudioToolkitRequest.PlayBGM("mm_31", false);
            }
            else
            {
                //背景にあわせたBGM
                AudioToolkitRequest.PlayBGM(bgm, false);
            }
        }

        //ステージBGM削除
        private void _DeleteStageBgm()
        {
            // Pattern 1 leaves its BGM playing when the battle ends; the other cases fade it out
            // over 0.1 seconds.
            if (BattleInfoInternal.TutorialPattern != 1)
            {
                AudioToolkitRequest.StopBGM(0.1f);
            }
        }

        //戦闘HUD作成
        private void _SetBattleHud()
        {
            // The HUD is instantiated from the prefab and parented under this object, so it moves
            // with it.
            this._BattleHud = UnityEngine.Object.Instantiate(this.PrefabBattleHud) as GameObject;
            this._BattleHud.transform.parent = transform;
            this._HudPause = _BattleHud.GetComponent<BattleHudPause>();
            this._HudIntro = _BattleHud.GetComponent<BattleHudIntro>();
            this._HudBossWarning = _BattleHud.GetComponent<BattleHudBossWarning>();
            // GetComponents returns every BattleHudPlayer on the HUD, and each is assigned by its
            // identifier. If neither "L" nor "R" matches, the field stays null and the Setup calls
            // below fail.
            BattleHudPlayer[] HudPlayers = _BattleHud.GetComponents<BattleHudPlayer>();
            foreach (BattleHudPlayer hudPlayer in HudPlayers)
            {
                if (hudPlayer.HudIdentifier == "L")
                {
                    this._HudPlayerL = hudPlayer;
                }
                if (hudPlayer.HudIdentifier == "R")
                {
                    this._HudPlayerR = hudPlayer;
                }
            }
            this._HudSpMessage = _BattleHud.GetComponent<BattleHudSpMessage>();
            this._HudInfoBcSkillCast = _BattleHud.GetComponent<BattleHudInfoBcSkillCast>();
            this._HudInfoFinishCharacter = _BattleHud.GetComponent<BattleHudInfoFinishCharacter>();
            this._HudInfoPopupSkillName = _BattleHud.GetComponent<BattleHudInfoPopupSkillName>();
            this._HudPostSkillTimeResume = _BattleHud.GetComponent<BattleHudPostSkillTimeResume>();
            this._HudBottomMenu = _BattleHud.GetComponent<BattleHudSkillIcon>();
            
            this._HudSkillEffect = _BattleHud.GetComponent<BattleHudSkillEffect>();
            this._HudPostWipe = _BattleHud.GetComponent<BattleHudPostWipe>();
            this._HudInfoPopupRoundFight = _BattleHud.GetComponent<BattleHudPopupRoundFight>();
            this._HudInfoPopupKo = _BattleHud.GetComponent<BattleHudPopupKo>();
            // Assigns the two turn popups by identifier, the same way as the player panels.
            BattleHudPopupTurn[] HudPopupTurns = _BattleHud.GetComponents<BattleHudPopupTurn>();
            foreach (BattleHudPopupTurn hudPopupTurn in HudPopupTurns)
            {
                if (hudPopupTurn.HudIdentifier == "PlayerTurn")
                {
                    this._HudInfoPopupPlayerTurn = hudPopupTurn;
                }
                if (hudPopupTurn.HudIdentifier == "EnemyTurn")
                {
                    this._HudInfoPopupEnemyTurn = hudPopupTurn;
                }
            }
            this._HudInfoPopupWinLose = _BattleHud.GetComponent<BattleHudPopupWinLose>();
            this._HudInfoPopupConnection = _BattleHud.GetComponent<BattleHudPopupConnection>();
            this._HudInfoPopupDamageCount= _BattleHud.GetComponent<BattleHudInfoDamageCount>();
            this._HudInfoTurnStartCard = _BattleHud.GetComponent<BattleHudInfoTurnStartCard>();
            this._HudBoostItem = _BattleHud.GetComponent<BattleHudBoostItem>();
            this._HudTagStamp = _BattleHud.GetComponent<BattleHudTagStamp>();

            // The first argument enables the pause HUD's function only outside tag battles. The
            // second reports whether this is a non-tutorial battle.
            this._HudPause.Setup(!BattleInfoInternal.IsTagBattle, BattleInfoInternal.TutorialPattern == 0);
            // Solo battles name users 0 and 1. Tag battles pass three user names, in the order 0,
            // 2, 1.
            if (!BattleInfoInternal.IsTagBattle)
            {
                this._HudIntro.Setup(BattleInfoInternal.Players, this._Info.Users[0].Name, this._Info.Users[1].Name, BattleInfoInternal.StageEffectMessage);
            }
            else
            {
                this._HudIntro.Setup(BattleInfoInternal.Players, this._Info.Users[0].Name, this._Info.Users[2].Name, this._Info.Users[1].Name, BattleInfoInternal.StageEffectMessage);
            }
            // Both player panels start by showing character index 0. This matches the
            // CurrentCharacterIndex reset in MAIN_START.
            this._HudPlayerL.Setup(BattleInfoInternal.Players[0]);
            this._HudPlayerR.Setup(BattleInfoInternal.Players[1]);
            this._HudPlayerL.UpdateCurrentCharacterIndex(0);
            this._HudPlayerR.UpdateCurrentCharacterIndex(0);
            this._HudSpMessage.Setup();
            this._HudInfoBcSkillCast.Setup();
            // The finish-character HUD is set up for side 0 only.
            this._HudInfoFinishCharacter.Setup(BattleInfoInternal.Players[0]);
            this._HudPostSkillTimeResume.Setup();
            this._HudInfoPopupSkillName.Setup();
            // The bottom menu receives the three press callbacks. They are how the player's
            // character-select, defense and SC presses reach this class. The first argument is
            // true only outside tutorials.
            this._HudBottomMenu.Setup(BattleInfoInternal.TutorialPattern == 0,
                this._SelectCharacterExecCallback,
                this._DefenseSkillExecCallback,
                this._ScExecCallback,
                BattleInfoInternal.Players[0].ScCharge);
            this._HudSkillEffect.Setup();
            this._HudPostWipe.Setup();
            this._HudInfoPopupRoundFight.Setup();
            this._HudInfoPopupKo.Setup();
            this._HudInfoPopupPlayerTurn.Setup();
            this._HudInfoPopupEnemyTurn.Setup();
            this._HudInfoPopupWinLose.Setup();
            this._HudInfoPopupConnection.Setup();
            this._HudInfoPopupDamageCount.Setup();
            this._HudInfoTurnStartCard.Setup();
            // The HP boost is offered only if it was selected and not already used.
            // _BattleMainFinishRecoverProcess sets IsUsedBoostHp once the boost is consumed.
            this._HudBoostItem.Setup(this._Info.Parameter.IsSelectBoostHp && !this._Info.Parameter.IsUsedBoostHp,
                this._Info.Parameter.IsSelectBoostAp,
                this._Info.Parameter.IsSelectBoostSc);
            // Boost items are disabled in tag battles.
            this._HudBoostItem.SetEnable(!BattleInfoInternal.IsTagBattle);
            // The stamp HUD gets the tag client so it can send stamps itself. Incoming stamps are
            // fed to it from _BattleMainTurnProcessOnlineStamp.
            this._HudTagStamp.Setup(BattleInfoInternal.IsTagBattle, BattleInfoInternal.IsSub, BattleInfoInternal.Players[0], BattleInfoInternal.IsRareStamp, this._TagNetworkClient);

            // Activated last, after every component has been set up.
            this._BattleHud.SetActive(true);
        }

        //戦闘HUD更新
        private void _UpdateBattleHud()
        {
            // Unity's object bool is false both before the HUD is created and after it has been
            // destroyed at MAIN_TO_RESULT, so this guards both ends of the battle.
            if (!this._BattleHud)
            {
                return;
            }

            // Rewritten every frame, so this overrides any other Time.timeScale change while the
            // HUD exists. Paused gives 0, TURBO auto gives 1.5, normal gives 1. Tutorials use
            // _TutorialTimeScale, which is 0 while a tutorial message is up.
            if (this._HudPause.IsPaused == true)
            {
                Time.timeScale = 0f;
            }
            else
            {
                if (BattleInfoInternal.TutorialPattern == 0)
                {
                    //チュートリアルフラグ立ってないやつは
                    if (BattleInfoInternal.AutoStatus == AUTO_BATTLE_MODE.TURBO)
                    {
                        Time.timeScale = 1.5f;
                    }
                    else
                    {
                        Time.timeScale = 1f;
                    }
                }
                else
                {
                    //チュートリアルの場合はチュートリアル管理下のスピードで動く
                    Time.timeScale = this._TutorialTimeScale;
                }
            }

            // Refreshes both player panels from the live player state every frame.
            this._HudPlayerL.Update(BattleInfoInternal.Players[0]);
            this._HudPlayerR.Update(BattleInfoInternal.Players[1]);
            // Only side 0's data drives the bottom menu.
            this._HudBottomMenu.UpdateAlive(BattleInfoInternal.Players[0]);
            this._HudBottomMenu.UpdateApSc(BattleInfoInternal.Players[0]);
        }

        //戦闘HUD削除
        private void _DeleteBattleHud()
        {
            // Resets the pause HUD's back button before the HUD object is destroyed.
            this._HudPause.ResetBackButton();
            UnityEngine.Object.Destroy(this._BattleHud);
        }

        //メイン処理フェーズ：開始
        private BattlePhaseSignal _BattleMainStartProcess(BattlePhaseManager phase)
        {
            // First frame only: both sides start at character 0. The texture preload is requested
            // here, then the intro plays while the skill icons and tag stamp are hidden.
            if (phase.Count == 0)
            {
                //カウンタ初期化
                BattleInfoInternal.Players[0].CurrentCharacterIndex = 0;
                BattleInfoInternal.Players[1].CurrentCharacterIndex = 0;

                //プレロード
                this._RequestLoadTexture();

                //イントロ表示
                this._HudIntro.Call();
                // The skill icons are moved out during the intro. They are moved back in at the
                // end of each turn swap.
                this._HudBottomMenu.UpdateState(BattleHudSkillIcon.STATE.STATE_OUT);
                this._HudTagStamp.Hide();
            }

            // Texture registration continues every frame while the intro plays, so loading
            // overlaps the animation.
            this._ProcessLoadTexture();

            // The phase stays put until the intro HUD is done.
            if ( this._HudIntro.IsBusy() )
            {
                return BattlePhaseSignal.HALT;
            }

            // Once the intro ends, the blackout is removed and a left-to-right wipe starts. The
            // wave phase waits for that wipe.
            this.BattleBgBlackoutRenderer.gameObject.SetActive(false);
            this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_LR);

            return BattlePhaseSignal.FORWARD;
        }

        //メイン処理フェーズ：ウェーブ
        private BattlePhaseSignal _BattleMainWaveProcess(BattlePhaseManager phase)
        {
            // First frame of each wave: the wave counters advance and the round, turn and step
            // counters reset. Side 0 attacks first.
            if (phase.Count == 0)
            {
                //ウェーブ進行
                BattleInfoInternal.CurrentWave++;
                BattleInfoInternal.TotalWave++;
                BattleInfoInternal.CurrentRound = 0;
                BattleInfoInternal.CurrentTurn = 0;
                BattleInfoInternal.CurrentStep = 0;
                this._CurrentTurnPlayerIndex = 0;
                this._NeedNextWave = false;
            }

            // Keeps registering preloaded textures while waiting for the wipe.
            this._ProcessLoadTexture();

            // Holds until the wipe started at the end of MAIN_START reports IsWipeOut.
            if (this._HudPostWipe.IsWipeOut() == false)
            {
                return BattlePhaseSignal.HALT;
            }

            // With the screen wiped, the intro HUD is closed, the stage BGM replaces the intro
            // music, and the pause HUD is called.
            this._HudIntro.End();
            this._SetStageBgm();
            this._HudPause.Call();

            return BattlePhaseSignal.FORWARD;
        }

        //メイン処理フェーズ：ラウンド
        private BattlePhaseSignal _BattleMainRoundProcess(BattlePhaseManager phase)
        {
            // First frame of each round: the round counters advance and the step count restarts.
            if (phase.Count == 0)
            {
                BattleInfoInternal.CurrentRound++;
                BattleInfoInternal.TotalRound++;
                BattleInfoInternal.CurrentStep = 0;

                //アクティブなキャラクターが死んでたら入れ替えて切れ替える
                for (int i = 0; i < BattleDefine.PLAYER_MAX; i++)
                {
                    // A side whose active character died is rotated to another character, and its
                    // HUD panel is told the new index.
                    if (BattleInfoInternal.Players[i].CurrentCharacter.IsDead() == true)
                    {
                        BattleInfoInternal.Players[i].RotateCurrentCharacter();
                        if (i == 0)
                        {
                            this._HudPlayerL.UpdateCurrentCharacterIndex(BattleInfoInternal.Players[0].CurrentCharacterIndex);
                        }
                        else
                        {
                            this._HudPlayerR.UpdateCurrentCharacterIndex(BattleInfoInternal.Players[1].CurrentCharacterIndex);
                        }
                    }
                }

                //予約切り替えで死んでたら予約もはずす
                for (int i = 0; i < BattleDefine.PLAYER_MAX; i++)
                {
                    // A reserved swap to a character that has since died is cancelled. This keeps
                    // a dead character from being committed as the next attacker.
                    if ((BattleInfoInternal.Players[i].NextCharacterIndex != BattleDefine.INVALID_ID) && (BattleInfoInternal.Players[i].NextCharacter.IsDead() == true))
                    {
                        BattleInfoInternal.Players[i].NextCharacterIndex = BattleDefine.INVALID_ID;
                    }
                }

                this._HudBottomMenu.UpdateCharacterAndAlive(BattleInfoInternal.Players[0]);

                // The per-round damage counter and its popup start from zero.
                BattleInfoInternal.DamageCount = 0;
                this._HudInfoPopupDamageCount.Reset();

                // The round-fight popup shows only on the first round of the battle. Quests pass
                // BattleInfoInternal.Round, and other battles pass CurrentRound, which is 1 here.
                if (BattleInfoInternal.IsQuest == true && BattleInfoInternal.CurrentRound == 1)
                {
                    this._HudInfoPopupRoundFight.Call(BattleInfoInternal.Round);
                }
                else if (BattleInfoInternal.CurrentRound == 1)
                {
                    this._HudInfoPopupRoundFight.Call(BattleInfoInternal.CurrentRound);
                }

                // If a wipe is playing or has covered the screen, a left-to-right wipe-out is
                // started to reveal the round.
                if (this._HudPostWipe.IsBusy() || this._HudPostWipe.IsWipeOut())
                {
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.OUT_LR);
                }
            }

            //プレロード中はLwfをDequeueしない
            if ( this._ProcessLoadTexture() == false )
            {
                // RegisterLoadedTexture returns false while textures remain, so the round holds
                // here until loading has caught up.
                return BattlePhaseSignal.HALT;
            }

            // Holds while the turn-start card or the round-fight popup is still animating.
            if (this._HudInfoTurnStartCard.IsBusy() || this._HudInfoPopupRoundFight.IsBusy())
            {
                return BattlePhaseSignal.HALT;
            }

            // Marks the round as running and forgets the previous round's last turn before the
            // turn loop starts.
            this._NeedNextRound = true;
            this._TurnManager.LastTurn = null;

            return BattlePhaseSignal.FORWARD;
        }

        //プリロード・ロード要求：キャラクター分を最初に要求してあとでぜんぶ読み込む
        private void _RequestLoadTexture()
        {

            //前準備 必要リソースの取得

            List<CharacterID> orders = new List<CharacterID>();

            // Collects the distinct character IDs taken from each character's first card on both
            // sides. A duplicate ID appears once.
            for( int i = 0 ; i < BattleDefine.PLAYER_MAX ; i++ )
            {
                for( int j = 0 ; j < BattleInfoInternal.Players[ i ].Characters.Count ; j++ )
                {
                    CharacterID id = BattleInfoInternal.Players[ i ].Characters[ j ].Cards[ 0 ].Card.characterID;

                    if(!orders.Contains(id))
                    {
                        orders.Add(id);
                    }
                }
            }

            //これからプリロードする必要があるキャラクターリスト
            List<CharacterID> newly_loaded_characters= new List<CharacterID>();

            // Needed but not yet loaded gives the load list. Example: loaded {A, B} and needed {B,
            // C} gives load {C}.
            foreach ( var order in orders )
            {
                if(!this._LoadedCharacters.Contains(order))
                {
                    newly_loaded_characters.Add(order);
                }
            }

            //とっくにアンロードしないといけないキャラクターリスト
            List<CharacterID> new_unloaded_characters = new List<CharacterID>();

            // Loaded but no longer needed gives the unload list; in the same example that is {A}.
            foreach ( var loaded in this._LoadedCharacters )
            {
                if(!orders.Contains(loaded))
                {
                    new_unloaded_characters.Add(loaded);
                }
            }

            // アンロードは即処理する
            foreach ( var unloaded in new_unloaded_characters )
            {
                    // Textures for characters no longer in play are cleared at once rather than
                    // waiting for frame-paced registration.
                    BattleLoader.ClearTexture(unloaded);
            }

            // 新しく必要になるキャラクターのテクスチャ読み込みを要求する
            foreach ( var newly in newly_loaded_characters )
            {
                // Each new character is marked first, then a single load call covers them all. The
                // call is skipped when nothing is new.
                BattleLoader.MarkTextureFromLwfDemoAsLeader(newly);
            }

            if (newly_loaded_characters.Count != 0)
            {
                BattleLoader.LoadTextureWithManualRegister();
            }

            // The needed set becomes the loaded set for the next comparison.
            this._LoadedCharacters = orders;

            // Registration restarts at the default per-frame count. _ProcessLoadTexture adjusts it
            // from there.
            this._PreloadTextureSpeed = BattleDefine.REGISTER_DEMO_TEXTURE_PER_FRAME;
        }

        //プリロード・ロード待ち
        private bool _ProcessLoadTexture()
        {
            //スピード判定
            if (Time.unscaledDeltaTime < BattleDefine.REGISTER_DEMO_TEXTURE_BORDER_TIME)
            {
                //前フレームがスピードダウン閾値を満たしてたので上げる
                this._PreloadTextureSpeed += 2;
            }
            else
            {
                //前フレームがスピードダウン閾値を満たしてないので下げる
                this._PreloadTextureSpeed -= 2;
                // The per-frame registration count adapts to frame time. A frame faster than
                // REGISTER_DEMO_TEXTURE_BORDER_TIME adds 2, and a slower one subtracts 2, floored
                // at REGISTER_DEMO_TEXTURE_PER_FRAME_MIN. Example: at 10, a fast frame gives 12
                // and then a slow frame gives 10. There is no upper bound here.
                if (this._PreloadTextureSpeed < BattleDefine.REGISTER_DEMO_TEXTURE_PER_FRAME_MIN)
                {
                    this._PreloadTextureSpeed = BattleDefine.REGISTER_DEMO_TEXTURE_PER_FRAME_MIN;
                }
            }

            // Registers up to that many loaded textures this frame and returns BattleLoader's
            // result. The round phase treats false as "still loading".
            return BattleLoader.RegisterLoadedTexture( this._PreloadTextureSpeed );
        }

        //メイン処理フェーズ：リソース読み込み待機
        private BattlePhaseSignal _BattleMainRoundLoadwaitProcess(BattlePhaseManager phase)
        {
            // In tag battles the connection popup is requested every frame while loading is
            // pending, and is dismissed when BattleLoader finishes.
            if (BattleInfoInternal.IsTagBattle)
            {
                this._HudInfoPopupConnection.Call(true);
            }

            if (BattleLoader.IsLoading == true)
            {
                return BattlePhaseSignal.HALT;
            }

            this._HudInfoPopupConnection.Call(false);

            return BattlePhaseSignal.FORWARD;
        }

        //メイン処理フェーズ：ターン処理
        private BattlePhaseSignal _BattleMainTurnProcess(BattlePhaseManager phase)
        {
            // Stamps are handled before any wait check, so partner stamps still show while this
            // side waits for the peer.
            this._BattleMainTurnProcessOnlineStamp();

            // Tag battles hold here until the peer's START_TURN for a newer step arrives.
            if (!this._BattleMainTurnProcessOnlineStartWait())
            {
                return BattlePhaseSignal.HALT;
            }

            // Holds while the attack/defence swap presentation is still running.
            if (!this._BattleMainTurnProcessSwapTurn())
            {
                return BattlePhaseSignal.HALT;
            }

            // Holds while the AP gauge fill animation runs, which keeps skill gauges from
            // recovering mid-swap.
            if ( this._BattleMainTurnProcessApSet() == false )
            { //入れ替え演出中はスキルゲージが回復しないようにここで返る
                return BattlePhaseSignal.HALT;
            }

            // Advances the current turn's animation by one frame.
            if (this._CurrentTurn != null)
            {
                this._CurrentTurn.Update();
            }

            // SC handling runs after the turn update, so a turn that became breakable this frame
            // can be interrupted right away.
            this._BattleMainTurnProcessSc();
            // Detects a finished turn and restores the backgrounds. This must run before the
            // end-of-turn check so _CurrentTurn is null when a knockout is tested.
            this._BattleMainTurnProcessEndTurnStep();

            // In tag battles this holds until the peer's END_TURN arrives. It may also dequeue the
            // next queued turn.
            if (!this._BattleMainTurnSubProcessOnlineEndTurn())
            {
                return BattlePhaseSignal.HALT;
            }

            // FORWARD only when a knockout ended this part of the fight.
            if (this._BattleMainTurnProcessEndTurn())
            {
                return BattlePhaseSignal.FORWARD;
            }

            //次のターンへ進める
            this._BattleMainTurnProcessNextTurnStep();

            // The turn phase normally stays put; the knockout path above is its only exit.
            return BattlePhaseSignal.HALT;
        }

        //ターン処理：(メイン処理フェーズ：ターン処理から呼び出し)
        private void _BattleMainTurnProcessOnlineStamp()
        {
            // Every STAMP command is queued for deletion, and only the last one found this frame
            // is shown, in the partner's slot. Deletion goes through DeleteCmdQueue instead of
            // editing Commands while it is being enumerated.
            if (BattleInfoInternal.IsTagBattle)
            {
                TagCmdStamp stamp = null;
                foreach (TagCmdBase cmd in this._TagNetworkClient.Commands)
                {
                    if (cmd.Type == TagCmdType.STAMP)
                    {
                        stamp = cmd as TagCmdStamp;
                        this._TagNetworkClient.DeleteCmdQueue.Enqueue(cmd);
                    }
                }
                if (stamp != null)
                {
                    this._HudTagStamp.StampCall(stamp, this._HudTagStamp.PartnerSlot);
                }
            }
        }

        //ターン処理：オンライン対応(メイン処理フェーズ：ターン処理から呼び出し)
        private bool _BattleMainTurnProcessOnlineStartWait()
        {
            // Solo battles never wait on the network here.
            if (!BattleInfoInternal.IsTagBattle)
            {
                return true;
            }

            // Once the start wait is cleared, later calls pass straight through until an END_TURN
            // exchange sets it again.
            if (!this._TagNetworkClient.Info._OnlineTurnStartWait)
            {
                return true;
            }

            bool startTurnReceive = false;
            bool startUpReceive = false;
            bool endTurnReceive = false;
            // Every command seen here is queued for deletion whatever its type, so commands that
            // arrive during the start wait are consumed here.
            foreach (TagCmdBase cmd in this._TagNetworkClient.Commands)
            {
                switch(cmd.Type)
                {
                    case TagCmdType.START_TURN:
                        // Only a START_TURN newer than the local step is accepted. It clears all
                        // per-turn SC and END_TURN state and adopts the peer's timestamp as
                        // CurrentStep. Example: with CurrentStep 4, a START_TURN stamped 5 is
                        // accepted and sets it to 5, and a repeated 5 is then ignored.
                        if (cmd.Timestamp > BattleInfoInternal.CurrentStep)
                        {
                            this._TagNetworkClient.Info._ScDonePlayer = false;
                            this._TagNetworkClient.Info._ScDoneEnemy = false;
                            this._TagNetworkClient.Info._IsDeadCurrentCharacter = false;
                            this._TagNetworkClient.Info._EndTurnReceivedCommand = null;
                            this._TagNetworkClient.Info._EndTurnSendCommand = null;
                            this._TagNetworkClient.Info._EndTurnResponseCommand = null;
                            this._TagNetworkClient.Info._OnlineTurnStartWait = false;
                            this._TagNetworkClient.Info._OnlineTurnEndWait = false;
                            startTurnReceive = true;
                            BattleInfoInternal.CurrentStep = cmd.Timestamp;
                        }
                        break;
                    case TagCmdType.START_UP:
                        startUpReceive = true;
                        break;
                    case TagCmdType.END_TURN:
                        endTurnReceive = true;
                        break;
                }
                this._TagNetworkClient.DeleteCmdQueue.Enqueue(cmd);
            }
            // At most one response of each kind is sent per call, even if several matching
            // commands arrived.
            if (startTurnReceive)
            {
                this._TagNetworkClient.SendCommand(new TagCmdStartTurnResponse());
            }
            if (startUpReceive)
            {
                this._TagNetworkClient.SendCommand(new TagCmdStartUpResponse());
            }
            // A repeated END_TURN gets the stored END_TURN response sent again, but only if one
            // was built in _BattleMainTurnSubProcessOnlineEndTurn.
            if (endTurnReceive && (this._TagNetworkClient.Info._EndTurnResponseCommand != null))
            {
                this._TagNetworkClient.SendCommand(this._TagNetworkClient.Info._EndTurnResponseCommand);
            }
            
            // True once an accepted START_TURN cleared the wait; otherwise the turn phase halts.
            if (!this._TagNetworkClient.Info._OnlineTurnStartWait)
            {
                return true;
            }

            return false;
        }

        //ターン処理：入れ替え演出(メイン処理フェーズ：ターン処理から呼び出し)
        private bool _BattleMainTurnProcessSwapTurn()
        {
            // A swap starts only from NONE when no turn is running and none is queued. It also
            // needs either the very first turn, or an attacking side with neither a reserved nor a
            // selected character. That second case is how a side's turn ends: it has run out of
            // chosen attackers. In tag battles a swap also waits until no END_TURN exchange is
            // pending.
            if (this._TurnSwapStep == BattleTurnSwapStep.NONE)
            {
                if ((this._CurrentTurn == null) && (this._TurnManager.IsTurnListEmpty() == true))
                {
                    //最初のターンだし新規アタッカー登録を忘れているときはそのまま進む

                    if ((BattleInfoInternal.CurrentTurn == 0) ||
                        ((BattleInfoInternal.Players[ this._CurrentTurnPlayerIndex ].NextCharacterIndex == BattleDefine.INVALID_ID ) &&
                         (BattleInfoInternal.Players[ this._CurrentTurnPlayerIndex ].SelectCharacterIndex == BattleDefine.INVALID_ID )))
                    {
                        if ((BattleInfoInternal.IsTagBattle == false) || (this._TagNetworkClient.Info._OnlineTurnEndWait == false))
                        {
                            this._TurnSwapStep = BattleTurnSwapStep.FIRST_WIPE_WAIT;
                            // The wipe comes in from the side that is currently attacking.
                            if (this._CurrentTurnPlayerIndex == 1)
                            {
                                this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_RL);
                            }
                            else
                            {
                                this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_LR);
                            }
                            AudioToolkitRequest.PlaySE("se_btl_wp_01");
                        }
                        else
                        {
                            // Returning true lets the turn loop go on, which in this case
                            // processes the pending END_TURN exchange.
                            return true;
                        }
                    }
                    else
                    {
                        // The side still has a character chosen, so no swap is needed; the turn
                        // loop goes on.
                        return true;
                    }
                }
                else
                {
                    // A turn is running or queued, so no swap is needed.
                    return true;
                }
            }

            if ( this._TurnSwapStep == BattleTurnSwapStep.FIRST_WIPE_WAIT )
            { //1回目のワイプ終わりまで待機
                // Holds until the first wipe has covered the screen. The swap changes below are
                // made while the screen is hidden.
                if ( this._HudPostWipe.IsWipeOut() == false )
                {
                    return false;
                }

                //入れ替え時にバフ切れ
                for (int i = 0; i < BattleInfoInternal.Players[0].Characters.Count; i++)
                {
                    // Each character on both sides runs its per-turn buffer update at every swap.
                    BattleInfoInternal.Players[0].Characters[i].TurnBuffer();
                }
                for (int i = 0; i < BattleInfoInternal.Players[1].Characters.Count; i++)
                {
                    BattleInfoInternal.Players[1].Characters[i].TurnBuffer();
                }

                //攻守切り替え
                if (BattleInfoInternal.CurrentTurn != 0)
                {
                    // The attacker flips on every swap except the first, so side 0 keeps the
                    // opening turn set at wave start. Example: 0 becomes 1, and 1 becomes 0.
                    this._CurrentTurnPlayerIndex = (this._CurrentTurnPlayerIndex + 1) % 2;
                }
                

                //attacker登録が未完了だったら今決めている値を登録
                for (int i = 0; i < BattleDefine.PLAYER_MAX; i++)
                {
                    // Each side's reserved character becomes its current one, so an unfinished
                    // choice does not carry into the new turn.
                    BattleInfoInternal.Players[i].NextCharacterIndex = BattleInfoInternal.Players[i].CurrentCharacterIndex;
                }

                // From the third turn on (CurrentTurn is still 2 or more before its increment
                // below), the new attacker's AP cap rises by AP_MAX_ADD_PER_TURN, clamped to
                // AP_MIN..AP_MAX.
                if ( 2 <= BattleInfoInternal.CurrentTurn )
                {/*APが次のターンで回復するので、APの最大値を上げる*/
                    BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPointMax = Mathf.Clamp(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPointMax +
                                                                                                           BattleDefine.AP_MAX_ADD_PER_TURN,
                                                                                                           BattleDefine.AP_MIN,
                                                                                                           BattleDefine.AP_MAX);
                }

                /*後攻は最初から予約してたスキルのAPを3ずつ収穫していく*/
                BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPoint = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPointMax;
                // The attacker is first refilled to its cap, and ApplyApCost then charges for
                // skills reserved in advance. The defender is left with 0 AP and no pending costs.
                BattleLogicUtil.ApplyApCost( BattleInfoInternal.Players[this._CurrentTurnPlayerIndex] , BattleInfoInternal.IsTagBattle );
                BattleInfoInternal.Players[(this._CurrentTurnPlayerIndex + 1) % 2].ActionPoint = 0;
                BattleInfoInternal.Players[(this._CurrentTurnPlayerIndex + 1) % 2].ClearApCost();

                //SkillSelect選択初期化
                for (int i = 0; i < BattleDefine.PLAYER_MAX; i++)
                {
                    // Any character selection left from the previous turn is dropped.
                    BattleInfoInternal.Players[i].SelectCharacterIndex = BattleDefine.INVALID_ID;
                }

                // The ATK_UP_PER_TURN stage effect applies on even CurrentTurn values (counted
                // before the increment) to side 1 only. It adds Atk * value / 1000, truncated, on
                // top of any earlier boost. Example: Atk 500 and value 100 add 50 each time.
                if ((BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.ATK_UP_PER_TURN) &&
                    (((BattleInfoInternal.CurrentTurn % 2) == 0))) {
                    for (int i = 0; i < BattleInfoInternal.Players[1].Characters.Count; i++)
                    {
                        BattleInfoInternal.Players[1].Characters[i].AtkBoost += (int)(BattleInfoInternal.Players[1].Characters[i].Atk * ((float)BattleInfoInternal.StageEffectValue / 1000f));
                    }
                }
                // The DEF_UP_PER_TURN stage effect works the same way on Def.
                if ((BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DEF_UP_PER_TURN) &&
                    (((BattleInfoInternal.CurrentTurn % 2) == 0)))
                {
                    for (int i = 0; i < BattleInfoInternal.Players[1].Characters.Count; i++)
                    {
                        BattleInfoInternal.Players[1].Characters[i].DefBoost += (int)(BattleInfoInternal.Players[1].Characters[i].Def * ((float)BattleInfoInternal.StageEffectValue / 1000f));
                    }
                }


                this._HudInfoPopupDamageCount.Reset();

                // The turn counters advance here, after every check above has used the old value.
                BattleInfoInternal.CurrentTurn++;
                BattleInfoInternal.TotalTurn++;

                //Scストックを回復させる
                BattleInfoInternal.Players.ForEach(
                    delegate( BattleInfoPlayer player )
                    {
                        // Every character on both sides gains one SC stock per swap.
                        // _ScExecCallback spends one stock per accepted SC.
                        player.Characters.ForEach(
                            delegate( BattleInfoCharacter chara )
                            {
                                chara.ScStock++;
                            } );
                    } );

                //登録されているキャラクターを表にする
                BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].RotateTurnCharacter();

                // On side 0's turn, IsReadyAp is cleared so _BattleMainTurnProcessApSet holds
                // until the gauge animation finishes. The wipe then retracts and the player-turn
                // popup shows.
                if (this._CurrentTurnPlayerIndex == 0)
                {
                    this._HudBottomMenu.IsReadyAp = false;
                    this._HudBottomMenu.InitAp(BattleInfoInternal.Players[0]);
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.OUT_LR);
                    this._HudInfoPopupPlayerTurn.Call(true);

                    if (BattleInfoInternal.TutorialPattern == 1)
                    {
                        this._TutorialReserve(TUTORIAL_STEP.B1_ATK, 0.5f);
                        this._TutorialReserve(TUTORIAL_STEP.B1_AP, 0.5f);
                    }

                    BattleInfoCondition.resultTotalTurn = 1;
                }
                else if (this._CurrentTurnPlayerIndex == 1)
                {
                    // Side 1's turn retracts the wipe the other way and shows the enemy-turn
                    // popup.
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.OUT_RL);
                    this._HudInfoPopupEnemyTurn.Call(false);

                    if (BattleInfoInternal.TutorialPattern == 1)
                    {
                        this._TutorialReserve(TUTORIAL_STEP.B1_DEF, 0.5f);
                    }
                }

                // From here on the swap waits for the turn popup.
                this._TurnSwapStep = BattleTurnSwapStep.WAIT_POPUP;
            }
            else if(this._TurnSwapStep == BattleTurnSwapStep.WAIT_POPUP)
            {
                // Holds while both popups' timers are below POPUP_TURN_WIPE_TIME. Once either
                // reaches it, the second wipe starts.
                if ((this._HudInfoPopupPlayerTurn.Timer < BattleDefine.POPUP_TURN_WIPE_TIME) &&
                    (this._HudInfoPopupEnemyTurn.Timer < BattleDefine.POPUP_TURN_WIPE_TIME))
                { //Turnのポップアップが存在する時はまだ処理しない
                    return false;
                }

                if (this._CurrentTurnPlayerIndex == 0)
                {
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_LR);
                    AudioToolkitRequest.PlaySE("se_btl_wp_02");
                }
                else if (this._CurrentTurnPlayerIndex == 1)
                {
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_RL);
                    AudioToolkitRequest.PlaySE("se_btl_wp_03");
                }

                // A second wipe covers the screen while the popup plays out.
                this._TurnSwapStep = BattleTurnSwapStep.SECOND_WIPE_WAIT;
            }
            else if(this._TurnSwapStep == BattleTurnSwapStep.SECOND_WIPE_WAIT)
            {
                // Holds until the second wipe has covered the screen.
                if (this._HudPostWipe.IsWipeOut() == false)
                { //マスクが蓋をしているときは処理しない 2回目のワイプ終わりまで待機
                    return false;
                }

                // Holds while either turn popup is still busy.
                if (this._HudInfoPopupPlayerTurn.IsBusy() || this._HudInfoPopupEnemyTurn.IsBusy())
                { //2回目のワイプ終了までにTurnのポップアップが存在するはず。存在するうちは処理しない
                    return false;
                }
                //アイコンステートインを受け付ける
                this._HudBottomMenu.UpdateState(BattleHudSkillIcon.STATE.STATE_IN);
                // Skill icons and the tag stamp return only at this point, so input opens once the
                // swap visuals are nearly done.
                this._HudTagStamp.Appear();

                //Tutorial
                if (BattleInfoInternal.TutorialPattern == 2)
                {
                    // Tutorial patterns 2 and 3 begin their type explanation at the first swap.
                    // _TutorialReserve accepts these starting steps only when nothing has been
                    // reserved yet.
                    this._TutorialReserve(TUTORIAL_STEP.B2_TYPE_1, 0.5f);
                }
                else if (BattleInfoInternal.TutorialPattern == 3)
                {
                    this._TutorialReserve(TUTORIAL_STEP.B3_TYPE_1, 0.5f);
                }
                
                //マスク解除
                if (this._CurrentTurnPlayerIndex == 0)
                {
                    // The second wipe retracts toward the attacking side's direction.
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.OUT_LR);
                }
                else if (this._CurrentTurnPlayerIndex == 1)
                {
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.OUT_RL);
                }

                // The next call only finishes the swap, so the retracting wipe gets one frame
                // before the turn logic resumes.
                this._TurnSwapStep = BattleTurnSwapStep.SECOND_WIPE_END_WAIT;
            }
            else if(this._TurnSwapStep == BattleTurnSwapStep.SECOND_WIPE_END_WAIT)
            {
                // Back to NONE; the turn loop continues on this same call.
                this._TurnSwapStep = BattleTurnSwapStep.NONE;
                return true;
            }

            // Each stage that just advanced returns false, so every step of the swap takes at
            // least one frame.
            return false;
        }

        //ターン処理：APゲージ充填演出(メイン処理フェーズ：ターン処理から呼び出し)
        private bool _BattleMainTurnProcessApSet()
        {
            // Starts the bottom menu's StartAp coroutine for side 0 on each call, then reports the
            // HUD's IsReadyAp flag. After a swap, only that flag decides when the turn loop may
            // continue.
            base.StartCoroutine(this._HudBottomMenu.StartAp(BattleInfoInternal.Players[0]));

            if (this._HudBottomMenu.IsReadyAp == false)
            {
                return false;
            }
            return true;
        }

        //ターン処理：スーパーコンボ実行(メイン処理フェーズ：ターン処理から呼び出し)
        private void _BattleMainTurnProcessSc()
        {
            //敵AIのSCの確率実行
            if ((this._TurnManager != null) && 
                (this._CurrentTurnPlayerIndex == 1) &&
                (this._EnemySkillCastTimer != 0f))
            {
                // The enemy AI's SC window counts down in scaled time and stops rolling once it
                // reaches zero. A rejected attempt adds ENEMY_SKILL_CAST_TIME_MIN, and the clamp
                // limits the window to ENEMY_SKILL_CAST_TIME_MAX. Example: 1.0 minus a 0.016 frame
                // leaves 0.984.
                this._EnemySkillCastTimer = Mathf.Clamp(this._EnemySkillCastTimer - Time.deltaTime, 0f, BattleDefine.ENEMY_SKILL_CAST_TIME_MAX);

                if (BattleLogicUtil.LotEnemyScExec(BattleInfoInternal.Players[1]) == true)
                {
                    if (BattleInfoInternal.IsTagBattle)
                    {
                        // In tag battles the enemy SC is rolled only while side 0's current
                        // character belongs to this client.
                        if (BattleInfoInternal.Players[0].IsCurrentMyCharacter() == true)
                        {
                            if (this._ScExecCallback(1) == false)
                            {
                                this._EnemySkillCastTimer += BattleDefine.ENEMY_SKILL_CAST_TIME_MIN;
                            }
                        }
                    }
                    else
                    {
                        if (this._ScExecCallback(1) == false)
                        {
                            this._EnemySkillCastTimer += BattleDefine.ENEMY_SKILL_CAST_TIME_MIN;
                        }
                    }
                }
            }

            //SCリクエスト受付
            if ((BattleInfoInternal.Players[0].ScRequest == true) &&
                ((BattleInfoInternal.Players[1].CurrentCharacter.IsDead() == false) || BattleInfoInternal.IsTagBattle))
            {/*SCが押されていて、キャラが死んでない*/
                // Side 0's request starts when no turn is running or the last turn is breakable,
                // and not while a stun SC is preparing. Because side 1 is handled in the else
                // branch, a side 0 request wins when both are pending in the same frame.
                if ((this._CurrentTurn == null) || (this._TurnManager.LastTurn.IsBreakable == true))
                {/*ターンがない or ターンの移行位置にある*/
                    if (this._ScPrepare == false)
                    {
                        // A demoId of 3 or more takes the two-stage path: a stun-only turn now and
                        // the real SC after _ScPrepareTimer expires. The running turn is paused
                        // and its entry re-queued with IsResumeTurn, so
                        // _BattleMainTurnSubProcessNextTurnStep later resumes it instead of
                        // counting a new step.
                        if (BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.superCombo.demoId >= 3)
                        { /*スタン表現は現状新方式*/
                            if (this._CurrentTurn != null)
                            {
                                BattleInfoTurn turn = this._TurnManager.LastTurn;

                                this._CurrentTurn.Pause();
                                this._CurrentTurn = null;

                                turn.IsResumeTurn = true;
                                this._TurnManager.InsertTurn(turn);
                            }

                            //スタンさせたいキャラクター同士
                            CharacterID actor = BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.characterID;
                            CharacterID defender = BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.characterID;

                            BattleEffect stuneffect = BattleEffect.CreateStunEffect ();

                            //スタンだけの特殊ターンに置き換える
                            BattleTurnNormal stunTurn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, 0, 0, stuneffect , "se_btl_eff_rev03");
                            this._TurnManager.InsertTurn(new BattleInfoTurn(0,
                                                                            0,
                                                                            1,
                                                                            0,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            true,
                                                                            false,
                                                                            stunTurn));
                            // Starting the prepare timer here blocks further SC requests until the
                            // delayed execution below runs.
                            this._ScPrepare = true;
                            this._ScPrepareTimer = BattleDefine.SC_EXEC_WAIT_TIME;
                        }
                        else
                        { /*通常のスーパーコンボ*/
                            // A normal SC builds its effects from both current characters right
                            // away and queues them as a turn played by side 0's current character.
                            // It uses no prepare timer.
                            int attackPlayerIndex = 0;
                            int defensePlayerIndex = (attackPlayerIndex + 1) % 2 ;

                            //スーパーコンボ効果
                            List<BattleEffect> sp = BattleLogicUtil.CreateSp(
                                BattleInfoInternal.Players[0].CurrentCharacter,
                                BattleInfoInternal.Players[1].CurrentCharacter,
                                  BattleInfoInternal.Players[ 0 ] ,
                                    BattleInfoInternal.Players[ 1 ]);

                            int attackerIndex = BattleInfoInternal.Players[attackPlayerIndex].CurrentCharacterIndex;
                            int defenderIndex = BattleInfoInternal.Players[defensePlayerIndex].CurrentCharacterIndex;
                            //スーパーコンボ用ターン
                            BattleTurnNormal spTurn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, attackPlayerIndex, attackerIndex, sp, "se_skl_rev_01");

                            // The interrupted turn is paused and re-queued for resuming, just as
                            // on the stun path.
                            if (this._CurrentTurn != null)
                            {
                                BattleInfoTurn turn = this._TurnManager.LastTurn;

                                this._CurrentTurn.Pause();
                                this._CurrentTurn = null;

                                turn.IsResumeTurn = true;
                                this._TurnManager.InsertTurn(turn);
                            }

                            this._TurnManager.InsertTurn(new BattleInfoTurn(attackPlayerIndex,
                                                                            attackerIndex,
                                                                            defensePlayerIndex,
                                                                            defenderIndex,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            spTurn));
                        }

                        // ScCasting blocks new SC presses in _ScExecCallback. The request is
                        // consumed so it is not started twice.
                        BattleInfoInternal.Players[0].ScCasting = true;
                        BattleInfoInternal.Players[0].ScRequest = false;
                    }
                }
            }
            else if (BattleInfoInternal.Players[1].ScRequest == true)
            {
                // Side 1's request needs side 0's character alive, except in tag battles. Unlike
                // side 0, it also needs a turn that is running and breakable.
                if ((BattleInfoInternal.Players[0].CurrentCharacter.IsDead() == false) || BattleInfoInternal.IsTagBattle)
                {/*キャラが死んでない*/
                    if ((this._CurrentTurn != null) && (this._TurnManager.LastTurn.IsBreakable == true) && (this._ScPrepare == false))
                    {
                        // The same two-stage stun path, mirrored for side 1.
                        if (BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.superCombo.demoId >= 3)
                        { /*スタン表現は現状新方式*/
                            if (this._CurrentTurn != null)
                            {
                                BattleInfoTurn turn = this._TurnManager.LastTurn;

                                this._CurrentTurn.Pause();
                                this._CurrentTurn = null;

                                turn.IsResumeTurn = true;
                                this._TurnManager.InsertTurn(turn);
                            }

                            //スタンさせたいキャラクター同士
                            CharacterID actor = BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.characterID;
                            CharacterID defender = BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.characterID;

                            BattleEffect stuneffect = BattleEffect.CreateStunEffect ();

                            //スタンだけの特殊ターンに置き換える
                            BattleTurnNormal stunTurn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, 1, 0, stuneffect , "se_btl_eff_rev03");
                            this._TurnManager.InsertTurn(new BattleInfoTurn(1,
                                                                            0,
                                                                            0,
                                                                            0,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            true,
                                                                            false,
                                                                            stunTurn));
                            this._ScPrepare = true;
                            this._ScPrepareTimer = BattleDefine.SC_EXEC_WAIT_TIME;
                        }
                        else
                        { /*通常のスーパーコンボ*/
                            // The same normal SC path, mirrored for side 1.
                            int attackPlayerIndex = 1;
                            int defensePlayerIndex = (attackPlayerIndex + 1) % 2 ;

                            //スーパーコンボ効果
                            List<BattleEffect> sp = BattleLogicUtil.CreateSp(
                                BattleInfoInternal.Players[1].CurrentCharacter,
                                BattleInfoInternal.Players[0].CurrentCharacter,
                                BattleInfoInternal.Players[ 1 ],
                                    BattleInfoInternal.Players[ 0 ]);

                            int attackerIndex = BattleInfoInternal.Players[attackPlayerIndex].CurrentCharacterIndex;
                            int defenderIndex = BattleInfoInternal.Players[defensePlayerIndex].CurrentCharacterIndex;
                            //スーパーコンボ用ターン
                            BattleTurnNormal spTurn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, attackPlayerIndex, attackerIndex, sp, "se_skl_rev_01");

                            if (this._CurrentTurn != null)
                            {
                                BattleInfoTurn turn = this._TurnManager.LastTurn;

                                this._CurrentTurn.Pause();
                                this._CurrentTurn = null;

                                turn.IsResumeTurn = true;
                                this._TurnManager.InsertTurn(turn);
                            }

                            this._TurnManager.InsertTurn(new BattleInfoTurn(attackPlayerIndex,
                                                                            attackerIndex,
                                                                            defensePlayerIndex,
                                                                            defenderIndex,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            spTurn));
                        }

                        // Marks side 1 as casting and consumes its request.
                        BattleInfoInternal.Players[1].ScCasting = true;
                        BattleInfoInternal.Players[1].ScRequest = false;
                    }
                }
            }

            //SCタイマー
            if (this._ScPrepare == true)
            {
                //演出中
                if (this._ScPrepareTimer != 0f)
                {
                    // Counts the stun delay down in scaled time. When it reaches zero, ScExec is
                    // set for each side that is casting.
                    this._ScPrepareTimer = Mathf.Clamp(this._ScPrepareTimer - Time.deltaTime, 0f, BattleDefine.SC_EXEC_WAIT_TIME);
                    if (this._ScPrepareTimer == 0f)
                    {
                        if (BattleInfoInternal.Players[0].ScCasting)
                        {
                            BattleInfoInternal.Players[0].ScExec = true;
                        }

                        if (BattleInfoInternal.Players[1].ScCasting)
                        {
                            BattleInfoInternal.Players[1].ScExec = true;
                        }
                    }
                }

                //演出後の実行タイミング
                if (BattleInfoInternal.Players[0].ScExec == true)
                {
                    // When the delay ends, the SC effects are built from the characters current at
                    // that moment. The running stun turn is destroyed (not paused), and the SC
                    // turn is queued. Side 0 is checked before side 1.
                    BattleInfoTurn backupLastTurn = this._TurnManager.LastTurn;

                    //実行
                    CharacterID actor = BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.characterID;
                    CharacterID defender = BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.characterID;
                    List<BattleEffect> sp = BattleLogicUtil.CreateSp(
                        BattleInfoInternal.Players[0].CurrentCharacter,
                        BattleInfoInternal.Players[ 1 ].CurrentCharacter,
                        BattleInfoInternal.Players[ 0 ] ,
                        BattleInfoInternal.Players[ 1 ]);
                    BattleTurnNormal spTurn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, 0, 0, sp , "se_btl_eff_rev_red");

                    if (this._CurrentTurn != null)
                    {
                        this._CurrentTurn.Destroy();
                        this._CurrentTurn = null;
                    }

                    // The entry is queued with attacker side 0 and defender side 1, using 0 as
                    // both character indexes.
                    this._TurnManager.InsertTurn(new BattleInfoTurn(0,
                                                                    0,
                                                                    1,
                                                                    0,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    true,
                                                                    spTurn));

                    //コントローラーリセット
                    BattleInfoInternal.Players[0].ScExec = false;

                    //処理リセット
                    this._ScPrepare = false;
                    // Clearing the prepare state re-opens SC requests for both sides.
                    this._ScPrepareTimer = 0f;

                    //背景を元に戻す
                    this._HudSpMessage.Reset();
                    // All nine SC backdrops are hidden and the special message is reset before the
                    // SC turn itself starts.
                    this.BattleBgBlueRenderer.gameObject.SetActive(false);
                    this.BattleBgRedRenderer.gameObject.SetActive(false);
                    this.BattleBgBlueStarSideRenderer.gameObject.SetActive(false);
                    this.BattleBgBlueStarUpRenderer.gameObject.SetActive(false);
                    this.BattleBgRedStarSideRenderer.gameObject.SetActive(false);
                    this.BattleBgRedStarUpRenderer.gameObject.SetActive(false);
                    this.BattleBgStunRenderer.gameObject.SetActive(false);
                    this.BattleBgCharaLRenderer.gameObject.SetActive(false);
                    this.BattleBgCharaRRenderer.gameObject.SetActive(false);
                }
                else if (BattleInfoInternal.Players[1].ScExec == true)
                {
                    // Side 1's delayed SC, mirroring the block above.
                    BattleInfoTurn backupLastTurn = this._TurnManager.LastTurn;

                    //実行
                    CharacterID actor = BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.characterID;
                    CharacterID defender = BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.characterID;
                    List<BattleEffect> sp = BattleLogicUtil.CreateSp(
                        BattleInfoInternal.Players[1].CurrentCharacter,
                        BattleInfoInternal.Players[ 0 ].CurrentCharacter,
                        BattleInfoInternal.Players[ 1 ],
                        BattleInfoInternal.Players[ 0 ]);
                    BattleTurnNormal spTurn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, 1, 0, sp , "se_btl_eff_rev_red");

                    if (this._CurrentTurn != null)
                    {
                        this._CurrentTurn.Destroy();
                        this._CurrentTurn = null;
                    }

                    this._TurnManager.InsertTurn(new BattleInfoTurn(1,
                                                                    0,
                                                                    0,
                                                                    0,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    true,
                                                                    spTurn));

                    //コントローラーリセット
                    BattleInfoInternal.Players[1].ScExec = false;

                    //処理リセット
                    this._ScPrepare = false;
                    // Clears the prepare state after side 1's delayed SC.
                    this._ScPrepareTimer = 0f;

                    //背景を元に戻す
                    this._HudSpMessage.Reset();
                    this.BattleBgBlueRenderer.gameObject.SetActive(false);
                    this.BattleBgRedRenderer.gameObject.SetActive(false);
                    this.BattleBgBlueStarSideRenderer.gameObject.SetActive(false);
                    this.BattleBgBlueStarUpRenderer.gameObject.SetActive(false);
                    this.BattleBgRedStarSideRenderer.gameObject.SetActive(false);
                    this.BattleBgRedStarUpRenderer.gameObject.SetActive(false);
                    this.BattleBgStunRenderer.gameObject.SetActive(false);
                    this.BattleBgCharaLRenderer.gameObject.SetActive(false);
                    this.BattleBgCharaRRenderer.gameObject.SetActive(false);
                }
            }
        }

        //ターン処理：ターン終了処理(メイン処理フェーズ：ターン処理から呼び出し)
        private void _BattleMainTurnProcessEndTurnStep()
        {
            //ターンの終了
            if (this._CurrentTurn != null)
            {
                // A finished turn is destroyed, and _CurrentTurn becomes null so the next queued
                // turn can start.
                if (this._CurrentTurn.IsEnd == true)
                {/*アタッカーの動作終了を検知*/
                    this._CurrentTurn.Destroy();
                    this._CurrentTurn = null;

                    // The effect type is read from the turn manager's LastTurn. When an SC skill
                    // turn ends, the backdrops are hidden, and if nobody was knocked out the
                    // resume HUD and its sound play.
                    if (this._TurnManager.LastTurn.Turn.Effects[0].Type == BattleEffect.TYPE.SC_SKILL)
                    { //スーパーコンボの破棄時は背景を戻す
                        this.BattleBgBlueRenderer.gameObject.SetActive(false);
                        this.BattleBgRedRenderer.gameObject.SetActive(false);
                        this.BattleBgBlueStarSideRenderer.gameObject.SetActive(false);
                        this.BattleBgBlueStarUpRenderer.gameObject.SetActive(false);
                        this.BattleBgRedStarSideRenderer.gameObject.SetActive(false);
                        this.BattleBgRedStarUpRenderer.gameObject.SetActive(false);
                        this.BattleBgStunRenderer.gameObject.SetActive(false);
                        this.BattleBgCharaLRenderer.gameObject.SetActive(false);
                        this.BattleBgCharaRRenderer.gameObject.SetActive(false);

                        if (this._BattleKnockout() == false)
                        {
                            //次弾が出せるまでの演出をだす
                            this._HudPostSkillTimeResume.Call();

                            AudioToolkitRequest.PlaySE("se_btl_eff_rev_end");

                        }
                    }

                    // When a turn flagged IsSp ends, the floor backdrops are hidden as well.
                    if (this._TurnManager.LastTurn.IsSp == true)
                    { //奥義演出終了時に床を元に戻す
                        this.BattleBgBlueRenderer.gameObject.SetActive(false);
                        this.BattleBgRedRenderer.gameObject.SetActive(false);
                        this.BattleBgBlueStarSideRenderer.gameObject.SetActive(false);
                        this.BattleBgBlueStarUpRenderer.gameObject.SetActive(false);
                        this.BattleBgRedStarSideRenderer.gameObject.SetActive(false);
                        this.BattleBgRedStarUpRenderer.gameObject.SetActive(false);
                        this.BattleBgStunRenderer.gameObject.SetActive(false);
                        this.BattleBgCharaLRenderer.gameObject.SetActive(false);
                        this.BattleBgCharaRRenderer.gameObject.SetActive(false);

                        if (BattleInfoInternal.IsTagBattle)
                        {
                            // In tag battles this records whether the attacking side's current
                            // character died. The online end-turn step and the resume path both
                            // read the flag.
                            this._TagNetworkClient.Info._IsDeadCurrentCharacter = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].CurrentCharacter.IsDead();
                        }
                    }
                }
            }
        }

        //ターン処理：ターン終了可否(メイン処理フェーズ：ターン処理から呼び出し)
        private bool _BattleMainTurnProcessEndTurn()
        {
            // Only checked between turns. A knockout clears every queued turn, paused ones
            // included, and returns true so the turn phase advances.
            if (this._CurrentTurn == null)
            {/*ターンの実行が終わっている*/
                if (this._BattleKnockout() == true)
                {/*片方でも死亡している*/
                    this._TurnManager.ClearTurn();

                    //Tutorial
                    if (BattleInfoInternal.TutorialPattern == 1)
                    {
                        // On a knockout, tutorial patterns 1 and 2 reserve their win step with a
                        // 4-second delay.
                        this._TutorialReserve(TUTORIAL_STEP.B1_WIN, 4f);
                    }
                    else if(BattleInfoInternal.TutorialPattern == 2)
                    {
                        this._TutorialReserve(TUTORIAL_STEP.B2_WIN, 4f);
                    }

                    // _BattleFinish also records WIN or LOSE. Only a full wipe-out clears
                    // _NeedNextRound; otherwise it keeps the value set at round start.
                    if (this._BattleFinish() == true)
                    {
                        //ラウンド終了演出に行く
                        this._HudBottomMenu.UpdateState(BattleHudSkillIcon.STATE.STATE_OUT);
                        this._NeedNextRound = false;
                        return true;
                    }

                    return true;
                }
            }

            return false;
        }

        //ターン処理：オンライン対応 ターン終了リジェクト(メイン処理フェーズ：ターン処理から呼び出し)
        private bool _BattleMainTurnSubProcessOnlineEndTurn()
        {
            // Runs only in tag battles while an END_TURN exchange is pending. That flag is set
            // whenever an attack turn is pushed.
            if (!BattleInfoInternal.IsTagBattle)
            {
                return true;
            }

            if (!this._TagNetworkClient.Info._OnlineTurnEndWait)
            {
                return true;
            }

            bool isRetry = false;
            foreach (TagCmdBase cmd in this._TagNetworkClient.Commands)
            {
                // Commands stamped for a different step than the local CurrentStep are discarded
                // without being processed.
                if (cmd.Timestamp != BattleInfoInternal.CurrentStep)
                {
                    //ここに来るころにはコマンド処理終わっているので、こいつは過去にあって発見できなかった不良品
                    this._TagNetworkClient.DeleteCmdQueue.Enqueue(cmd);
                    continue;
                }
                switch (cmd.Type)
                {
                    case TagCmdType.END_TURN:
                        TagCmdEndTurn endTurnCmd = cmd as TagCmdEndTurn;
                        // Only an END_TURN that passes _IsValidEndTurnCommand is stored. A later
                        // valid one replaces an earlier one.
                        if (this._IsValidEndTurnCommand(endTurnCmd))
                        {
                            this._TagNetworkClient.Info._EndTurnReceivedCommand = endTurnCmd;
                        }
                        break;
                    case TagCmdType.START_TURN:
                        this._TagNetworkClient.SendCommand(new TagCmdStartTurnResponse());
                        break;
                    // The first SC_DONE per side per turn applies the SC locally: it raises
                    // ScRequest, deducts the peer-reported cost and answers. The call then returns
                    // before that command is queued for deletion. If the command is still in
                    // Commands on a later call, the done flag routes it to the plain answer below.
                    case TagCmdType.SC_DONE:
                        TagCmdScDone scdoneCmd = cmd as TagCmdScDone;
                        if (scdoneCmd.PlayerIndex == 0)
                        {
                            if (this._TagNetworkClient.Info._ScDonePlayer == false)
                            {

                                BattleInfoInternal.Players[scdoneCmd.PlayerIndex].ScRequest = true;
                                BattleInfoInternal.Players[scdoneCmd.PlayerIndex].ScCharge -= scdoneCmd.ScCost;
                                this._TagNetworkClient.Info._ScDonePlayer = true;
                                this._TagNetworkClient.SendCommand(new TagCmdScDoneResponse(scdoneCmd.PlayerIndex, scdoneCmd.CharacterIndex, scdoneCmd.ScCost));
                                return false; //最初の1回は以下を実行せずに返す
                            }
                        }
                        else if (scdoneCmd.PlayerIndex == 1)
                        {
                            if (this._TagNetworkClient.Info._ScDoneEnemy == false)
                            {
                                BattleInfoInternal.Players[scdoneCmd.PlayerIndex].ScRequest = true;
                                BattleInfoInternal.Players[scdoneCmd.PlayerIndex].ScCharge -= scdoneCmd.ScCost;
                                this._TagNetworkClient.Info._ScDoneEnemy = true;
                                this._TagNetworkClient.SendCommand(new TagCmdScDoneResponse(scdoneCmd.PlayerIndex, scdoneCmd.CharacterIndex, scdoneCmd.ScCost));
                                return false; //最初の1回は以下を実行せずに返す
                            }
                        }

                        // Repeated SC_DONE commands are only acknowledged; the charge is deducted
                        // once.
                        this._TagNetworkClient.SendCommand(new TagCmdScDoneResponse(scdoneCmd.PlayerIndex, scdoneCmd.CharacterIndex, scdoneCmd.ScCost));
                        break;
                    case TagCmdType.RETRY:
                        // A RETRY asks this side to resend its own END_TURN, which happens below
                        // once the turn is idle.
                        isRetry = true;
                        break;
                    case TagCmdType.END_TURN_RESPONSE:
                        break;
                }
                this._TagNetworkClient.DeleteCmdQueue.Enqueue(cmd);
            }

            // The end-turn exchange is settled only when no turn is running and either the
            // attacker's current character died or no turns remain queued.
            if ((this._CurrentTurn == null) && 
                (this._TagNetworkClient.Info._IsDeadCurrentCharacter || this._TurnManager.IsTurnListEmpty()))
            {
                if (this._TagNetworkClient.Info._EndTurnReceivedCommand != null)
                {
                    // 相手側から終了通知
                    for (int i = 0; i < BattleInfoInternal.Players[0].Characters.Count; i++)
                    {
                        // Applies the peer's state: side 0's HPs come first in Hps and side 1's
                        // follow at an offset of side 0's count. Example: with 3 characters a
                        // side, Hps[0..2] go to side 0 and Hps[3..5] to side 1.
                        BattleInfoInternal.Players[0].Characters[i].CurrentHp = this._TagNetworkClient.Info._EndTurnReceivedCommand.Hps[i];
                    }
                    for (int j = 0; j < BattleInfoInternal.Players[1].Characters.Count; j++)
                    {
                        BattleInfoInternal.Players[1].Characters[j].CurrentHp = this._TagNetworkClient.Info._EndTurnReceivedCommand.Hps[BattleInfoInternal.Players[0].Characters.Count+j];
                    }
                    BattleInfoInternal.Players[0].ScCharge = this._TagNetworkClient.Info._EndTurnReceivedCommand.ScGauges[0];
                    BattleInfoInternal.Players[1].ScCharge = this._TagNetworkClient.Info._EndTurnReceivedCommand.ScGauges[1];

                    // The peer's chosen attacker becomes this side's selection and is kept for
                    // _BattleMainTurnProcessNextTurnStep, which commits it once the next
                    // START_TURN arrives.
                    BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].SelectCharacterIndex = this._TagNetworkClient.Info._EndTurnReceivedCommand.CurrentCharacterIndex;
                    this._TagNetworkClient.Info._OnlineSelectCharacterIndex = this._TagNetworkClient.Info._EndTurnReceivedCommand.CurrentCharacterIndex;
                    this._TagNetworkClient.Info._EndTurnResponseCommand = new TagCmdEndTurnResponse();
                    this._TagNetworkClient.SendCommand(this._TagNetworkClient.Info._EndTurnResponseCommand);
                    // Leftover commands are dropped, and the loop switches back to waiting for the
                    // next START_TURN.
                    this._TagNetworkClient.Commands.Clear();
                    this._TagNetworkClient.DeleteCmdQueue.Clear();
                    this._TagNetworkClient.Info._OnlineTurnStartWait = true;
                    this._TagNetworkClient.Info._OnlineTurnEndWait = false;
                    return true;
                }
                else if (isRetry)
                {
                    // 自分から終了通知再送
                    List<int> hps = new List<int>();
                    for (int i = 0; i < BattleInfoInternal.Players[0].Characters.Count; i++)
                    {
                        hps.Add(BattleInfoInternal.Players[0].Characters[i].CurrentHp);
                    }
                    for (int j = 0; j < BattleInfoInternal.Players[1].Characters.Count; j++)
                    {
                        hps.Add(BattleInfoInternal.Players[1].Characters[j].CurrentHp);
                    }

                    List<int> scGauges = new List<int>();
                    scGauges.Add(BattleInfoInternal.Players[0].ScCharge);
                    scGauges.Add(BattleInfoInternal.Players[1].ScCharge);
                    this._TagNetworkClient.Info._EndTurnSendCommand = new TagCmdEndTurn(this._CurrentTurnPlayerIndex, BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].CurrentCharacterIndex, 0, hps, scGauges);
                    this._TagNetworkClient.SendCommand(this._TagNetworkClient.Info._EndTurnSendCommand);
                }
            }

            // Between turns, the next queued turn (such as a resumed or SC turn) is started even
            // while the end-turn exchange is pending.
            if (this._CurrentTurn == null)
            {
                this._BattleMainTurnSubProcessNextTurnStep();
            }

            // False keeps the turn phase halted until the exchange completes.
            return false;
        }

        //ターン終了通知の内容が現在の戦闘状態に適用できるか
        private bool _IsValidEndTurnCommand(TagCmdEndTurn command)
        {
            // Checks that an END_TURN fits the current battle before any of it is applied. Both
            // lists must exist, Hps must cover every character on both sides, and there must be at
            // least two gauges. Example: 3 + 3 characters need 6 or more HPs.
            if ((command == null) || (command.Hps == null) || (command.ScGauges == null))
            {
                return false;
            }

            int characterCount = BattleInfoInternal.Players[0].Characters.Count + BattleInfoInternal.Players[1].Characters.Count;
            if (command.Hps.Count() < characterCount)
            {
                return false;
            }

            if (command.ScGauges.Count() < 2)
            {
                return false;
            }

            // The chosen index must be INVALID_ID or a valid index into the attacking side's
            // character list.
            int index = command.CurrentCharacterIndex;
            return (index == BattleDefine.INVALID_ID) ||
                ((0 <= index) && (index < BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].Characters.Count));
        }

        //ターン処理：次ターン(メイン処理フェーズ：ターン処理から呼び出し)
        private void _BattleMainTurnProcessNextTurnStep()
        {
            // Starts a new attack only when nothing is running or queued. requestAttackerSp
            // carries the AP cost of the chosen character into the commit check below.
            if (this._CurrentTurn == null)
            {/*ターンの実行が終わっている*/
                if (this._TurnManager.IsTurnListEmpty() == true)
                {/*これから実行するターンがない*/
                    int requestAttackerSp = 0;//APの消費量

                    // With no reserved character, a choice is made. Outside tag battles, the enemy
                    // AI picks for side 1, and auto mode picks for side 0 if nothing is selected.
                    // The selection then becomes the reserved character, its cost is taken from
                    // ActionPointUsing, and the selection is cleared.
                    if (BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex == BattleDefine.INVALID_ID)
                    {
                        //自分でキャラクターが指定されてないときに入る処理
                        if (!BattleInfoInternal.IsTagBattle)
                        {
                            if (this._CurrentTurnPlayerIndex == 1)
                            {
                                BattleInfoInternal.Players[1].SelectCharacterIndex = BattleLogicUtil.LotEnemyCharacterChange(BattleInfoInternal.Players[1]);
                            }
                            else if (this._CurrentTurnPlayerIndex == 0 && (BattleInfoInternal.AutoStatus != AUTO_BATTLE_MODE.NONE))
                            {
                                if (BattleInfoInternal.Players[0].SelectCharacterIndex == -1)
                                {
                                    //オートのとき、SelectCharacterIndex が未選択のままなら、つまり一度も自動で選択されていないなら
                                    BattleInfoInternal.Players[0].SelectCharacterIndex = BattleLogicUtil.LotNextAttacker();
                                }
                            }

                            BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].SelectCharacterIndex;
                            //選択中キャラを予約中キャラにして強制発動

                            requestAttackerSp = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPointUsing;
                            BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].SelectCharacterIndex = BattleDefine.INVALID_ID;
                            //選択中キャラを戻す
                        }
                        else
                        {
                            // In tag battles the peer's choice from the last END_TURN is used, but
                            // only after START_TURN has cleared the start wait.
                            if (this._TagNetworkClient.Info._OnlineTurnStartWait == false) // 受信完了を確認してから
                            {
                                BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex = this._TagNetworkClient.Info._OnlineSelectCharacterIndex;

                                requestAttackerSp = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPointUsing;
                                BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].SelectCharacterIndex = BattleDefine.INVALID_ID;
                            }
                        }

                        // When a character is chosen, each of its three combo-skill slots that is
                        // set and has a nonzero skill type is collected. Its level is 1 plus the
                        // buffer count of that skill type found on the character. Example: no
                        // matching buffer gives level 1.
                        if (BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex != BattleDefine.INVALID_ID)
                        { //キャラ決定時にBCを処理 BCの最大値も考慮する-----------------
                            List<ComboSkillInfo> bcSkill = new List<ComboSkillInfo>();
                            List<int> bcLevel = new List<int>();
                            if ((BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_1 != null) && (BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_1.skillType != 0))
                            {
                                bcSkill.Add(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_1);
                                int buffCount = 0;
                                foreach (BattleInfoBuffer bInfo in BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Buffers)
                                {
                                    if (bInfo.SkillType == BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_1.skillType)
                                    {
                                        buffCount = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.GetBufferCount(bInfo.SkillType);
                                    }
                                }
                                bcLevel.Add(buffCount + 1);
                            }
                            if ((BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_2 != null) && (BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_2.skillType != 0))
                            {
                                bcSkill.Add(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_2);
                                int buffCount = 0;
                                foreach (BattleInfoBuffer bInfo in BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Buffers)
                                {
                                    if (bInfo.SkillType == BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_2.skillType)
                                    {
                                        buffCount = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.GetBufferCount(bInfo.SkillType);
                                    }
                                }
                                bcLevel.Add(buffCount + 1);
                            }
                            if ((BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_3 != null) && (BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_3.skillType != 0))
                            {
                                bcSkill.Add(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_3);
                                int buffCount = 0;
                                foreach (BattleInfoBuffer bInfo in BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Buffers)
                                {
                                    if (bInfo.SkillType == BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.ComboSkill_3.skillType)
                                    {
                                        buffCount = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.GetBufferCount(bInfo.SkillType);
                                    }
                                }
                                bcLevel.Add(buffCount + 1);
                            }

                            // The combo-cast HUD shows only for side 0 when at least one skill was
                            // collected. Card type 2 uses the green base, 3 uses blue, and any
                            // other value uses red.
                            if ((this._CurrentTurnPlayerIndex == 0) && (0 < bcSkill.Count))
                            {
                                string iconName = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Cards[0].Card.characterID.ToString();
                                string cardType = "Base_Red";
                                switch (BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.Character.cardType)
                                {
                                    case 2:
                                        cardType = "Base_Green";
                                        break;
                                    case 3:
                                        cardType = "Base_Blue";
                                        break;
                                }
                                this._HudInfoBcSkillCast.Call(bcSkill, bcLevel, iconName, cardType);
                                //Tutorial用
                                if ((BattleInfoInternal.TutorialPattern == 2)
                                    && (this._CurrentTurnPlayerIndex == 0))
                                {
                                    this._TutorialReserve(TUTORIAL_STEP.B2_COMBO_2, 0.2f);
                                }
                            }
                            // Each collected skill is applied to every target from
                            // GetBcSkillTargets. Heals take effect at once, and any other skill
                            // type is stored as a BC_BUFFER buffer.
                            for (int b = 0; b < bcSkill.Count; b++)
                            { //キャラ決定時にBC処理 ----------------------------------------------
                                List<BattleInfoCharacter> bcTargets = BattleLogicUtil.GetBcSkillTargets(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex],
                                                                                                        (ComboSkillInfo.SkillType)bcSkill[b].skillType,
                                                                                                        (ComboSkillInfo.TargetType)bcSkill[b].targetType);
                                for (int t = 0; t < bcTargets.Count; t++)
                                {
                                    switch ((ComboSkillInfo.SkillType)bcSkill[b].skillType)
                                    {
                                        case ComboSkillInfo.SkillType.HEAL: //HP回復ならここで回復しきる
                                            {
                                                // The heal is the caster's MaxHp times CalcHealMod,
                                                // truncated. It is zero under HEAL_INVALID and
                                                // scaled by value / 1000 under DAMAGE_HEAL_RATE. No
                                                // upper HP limit is applied here. Example: MaxHp
                                                // 1000 and mod 0.2 give 200, and a rate of 500
                                                // halves that to 100.
                                                int skillValue = 0;

                                                if (BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.HEAL_INVALID) {
                                                    skillValue = 0;
                                                } else {
                                                    //攻撃力をバフデバフなどからいくつか取りたかったので直接関数を使わない Start
                                                    skillValue = (int)(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter.MaxHp *
                                                        BattleLogicUtil.CalcHealMod(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacter,
                                                        bcTargets[t],
                                                        bcSkill[b].skillValue));
                                                    //End
                                                }

                                                if (BattleInfoInternal.StageEffect == BATTLE_STAGE_EFFECT.DAMAGE_HEAL_RATE) {
                                                    skillValue = (int)((float)skillValue * (float)BattleInfoInternal.StageEffectValue / 1000f);
                                                }

                                                bcTargets[t].CurrentHp += skillValue;
                                            }
                                            break;
                                        default: //それ以外はバッファに登録する
                                            bcTargets[t].AddBuffer(new BattleInfoBuffer(
                                                (ComboSkillInfo.SkillType)bcSkill[b].skillType,
                                                BUFFER_TYPE.BC_BUFFER,
                                                bcSkill[b].skillValue,
                                                bcSkill[b].iconName,
                                                0));
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // The attack is committed only if a character is reserved and the side has
                    // enough AP. The cost is deducted, the reserved character becomes current and
                    // the HUD is updated. If no character is reserved, nothing is pushed, and the
                    // next frame's swap check ends this side's turn.
                    if ((BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex != BattleDefine.INVALID_ID) &&
                        (requestAttackerSp <= BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPoint))
                    {
                        //キャラの使用固定 ここから--------
                        BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].ActionPoint -= requestAttackerSp;
                        BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].CurrentCharacterIndex = BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex;
                        BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].NextCharacterIndex = BattleDefine.INVALID_ID;

                        if (this._CurrentTurnPlayerIndex == 0)
                        {
                            this._HudPlayerL.UpdateCurrentCharacterIndex(BattleInfoInternal.Players[0].CurrentCharacterIndex);
                        }
                        else
                        {
                            this._HudPlayerR.UpdateCurrentCharacterIndex(BattleInfoInternal.Players[this._CurrentTurnPlayerIndex].CurrentCharacterIndex);
                        }

                        int AttackerIndex = this._CurrentTurnPlayerIndex;
                        int DefenderIndex = (this._CurrentTurnPlayerIndex + 1)%2;

                        CharacterID actor = BattleInfoInternal.Players[AttackerIndex].CurrentCharacter.Cards[0].Card.characterID;
                        CharacterID defender = BattleInfoInternal.Players[DefenderIndex].CurrentCharacter.Cards[0].Card.characterID;
                        BattleEffect effect = new BattleEffect();
                        
                        // A critical roll picks critical or normal damage, computed from both
                        // current characters and both players.
                        if( BattleLogicUtil.LotCritical( BattleInfoInternal.Players[ AttackerIndex ].CurrentCharacter , BattleInfoInternal.Players[ AttackerIndex ].CurrentCharacter.Cards[ 0 ] ) == true )
                        {//クリティカルする
                            effect = BattleLogicUtil.CreateCriticalDamage(
                                BattleInfoInternal.Players[ AttackerIndex ].CurrentCharacter,
                                BattleInfoInternal.Players[ DefenderIndex ].CurrentCharacter ,
                                    BattleInfoInternal.Players[ AttackerIndex ] ,
                                    BattleInfoInternal.Players[ DefenderIndex ] );
                        }
                        else
                        {//しない
                            effect = BattleLogicUtil.CreateNormalDamage(
                                BattleInfoInternal.Players[ AttackerIndex ].CurrentCharacter,
                                BattleInfoInternal.Players[ DefenderIndex ].CurrentCharacter,
                                    BattleInfoInternal.Players[ AttackerIndex ] ,
                                    BattleInfoInternal.Players[ DefenderIndex ] );
                        }

                        // Every normal attack turn is built with character index 0 and no sound
                        // ID.
                        BattleTurnNormal turn = new BattleTurnNormal(PrefabLwfDemoPlayer, this.gameObject, AttackerIndex, 0 , effect , string.Empty);
                        //終了通知用命令の受け取りを開始
                        this._TagNetworkClient.Info._OnlineTurnEndWait = true;
                        this._TurnManager.PushTurn(new BattleInfoTurn(AttackerIndex,
                                                                      0,
                                                                      DefenderIndex,
                                                                      0,
                                                                      true,
                                                                      true,
                                                                      false,
                                                                      false,
                                                                      false,
                                                                      turn));
                        //キャラの使用固定 ここまで--------

                        //敵AIが使用した時はSCを実行するスキルカチタイマーを仕込む
                        if (this._CurrentTurnPlayerIndex == 1)
                        {
                            // An enemy attack opens the AI's SC window with a random length
                            // between the MIN and MAX cast times.
                            this._EnemySkillCastTimer = UnityEngine.Random.Range(BattleDefine.ENEMY_SKILL_CAST_TIME_MIN, BattleDefine.ENEMY_SKILL_CAST_TIME_MAX);
                        }
                    }
                }

                // Starts whatever was just queued, or any turn already waiting.
                this._BattleMainTurnSubProcessNextTurnStep();
            }
        }

        //ターン処理のフロー：ターン実行部分(ターン処理からの最後)
        private void _BattleMainTurnSubProcessNextTurnStep()
        {
            // Pops the next queued turn and makes it current.
            if ( this._TurnManager.IsTurnListEmpty() == false )
            {
                BattleInfoTurn turn = this._TurnManager.PopTurn();

                // A fresh turn (not a resumed one) advances the step counter. Tag battles take
                // their step from the peer's START_TURN timestamps instead, so only TotalStep
                // advances there. If the side taking damage was mid-cast, its ScCasting flag is
                // cleared.
                if (turn.IsResumeTurn == false)
                {
                    if (!BattleInfoInternal.IsTagBattle)
                    {/*ターン再生の時はここは触りたくない*/
                        BattleInfoInternal.CurrentStep++;
                    }
                    BattleInfoInternal.TotalStep++;

                    if(turn.DamagePlayerIndex == 0)
                    {
                        //対象プレイヤーがスキルを打てる状態で発行されたターンだった場合はスキルで来てるのでここで壊させる
                        if (BattleInfoInternal.Players[0].ScCasting == true)
                        {
                            BattleInfoInternal.Players[0].ScCasting = false;
                        }
                    }
                    else if(turn.DamagePlayerIndex == 1)
                    {
                        //対象プレイヤーがスキルを打てる状態で発行されたターンだった場合はスキルで来てるのでここで壊させる
                        if (BattleInfoInternal.Players[1].ScCasting == true)
                        {
                            BattleInfoInternal.Players[1].ScCasting = false;
                        }
                    }
                }
                else
                {
                    // A resumed turn continues its paused animation and clears both sides' casting
                    // flags. In a tag battle where the SC killed the current character, it is
                    // dropped instead and _CurrentTurn stays null.
                    if (BattleInfoInternal.IsTagBattle && this._TagNetworkClient.Info._IsDeadCurrentCharacter)
                    { // もしスキルによって最後のキャラが死亡したなら再生させない
                        return;
                    }

                    //スキル再生のケースはターン中断から再開なので、スキルからは無条件で戻す
                    turn.Turn.Resume();
                    //スキルを完全に戻す
                    BattleInfoInternal.Players[0].ScCasting = false;
                    BattleInfoInternal.Players[1].ScCasting = false;
                }

                // A stun-prepare turn shows the stun backdrop and the SC message. It puts a
                // character face on the attacker's side, using the card's demoFaceId when nonzero
                // and otherwise the current character's ID. Index 0 of the texture list is the
                // main texture and index 1 the mask.
                if (turn.IsSpPrepare == true)
                {
                    this.BattleBgStunRenderer.gameObject.SetActive(true);
                    this._HudSpMessage.Call(BattleInfoInternal.Players[turn.AttackPlayerIndex].CurrentCharacter.Cards[0].Card.superCombo.demoMessage);

                    int demoFaceId = BattleInfoInternal.Players[turn.AttackPlayerIndex].CurrentCharacter.Cards[0].Card.superCombo.demoFaceId;
                    if (demoFaceId != 0)
                    {
                        /* 個別指定 */

                        if (turn.AttackPlayerIndex == 0)
                        {
                            List<Texture2D> tex = BattleLoader.GetCharacterEventTexture((CharacterType)demoFaceId, 0);
                            this.BattleBgCharaLRenderer.material.mainTexture = tex[0];
                            this.BattleBgCharaLRenderer.material.SetTexture(BattleDefine.MASK_TEXTURE_PROPERTY , tex[ 1 ] );
                            this.BattleBgCharaLRenderer.gameObject.SetActive(true);
                        }
                        else
                        {
                            List<Texture2D> tex = BattleLoader.GetCharacterEventTexture((CharacterType)demoFaceId, 1);
                            this.BattleBgCharaRRenderer.material.mainTexture = tex[0];
                            this.BattleBgCharaRRenderer.material.SetTexture(BattleDefine.MASK_TEXTURE_PROPERTY , tex[ 1 ] );
                            this.BattleBgCharaRRenderer.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        /* 自動 */

                        if (turn.AttackPlayerIndex == 0)
                        {
                            List<Texture2D> tex = BattleLoader.GetCharacterEventTexture(BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.characterID, 0);
                            this.BattleBgCharaLRenderer.material.mainTexture = tex[0];
                            this.BattleBgCharaLRenderer.material.SetTexture(BattleDefine.MASK_TEXTURE_PROPERTY , tex[ 1 ] );
                            this.BattleBgCharaLRenderer.gameObject.SetActive(true);
                        }
                        else
                        {
                            List<Texture2D> tex = BattleLoader.GetCharacterEventTexture(BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.characterID, 1);
                            this.BattleBgCharaRRenderer.material.mainTexture = tex[0];
                            this.BattleBgCharaRRenderer.material.SetTexture(BattleDefine.MASK_TEXTURE_PROPERTY , tex[ 1 ] );
                            this.BattleBgCharaRRenderer.gameObject.SetActive(true);
                        }
                    }
                }

                // Turns whose first effect is an SC skill get the skill-effect HUD and the
                // attacker's coloured backdrop. IsSp turns use the side stars; others use the up
                // stars and pass true as the last HUD argument.
                if (turn.Turn.Effects[0].Type == BattleEffect.TYPE.SC_SKILL)
                {/*スーパーコンボのとき演出を入れる*/
                    if (turn.IsSp)
                    {
                        this._HudSkillEffect.Call(turn.Turn.Effects[0].DemoEffectId, turn.AttackPlayerIndex, BattleInfoInternal.Players[turn.AttackPlayerIndex].CurrentCharacter.Cards[0].Card.superCombo.detail , BattleInfoInternal.Players[ turn.AttackPlayerIndex ].CurrentCharacter.Cards[ 0 ].Card.rarity , false );

                        if (turn.AttackPlayerIndex == 0)
                        {
                            this.BattleBgBlueRenderer.gameObject.SetActive(true);
                            this.BattleBgBlueStarSideRenderer.gameObject.SetActive(true);
                        }
                        else
                        {
                            this.BattleBgRedRenderer.gameObject.SetActive(true);
                            this.BattleBgRedStarSideRenderer.gameObject.SetActive(true);
                        }
                    }
                    else
                    { /*通常三段式の演出*/
                        this._HudSkillEffect.Call(turn.Turn.Effects[0].DemoEffectId, turn.AttackPlayerIndex, BattleInfoInternal.Players[turn.AttackPlayerIndex].CurrentCharacter.Cards[0].Card.superCombo.detail , BattleInfoInternal.Players[ turn.AttackPlayerIndex ].CurrentCharacter.Cards[ 0 ].Card.rarity , true );

                        if (turn.AttackPlayerIndex == 0)
                        {
                            this.BattleBgBlueRenderer.gameObject.SetActive(true);
                            this.BattleBgBlueStarUpRenderer.gameObject.SetActive(true);
                        }
                        else
                        {
                            this.BattleBgRedRenderer.gameObject.SetActive(true);
                            this.BattleBgRedStarUpRenderer.gameObject.SetActive(true);
                        }
                    }
                }

                // The popped turn becomes current, and _BattleMainTurnProcess updates it from the
                // next frame on.
                this._CurrentTurn = turn.Turn;
            }
        }

        //メイン処理フェーズ：フィニッシュ演出
        private BattlePhaseSignal _BattleMainFinishProcess(BattlePhaseManager phase)
        {
            // First frame of the finish phase. The actor is side 0's character unless it is the
            // one that died, in which case the roles and targetSet flip to side 1.
            if (phase.Count == 0)
            {
                //フィニッシュ演出の用意
                BattleInfoTurn lastTurn = this._TurnManager.LastTurn;
                int targetSet = 0;
                CharacterID actor = BattleInfoInternal.Players[0].CurrentCharacter.Cards[0].Card.characterID;
                CharacterID defender = BattleInfoInternal.Players[1].CurrentCharacter.Cards[0].Card.characterID;

                if (BattleInfoInternal.Players[0].CurrentCharacter.IsDead() == true) {
                    targetSet = 1;
                    actor = BattleInfoInternal.Players[ 1 ].CurrentCharacter.Cards[ 0 ].Card.characterID;
                    defender = BattleInfoInternal.Players[ 0 ].CurrentCharacter.Cards[ 0 ].Card.characterID;
                }

                //アクターからのセリフ演出で使用。多くの値はタイプからマスタから拾うことが出来る
                _FinishTurn = new BattleTurnFinish(PrefabLwfDemoPlayer, PrefabLwfNormalPlayer, this.gameObject, actor, defender, targetSet);

                //ラウンド終了ではない場合
                if (this._NeedNextRound == false)
                {
                    // On a final KO, an SC skill from side 0 on the last turn counts as an SC
                    // finish. Reaching it on the round equal to AreaPhase also sets
                    // ScFinishToBoss.
                    if ((lastTurn.AttackPlayerIndex == 0) && (lastTurn.Turn.Effects[0].Type == BattleEffect.TYPE.SC_SKILL))
                    { //スーパーコンボでのフィニッシュ
                        BattleInfoInternal.ScFinish = true;

                        if (BattleInfoInternal.Round == BattleInfoInternal.AreaPhase)
                        {
                            BattleInfoInternal.ScFinishToBoss = true;
                        }
                    }

                    if (BattleInfoInternal.ScFinish == true)
                    {
                        this._SetAkebonoFinish(true);
                    }

                    // The KO popup shows only on a final KO. It receives whether it was an SC
                    // finish and whether side 0 landed the last hit.
                    this._HudInfoPopupKo.Call(BattleInfoInternal.ScFinish, lastTurn.AttackPlayerIndex == 0);
                }

                // A last attack by side 1 sets IsStuned.
                if (lastTurn.AttackPlayerIndex == 1)
                {
                    BattleInfoInternal.IsStuned = true;
                }
            }

            // The finish presentation advances every frame and is destroyed as soon as it reports
            // IsEnd.
            if ( this._FinishTurn != null )
            {
                this._FinishTurn.Update();
                if (this._FinishTurn.IsEnd == true)
                {
                        this._FinishTurn.Destroy();
                        this._FinishTurn = null;
                }
            }

            // Holds while the KO popup plays.
            if (this._HudInfoPopupKo.IsBusy() == true)
            {
                return BattlePhaseSignal.HALT;
            }

            // The special finish background is swapped back once the KO popup is done.
            if (BattleInfoInternal.ScFinish == true)
            {
                this._SetAkebonoFinish(false);
            }

            //ラウンド終了ではない場合は終了演出をスキップ
            if (this._NeedNextRound == false)
            {
                // On a final KO the phase advances without waiting for _FinishTurn. The recover
                // and win/lose phases keep updating it for that reason.
                return BattlePhaseSignal.FORWARD;
            }

            //ラウンド終了で演出中の場合はフレームを返す
            if (this._FinishTurn != null )
            {
                // Between rounds, the phase holds until the finish presentation has ended.
                return BattlePhaseSignal.HALT;
            }

            // Also holds while a wipe is animating and has not yet covered the screen.
            if ( this._HudPostWipe.IsBusy() == true && this._HudPostWipe.IsWipeOut() == false)
            {/*ワイプ演出中*/
                return BattlePhaseSignal.HALT;
            }

            return BattlePhaseSignal.FORWARD;
        }

        /// <summary>
        /// ウェイト処理をして返します
        /// </summary>
        IEnumerator Wait()
        {
            // WaitForSeconds counts scaled time, so this one-second wait stretches while
            // Time.timeScale is 0.
            yield return new WaitForSeconds(1.0f);
        }


        /// <summary>
        /// ウェイトしてからBOSS Warningを表示します
        /// </summary>
        IEnumerator BossWarningCallWithWait()
        {
            // Waits one second through WebUtil.StartCorutine, then shows the boss warning. The
            // win/lose phase halts while that warning is busy.
            yield return WebUtil.StartCorutine(Wait());
            this._HudBossWarning.Call();
        }

        //メイン処理フェーズ：フィニッシュ演出からの移行演出
        private BattlePhaseSignal _BattleMainFinishRecoverProcess(BattlePhaseManager phase)
        {
            // Lets the finish presentation play out before recovering.
            if (this._FinishTurn != null)
            {
                this._FinishTurn.Update();
                if (this._FinishTurn.IsEnd == true)
                {/*実行を検知*/
                    this._FinishTurn.Destroy();
                    this._FinishTurn = null;
                }
                else
                {
                    return BattlePhaseSignal.HALT;
                }
            }
            
            // Forces the round flag back on before the next round starts.
            this._NeedNextRound = true; //Holdからの移行を忘れてるかもしれないため

            //HP割合で回復する
            BattleInfoInternal.Players[0].AllRecover();
            // Side 0 has just recovered. The HP boost is marked used, and the HUD is told it was
            // consumed.
            this._Info.Parameter.IsUsedBoostHp = true;
            this._HudBoostItem.UseBoostHp();

            return BattlePhaseSignal.FORWARD;
        }

        //メイン処理フェーズ：フィニッシュ演出からの対人戦勝敗演出
        private BattlePhaseSignal _BattleMainFinishWinLoseProcess(BattlePhaseManager phase)
        {
            // First frame only. A quest WIN on a round below AreaPhase shows no win popup.
            // Example: with AreaPhase 3, a win on round 2 queues the boost warning and a win on
            // round 1 shows nothing. Other WINs show the finish character and win popup, and LOSE
            // shows the lose popup.
            if (phase.Count == 0)
            { //リザルト演出の開始
                if (BattleInfoInternal.ResultType == BATTLE_RESULT_TYPE.WIN)
                {
                    if (BattleInfoInternal.IsQuest &&
                        !BattleInfoInternal.IsTagBattle &&
                        BattleInfoInternal.Round < BattleInfoInternal.AreaPhase)
                    {
                        if (BattleInfoInternal.Round + 1 == BattleInfoInternal.AreaPhase)
                        {
                            WebUtil.StartCorutine(this.BossWarningCallWithWait());
                        }
                    }
                    else
                    {
                        this._HudInfoFinishCharacter.Call();
                        this._HudInfoPopupWinLose.CallWin();
                        AudioToolkitRequest.PlaySE("se_sin_pl");
                    }
                }
                else if (BattleInfoInternal.ResultType == BATTLE_RESULT_TYPE.LOSE)
                {
                    this._HudInfoPopupWinLose.CallLose();
                    AudioToolkitRequest.PlaySE("se_sin_em");
                }
            }

            // Keeps the finish presentation running if it outlived the earlier phases.
            if (this._FinishTurn != null)
            {
                this._FinishTurn.Update();
                if (this._FinishTurn.IsEnd == true)
                {/*実行を検知*/
                    this._FinishTurn.Destroy();
                    this._FinishTurn = null;
                }
            }

            // Each busy HUD piece or a running finish turn holds the phase, and they are checked
            // in this order.
            if (this._HudBossWarning.IsBusy() == true)
            {
                return BattlePhaseSignal.HALT;
            }

            if (this._HudInfoFinishCharacter.IsBusy() == true)
            {
                return BattlePhaseSignal.HALT;
            }

            if (this._HudInfoPopupWinLose.IsBusy() == true)
            {
                return BattlePhaseSignal.HALT;
            }

            if (this._FinishTurn != null)
            {/*アタッカーの動作終了を検知*/
                return BattlePhaseSignal.HALT;
            }

            if (this._HudPostWipe.IsBusy() == true)
            {/*ワイプ演出中*/
                return BattlePhaseSignal.HALT;
            }

            // After all popups end, a wipe is started (left-to-right on a win, right-to-left on a
            // loss). The phase advances once the wipe reports IsWipeOut.
            if (this._HudPostWipe.IsWipeOut() == false)
            {/*ワイプ終了を検知*/
                if(BattleInfoInternal.ResultType == BATTLE_RESULT_TYPE.WIN)
                {
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_LR);
                }
                else if (BattleInfoInternal.ResultType == BATTLE_RESULT_TYPE.LOSE)
                {
                    this._HudPostWipe.Call(BattleHudPostWipe.TYPE.IN_RL);
                }
                return BattlePhaseSignal.HALT;
            }

            return BattlePhaseSignal.FORWARD;
        }

        //戦闘が終了するか
        private bool _BattleKnockout()
        {
            // Only the current characters are checked, so a knockout means one active character
            // has died even if teammates remain.
            if (BattleInfoInternal.Players[0].CurrentCharacter.IsDead() == true)
            {
                return true;
            }
            if (BattleInfoInternal.Players[1].CurrentCharacter.IsDead() == true)
            {
                return true;
            }

            return false;
        }

        // 戦闘が終局するかどうかを判定し、終局の場合は勝敗を記録する。
        private bool _BattleFinish()
        {
            // Side 0 is checked first, so when both sides are wiped out the result is LOSE.
            if (BattleInfoInternal.Players[0].IsAllDead() == true)
            {/*A全滅*/
                BattleInfoInternal.ResultType = BATTLE_RESULT_TYPE.LOSE;
                return true;
            }

            if (BattleInfoInternal.Players[1].IsAllDead() == true)
            {/*B全滅*/
                BattleInfoInternal.ResultType = BATTLE_RESULT_TYPE.WIN;
                return true;
            }

            return false;
        }

        //Damageコールバック処理
        private void _FinalHitCallback( int player_index , int damage , double add_bc_per , bool is_cri )
        {
            // Every final hit updates the damage-count popup. In tutorials it also offers several
            // next steps at once. _TutorialReserve accepts only one that fits its ordering rules,
            // so the call order here does not force a sequence.
            this._HudInfoPopupDamageCount.UpdateDamageCount( player_index , damage , add_bc_per , is_cri );

            if (BattleInfoInternal.TutorialPattern == 1)
            {
                if (this._CurrentTurnPlayerIndex == 0)
                {
                    this._TutorialReserve(TUTORIAL_STEP.B1_COMBO_1, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B1_COMBO_5, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B1_SC_2, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B1_SC_1, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B1_SC_4, 0.2f);
                }
                else if (this._CurrentTurnPlayerIndex == 1)
                {
                    this._TutorialReserve(TUTORIAL_STEP.B1_DMG, 0.2f);
                }
            }
            else if (BattleInfoInternal.TutorialPattern == 2)
            {
                if (this._CurrentTurnPlayerIndex == 0)
                {
                    this._TutorialReserve(TUTORIAL_STEP.B2_ATK_1, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B2_COMBO_1, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B2_SC_2, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B2_SC_1, 0.2f);
                }
                else if (this._CurrentTurnPlayerIndex == 1)
                {
                    this._TutorialReserve(TUTORIAL_STEP.B2_DEF_1, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B2_DEF_2, 0.2f);
                }
            }
            else if (BattleInfoInternal.TutorialPattern == 3)
            {
                if (this._CurrentTurnPlayerIndex == 0)
                {
                    this._TutorialReserve(TUTORIAL_STEP.B3_ATK_2, 0.2f);
                    this._TutorialReserve(TUTORIAL_STEP.B3_ATK_1, 0.2f);
                }
            }
        }

        //Damageコールバック処理(警告無視)
        private void _SkillHitCallback( int player_index , int damage , double add_bc_per , bool is_cri )
        {
            // Skill hits feed the same damage counter but do not drive tutorial steps.
            this._HudInfoPopupDamageCount.UpdateDamageCount( player_index , damage , add_bc_per , is_cri );
        }

        //BufferChangeコールバック処理(警告無視)
        private void _BufferChangeCallback()
        {
        }

        //キャラクター選択押下処理
        private bool _SelectCharacterExecCallback( int player_index , int card_index )
        {
            // Solo rule: the pressed card must not be the current or already-selected character,
            // must have a nonzero AP cost and must cost no more than the side's AP. Example: with
            // AP 5, a cost of 3 is accepted, and costs of 6 or 0 are refused.
            if (!BattleInfoInternal.IsTagBattle)
            {
                if ((BattleInfoInternal.Players[player_index].CurrentCharacterIndex != card_index) &&
                    (BattleInfoInternal.Players[player_index].SelectCharacterIndex != card_index) &&
                    (BattleInfoInternal.Players[player_index].Characters[card_index].ApCost != 0) &&
                    (BattleInfoInternal.Players[player_index].Characters[card_index].ApCost <= BattleInfoInternal.Players[player_index].ActionPoint))
                { /*いまの動作対象でも選択中でも0コストの対象でもない*/
                    BattleInfoInternal.Players[player_index].SelectCharacterIndex = card_index;
                    return true;
                }
            }
            else
            {
                // In tag battles a sub player's button index is offset by SubStartIndex so it
                // points into the full character list.
                if (BattleInfoInternal.IsSub)
                {
                    card_index += BattleInfoInternal.Players[player_index].SubStartIndex;
                }
                // The tag rule also requires that the side's current character not belong to this
                // client. An accepted choice is sent to the peer with its cost.
                if ((BattleInfoInternal.Players[player_index].IsCurrentMyCharacter() == false) &&
                    (BattleInfoInternal.Players[player_index].CurrentCharacterIndex != card_index) &&
                    (BattleInfoInternal.Players[player_index].SelectCharacterIndex != card_index) &&
                    (BattleInfoInternal.Players[player_index].Characters[card_index].ApCost != 0) &&
                    (BattleInfoInternal.Players[player_index].Characters[card_index].ApCost <= BattleInfoInternal.Players[player_index].ActionPoint))
                {
                    BattleInfoInternal.Players[player_index].SelectCharacterIndex = card_index;
                    this._TagNetworkClient.SendCommand(new TagCmdSelectChara(card_index, BattleInfoInternal.Players[player_index].Characters[card_index].ApCost));
                    return true;
                }
            }
            return false;
        }

        //防御スキル選択押下処理は現状のルールでは実装されていない
        private bool _DefenseSkillExecCallback( int player_index , int card_index )
        {
            return false;
        }

        //Sc押下が通った時
        private bool _ScExecCallback( int player_index )
        {
            // Solo SC presses are refused during the first swap wipe, while either side has a
            // pending request or cast, or while either current character is dead. They are also
            // refused for a card with no super combo or with skill type 0.
            if (!BattleInfoInternal.IsTagBattle)
            {
                if (this._TurnSwapStep == BattleTurnSwapStep.FIRST_WIPE_WAIT)
                {/*攻防切り替え中は無視する*/
                    return false;
                }

                //スキルリクエスト受付の条件
                if (BattleInfoInternal.Players[0].ScRequest == true)
                {
                    //自分側がリクエスト中ならはずす
                    return false;
                }
                if (BattleInfoInternal.Players[1].ScRequest == true)
                {
                    //相手側がリクエスト中ならはずす
                    return false;
                }

                if (BattleInfoInternal.Players[0].ScCasting == true)
                {
                    //自分側がスキル使用中ならはずす
                    return false;
                }
                if (BattleInfoInternal.Players[1].ScCasting == true)
                {
                    //相手側がスキル使用中ならはずす
                    return false;
                }

                if (BattleInfoInternal.Players[0].CurrentCharacter.IsDead() == true)
                {
                    //自分側のキャラが死んでるならはずす
                    return false;
                }

                if (BattleInfoInternal.Players[1].CurrentCharacter.IsDead() == true)
                {
                    //相手側のキャラが死んでるならはずす
                    return false;
                }

                if (BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo == null)
                {
                    return false; //スーパーコンボ未設定
                }

                if (BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo.skillType == 0)
                {
                    return false; //スキル種別なし
                }

                // The charge needed is skillCost * SC_PER_BLOCK, and at least one stock is also
                // required. Example: a cost of 2 needs twice SC_PER_BLOCK of charge. Acceptance
                // raises the request, deducts the charge and spends one stock.
                if ((BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo.skillCost * BattleDefine.SC_PER_BLOCK <= BattleInfoInternal.Players[player_index].ScCharge) &&
                    (0 < BattleInfoInternal.Players[player_index].CurrentCharacter.ScStock))
                {
                    BattleInfoInternal.Players[player_index].ScRequest = true;
                    BattleInfoInternal.Players[player_index].ScCharge -= BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo.skillCost * BattleDefine.SC_PER_BLOCK;
                    BattleInfoInternal.Players[player_index].CurrentCharacter.ScStock--;
                    return true;
                }
            }
            else
            {
                // In tag battles only the client that owns side 0's current character may fire.
                if (BattleInfoInternal.Players[0].IsCurrentMyCharacter())
                {
                    if (this._TurnSwapStep == BattleTurnSwapStep.FIRST_WIPE_WAIT)
                    {/*攻防切り替え中は無視する*/
                        return false;
                    }

                    //スキルリクエスト受付の条件
                    if (BattleInfoInternal.Players[0].ScRequest == true)
                    {
                        //自分側がリクエスト中ならはずす
                        return false;
                    }
                    if (BattleInfoInternal.Players[1].ScRequest == true)
                    {
                        //相手側がリクエスト中ならはずす
                        return false;
                    }

                    if (BattleInfoInternal.Players[0].ScCasting == true)
                    {
                        //自分側がスキル使用中ならはずす
                        return false;
                    }
                    if (BattleInfoInternal.Players[1].ScCasting == true)
                    {
                        //相手側がスキル使用中ならはずす
                        return false;
                    }

                    if (BattleInfoInternal.Players[0].CurrentCharacter.IsDead() == true)
                    {
                        //自分側のキャラが死んでるならはずす
                        return false;
                    }

                    if (BattleInfoInternal.Players[1].CurrentCharacter.IsDead() == true)
                    {
                        //相手側のキャラが死んでるならはずす
                        return false;
                    }

                    if (BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo == null)
                    {
                        return false; //スーパーコンボ未設定
                    }

                    if (BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo.skillType == 0)
                    {
                        return false; //スキル種別なし
                    }

                    if ((BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo.skillCost * BattleDefine.SC_PER_BLOCK <= BattleInfoInternal.Players[player_index].ScCharge) &&
                        (0 < BattleInfoInternal.Players[player_index].CurrentCharacter.ScStock))
                    {
                        // The tag path spends the stock locally but leaves the charge and
                        // ScRequest alone. Those are applied when the SC_DONE command comes back
                        // through _BattleMainTurnSubProcessOnlineEndTurn.
                        BattleInfoInternal.Players[player_index].CurrentCharacter.ScStock--;
                        this._TagNetworkClient.SendCommand(new TagCmdScDone(player_index, BattleInfoInternal.Players[player_index].CurrentCharacterIndex, BattleInfoInternal.Players[player_index].CurrentCharacter.Cards[0].Card.superCombo.skillCost * BattleDefine.SC_PER_BLOCK));
                        return true;
                    }
                }
                else
                {
                    // Presses from a client that does not own the current character are refused.
                    return false;
                }
            }

            return false;
        }

        /*
         * Tutorial
         */
        private void _TutorialInitialize()
        {
            // Outside tutorials the tutorial fields stay null. Every other tutorial entry point is
            // reached only when TutorialPattern is nonzero.
            if (BattleInfoInternal.TutorialPattern == 0)
            {
                return;
            }

            // The tutorial HUD pieces are found by object name under the active
            // "TutorialMain(Clone)" object.
            GameObject tutorialMain = Util.FindActive("TutorialMain(Clone)", true);

            this._TutorialHandIcon = Util.Find(tutorialMain, "Sprite (Cursor)", true).GetComponent<TutorialHudHandIcon>();
            this._TutorialTouchRegion = Util.Find(tutorialMain, "SlicedSprite (TutorialFrameWords)", true).GetComponent<TutorialHudTouchRegion>();
            this._TutorialAppealRegion = Util.Find(tutorialMain, "Panel (AppealRegion)/Colider", true).GetComponent<TutorialHudAppealRegion>();
            this._TutorialCharacterMiniEvent = Util.FindActive("CharacterMiniEventSceneTop", true).GetComponent<CharacterMiniEventSceneTop>();
            // No step is shown at start, and time runs normally.
            this._TutorialStep = TUTORIAL_STEP.NONE;
            this._TutorialTimeScale = 1f;
        }

        private void _TutorialProcess()
        {
            if (BattleInfoInternal.TutorialPattern == 0)
            {
                return;
            }

            // A reserved step counts down its delay in scaled time. When the delay runs out, the
            // step becomes current, time is frozen, and its message list is shown.
            if (this._NextTutorialStep != this._TutorialStep)
            {
                //ディレイのタイマー処理
                this._NextTutorialTimer = Mathf.Clamp(this._NextTutorialTimer - Time.deltaTime, 0.0f, float.MaxValue);
                if (this._NextTutorialTimer == 0.0f)
                {
                    //本格的にセットアップ
                    this._TutorialStep = this._NextTutorialStep;
                    // Time stays frozen until _TutorialOnEndEvent or _TutorialOnTouch sets the
                    // scale back to 1.
                    this._TutorialTimeScale = 0f;

                    // Each step maps to a fixed list of message indices, fetched through
                    // _GetTutorialMessage.
                    switch (this._TutorialStep)
                    {
                        case TUTORIAL_STEP.B1_ATK:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(101),
                                    this._GetTutorialMessage(102)
                                });
                            break;
                        case TUTORIAL_STEP.B1_COMBO_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(103),
                                    this._GetTutorialMessage(104),
                                    this._GetTutorialMessage(105)
                                });
                            break;
                        case TUTORIAL_STEP.B1_COMBO_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(106)
                                });
                            break;
                        case TUTORIAL_STEP.B1_COMBO_3:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(107),
                                    this._GetTutorialMessage(108)
                                });
                            break;
                        case TUTORIAL_STEP.B1_COMBO_4:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(109),
                                    this._GetTutorialMessage(110)
                                });
                            break;
                        case TUTORIAL_STEP.B1_COMBO_5:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(111),
                                    this._GetTutorialMessage(112),
                                    this._GetTutorialMessage(113),
                                    this._GetTutorialMessage(114)
                                });
                            break;
                        case TUTORIAL_STEP.B1_DEF:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(115),
                                });
                            break;
                        case TUTORIAL_STEP.B1_DMG:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(116),
                                    this._GetTutorialMessage(117)
                                });
                            break;
                        case TUTORIAL_STEP.B1_AP:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(118),
                                    this._GetTutorialMessage(119)
                                });
                            break;
                        case TUTORIAL_STEP.B1_SC_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(120)
                                });
                            break;
                        case TUTORIAL_STEP.B1_SC_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(121),
                                    this._GetTutorialMessage(122),
                                    this._GetTutorialMessage(123)
                                });
                            break;
                        case TUTORIAL_STEP.B1_SC_3:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(124)
                                });
                            break;
                        case TUTORIAL_STEP.B1_SC_4:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(125),
                                    this._GetTutorialMessage(126),
                                    this._GetTutorialMessage(127)
                                });
                            break;
                        case TUTORIAL_STEP.B1_WIN:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(128),
                                    this._GetTutorialMessage(129)
                                });
                            break;
                        case TUTORIAL_STEP.B2_TYPE_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(201),
                                    this._GetTutorialMessage(202),
                                    this._GetTutorialMessage(203)
                                });
                            break;
                        case TUTORIAL_STEP.B2_TYPE_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(204),
                                    this._GetTutorialMessage(205)
                                });
                            break;
                        case TUTORIAL_STEP.B2_ATK_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(206),
                                    this._GetTutorialMessage(207),
                                    this._GetTutorialMessage(208)
                                });
                            break;
                        case TUTORIAL_STEP.B2_DEF_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(209),
                                    this._GetTutorialMessage(210)
                                });
                            break;
                        case TUTORIAL_STEP.B2_COMBO_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(211)
                                });
                            break;
                        case TUTORIAL_STEP.B2_COMBO_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(212)
                                });
                            break;
                        case TUTORIAL_STEP.B2_COMBO_3:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(213),
                                    this._GetTutorialMessage(214),
                                    this._GetTutorialMessage(215)
                                });
                            break;
                        case TUTORIAL_STEP.B2_DEF_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(216),
                                    this._GetTutorialMessage(217),
                                    this._GetTutorialMessage(218)
                                });
                            break;
                        case TUTORIAL_STEP.B2_SC_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(219)
                                });
                            break;
                        case TUTORIAL_STEP.B2_SC_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(220),
                                    this._GetTutorialMessage(221),
                                    this._GetTutorialMessage(222)
                                });
                            break;
                        case TUTORIAL_STEP.B2_WIN:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(223)
                                });
                            break;
                        case TUTORIAL_STEP.B3_TYPE_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(301)
                                });
                            break;
                        case TUTORIAL_STEP.B3_TYPE_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(302),
                                    this._GetTutorialMessage(303)
                                });
                            break;
                        case TUTORIAL_STEP.B3_TYPE_3:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(304),
                                    this._GetTutorialMessage(305)
                                });
                            break;
                        case TUTORIAL_STEP.B3_ATK_1:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(306),
                                    this._GetTutorialMessage(307)
                                });
                            break;
                        case TUTORIAL_STEP.B3_ATK_2:
                            this._TutorialStartEvent(
                                new List<string>() {
                                    this._GetTutorialMessage(308),
                                    this._GetTutorialMessage(309),
                                    this._GetTutorialMessage(310),
                                    this._GetTutorialMessage(311)
                                });
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A step is accepted in two cases. First, when nothing is reserved, B2_TYPE_1 or B3_TYPE_1
        /// is taken. Second, when the reserved step is done (or nothing is reserved yet), a step
        /// whose enum value is one higher is taken. Example: if step X is reserved and done, X+1 is
        /// accepted and X+2 is ignored.
        /// </summary>
        private void _TutorialReserve(TUTORIAL_STEP tutorial_step, float timer)
        {
            if (((this._NextTutorialStep == TUTORIAL_STEP.NONE) &&
                    (tutorial_step == TUTORIAL_STEP.B2_TYPE_1)) ||
                ((this._NextTutorialStep == TUTORIAL_STEP.NONE) &&
                    (tutorial_step == TUTORIAL_STEP.B3_TYPE_1)) ||
                (((this._IsTutorialStepDone) || (this._NextTutorialStep == TUTORIAL_STEP.NONE)) &&
                 ((int)this._NextTutorialStep + 1 == (int)tutorial_step)))
                {
                // Acceptance clears the done flag, so repeating the same request is ignored until
                // the player finishes this step.
                this._NextTutorialStep = tutorial_step;
                this._NextTutorialTimer = timer;
                this._IsTutorialStepDone = false;
            }
        }

        /// <summary>
        /// Called when the player touches the highlighted region. Every case clears the hand, touch
        /// and appeal prompts and marks the step done.
        /// </summary>
        private void _TutorialOnTouch()
        {
            switch (this._TutorialStep)
            {
                case TUTORIAL_STEP.B1_COMBO_4:
                    //typeパティーンのコンボ4
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    // Steps that end with a player action resume time and trigger the matching
                    // bottom-menu action: a character change with the given argument, or an SC.
                    this._HudBottomMenu.CallForTutorialCharaChange(3);
                    break;
                case TUTORIAL_STEP.B1_SC_1:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialCharaChange(2);
                    break;
                case TUTORIAL_STEP.B1_SC_3:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialCharaChange(1);
                    break;
                case TUTORIAL_STEP.B1_SC_4:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialSC();
                    break;
                case TUTORIAL_STEP.B2_COMBO_1:
                    //ボンズパティーンのコンボ1
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialCharaChange(3);
                    break;
                case TUTORIAL_STEP.B2_SC_1:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialCharaChange(2);
                    break;
                case TUTORIAL_STEP.B2_SC_2:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialSC();
                    break;
                case TUTORIAL_STEP.B3_ATK_1:
                    //vsパティーンの与ダメ確認
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialCharaChange(2);
                    break;
                case TUTORIAL_STEP.B3_ATK_2:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    this._HudBottomMenu.CallForTutorialSC();
                    break;
                case TUTORIAL_STEP.B1_COMBO_1:
                    //typeパティーンのコンボ1
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    // Chained steps leave time frozen and reserve the next step with no delay.
                    // This relies on the done flag just set and on the next step having the enum
                    // value one higher.
                    this._TutorialReserve(TUTORIAL_STEP.B1_COMBO_2, 0.0f);
                    break;
                case TUTORIAL_STEP.B1_COMBO_2:
                    //typeパティーンのコンボ2
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B1_COMBO_3, 0.0f);
                    break;
                case TUTORIAL_STEP.B1_COMBO_3:
                    //typeパティーンのコンボ3
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B1_COMBO_4, 0.0f);
                    break;
                case TUTORIAL_STEP.B1_SC_2:
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B1_SC_3, 0.0f);
                    break;
                case TUTORIAL_STEP.B2_TYPE_1:
                    //ボンズパティーンのタイプ1
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B2_TYPE_2, 0.0f);
                    break;
                case TUTORIAL_STEP.B2_COMBO_2:
                    //ボンズパティーンのコンボ2
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B2_COMBO_3, 0.0f);
                    break;
                case TUTORIAL_STEP.B3_TYPE_1:
                    //vsパティーンのタイプ1
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B3_TYPE_2, 0.0f);
                    break;
                case TUTORIAL_STEP.B3_TYPE_2:
                    //vsパティーンのタイプ2
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialReserve(TUTORIAL_STEP.B3_TYPE_3, 0.0f);
                    break;
                default:
                    // Any other step just resumes time.
                    this._TutorialHandIcon.Reset();
                    this._TutorialTouchRegion.Reset();
                    this._TutorialAppealRegion.Reset();
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    break;
            }
        }

        /// <summary>
        /// Puts the speaker SF4_SKR in slot 0 and clears slot 1. It then shows the step's messages
        /// under the header from tutorial message 34, and calls _TutorialOnEndEvent when the
        /// sequence finishes.
        /// </summary>
        private void _TutorialStartEvent(List<string> message_skr)
        {
            List<CharacterMiniEventRequest> request = new List<CharacterMiniEventRequest>();
            request.Add(new CharacterMiniEventRequestCharacterInInstant(CharacterID.SF4_SKR, 0));
            request.Add(new CharacterMiniEventRequestCharacterOutInstant(1));
            request.Add(new CharacterMiniEventRequestMessage(this._GetTutorialMessage(34), message_skr));

            this._TutorialCharacterMiniEvent.StartAnimation(request, this._TutorialOnEndEvent);
        }

        /// <summary>
        /// Three-speaker form: SF4_SKR, SF4_DAN and SF4_BLK speak in turn, each under its own
        /// header message. The sequence ends with the same callback.
        /// </summary>
        private void _TutorialStartEvent(List<string> message_skr, List<string> message_dan, List<string> message_blk)
        {
            List<CharacterMiniEventRequest> request = new List<CharacterMiniEventRequest>();
            request.Add(new CharacterMiniEventRequestCharacterInInstant(CharacterID.SF4_SKR, 0));
            request.Add(new CharacterMiniEventRequestCharacterOutInstant(1));
            request.Add(new CharacterMiniEventRequestMessage(this._GetTutorialMessage(34), message_skr));
            request.Add(new CharacterMiniEventRequestCharacterOutInstant(0));
            request.Add(new CharacterMiniEventRequestCharacterInInstant(CharacterID.SF4_DAN, 1));
            request.Add(new CharacterMiniEventRequestMessage(this._GetTutorialMessage(35), message_dan));
            request.Add(new CharacterMiniEventRequestCharacterOutInstant(0));
            request.Add(new CharacterMiniEventRequestCharacterInInstant(CharacterID.SF4_BLK, 1));
            request.Add(new CharacterMiniEventRequestMessage(this._GetTutorialMessage(36), message_blk));

            this._TutorialCharacterMiniEvent.StartAnimation(request, this._TutorialOnEndEvent);
        }

        /// <summary>
        /// After a step's messages end, steps that need input show an appeal region, or a hand icon
        /// plus touch region, at fixed UI coordinates with _TutorialOnTouch as the callback. Time
        /// stays frozen until the touch.
        /// </summary>
        private void _TutorialOnEndEvent()
        {
            switch (this._TutorialStep)
            {
                case TUTORIAL_STEP.B1_COMBO_1:
                    this._TutorialAppealRegion.Call(
                        new Vector3(225f, -220f, 0f),
                        new Vector3(550f, 190f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                    break;
                case TUTORIAL_STEP.B1_COMBO_2:
                    this._TutorialAppealRegion.Call(
                        new Vector3(90f, -155f, 0f),
                        new Vector3(250f, 50f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_03" );
                    break;
                case TUTORIAL_STEP.B1_COMBO_3:
                    this._TutorialAppealRegion.Call(
                        new Vector3(90f, -187f, 0f),
                        new Vector3(100f, 50f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_03" );
                    break;
                case TUTORIAL_STEP.B1_SC_2:
                    this._TutorialAppealRegion.Call(
                        new Vector3(-260f, -230f, 0f),
                        new Vector3(400f, 150f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_03" );
                    break;
                case TUTORIAL_STEP.B2_TYPE_1:
                    this._TutorialAppealRegion.Call(
                        new Vector3(23f, -187f, 0f),
                        new Vector3(120f, 50f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_02" );
                    break;
                case TUTORIAL_STEP.B2_COMBO_2:
                    this._TutorialAppealRegion.Call(
                        new Vector3(-349f, 110f, 0f),
                        new Vector3(300f, 80f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_03" );
                    break;
                case TUTORIAL_STEP.B3_TYPE_1:
                    this._TutorialAppealRegion.Call(
                        new Vector3(-450f, 230f, 0f),
                        new Vector3(160f, 150f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_02" );
                    break;
                case TUTORIAL_STEP.B3_TYPE_2:
                    this._TutorialAppealRegion.Call(
                        new Vector3(442f, 210f, 0f),
                        new Vector3(85f, 85f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_03" );
                    break;
                case TUTORIAL_STEP.B1_COMBO_4:
                    // These steps point a hand icon at the control to press and accept touches
                    // only inside the matching rectangle.
                    this._TutorialHandIcon.Call(new Vector3(355f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(386f, -234f, 0f),
                        new Vector3(170f, 120f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                    break;
                case TUTORIAL_STEP.B1_SC_1:
                    this._TutorialHandIcon.Call(new Vector3(195f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(226f, -234f, 0f),
                        new Vector3(170f, 120f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                    break;
                case TUTORIAL_STEP.B1_SC_3:
                    this._TutorialHandIcon.Call(new Vector3(35f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(66f, -234f, 0f),
                        new Vector3(170f, 120f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                    break;
                case TUTORIAL_STEP.B1_SC_4:
                    this._TutorialHandIcon.Call(new Vector3(-390f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(-390f, -230f, 0f),
                        new Vector3(125f, 125f, 0f),
                        this._TutorialOnTouch);
                     AudioToolkitRequest.PlaySE( "se_ttl_02" );
                    break;
                case TUTORIAL_STEP.B2_COMBO_1:
                    this._TutorialHandIcon.Call(new Vector3(355f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(386f, -234f, 0f),
                        new Vector3(170f, 120f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                    break;
                case TUTORIAL_STEP.B2_SC_1:
                    this._TutorialHandIcon.Call(new Vector3(195f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(226f, -234f, 0f),
                        new Vector3(170f, 120f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                    break;
                case TUTORIAL_STEP.B2_SC_2:
                    this._TutorialHandIcon.Call(new Vector3(-390f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(-390f, -230f, 0f),
                        new Vector3(125f, 125f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_02" );
                    break;
                case TUTORIAL_STEP.B3_ATK_1:
                    this._TutorialHandIcon.Call(new Vector3(195f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(226f, -234f, 0f),
                        new Vector3(170f, 120f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_01" );
                     break;
                case TUTORIAL_STEP.B3_ATK_2:
                    this._TutorialHandIcon.Call(new Vector3(-390f, -250f, 0f));
                    this._TutorialTouchRegion.Call(
                        new Vector3(-390f, -230f, 0f),
                        new Vector3(125f, 125f, 0f),
                        this._TutorialOnTouch);
                    AudioToolkitRequest.PlaySE( "se_ttl_02" );
                    break;
                default:
                    // Steps that need no input are marked done and resume time as soon as their
                    // messages end.
                    this._IsTutorialStepDone = true;
                    this._TutorialTimeScale = 1f;
                    break;
            }
        }

        private string _GetTutorialMessage(int index)
        {
            // Builds the key "TUTORIAL_MESSAGE_" plus the index (101 gives "TUTORIAL_MESSAGE_101")
            // and reads it from the Battle section of MasterMessage.
            string message = MasterMessage.GetMessage(MasterMessage.Situation.Battle, "TUTORIAL_MESSAGE_" + index.ToString());
            return message;
        }
    }
}
