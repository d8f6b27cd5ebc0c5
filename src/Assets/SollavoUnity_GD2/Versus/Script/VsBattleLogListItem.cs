/*
 * Fills one battle-log list row from a BattleLogInfo: a player box for one side, plus a win or
 * lose marker shown by toggling WinLoseObjects.
 */
using System.Collections.Generic;
using UnityEngine;
using Sollavo.Lib.Battle;

namespace EvleRex
{
    public class VsBattleLogListItem : MonoBehaviour
    {
        public PlayerBox PlayerBox;
        /// <summary>
        /// Index 0 is shown on a win and index 1 on a loss, so the list needs both.
        /// </summary>
        public List<GameObject> WinLoseObjects;
        public UIDragPanelContents UIDragPanelContents;

        Sollavo.Lib.Web.Api.Versus.BattleLogInfo _BattleLogInfo;

        void Start()
        {
            _BattleLogInfo = null;
        }
        void Update()
        {
        }

        public void Initialize(Sollavo.Lib.Web.Api.Versus.BattleLogInfo info, bool isAttackLog)
        {
            // A null entry is logged, and the row keeps whatever it showed before.
            if (info == null)
            {
                DebugTool.LogError("null が渡されました．確認してください．");
                return;
            }
            _BattleLogInfo = info;

            //攻撃ログ時は　相手→ユーザー
            //防御ログ時は，ユーザー→相手
            if (isAttackLog)
            {
                // The box shows the side whose id is not tested for the win: adversary with
                // user_id in attack logs, user with adversary_user_id in defence logs.
                PlayerBox.SetVersusTargetInfo(_BattleLogInfo.adversary);
                SwitchWinOrLose(_BattleLogInfo.win_user_id == _BattleLogInfo.user_id);
            }
            else
            {
                PlayerBox.SetVersusTargetInfo(_BattleLogInfo.user);
                SwitchWinOrLose(_BattleLogInfo.win_user_id == _BattleLogInfo.adversary_user_id);
            }
        }

        public void SwitchWinOrLose(bool isWin)
        {
            if (isWin)
            {
                WinLoseObjects[0].SetActive(true);
                WinLoseObjects[1].SetActive(false);
            }
            else
            {
                WinLoseObjects[0].SetActive(false);
                WinLoseObjects[1].SetActive(true);
            }
        }
    }
}
