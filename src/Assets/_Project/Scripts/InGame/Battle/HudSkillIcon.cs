/*
 * Drives the attack-card part of the battle HUD: three character card buttons, the AP pips,
 * per-character AP cost icons, the super combo gauge and button, and the manual/auto/turbo toggle.
 * Awake wires the press listeners (only when TutorialPattern is 0). Setup must run before any
 * press, because it supplies the handler delegates and the _CharaGray list that OnPress reads.
 * StartAp is a coroutine that fills the AP pips once and then sets IsReadyAp, which gates UpdateAp
 * and the select and SC button display in UpdateApSc. UpdateCharacterAndAlive and UpdateAlive
 * refresh per-slot liveness, and UpdateState plays the frame animations; card presses act only in
 * STATE_IN. For the sub player, every per-slot lookup adds SubStartIndex to the character index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelbeRex
{
    /// <summary>
    /// スキルの見た目
    /// </summary>
    public class BattleHudSkillIcon : BattleHudBase
    {
        /// <summary>
        /// Indexes into Panel. The code computes AP_ATK_1 + i, SELECT_ATK_1 + i and
        /// CARD_GAUGE_ATK_1 + i and loops over CARD_ATK_1..CARD_ATK_3, so each group of three must
        /// stay consecutive and in the same order as the Panel entries.
        /// </summary>
        private enum PANEL_LABEL
        {
            CARD_ATK_1,
            CARD_ATK_2,
            CARD_ATK_3,
            CARD_GAUGE_ATK_1,
            CARD_GAUGE_ATK_2,
            CARD_GAUGE_ATK_3,
            AP_ATK_1,
            AP_ATK_2,
            AP_ATK_3,
            AP,
            AP_MAX,
            SELECT_ATK_1,
            SELECT_ATK_2,
            SELECT_ATK_3,
            SC_BUTTON,
            SC_BUTTON_OUT,
            SC_GAUGE_BASE,
            SC_GAUGE,
            AUTO,
            AUTO_BUTTON,
            MAX,
        }

        /// <summary>
        /// STATE_OUT is never stored: UpdateState turns it into STATE_NONE after playing the out
        /// animation.
        /// </summary>
        public enum STATE
        {
            STATE_NONE,
            STATE_IN,
            STATE_OUT,
            MAX
        }

        public GameObject Root;
        public GameObject AtkRoot = null;// ATK用のルートノード
        public List<BattleHudPartsSmallCardHolder> AtkCardHolders = null;// ATK用のカード置き場
        /// <summary>
        /// Captured in Awake before any scaling; UpdateApSc always scales from this copy, so
        /// repeated updates do not shrink the gauge cumulatively.
        /// </summary>
        private Vector4 _OriginalClipRange;

        public List<UISprite> ApIcons = null;
        public List<UISprite> ApShortageIcons = null;
        public List<UISprite> ApBlankIcons = null;

        /// <summary>
        /// Flat list indexed as characterSlot * CHARACTER_MAX_CARD + pip, with one run of pips per
        /// character slot.
        /// </summary>
        public List<UISprite> AtkApIconsCost3 = null;
        public List<UISprite> AtkApBanIconsCost3 = null;
        /// <summary>
        /// Indexed by character slot, unlike the per-pip cost lists.
        /// </summary>
        public List<UISprite> AtkApBanDeadIcons = null;
        public List<UISprite> AtkApBanLockIcons = null;

        public List<UISprite> ScChargeIcons = null;
        public List<UISprite> ScChargeNeedIcons = null;

        public List<UISprite> CharaTypes;
        public List<UISprite> BcTypes;

        public UIButton Menual;
        public UIButton Auto;
        public UIButton Turbo;

        /// <summary>
        /// Dark grey, with each channel 80/256 ≈ 0.31.
        /// </summary>
        private static readonly Color DISABLED_COLOR = new Color(80 / 256f, 80 / 256f, 80 / 256f);

        private SkillEventHandler _AtkSkillEventHandler;
        private SkillEventHandler _DefSkillEventHandler;
        private ScEventHandler _ScEventHandler;

        /// <summary>
        /// One entry per character slot: 1 means alive, 0 dead and -1 no character. OnPress only
        /// acts on slots holding 1. Setup fills every entry with -1.
        /// </summary>
        private List<float> _CharaGray;
        private List<float> _DefCharges;

        private STATE _State = STATE.STATE_NONE;

        private bool _SkillEnabled = false;

        /// <summary>
        /// The charge from the previous update, used to detect a newly completed block for the
        /// sound effect.
        /// </summary>
        private int _LastScCharge = 0;

        /// <summary>
        /// Handlers return true when the request is accepted; only then is the tap sound played.
        /// Every call shown passes 0 as player_index.
        /// </summary>
        public delegate bool SkillEventHandler(int player_index, int card_index);
        public delegate bool ScEventHandler(int player_index);
        /// <summary>
        /// StartAp moves NONE → PROCESSING → FINISH and only starts from NONE. A second call while
        /// it runs or after it finishes exits at once. Setting IsReadyAp to false returns to NONE
        /// and allows another run.
        /// </summary>
        enum ProcessStartAp
        {
            NONE,
            PROCESSING,
            FINISH,
        }

        private GameObject _AutoBand;
        private GameObject _TurboBand;

        ProcessStartAp _ProcessStartAp;

        /// <summary>
        /// 初期化処理
        /// </summary>
        void Awake()
        {
            // クリップ範囲をメモ
            _OriginalClipRange = Panel[(int)PANEL_LABEL.SC_GAUGE].clipRange;
            // Outside the tutorial the buttons get listeners. The tutorial instead drives presses
            // through CallForTutorialCharaChange and CallForTutorialSC.
            if (BattleInfoInternal.TutorialPattern == 0)
            {
                //--- Add EventListener ---
                for (var i = (int)PANEL_LABEL.CARD_ATK_1; i <= (int)PANEL_LABEL.CARD_ATK_3; i++)
                {
                    // AddComponentIfNotExist reuses an existing listener, and onPress is assigned
                    // rather than added, so repeated setup leaves a single handler.
                    UIEventListener listener = Util.AddComponentIfNotExist<UIEventListener>(Panel[i].gameObject);
                    listener.onPress = OnPress;
                }

                {
                    UIEventListener listener = Util.AddComponentIfNotExist<UIEventListener>(Panel[(int)PANEL_LABEL.SC_BUTTON].gameObject);
                    listener.onPress = OnPressSc;
                }

                // タッグ戦の場合モード変更させない
                if (!BattleInfoInternal.IsTagBattle)
                {
                    //オート関連セットアップ
                    Panel[(int)PANEL_LABEL.AUTO_BUTTON].gameObject.SetActive(true);
                    // _AutoBand and _TurboBand are looked up only in this non-tag, non-tutorial
                    // branch, and OnClickAuto uses them.
                    Util.AddComponentIfNotExist<UIEventListener>(Panel[(int)PANEL_LABEL.AUTO_BUTTON].gameObject).onClick = OnClickAuto;

                    _AutoBand = Util.Find(Panel[(int)PANEL_LABEL.AUTO].gameObject, "BandAuto", true);
                    _TurboBand = Util.Find(Panel[(int)PANEL_LABEL.AUTO].gameObject, "BandTurbo", true);

                    // Shows the button and band that match the persisted AutoStatus, so the mode
                    // survives into the new battle.
                    if (BattleInfoInternal.AutoStatus == AUTO_BATTLE_MODE.MENUAL)
                    {
                        Menual.gameObject.SetActive(true);
                    }
                    if (BattleInfoInternal.AutoStatus == AUTO_BATTLE_MODE.AUTO)
                    {
                        Auto.gameObject.SetActive(true);

                        _AutoBand.gameObject.SetActive(true);
                    }
                    if (BattleInfoInternal.AutoStatus == AUTO_BATTLE_MODE.TURBO)
                    {
                        Turbo.gameObject.SetActive(true);

                        _TurboBand.gameObject.SetActive(true);
                    }
                }
            }

            // カード切替UIの初期化（構築時の判定で出ちゃうから）
            AtkRoot.animation.Play("BattleHudAnim_SkillIconFrameReset");
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            // @@@ 私は何も更新しない
        }

        /// <summary>
        /// オートモード切替
        /// </summary>
        /// <param name="obj"></param>
        public void OnClickAuto(GameObject obj)
        {
            // Cycles MENUAL → AUTO → TURBO → MENUAL. The current mode is read from whichever
            // button is active, and each branch returns, so one click advances exactly one step.
            // If no button is active, nothing changes.
            if (Menual.gameObject.activeSelf)
            {
                Menual.gameObject.SetActive(false);
                Auto.gameObject.SetActive(true);
                Turbo.gameObject.SetActive(false);

                _AutoBand.gameObject.SetActive(true);
                _TurboBand.gameObject.SetActive(false);

                BattleInfoInternal.AutoStatus = AUTO_BATTLE_MODE.AUTO;
                AudioToolkitRequest.PlaySE("se_spd_up_01");
                return;
            }
            if (Auto.gameObject.activeSelf)
            {
                Menual.gameObject.SetActive(false);
                Auto.gameObject.SetActive(false);
                Turbo.gameObject.SetActive(true);

                _AutoBand.gameObject.SetActive(false);
                _TurboBand.gameObject.SetActive(true);
                BattleInfoInternal.AutoStatus = AUTO_BATTLE_MODE.TURBO;
                AudioToolkitRequest.PlaySE("se_spd_up_02");
                return;
            }
            if (Turbo.gameObject.activeSelf)
            {
                Menual.gameObject.SetActive(true);
                Auto.gameObject.SetActive(false);
                Turbo.gameObject.SetActive(false);

                _AutoBand.gameObject.SetActive(false);
                _TurboBand.gameObject.SetActive(false);
                BattleInfoInternal.AutoStatus = AUTO_BATTLE_MODE.MENUAL;
                AudioToolkitRequest.PlaySE("se_spd_down");
                return;
            }
        }

        /// <summary>
        /// ボタンを押したとき
        /// </summary>
        /// <param name="obj">押されたボタン</param>
        /// <param name="is_down">ボタンの押下状態</param>
        public void OnPress(GameObject obj, bool is_down)
        {
             
            // スキル発動判定を持っているなら、それを聞いてダメならreturn
            if (_SkillEnabled == false)
            {
                return;
            }

            // ボタンを離したときは何も無し
            if (is_down == false)
            {
                return;
            }
            // Card presses count only while the frame is in STATE_IN. j converts the panel index
            // to a slot: for example, pressing CARD_ATK_2 gives j = 1.
            if (_State == STATE.STATE_IN)
            {
                for (var i = (int)PANEL_LABEL.CARD_ATK_1; i <= (int)PANEL_LABEL.CARD_ATK_3; i++)
                {
                    if (obj == Panel[i].gameObject)
                    {
                        int j = i - (int)PANEL_LABEL.CARD_ATK_1;

                        // Dead (0) and empty (-1) slots are skipped.
                        if(_CharaGray[j] != 1)
                        {
                            //状態が有効でない場合には…
                            continue;
                        }

                        // BattleCommand持ってるクラスから攻撃コマンド取ってきてるなら、それ実行するのが良いかも
                        if (_AtkSkillEventHandler(0, j))
                        {
                            // The tap sound plays only when the attack handler accepted the card.
                            AudioToolkitRequest.PlaySE("se_btl_ui_tap_01");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SCボタンを押したとき
        /// </summary>
        /// <param name="obj">押されたボタン</param>
        /// <param name="is_down">ボタンの押下状態</param>
        public void OnPressSc(GameObject obj, bool is_down)
        {

            // スキル発動判定を持っているなら、それを聞いてダメならreturn
            if (_SkillEnabled == false)
            {
                return;
            }

            // ボタンを離したときは何も無し
            if (is_down == false)
            {
                return;
            }
            // Unlike card presses, this does not check _State; only _SkillEnabled and the
            // button-down flag are tested.
            if (_ScEventHandler(0))
            {
                AudioToolkitRequest.PlaySE("se_btl_bc_tap");
                return;
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="skill_enabled">スキル発動可否</param>
        /// <param name="atk_handler">攻撃系スキル発動判定</param>
        /// <param name="def_handler">防御系スキル発動判定</param>
        /// <param name="sc_handler">SuperCombo発動判定</param>
        public void Setup(bool skill_enabled, SkillEventHandler atk_handler, SkillEventHandler def_handler, ScEventHandler sc_handler, int sc_charge)
        {
            // Lists hold one entry per CHARACTER_IN_PLAYER value from A up to MAX. Every slot
            // starts at -1 (no character) until UpdateCharacterAndAlive or UpdateAlive runs.
            _CharaGray = new List<float>();
            _DefCharges = new List<float>();
            for (var i = (int)BattleDefine.CHARACTER_IN_PLAYER.A; i < (int)BattleDefine.CHARACTER_IN_PLAYER.MAX; i++)
            {
                _CharaGray.Add(-1);
                _DefCharges.Add(-1);
            }

            _SkillEnabled = skill_enabled;
            _AtkSkillEventHandler = atk_handler;
            _DefSkillEventHandler = def_handler;
            _ScEventHandler = sc_handler;

            // Seeding the last charge keeps the first UpdateApSc from playing a block sound for
            // charge the player already had.
            _LastScCharge = sc_charge;
        }

        /// <summary>
        /// Reads true only after StartAp has finished. Assigning true jumps straight to FINISH;
        /// assigning false resets to NONE.
        /// </summary>
        public bool IsReadyAp { get { return _ProcessStartAp.Equals(ProcessStartAp.FINISH); } set { _ProcessStartAp = value ? ProcessStartAp.FINISH : ProcessStartAp.NONE; } }

        /// <summary>
        /// Shows blank frames only for the points the player has now and hides every fill and
        /// shortage pip. For example, with 3 AP and an AP_MAX of 5, blanks 0–2 are shown and 3–4
        /// are hidden.
        /// </summary>
        public void InitAp(BattleInfoPlayer player)
        {

            for (int i = 0; i < (int)BattleDefine.AP_MAX; i++)
            {
                ApBlankIcons[i].gameObject.SetActive(i < player.ActionPoint);
                ApIcons[i].gameObject.SetActive(false);
                ApShortageIcons[i].gameObject.SetActive(false);
            }

        }

        public IEnumerator StartAp(BattleInfoPlayer player)
        {
            // Ignores the call unless the fill sequence is idle, so overlapping coroutines cannot
            // animate the pips twice.
            if (!_ProcessStartAp.Equals(ProcessStartAp.NONE))
                yield break;
            _ProcessStartAp = ProcessStartAp.PROCESSING;
            InitAp(player);
            // The pre-fill delay is skipped when the configured speed is 0 or negative.
            float waittimer = BattleLoader.GetApGuageSpeed(BattleData_ApGaugeSpeed.AP_PRE);
            if (0 < waittimer)
                yield return new WaitForSeconds(waittimer);

            // The interval between pips is looked up by the player's current AP count.
            waittimer = BattleLoader.GetApGuageSpeed(player.ActionPoint);
            // Lights one pip at a time with a sound. The wait happens only between pips, so 3 AP
            // gives two waits. Inside the loop, i < ActionPoint always holds, so every pip is
            // turned on.
            for (int i = 0; i < player.ActionPoint; ++i)
            {
                ApBlankIcons[i].gameObject.SetActive(i < player.ActionPoint);
                ApIcons[i].gameObject.SetActive(i < player.ActionPoint);
                //SE
                if (i < player.ActionPoint) AudioToolkitRequest.PlaySE("se_btl_gauge_up");
                //SEここまで
                //wait
                if (i < player.ActionPoint-1)
                    yield return new WaitForSeconds(waittimer);
            }
            // After the post-fill delay, IsReadyAp is set, which lets UpdateAp and the
            // ready-dependent buttons take over.
            waittimer = BattleLoader.GetApGuageSpeed(BattleData_ApGaugeSpeed.AP_AFTER);
            if (0 < waittimer)
                yield return new WaitForSeconds(waittimer);

            IsReadyAp = true;
        }
        private void UpdateAp(BattleInfoPlayer player)
        {
            // Does nothing until StartAp has finished, so it does not overwrite the fill
            // animation.
            if (!IsReadyAp )
                return;

            // Per pip: a blank is shown below ActionPointMax; a full pip is shown below
            // ActionPoint − ActionPointUsing; a shortage pip is shown from there up to
            // ActionPoint. For example, with AP 5 and 2 in use, pips 0–2 are full, 3–4 are
            // shortage and the rest have no fill.
            for (int i = 0; i < (int)BattleDefine.AP_MAX; i++)
            {
                if (player.ActionPointMax <= i)
                {
                    ApBlankIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    ApBlankIcons[i].gameObject.SetActive(true);
                }

                if (player.ActionPoint <= i)
                {
                    ApIcons[i].gameObject.SetActive(false);
                    ApShortageIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    if (player.ActionPoint - player.ActionPointUsing <= i)
                    {
                        ApIcons[i].gameObject.SetActive(false);
                        ApShortageIcons[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        ApIcons[i].gameObject.SetActive(true);
                        ApShortageIcons[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="player"></param>
        public void UpdateApSc(BattleInfoPlayer player)
        {
            UpdateAp(player);

            // ゴースト更新
            for (int i = 0; i < BattleDefine.CHARACTER_IN_PLAYER_MAX; ++i)
            {
                // check_index is the character in the player's list (offset for the sub player),
                // while i stays the on-screen slot. ap_index is the slot's first entry in the flat
                // cost-icon lists.
                var check_index = i;
                int ap_index = i * BattleDefine.CHARACTER_MAX_CARD;
                if (BattleInfoInternal.IsSub) check_index += player.SubStartIndex;
                // キャラの有無を確認する
                if (check_index < player.Characters.Count && player.Characters[check_index].ApCost != 0)
                {
                    // Dead takes precedence over locked; either state hides all cost pips and
                    // shows only the matching ban icon.
                    if (player.Characters[check_index].IsDead())
                    {
                        for (int j = 0; j < BattleDefine.CHARACTER_MAX_CARD; ++j)
                        {
                            AtkApIconsCost3[ap_index + j].gameObject.SetActive(false);
                            AtkApBanIconsCost3[ap_index + j].gameObject.SetActive(false);
                        }
                        AtkApBanDeadIcons[i].gameObject.SetActive(true);
                        AtkApBanLockIcons[i].gameObject.SetActive(false);
                    }
                    else if (player.Characters[check_index].IsLock())
                    {
                        for (int j = 0; j < BattleDefine.CHARACTER_MAX_CARD; ++j)
                        {
                            AtkApIconsCost3[ap_index + j].gameObject.SetActive(false);
                            AtkApBanIconsCost3[ap_index + j].gameObject.SetActive(false);
                        }
                        AtkApBanDeadIcons[i].gameObject.SetActive(false);
                        AtkApBanLockIcons[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        // AP不足チェック
                        if (player.ActionPoint < player.Characters[check_index].ApCost)
                        {
                            // When AP is short, the first ApCost pips show as ban icons and the
                            // rest are hidden. For example, with cost 2, AP 1 and three pips per
                            // card, pips 0 and 1 are banned and pip 2 is hidden.
                            for (int j = 0; j < BattleDefine.CHARACTER_MAX_CARD; ++j)
                            {
                                if (j < player.Characters[check_index].ApCost)
                                {
                                    AtkApIconsCost3[ap_index + j].gameObject.SetActive(false);
                                    AtkApBanIconsCost3[ap_index + j].gameObject.SetActive(true);
                                }
                                else
                                {
                                    AtkApIconsCost3[ap_index + j].gameObject.SetActive(false);
                                    AtkApBanIconsCost3[ap_index + j].gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            // When affordable, the same first ApCost pips show as normal cost
                            // icons instead.
                            for (int j = 0; j < BattleDefine.CHARACTER_MAX_CARD; ++j)
                            {
                                if (j < player.Characters[check_index].ApCost)
                                {
                                    AtkApIconsCost3[ap_index + j].gameObject.SetActive(true);
                                    AtkApBanIconsCost3[ap_index + j].gameObject.SetActive(false);
                                }
                                else
                                {
                                    AtkApIconsCost3[ap_index + j].gameObject.SetActive(false);
                                    AtkApBanIconsCost3[ap_index + j].gameObject.SetActive(false);
                                }
                            }
                        }
                        AtkApBanDeadIcons[i].gameObject.SetActive(false);
                        AtkApBanLockIcons[i].gameObject.SetActive(false);
                    }

                    // 表示する
                    Panel[(int)PANEL_LABEL.AP_ATK_1 + i].gameObject.SetActive(true);
                }
                else
                {
                    // 表示しない
                    Panel[(int)PANEL_LABEL.AP_ATK_1 + i].gameObject.SetActive(false);
                }
            }

            // Highlights the selected character's slot, but only once AP is ready. Its three combo
            // skill icons sit at BcTypes[i*3 + k]. A null skill leaves that icon as it was,
            // because nothing here hides it.
            for (int i = 0; i < BattleDefine.CHARACTER_IN_PLAYER_MAX; i++)
            {
                var check_index = i;
                if (BattleInfoInternal.IsSub) check_index += player.SubStartIndex;

                if (check_index == player.SelectCharacterIndex)
                {
                    Panel[(int)PANEL_LABEL.SELECT_ATK_1 + i].gameObject.SetActive(IsReadyAp);
                    if (player.Characters[player.SelectCharacterIndex].Character.ComboSkill_1 != null)
                    {
                        BcTypes[i * 3].gameObject.SetActive(true);
                        BcTypes[i * 3].spriteName = player.Characters[player.SelectCharacterIndex].Character.ComboSkill_1.iconName;
                    }
                    if (player.Characters[player.SelectCharacterIndex].Character.ComboSkill_2 != null)
                    {
                        BcTypes[i * 3 + 1].gameObject.SetActive(true);
                        BcTypes[i * 3 + 1].spriteName = player.Characters[player.SelectCharacterIndex].Character.ComboSkill_2.iconName;
                    }
                    if (player.Characters[player.SelectCharacterIndex].Character.ComboSkill_3 != null)
                    {
                        BcTypes[i * 3 + 2].gameObject.SetActive(true);
                        BcTypes[i * 3 + 2].spriteName = player.Characters[player.SelectCharacterIndex].Character.ComboSkill_3.iconName;
                    }
                }
                else
                {
                    Panel[(int)PANEL_LABEL.SELECT_ATK_1 + i].gameObject.SetActive(false);
                }
            }

            // 現在キャラクタの場所を教えてくれる
            int min_chara = 0; int max_chara = player.Characters.Count;
            // In a tag battle the player's own range is limited: [SubStartIndex, Count) for the
            // sub player and [0, SubStartIndex) for the main player.
            if (BattleInfoInternal.IsTagBattle)
            {
                if (BattleInfoInternal.IsSub) min_chara = player.SubStartIndex;
                else max_chara = player.SubStartIndex;
            }

            // Per slot, the gauge panel is hidden when the slot has no character. For the current
            // character it is shown with its "Sprite (Fighting)" child active. When the character
            // is dead, or in a tag battle when the current character lies inside this player's
            // range, it is shown with its first child sprite hidden. In every other case it is
            // hidden.
            for (int i = 0; i < BattleDefine.CHARACTER_IN_PLAYER_MAX; ++i)
            {
                int ii = i;
                if (BattleInfoInternal.IsSub) ii += player.SubStartIndex;

                if (player.Characters.Count <= ii)
                {
                    // いないキャラ知らない
                    Panel[(int)PANEL_LABEL.CARD_GAUGE_ATK_1 + i].gameObject.SetActive(false);
                }
                else if (ii == player.CurrentCharacterIndex)
                {
                    Panel[(int)PANEL_LABEL.CARD_GAUGE_ATK_1 + i].gameObject.SetActive(true);
                    GameObject sprite = Util.Find(Panel[(int)PANEL_LABEL.CARD_GAUGE_ATK_1 + i].gameObject, "Sprite (Fighting)", true);
                    if (sprite != null)
                        sprite.SetActive(true);
                }
                else if (player.Characters[ii].IsDead() || (BattleInfoInternal.IsTagBattle && (min_chara <= player.CurrentCharacterIndex && player.CurrentCharacterIndex < max_chara)))
                {
                    // メインで倒されているキャラを知る
                    Panel[(int)PANEL_LABEL.CARD_GAUGE_ATK_1 + i].gameObject.SetActive(true);
                    {
                        UISprite sprite = Panel[(int)PANEL_LABEL.CARD_GAUGE_ATK_1 + i].GetComponentInChildren<UISprite>();
                        if (sprite != null)
                            sprite.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Panel[(int)PANEL_LABEL.CARD_GAUGE_ATK_1 + i].gameObject.SetActive(false);
                }
            }

            // The fill fraction is clamped to [1e-9, 1], so the clip width never reaches zero. A
            // charge at half of SC_CHARGE_MAX halves the original clip width.
            float scGaugeValue = Mathf.Clamp(((float)player.ScCharge / (float)BattleDefine.SC_CHARGE_MAX), 0.000000001f, 1.0f);
            Panel[(int)PANEL_LABEL.SC_GAUGE].clipRange = new Vector4(_OriginalClipRange.x, _OriginalClipRange.y, _OriginalClipRange.z * scGaugeValue, _OriginalClipRange.w);

            // SEてきとー実装
            if (_LastScCharge / BattleDefine.SC_PER_BLOCK < player.ScCharge / BattleDefine.SC_PER_BLOCK)
            {
                // A sound plays only when the whole-block count (charge / SC_PER_BLOCK) rises. If
                // SC_PER_BLOCK were 100, going from 180 to 210 moves from block 1 to block 2.
                // Reaching the maximum plays the skill sound; any other block plays the block
                // sound.
                if (player.ScCharge >= BattleDefine.SC_CHARGE_MAX)
                {
                    AudioToolkitRequest.PlaySE("se_btl_skill_01");
                }
                else
                {
                    AudioToolkitRequest.PlaySE("se_btl_rev_pl");
                }
            }
            _LastScCharge = player.ScCharge;

            // ステート更新
            for (int i = 0; i < BattleDefine.SC_BLOCK_NUM; ++i)
            {
                // Block i lights once the charge reaches (i + 1) * SC_PER_BLOCK.
                if (BattleDefine.SC_PER_BLOCK * (i + 1) <= player.ScCharge)
                {
                    ScChargeIcons[i].gameObject.SetActive(true);
                }
                else
                {
                    ScChargeIcons[i].gameObject.SetActive(false);
                }
            }

            // SC可能かフラグ

            if (player.CurrentCharacterIndex != BattleDefine.INVALID_ID)
            {
                // The super combo is taken from the first card of the current character, and only
                // when that character is on this player's side (its IsSub matches).
                if (player.CurrentCharacter.Cards[0].Card.superCombo != null && player.CurrentCharacter.Cards[0].Card.superCombo.skillType != SuperComboInfo.SkillType.NONE && BattleInfoInternal.IsSub == player.CurrentCharacter.IsSub)
                {
                    for (int i = 0; i < BattleDefine.SC_BLOCK_NUM; ++i)
                    {
                        // The first skillCost block icons mark how much charge the super combo
                        // needs.
                        if (i < player.CurrentCharacter.Cards[0].Card.superCombo.skillCost)
                        {
                            ScChargeNeedIcons[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            ScChargeNeedIcons[i].gameObject.SetActive(false);
                        }
                    }

                    // The button is live when the charge covers the cost and the character still
                    // has stock. Before AP is ready, the "out" variant is shown instead.
                    if ((BattleDefine.SC_PER_BLOCK * player.CurrentCharacter.Cards[0].Card.superCombo.skillCost) <= player.ScCharge && 0 < player.CurrentCharacter.ScStock)
                    {
                        Panel[(int)PANEL_LABEL.SC_BUTTON].gameObject.SetActive(IsReadyAp);
                        Panel[(int)PANEL_LABEL.SC_BUTTON_OUT].gameObject.SetActive(!IsReadyAp);
                    }
                    else
                    {
                        Panel[(int)PANEL_LABEL.SC_BUTTON].gameObject.SetActive(false);
                        Panel[(int)PANEL_LABEL.SC_BUTTON_OUT].gameObject.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < BattleDefine.SC_BLOCK_NUM; ++i)
                    {
                        ScChargeNeedIcons[i].gameObject.SetActive(false);
                    }

                    Panel[(int)PANEL_LABEL.SC_BUTTON].gameObject.SetActive(false);
                    Panel[(int)PANEL_LABEL.SC_BUTTON_OUT].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="player"></param>
        public void UpdateCharacterAndAlive(BattleInfoPlayer player)
        {
            // Also rebuilds each slot's card face and type sprite. Any charaType other than
            // DEFENSE, SUPPORT or HEAL falls back to "ATK_TYPE".
            for (int i = 0; i < BattleDefine.CHARACTER_IN_PLAYER_MAX; ++i)
            {
                int ii = i;
                if (BattleInfoInternal.IsSub) ii += player.SubStartIndex;

                // キャラカードの更新
                if (ii < player.Characters.Count)
                {
                    // カードの更新
                    if (player.Characters[ii].IsDead())
                    {
                        _CharaGray[i] = 0;
                    }
                    else
                    {
                        _CharaGray[i] = 1;
                    }
                    // 表面カードを作る
                    Texture2D t = BattleLoader.GetSmallCardTexture(player.Characters[ii].Cards[0].Card);
                    AtkCardHolders[i].CreateCardFace(t);

                    string label = "ATK_TYPE";
                    switch ((CharaType)player.Characters[ii].Character.charaType)
                    {
                        case CharaType.DEFENSE: label = "DEF_TYPE"; break;
                        case CharaType.SUPPORT: label = "SPT_TYPE"; break;
                        case CharaType.HEAL: label = "HEA_TYPE"; break;
                    }

                    CharaTypes[i].spriteName = label;
                    CharaTypes[i].gameObject.SetActive(true);
                }
                // もういない
                else
                {
                    // An empty slot gets -1, a reset card holder and a hidden type icon.
                    _CharaGray[i] = -1;
                    AtkCardHolders[i].Reset();
                    CharaTypes[i].gameObject.SetActive(false);
                }
            }

        }

        /// <summary>
        /// 生存だけ
        /// </summary>
        /// <param name="player"></param>
        public void UpdateAlive(BattleInfoPlayer player)
        {
            // Does nothing before Setup has created the list. Slots with no character keep their
            // previous value.
            if (_CharaGray != null)
            {
                for (int i = 0; i < BattleDefine.CHARACTER_IN_PLAYER_MAX; ++i)
                {
                    var check_index = i;
                    if (BattleInfoInternal.IsSub) check_index += player.SubStartIndex;

                    // キャラカードの更新
                    if (check_index < player.Characters.Count)
                    {
                        // カードの更新
                        if (player.Characters[check_index].IsDead())
                        {
                            _CharaGray[i] = 0;
                        }
                        else
                        {
                            _CharaGray[i] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 有効・無効
        /// </summary>
        /// <param name="state">STATE.STATE_IN   は有効
        ///                     STATE.STATE_OUT  は無効</param>
        public void UpdateState(STATE state)
        {
            // Acts only on a change of state. Example: IN then OUT plays the out animation and
            // stores NONE; a second OUT then plays nothing and stays NONE; a later IN plays the in
            // animation again.
            if (_State != state)
            {
                switch (state)
                {
                    case STATE.STATE_IN:
                        AtkRoot.animation.Play("BattleHudAnim_SkillIconFrameIn");
                        break;
                    case STATE.STATE_OUT:
                        // The out animation plays only when leaving STATE_IN, so going OUT from
                        // NONE is silent.
                        if (_State == STATE.STATE_IN)
                        {
                            AtkRoot.animation.Play("BattleHudAnim_SkillIconFrameOut");
                        }
                        state = STATE.STATE_NONE;// スキル発動ステートをリセットして、次の切り替えに足して準備（それで差分くれるって寸法）
                        break;
                    case STATE.STATE_NONE:
                        AtkRoot.animation.Play("BattleHudAnim_SkillIconFrameReset");
                        break;
                }
                _State = state;
            }
        }

        /// <summary>
        /// no is 1-based: no = 2 presses CARD_ATK_2. Skills are forced on, but the press still
        /// needs STATE_IN and a live slot.
        /// </summary>
        public void CallForTutorialCharaChange(int no)
        {
            var index = (int)PANEL_LABEL.CARD_ATK_1 + (no - 1);

            _SkillEnabled = true;
            OnPress(Panel[index].gameObject, true);
        }
        /// <summary>
        /// Passes null as the button; OnPressSc does not use it.
        /// </summary>
        public void CallForTutorialSC()
        {
            _SkillEnabled = true;
            OnPressSc(null, true);
        }
    }
}
