/*
 * Runs the tag battle's network exchange for either role. UpdateMessage is called every frame. It
 * first drops the commands queued in DeleteCmdQueue, then reads messages. A guest decodes them
 * straight into Commands. The host queues them in _Inbox, tagged with where they came from, and
 * then runs UpdateServer. The host's own SendCommand calls become LOCAL inbox entries, so both
 * devices go through the same phase logic in Receive. The host answers both devices through Send,
 * and Start must be called on it before any phase begins.
 */
using System.Collections.Generic;
using MelbeRex.Tag.Cmd;
using SfsConnection;
using UnityEngine;

namespace MelbeRex.Tag
{
    // タッグバトル中の通信。両端末のバトルは相手からのコマンドを Commands から読み、自分のコマンドを SendCommand で送る。
    // ホスト側 (サブでない方) はサーバも兼ね、バトルの進行を取り仕切る:
    //   SET_UP -> START_UP: 乱数表を配り、両端末の START_UP_RESPONSE を待つ
    //   GAME_START_TURN: 新しいステップ番号の START_TURN を配り、両端末の START_TURN_RESPONSE を待つ
    //   GAME_TURN_MAIN: SC_DONE は両端末へ、STAMP は相手へ中継し、SELECT_CHARA を覚えておく。RETRY を配り続け、
    //     最初に返ってきた END_TURN を正として両端末へ配り、両端末の END_TURN_RESPONSE で次のステップへ
    //   END: 切断された
    // 応答待ちのコマンドは応答の無い端末へ一定間隔で再送する。
    public class TagNetworkClient
    {
        /// <summary>
        /// Seconds between resends of the pending command to the sides that have not answered yet.
        /// </summary>
        const float RESEND_INTERVAL = 0.5f;
        const int RANDOM_COUNT = 1000;
        /// <summary>
        /// LOCAL and PARTNER index _Responded and tag _Inbox entries: LOCAL is this host, PARTNER
        /// the remote device.
        /// </summary>
        const int LOCAL = 0;
        const int PARTNER = 1;

        public List<TagCmdBase> Commands = new List<TagCmdBase>();      // 受信したコマンド
        public Queue<TagCmdBase> DeleteCmdQueue = new Queue<TagCmdBase>();  // 処理済み (次の UpdateMessage で Commands から消す)
        public TagNetworkInfo Info = new TagNetworkInfo();

        IConnectionHandler _Handler;
        bool _IsServer;
        int _ClientStep;        // 受け取った最新のステップ番号 (送るコマンドに付ける)

        TagNetworkServerPhase _Phase;
        /// <summary>
        /// The host's step number: 0 during START_UP, then raised by one before each START_TURN.
        /// </summary>
        int _Step;
        /// <summary>
        /// Commands waiting for the host logic, each paired with the side it came from; entries
        /// Receive cannot handle yet stay in order for a later frame.
        /// </summary>
        List<KeyValuePair<int, TagCmdBase>> _Inbox = new List<KeyValuePair<int, TagCmdBase>>();
        bool[] _Responded = new bool[2];
        TagCmdBase _PhaseCmd;   // 応答を待っているコマンド
        float _ResendTime;
        /// <summary>
        /// Card index from the latest SELECT_CHARA of the current step, or BattleDefine.INVALID_ID
        /// if none has arrived.
        /// </summary>
        int _SelectCharacterIndex;

        public TagNetworkClient(IConnectionHandler handler, bool isServer)
        {
            _Handler = handler;
            _IsServer = isServer;
            _Phase = TagNetworkServerPhase.NONE;
        }

        public bool IsConnected
        {
            get { return _Handler != null && _Handler.IsConnected(); }
        }

        public void Start()
        {
            // On a guest, or without a handler, the phase stays NONE and UpdateServer returns at
            // once.
            if (_IsServer && _Handler != null)
            {
                _Phase = TagNetworkServerPhase.SET_UP;
            }
        }

