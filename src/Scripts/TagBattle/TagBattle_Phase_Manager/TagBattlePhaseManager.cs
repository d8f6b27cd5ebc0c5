/*
 * Base for the per-frame loop of a tag battle connection. Each SelfUpdate call reads every waiting
 * message into the receive queue, advances the send and retry timers, writes at most one queued
 * command, runs at most one received command, and then calls AfterProc. Subclasses supply the
 * phase logic through Disconnected, CommnadExec and AfterProc, and they send through SendCommnad.
 * One command at a time can be marked for retry, and it is queued again every RETRY_SEND_INTERVAL
 * seconds until it is replaced or cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelveTor.Connection
{
    public abstract class TagBattlePhaseManager
    {
        /// <summary>
        /// Query -> コネクション確立時間、とする
        /// </summary>
        private readonly float CMD_SEND_INTERVAL = 1f;

        /// <summary>
        /// Query -> 1回目のリトライ送信時間、とする
        /// </summary>
        private readonly float RETRY_SEND_INTERVAL = 3f;

        private SfsConnection.IConnectionHandler _BluetoothHandler;

        private Queue<TagBattleCommandBase> _ReceiveCommandQueue;
        private Queue<TagBattleCommandBase> _SendCommandQueue;

        /// <summary>
        /// Time left before the next write is allowed. Writes are allowed once it is zero or below.
        /// </summary>
        private float _WaitTimeAfterSendCommand;
        /// <summary>
        /// Time since the retry command was last queued. It stops growing once it reaches
        /// RETRY_SEND_INTERVAL.
        /// </summary>
        private float _TimeAfterLastSendCommnad;
        /// <summary>
        /// The single command that is resent on a timer. Any SendCommnad call without retry clears
        /// it.
        /// </summary>
        private TagBattleCommandBase _RetryCmd;

        protected int _RetryCount;
        protected TagBattleWatchConnectionInBattle _WatchObject;
        protected TagBattleMenuTop _TagBattleTop;

        protected PelveTor.Data.TagBattleCommonInfo _TagBattleCommonInfo;

        public bool SkipDisconnecedAction;

        public TagBattlePhaseManager(SfsConnection.IConnectionHandler handler,TagBattleMenuTop tagBattleTop, PelveTor.Data.TagBattleCommonInfo tagBattleCommonInfo)
        {
            // A null handler is only logged. Construction goes on, and SelfUpdate then treats the
            // connection as lost.
            if (handler == null)
            {
                DebugTool.LogError("Bluetoothハンドラがnullです。確認してください。");
            }

            _TagBattleTop = tagBattleTop;
            _TagBattleCommonInfo = tagBattleCommonInfo;
            _BluetoothHandler = handler;
            _ReceiveCommandQueue = new Queue<TagBattleCommandBase>();
            _SendCommandQueue = new Queue<TagBattleCommandBase>();
            _WaitTimeAfterSendCommand = 0f;
            SkipDisconnecedAction = false;
            CreateWatchGameObject();
        }

        /// <summary>
        /// Returns false after calling Disconnected when there is no handler or it is not
        /// connected, and returns true otherwise. Messages are received all at once but run one per
        /// call. For example, three messages arriving together are parsed now and executed over the
        /// next three calls.
        /// </summary>
        public bool SelfUpdate()
        {
            if (_BluetoothHandler != null && _BluetoothHandler.IsConnected())
            {
                ReceiveCommandEnqueue();
            }
            else
            {
                Disconnected();
                return false;
            }

            UpdateSendWaitTime();
            SendCommand();

            if (_ReceiveCommandQueue.Count > 0)
            {
                var cmd = _ReceiveCommandQueue.Dequeue();
                CommnadExec(cmd);
            }

            AfterProc();

            return true;
        }

        /// <summary>
        /// Destroys the watch object, then disconnects and destroys the handler.
        /// </summary>
        public void Destroy()
        {
            if (_WatchObject != null)
            {
                Util.Destroy(_WatchObject.gameObject);
                _WatchObject = null;
            }
            _BluetoothHandler.Disconnect();
            _BluetoothHandler.Destroy();
        }

        /// <summary>
        /// リアクションがありえるコマンドは第2引数をtrueにする
        /// 一定時間ごとに再送信を行う   
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="retry"></param>
        protected void SendCommnad(TagBattleCommandBase cmd, bool retry = false)
        {
            // With retry set, the command becomes the one resent every 3 seconds, and the timer
            // and count restart. Without it, any earlier retry command is dropped, so replying
            // with a plain send also stops the resending of the request.
            if (retry)
            {
                _RetryCmd = cmd;
                _TimeAfterLastSendCommnad = 0f;
                _RetryCount = 0;
            }
            else
            {
                _RetryCmd = null;
            }

            SendCommnadEnqueue(cmd);
        }

        protected void ResetRetry()
        {
            _RetryCmd = null;
            _TimeAfterLastSendCommnad = 0f;
            _RetryCount = 0;
        }

        protected int SendQueueSize()
        {
            return _SendCommandQueue.Count;
        }

        /// <summary>
        /// Drops commands that are waiting to be written. The retry command is kept.
        /// </summary>
        protected void SendQueueReset()
        {
            _SendCommandQueue.Clear();
        }

        private void CreateWatchGameObject()
        {
            if (_WatchObject == null)
            {
                var go = new GameObject("TagBattleBluetoothWatchObject");
                _WatchObject = Util.AddComponentIfNotExist<TagBattleWatchConnectionInBattle>(go);
                go.SetActive(true);
                _WatchObject.Initialize(_BluetoothHandler, this, _TagBattleTop);
            }
        }

        private void SendCommnadEnqueue(TagBattleCommandBase cmd)
        {
            _SendCommandQueue.Enqueue(cmd);
        }

        private void ReceiveCommandEnqueue()
        {
            // Messages that fail to parse come back as null and are dropped.
            while (_BluetoothHandler.IsReadExist())
            {
                var str = _BluetoothHandler.Read();
                DebugTool.Log("Bluetooth Message Rcv : " + str);
                var received = TagBattleCommandBase.ParseMessageToCommand(str);
                if (received != null)
                {
                    _ReceiveCommandQueue.Enqueue(received);
                }
            }
        }

        private void SendCommand()
        {
            // Pacing example: two commands queued in the same frame go out one at a time. The
            // first is written now, and the second is written on the first call after at least 1
            // second has passed.
            if (_SendCommandQueue.Count > 0 && _WaitTimeAfterSendCommand <= 0f)
            {
                var cmd = _SendCommandQueue.Dequeue();
                var message = cmd.ToMessage();

                DebugTool.Log("Bluetooth Message Send : " + message);
                _BluetoothHandler.Write(message);
                _WaitTimeAfterSendCommand = CMD_SEND_INTERVAL;
            }
        }

        private void UpdateSendWaitTime()
        {
            if (_WaitTimeAfterSendCommand > 0f)
            {
                _WaitTimeAfterSendCommand -= Time.deltaTime;
            }

            // Retry trace: a retry command set at t=0 is queued again at about t=3 (count 1) and
            // at about t=6 (count 2). Each resend goes through the send queue, so it is also
            // subject to the 1-second write gap.
            if (_TimeAfterLastSendCommnad < RETRY_SEND_INTERVAL)
            {
                _TimeAfterLastSendCommnad += Time.deltaTime;
            }
            else
            {
                if (_RetryCmd != null)
                {
                    SendCommnadEnqueue(_RetryCmd);
                    _TimeAfterLastSendCommnad = 0f;
                    ++_RetryCount;
                }
            }
        }

        protected abstract void Disconnected();

        protected abstract void CommnadExec(TagBattleCommandBase cmd);

        protected abstract void AfterProc();
    }
}
