/*
 * Holds the battle side's per-step tag-network state: flags for waiting and SC handling, the next
 * character, and the END_TURN commands last received, sent and answered. It has no logic of its
 * own.
 */
using MelbeRex.Tag.Cmd;

namespace MelbeRex.Tag
{
    // タッグバトル中のバトル側の通信状態 (BattleManagerMain が読み書きする)
    public class TagNetworkInfo
    {
        public bool _OnlineTurnStartWait;       // START_TURN 待ち
        public bool _OnlineTurnEndWait;         // ステップ終了(END_TURN)待ち
        public int _OnlineSelectCharacterIndex; // 受信した次のキャラ
        public bool _ScDonePlayer;              // このステップで SC_DONE を処理済みか (味方 / 敵)
        public bool _ScDoneEnemy;
        public bool _IsDeadCurrentCharacter;
        public TagCmdEndTurn _EndTurnReceivedCommand;
        public TagCmdEndTurn _EndTurnSendCommand;
        public TagCmdEndTurnResponse _EndTurnResponseCommand;
    }
}
