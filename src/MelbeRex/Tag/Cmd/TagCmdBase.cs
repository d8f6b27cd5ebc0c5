/*
 * Base of every tag-battle command. It holds the Type tag and the step Timestamp, turns a command
 * into a JSON string with LitJson, and turns a received string back into the matching subclass.
 * Decode first reads Type, maps it to a class with ClassOf, and then deserializes the whole
 * message into that class.
 */
using System;
using LitJson;

namespace MelbeRex.Tag.Cmd
{
    // タッグバトル中の通信コマンドの基底。1コマンド = JSON 1メッセージ ("Type" で種類を判別する)
    public abstract class TagCmdBase
    {
        public TagCmdType Type;
        public int Timestamp;   // どのステップ(ターン)のコマンドか。サーバ側が付ける

        protected TagCmdBase(TagCmdType type)
        {
            Type = type;
        }

        public string Encode()
        {
            return JsonMapper.ToJson(this);
        }

        // 受信メッセージをコマンドにする。不正なメッセージは null
        public static TagCmdBase Decode(string message)
        {
            try
            {
                // The message is parsed twice: once as loose JSON to read the integer Type, then
                // into the concrete class.
                Type type = ClassOf((TagCmdType)(int)JsonMapper.ToObject(message)["Type"]);
                if (type != null)
                {
                    return (TagCmdBase)JsonMapper.ToObject(message, type);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and then fall through to the generic error below, so a
                // malformed message returns null rather than throwing.
                DebugTool.LogError(e.Message);
            }
            DebugTool.LogError(string.Format("不正なタッグコマンドを受信しました.'{0}'", message));
            return null;
        }

        static Type ClassOf(TagCmdType type)
        {
            switch (type)
            {
                case TagCmdType.START_UP: return typeof(TagCmdStartUp);
                case TagCmdType.START_UP_RESPONSE: return typeof(TagCmdStartUpResponse);
                case TagCmdType.START_TURN: return typeof(TagCmdStartTurn);
                case TagCmdType.START_TURN_RESPONSE: return typeof(TagCmdStartTurnResponse);
                case TagCmdType.SC_DONE: return typeof(TagCmdScDone);
                case TagCmdType.SC_DONE_RESPONSE: return typeof(TagCmdScDoneResponse);
                case TagCmdType.SELECT_CHARA: return typeof(TagCmdSelectChara);
                case TagCmdType.STAMP: return typeof(TagCmdStamp);
                case TagCmdType.END_TURN: return typeof(TagCmdEndTurn);
                case TagCmdType.END_TURN_RESPONSE: return typeof(TagCmdEndTurnResponse);
                case TagCmdType.RETRY: return typeof(TagCmdRetry);
                // An unknown type value gives null, which Decode treats as an invalid message.
                default: return null;
            }
        }
    }
}
