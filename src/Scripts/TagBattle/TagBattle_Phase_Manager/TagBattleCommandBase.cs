/*
 * Defines the JSON messages that tag battle peers exchange. ToMessage serializes the whole object
 * with LitJson, so each public field, CommandType included, becomes a JSON key.
 * ParseMessageToCommand reads the CommandType key back and hands the parsed JsonData to the
 * matching subclass constructor, which reads the same field names.
 */
using LitJson;
using PelveTor.Data;
using System.Collections.Generic;

namespace PelveTor.Connection
{
    public abstract class TagBattleCommandBase
    {
        /// <summary>
        /// Public so that JsonMapper writes it into every message, which lets the receiver choose
        /// the subclass.
        /// </summary>
        public int CommandType;

        protected TagBattleCommandBase(int type)
        {
            CommandType = type;
        }

        public abstract string ToMessage();

        /// <summary>
        /// Returns null when the text is not valid JSON, has no CommandType key, or its CommandType
        /// does not fit an int, in which case both errors are logged. It also returns null for a
        /// type it does not know. Exceptions thrown inside a subclass constructor, such as a
        /// missing QuestId key, are not caught here and reach the caller.
        /// </summary>
        public static TagBattleCommandBase ParseMessageToCommand(string message)
        {
            TagBattleCommandBase command = null;

            JsonData data = null;
            var commandType = 0;
            try
            {
                data = JsonMapper.ToObject(message);
                commandType = (int)data["CommandType"];
            }
            catch (System.Exception e)
            {
                DebugTool.LogError(string.Format("不正なメッセージを発見しました.'{0}'", message));
                DebugTool.LogError(e.Message);
                return null;
            }

            switch ((TagBattleCommandType)commandType)
            {
                case TagBattleCommandType.UPDATE_USER_INFO:
                    command = new TagBattleCommandUpdateUserInfo(data);
                    break;
                case TagBattleCommandType.SHOW_BATTLE_BTN:
                    command = new TagBattleCommandShowBattleBtn(data);
                    break;
                case TagBattleCommandType.BATTLE_START:
                    command = new TagBattleCommandBattleStart(data);
                    break;
                default:
                    break;
            }

            return command;
        }
    }

    public class TagBattleCommandBattleStart : TagBattleCommandBase
    {
        public List<TagBattleEnemyInfo> Enemies;
        public int QuestId;
        public int AreaNumber;

        /// <summary>
        /// Rebuilds the command from a received message. The Enemies array is read element by
        /// element, and QuestId and AreaNumber are cast directly, so each key has to be present.
        /// </summary>
        public TagBattleCommandBattleStart(JsonData jsonData) :
            base((int)TagBattleCommandType.BATTLE_START)
        {
            Enemies = new List<TagBattleEnemyInfo>();
            var enemyDatas = jsonData["Enemies"];
            for (var i = 0; i < enemyDatas.Count; i++)
            {
                var enemyInfo = new TagBattleEnemyInfo(enemyDatas[i]);
                Enemies.Add(enemyInfo);
            }

            QuestId = (int)jsonData["QuestId"];
            AreaNumber = (int)jsonData["AreaNumber"];
        }

        /// <summary>
        /// The given entries are copied into a new list, and a null list gives an empty one.
        /// </summary>
        public TagBattleCommandBattleStart(List<TagBattleEnemyInfo> list, int questId, int areaNumber) :
            base((int)TagBattleCommandType.BATTLE_START)
        {
            Enemies = new List<TagBattleEnemyInfo>();
            if (list != null)
            {
                Enemies.AddRange(list);
            }

            QuestId = questId;
            AreaNumber = areaNumber;
        }

        public override string ToMessage()
        {
            return JsonMapper.ToJson(this);
        }
    }

    public class TagBattleCommandShowBattleBtn : TagBattleCommandBase
    {
        /// <summary>
        /// This command carries no payload, so the parsed data is ignored.
        /// </summary>
        public TagBattleCommandShowBattleBtn(JsonData jsonData) :
            base((int)TagBattleCommandType.SHOW_BATTLE_BTN)
        {
        }

        public TagBattleCommandShowBattleBtn() :
            base((int)TagBattleCommandType.SHOW_BATTLE_BTN)
        {
        }

        public override string ToMessage()
        {
            return JsonMapper.ToJson(this);
        }
    }

    public class TagBattleCommandUpdateUserInfo : TagBattleCommandBase
    {
        public TagBattleUserInfo UserInfo;

        public TagBattleCommandUpdateUserInfo(JsonData jsonData) :
            base((int)TagBattleCommandType.UPDATE_USER_INFO)
        {
            UserInfo = new TagBattleUserInfo(jsonData["UserInfo"]);
        }

        /// <summary>
        /// Builds the local player's info from the current deck and user data, ready to send to the
        /// peer.
        /// </summary>
        public TagBattleCommandUpdateUserInfo(bool isFriend, string comment) :
            base((int)TagBattleCommandType.UPDATE_USER_INFO)
        {
            UserInfo = new TagBattleUserInfo(UserData.getUseDeck(), UserData.userData.info, isFriend, comment);
        }

        public override string ToMessage()
        {
            return JsonMapper.ToJson(this);
        }
    }
}