        public void SendCommand(TagCmdBase cmd)
        {
            // Every outgoing command carries the latest step this device has seen, which lets the
            // host discard commands from earlier steps.
            cmd.Timestamp = _ClientStep;
            if (_IsServer)
            {
                // The host does not write its own commands to the network; they enter _Inbox as
                // LOCAL and Receive handles them on the next UpdateServer pass.
                _Inbox.Add(new KeyValuePair<int, TagCmdBase>(LOCAL, cmd));
            }
            else if (IsConnected)
            {
                // A disconnected guest drops the command without error.
                _Handler.Write(cmd.Encode());
            }
        }

        // 毎フレーム: 処理済みコマンドの削除、受信、サーバ処理
        public void UpdateMessage()
        {
            // Commands queued as handled are removed here, before new ones are read.
            while (DeleteCmdQueue.Count > 0)
            {
                Commands.Remove(DeleteCmdQueue.Dequeue());
            }
            if (!IsConnected)
            {
                // Only the host ever leaves NONE, so a lost connection moves only the host to END,
                // after which UpdateServer returns at once.
                if (_Phase != TagNetworkServerPhase.NONE)
                {
                    _Phase = TagNetworkServerPhase.END;
                }
                return;
            }
            while (_Handler.IsReadExist())
            {
                TagCmdBase cmd = TagCmdBase.Decode(_Handler.Read());
                if (cmd == null)
                {
                    // Messages that fail to decode are skipped; Decode has already logged them.
                    continue;
                }
                if (_IsServer)
                {
                    _Inbox.Add(new KeyValuePair<int, TagCmdBase>(PARTNER, cmd));
                }
                else
                {
                    Deliver(cmd);
                }
            }
            if (_IsServer)
            {
                UpdateServer();
            }
        }

        void Deliver(TagCmdBase cmd)
        {
            // Only START_UP and START_TURN advance _ClientStep, so commands sent during a step
            // carry that step's number.
            if (cmd.Type == TagCmdType.START_UP || cmd.Type == TagCmdType.START_TURN)
            {
                _ClientStep = cmd.Timestamp;
            }
            Commands.Add(cmd);
        }

        // サーバからの送信。自分宛ても相手と同じく符号化したものを復号して渡す
        void Send(TagCmdBase cmd, bool toLocal, bool toPartner)
        {
            string message = cmd.Encode();
            if (toLocal)
            {
                // Local delivery also goes through Encode and Decode, so the local battle gets its
                // own copy of the message, as the partner does, and not the host's object.
                Deliver(TagCmdBase.Decode(message));
            }
            if (toPartner)
            {
                _Handler.Write(message);
            }
        }

        void StartPhase(TagNetworkServerPhase phase, TagCmdBase cmd)
        {
            _Phase = phase;
            _PhaseCmd = cmd;
            // The pending command takes the current _Step, so late responses from an earlier step
            // fail Receive's timestamp check.
            _PhaseCmd.Timestamp = _Step;
            _Responded[LOCAL] = _Responded[PARTNER] = false;
            // The command is sent right away and the timer is zeroed, so the first resend comes
            // RESEND_INTERVAL after this send.
            _ResendTime = 0f;
            Send(cmd, true, true);
        }

