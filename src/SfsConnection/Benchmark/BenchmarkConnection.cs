/*
 * Collects send and receive statistics for string messages, measured in encoded bytes: total
 * bytes, message count, and largest and smallest message. Initialize zeroes the counters and picks
 * the encoding, UTF-8 when none is given. It must run before the first EnregisterSend or
 * EnregisterReceived. ResultOutput logs the eight values.
 */
using Sollavo.Lib.Base;
using UnityEngine;

namespace SfsConnection
{
    public class BenchmarkConnection : LoggingMonoBehaviour
    {
        /// <summary>
        /// 受信合計byte
        /// </summary>
        public int ReceivedTotalByteCount;
        /// <summary>
        /// 受信回数
        /// </summary>
        public int ReceivedMessageCount;
        /// <summary>
        /// 受信一回あたりの最大byte
        /// </summary>
        public int ReceivedMaxByte;
        /// <summary>
        /// 受信一回あたりの最低byte
        /// </summary>
        public int ReceivedMinByte;

        /// <summary>
        /// 送信合計byte
        /// </summary>
        public int SendTotalByteCount;
        /// <summary>
        /// 送信回数
        /// </summary>
        public int SendMessageCount;
        /// <summary>
        /// 送信一回あたりの最大byte
        /// </summary>
        public int SendMaxByte;
        /// <summary>
        /// 送信一回あたりの最低byte
        /// </summary>
        public int SendMinByte;
        /// <summary>
        /// Encoding used to measure message sizes; it is null until Initialize runs.
        /// </summary>
        System.Text.Encoding _Encoding;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Initialize(System.Text.Encoding enc = null)
        {
            ReceivedTotalByteCount = 0;
            SendTotalByteCount = 0;
            ReceivedMessageCount = 0;
            SendMessageCount = 0;
            ReceivedMaxByte = 0;
            ReceivedMinByte = 0;
            SendMaxByte = 0;
            SendMinByte = 0;
            if(enc == null) _Encoding = System.Text.Encoding.UTF8;
            else _Encoding = enc;
        }

        public void ResultOutput()
        {
            // Each line lists total, count, max and min in that order.
            DebugLog(string.Format("\nReceived: {0}, {1}, {2}, {3}\nSend: {4}, {5}, {6}, {7}\n", this.ReceivedTotalByteCount, this.ReceivedMessageCount, this.ReceivedMaxByte, this.ReceivedMinByte,
                                                                                               this.SendTotalByteCount, this.SendMessageCount, this.SendMaxByte, this.SendMinByte));
        }

		public void EnregisterSend(string msg)
		{
			int bytecount = GetMessageByteCount(msg);
            if (bytecount > SendMaxByte) SendMaxByte = bytecount;
            // Zero stands for no minimum yet. Sends of 12, 30 and 8 bytes give total 50, count 3,
            // max 30 and min 8.
            if (SendMinByte == default(int) || bytecount < SendMinByte) SendMinByte = bytecount;
            SendTotalByteCount += bytecount;
            SendMessageCount++;
		}

		public void EnregisterReceived(string msg)
		{
			int bytecount = GetMessageByteCount(msg);
            if (bytecount > ReceivedMaxByte) ReceivedMaxByte = bytecount;
            if (ReceivedMinByte == default(int) || bytecount < ReceivedMinByte) ReceivedMinByte = bytecount;
            ReceivedTotalByteCount += bytecount;
            ReceivedMessageCount++;
		}

        private int GetMessageByteCount(string msg)
        {
            // Counts bytes after encoding, so with UTF-8 a character such as あ adds 3 rather than
            // 1.
            return _Encoding.GetByteCount(msg);
        }
    }
}