        void UpdateServer()
        {
            switch (_Phase)
            {
                // SET_UP builds the shared table and moves to START_UP, then breaks out of the
                // switch, so the inbox is still processed in the same frame.
                case TagNetworkServerPhase.SET_UP:
                    List<int> randoms = new List<int>();
                    for (int i = 0; i < RANDOM_COUNT; i++)
                    {
                        randoms.Add(Random.Range(0, 100000));
                    }
                    _Step = 0;
                    StartPhase(TagNetworkServerPhase.START_UP, new TagCmdStartUp(randoms));
                    break;
                case TagNetworkServerPhase.NONE:
                case TagNetworkServerPhase.END:
                    return;
            }

            // The index only moves on when an entry is kept, because RemoveAt shifts the rest
            // down. Receive may start a new phase partway through, and later entries are then
            // judged against the new phase and step.
            for (int i = 0; i < _Inbox.Count; )
            {
                if (Receive(_Inbox[i].Key, _Inbox[i].Value))
                {
                    _Inbox.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            _ResendTime += Time.deltaTime;
            if (_ResendTime >= RESEND_INTERVAL)
            {
                _ResendTime = 0f;
                // The command is resent only to sides whose response is still missing; when RETRY
                // is pending, this is the repeated request for END_TURN.
                Send(_PhaseCmd, !_Responded[LOCAL], !_Responded[PARTNER]);
            }
        }

        // 端末からのコマンドを1つ処理する。false ならステップが始まるまで取っておく
        bool Receive(int side, TagCmdBase cmd)
        {
            // Stamps skip the step check and go only to the other side, stamped with the current
            // step.
            if (cmd.Type == TagCmdType.STAMP)
            {
                cmd.Timestamp = _Step;
                Send(cmd, side == PARTNER, side == LOCAL);
                return true;
            }
            // Commands from an earlier step are consumed and ignored.
            if (cmd.Timestamp < _Step)
            {
                return true;
            }
            // A command whose type comes right after the pending command's type counts as that
            // side's response. For example, once LOCAL and PARTNER have both answered START_UP,
            // NextPhase raises _Step from 0 to 1 and sends START_TURN.
            if (cmd.Type == _PhaseCmd.Type + 1)
            {
                _Responded[side] = true;
                if (_Responded[LOCAL] && _Responded[PARTNER])
                {
                    NextPhase();
                }
                return true;
            }
            if (_Phase != TagNetworkServerPhase.GAME_TURN_MAIN)
            {
                // Before the turn body begins, other commands are dropped during START_UP but kept
                // during GAME_START_TURN, so early arrivals are handled once the turn body starts.
                return _Phase != TagNetworkServerPhase.GAME_START_TURN;
            }
            switch (cmd.Type)
            {
                case TagCmdType.SELECT_CHARA:
                    _SelectCharacterIndex = (cmd as TagCmdSelectChara).CardIndex;
                    break;
                case TagCmdType.SC_DONE:
                    cmd.Timestamp = _Step;
                    Send(cmd, true, true);
                    break;
                case TagCmdType.END_TURN:
                    // Only the first END_TURN of a step is accepted: it replaces RETRY as the
                    // pending command, and any later END_TURN finds something other than RETRY
                    // pending and is ignored.
                    if (_PhaseCmd.Type == TagCmdType.RETRY)
                    {
                        TagCmdEndTurn endTurn = cmd as TagCmdEndTurn;
                        // If the player chose card 2 this step, the broadcast END_TURN for
                        // PlayerIndex 0 carries CurrentCharacterIndex 2, whatever the sending
                        // device put there.
                        if (endTurn.PlayerIndex == 0 && _SelectCharacterIndex != BattleDefine.INVALID_ID)
                        {
                            endTurn.CurrentCharacterIndex = _SelectCharacterIndex;
                        }
                        // The accepted END_TURN becomes the pending command. It is broadcast to
                        // both devices and resent until both sides respond.
                        StartPhase(TagNetworkServerPhase.GAME_TURN_MAIN, endTurn);
                    }
                    break;
            }
            return true;
        }

        void NextPhase()
        {
            // A finished GAME_START_TURN leads into the turn body with RETRY pending. Any other
            // finished phase, either START_UP or a turn body after END_TURN, raises the step and
            // starts the next turn.
            if (_Phase == TagNetworkServerPhase.GAME_START_TURN)
            {
                _SelectCharacterIndex = BattleDefine.INVALID_ID;
                StartPhase(TagNetworkServerPhase.GAME_TURN_MAIN, new TagCmdRetry());
            }
            else
            {
                _Step++;
                StartPhase(TagNetworkServerPhase.GAME_START_TURN, new TagCmdStartTurn());
            }
        }
    }
}
